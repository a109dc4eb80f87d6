// Stand-in for the Box2D port that QuadEngineLib calls (no registry serves one): only the members the
// project uses, written from its calls. Not the real engine.
using System;
using System.Linq;
using Box2D.Common;

namespace Box2D.Collision
{
	/// <summary>
	/// An axis-aligned bounding box in world space.
	/// </summary>
	public struct AABB
	{
		public Vec2 Lower;
		public Vec2 Upper;

		public AABB(Vec2 lower, Vec2 upper)
		{
			Lower = lower;
			Upper = upper;
		}

		public bool Overlaps(AABB other) =>
			Lower.X <= other.Upper.X && other.Lower.X <= Upper.X && Lower.Y <= other.Upper.Y && other.Lower.Y <= Upper.Y;
	}
}

namespace Box2D.Collision.Shapes
{
	using Box2D.Collision;

	public enum ShapeType
	{
		Circle, Polygon
	}

	public abstract class Shape
	{
		public ShapeType Type { get; }

		protected Shape(ShapeType type)
		{
			Type = type;
		}

		public abstract int ChildCount { get; }

		/// <summary>
		/// Area in the body's units; a shape without an outline has none.
		/// </summary>
		internal virtual float Area => 0;

		/// <summary>
		/// The box around the shape placed by xf; null for a shape without an outline.
		/// </summary>
		internal virtual AABB? ComputeAABB(Transform xf) => null;
	}

	/// <summary>
	/// Any number of vertices in the body's frame. An outline that folds flat is kept as it is.
	/// </summary>
	public class PolygonShape : Shape
	{
		internal Vec2[] Vertices = new Vec2[0];

		public PolygonShape() : base(ShapeType.Polygon) { }

		public override int ChildCount => 1;

		/// <summary>
		/// A box of the given half-extents around the body's origin.
		/// </summary>
		public void SetAsBox(float halfWidth, float halfHeight)
		{
			SetAsBox(halfWidth, halfHeight, new Vec2(0, 0), 0);
		}

		/// <summary>
		/// A box of the given half-extents, turned by angle (radians) and centred at center.
		/// </summary>
		public void SetAsBox(float halfWidth, float halfHeight, Vec2 center, float angle)
		{
			var xf = new Transform(center, angle);
			Vertices = new[]
			{
				xf.Apply(new Vec2(-halfWidth, -halfHeight)), xf.Apply(new Vec2(halfWidth, -halfHeight)),
				xf.Apply(new Vec2(halfWidth, halfHeight)), xf.Apply(new Vec2(-halfWidth, halfHeight))
			};
		}

		public void Set(Vec2[] vertices, int count)
		{
			Vertices = vertices.Take(count).ToArray();
		}

		internal override float Area
		{
			get
			{
				float twice = 0;
				for (int i = 0; i < Vertices.Length; i++)
				{
					var a = Vertices[i];
					var b = Vertices[(i + 1) % Vertices.Length];
					twice += a.X * b.Y - b.X * a.Y;
				}
				return Math.Abs(twice) / 2;
			}
		}

		internal override AABB? ComputeAABB(Transform xf)
		{
			if (Vertices.Length == 0)
				return null;
			var world = Vertices.Select(xf.Apply).ToArray();
			return new AABB(new Vec2(world.Min(v => v.X), world.Min(v => v.Y)), new Vec2(world.Max(v => v.X), world.Max(v => v.Y)));
		}
	}

	/// <summary>
	/// A circle of Radius around P, an offset from the body's origin.
	/// </summary>
	public class CircleShape : Shape
	{
		public Vec2 P;
		public float Radius;

		public CircleShape() : base(ShapeType.Circle) { }

		public override int ChildCount => 1;

		internal override float Area => (float)Math.PI * Radius * Radius;

		internal override AABB? ComputeAABB(Transform xf)
		{
			var center = xf.Apply(P);
			var r = new Vec2(Radius, Radius);
			return new AABB(center - r, center + r);
		}
	}
}
