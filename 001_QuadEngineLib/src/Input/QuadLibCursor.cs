/*
 * A sprite that follows the mouse. Each Update runs the sprite's own update and then moves
 * Position to the pointer position reported by Quad.Input.
 */
using QuadEngine;
using QuadEngineLib.Sprites;

namespace QuadEngineLib.Input
{
	public class QuadLibCursor : QuadLibSprite
	{
		public string Filename { get; private set; }

		public QuadLibCursor(IQuadTexture tex, Vec2f pivot)
			: base(tex, new Vec2f(0, 0))
		{
			Pivot = pivot;
		}

		public QuadLibCursor(QuadLibAnimatedTexture tex, Vec2f pivot) : base(tex, new Vec2f(0, 0))
		{
			Pivot = pivot;
		}

		public QuadLibCursor(string filename, Vec2f pivot)
			: this(new QuadLibTexture(filename).Texture, pivot)
		{
			Filename = filename;
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			// This runs after base.Update, so the pointer position replaces any Position the base
			// update set.
			Position = GetMousePosition();
		}

		public static Vec2f GetMousePosition()
		{
			Vec2f vec;
			Quad.Input.GetMousePosition(out vec);
			return vec;
		}
	}
}
