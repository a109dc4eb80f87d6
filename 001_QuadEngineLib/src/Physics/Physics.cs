/*
 * Glue between Box2D and the engine. It holds a body-type enum used by SetPhysics, a record of one
 * contact passed to OnCollide, an abstract shape base and a debug drawer. The drawer turns Box2D's
 * draw callbacks into engine render calls: it converts Box2D vectors and colours to engine types,
 * draws through Quad.Render and writes text through Quad.Font.
 */
using Box2D.Callbacks;
using QuadEngine;
using Box2D.Collision;
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics.Contacts;
using QuadEngineLib.Sprites;

namespace QuadEngineLib.Physics
{
	/// <summary>
	/// How a body moves: Static never, Dynamic by forces and velocity, Kinematic by velocity only.
	/// </summary>
	public enum BodyType
	{
		Static, Dynamic, Kinematic
	}

	public class CollideInfo
	{
		/// <summary>
		/// Holds the other body's Box2D UserData. SetPhysics stores the QuadLibPhysObject itself
		/// there, so the value can be cast back to that type.
		/// </summary>
		public object OtherObject;
		public Contact CollideContact;

		public CollideInfo(object obj, Contact contact)
		{
			OtherObject = obj;
			CollideContact = contact;
		}
	}

	public abstract class CollideShape : Shape
	{
		public CollideShape(ShapeType type)
			: base(type) { }

		public override int ChildCount { get; }
	}

	public class QuadBox2DDebugDrawer : DebugDraw
	{
		private IQuadRender Render => Quad.Render;

		public QuadBox2DDebugDrawer()
			: base(new Box2D.Common.OBBViewportTransform()) { }

		public override void DrawPoint(Vec2 argPoint, float argRadiusOnScreen, Color3f argColor)
		{
			Vec2f point = argPoint.ToVec2f();
			Render.DrawPoint(ref point, (uint)argColor.ToQuadColor());
		}

		/// <summary>
		/// Draws nothing when vertexCount is below 3, because the loop needs i + 2 &lt;
		/// vertexCount.
		/// </summary>
		public override void DrawSolidPolygon(Vec2[] vertices, int vertexCount, Color3f color)
		{
			// Render.Polygon takes exactly four corners, so the polygon is drawn as a fan of quads
			// from vertex 0, and indices past the end wrap to the start: 3 vertices draw 0,1,2,0;
			// 5 vertices draw 0,1,2,3 then 0,3,4,0.
			for (int i = 0; i + 2 < vertexCount; i += 2)
			{
				Vec2f[] verts = new Vec2f[4];
				verts[0] = vertices[0].ToVec2f();
				for (int j = 1; j < 4; j++)
				{
					verts[j] = vertices[(i + j) - ((i + j) < vertexCount ? 0 : vertexCount)].ToVec2f();
				}
				Render.Polygon(ref verts[0], ref verts[1], ref verts[2], ref verts[3], (uint)color.ToQuadColor());
			}
		}

		public override void DrawCircle(Vec2 center, float radius, Color3f color)
		{
			Vec2f centerPos = center.ToVec2f();
			// Passes radius - 1 where DrawSolidCircle passes 0 for the same render call.
			Render.DrawCircle(ref centerPos, radius, radius - 1, (uint)color.ToQuadColor());
		}

		public override void DrawSolidCircle(Vec2 center, float radius, Vec2 axis, Color3f color)
		{
			Vec2f centerPos = center.ToVec2f();
			Render.DrawCircle(ref centerPos, radius, 0, (uint)color.ToQuadColor());
		}

		public override void DrawSegment(Vec2 p1, Vec2 p2, Color3f color)
		{
			Vec2f start = p1.ToVec2f();
			Vec2f end = p2.ToVec2f();
			Render.DrawLine(ref start, ref end, (uint)color.ToQuadColor());
		}

		/// <summary>
		/// Draws two red lines of one unit each from the transform's origin, along the body's local
		/// x axis and local y axis.
		/// </summary>
		public override void DrawTransform(Transform xf)
		{
			Vec2f center = xf.P.ToVec2f();
			Vec2f axis = center + new Vec2f(xf.Q.Cos, xf.Q.Sin);
			Vec2f lineStart = center;
			Vec2f lineEnd = axis;
			Render.DrawLine(ref lineStart, ref lineEnd, (uint)QuadColor.Red);

			axis = center + new Vec2f(-xf.Q.Sin, xf.Q.Cos);
			lineStart = center;
			lineEnd = axis;
			Render.DrawLine(ref lineStart, ref lineEnd, (uint)QuadColor.Red);
		}

		public override void DrawString(float x, float y, string s, Color3f color)
		{
			Vec2f pos = new Vec2f(x, y);
			Quad.Font.TextOut(ref pos, 1, s, (uint)color.ToQuadColor(), TqfAlign.qfaLeft);
		}
	}
}
