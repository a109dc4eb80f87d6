/*
 * An animated texture with a position, angle, scale, pivot and tint. It is drawn rotated at its
 * current frame, with the pivot subtracted from its position.
 */
using System;

namespace QuadEngineLib.Sprites
{
    public class QuadLibSprite : QuadLibAnimatedTexture
    {
        public QuadEngine.Vec2f Position;
        public QuadEngine.Vec2f Size { get; }
        public float Angle;
        public float Scale;

        public QuadEngine.Vec2f Pivot;

        public QuadEngine.QuadColor Color = QuadEngine.QuadColor.White;

        /// <summary>
        /// A new textureless sprite on every access. Its Size is (0,0), and Draw draws nothing.
        /// </summary>
        public static QuadLibAnimatedTexture Empty => new QuadLibSprite((QuadEngine.IQuadTexture)null, new QuadEngine.Vec2f(0,0), 0.0f);

        /// <summary>
        /// The base constructor gets no speed, so AnimationSpeed starts at 0.
        /// </summary>
        public QuadLibSprite(QuadEngine.IQuadTexture tex, QuadEngine.Vec2f pos, float angle = 0.0f, float scale = 1.0f) : base(tex)
        {
            this.Position = pos;
            this.Angle = angle;
            this.Scale = scale;
            Pivot = new QuadEngine.Vec2f(0, 0);
            // Size is fixed here as the pattern size times Scale, and later changes to Scale do
            // not update it.
            Size = Texture == null ? new QuadEngine.Vec2f(0, 0) : new QuadEngine.Vec2f(tex.GetPatternWidth(), tex.GetPatternHeight()) * Scale;
        }
        /// <summary>
        /// Only the engine texture is taken from the source; its AnimationSpeed and Frame are not
        /// copied.
        /// </summary>
        public QuadLibSprite(QuadLibAnimatedTexture tex, QuadEngine.Vec2f pos, float angle = 0.0f, float scale = 1.0f) : this(tex?.Texture, pos, angle, scale)
        {
        }
        public QuadLibSprite(String filename, QuadEngine.Vec2f pos, QuadEngine.Vec2f frameSize, float angle = 0.0f, float scale = 1.0f) : this(new QuadLibAnimatedTexture(filename, frameSize), pos, angle, scale)
        {
        }
        public override void Draw()
        {
            base.Draw();
            // A Position of (100,100) with a pivot of (16,16) draws at (84,84).
            QuadEngine.Vec2f pos = Position - Pivot;
            Texture?.DrawRotFrame(ref pos, Angle, Scale, CurrentFrame, (uint)Color);
        }
    }
}
