/*
 * A sprite that follows the mouse: each Update runs the base sprite update, then moves the sprite
 * to the pointer position read from the engine input.
 */
using QuadEngine;
using QuadEngineLib.Sprites;

namespace QuadEngineLib
{
    public class QuadLibCursor:QuadLibSprite
    {
        public string Filename { get; private set; }

        public QuadLibCursor(IQuadTexture tex, Vec2f pivot) : base(tex, new Vec2f(0, 0), 0, 1)
        {
            Pivot = pivot;
        }
        /// <summary>
        /// Loads the texture from the file first, then the chained constructor sets Pivot, and
        /// Filename is assigned last.
        /// </summary>
        public QuadLibCursor(string filename, Vec2f pivot):this(new QuadLibTexture(filename).Texture, pivot)
        {
            Filename = filename;
        }

        public override void Update(double dt)
        {
            base.Update(dt);
            // Assigned after base.Update, so this frame's pointer position is the one the sprite
            // ends the update with.
            Position = GetMousePosition();
        }

        public static Vec2f GetMousePosition() 
        {
            Quad.Input.GetMousePosition(out Vec2f v);
            return v;
        }
    }
}
