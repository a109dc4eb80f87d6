// Stand-in for the Box2D port that QuadEngineLib calls (no registry serves one): only the members the
// project uses, written from its calls. Not the real engine.
using System;
using Box2D.Common;

namespace Box2D.Callbacks
{
	/// <summary>
	/// What World.DrawDebugData draws through. The pair and tree bits are accepted and draw nothing.
	/// </summary>
	public abstract class DebugDraw
	{
		[Flags]
		public enum DrawFlags
		{
			e_shapeBit = 1, e_jointBit = 2, e_aabbBit = 4, e_pairBit = 8, e_centerOfMassBit = 16, e_dynamicTreeBit = 32
		}

		public DrawFlags Flags { get; set; }

		protected DebugDraw(OBBViewportTransform viewport)
		{
		}

		public abstract void DrawPoint(Vec2 argPoint, float argRadiusOnScreen, Color3f argColor);
		public abstract void DrawSolidPolygon(Vec2[] vertices, int vertexCount, Color3f color);
		public abstract void DrawCircle(Vec2 center, float radius, Color3f color);
		public abstract void DrawSolidCircle(Vec2 center, float radius, Vec2 axis, Color3f color);
		public abstract void DrawSegment(Vec2 p1, Vec2 p2, Color3f color);
		public abstract void DrawTransform(Transform xf);
		public abstract void DrawString(float x, float y, string s, Color3f color);
	}
}
