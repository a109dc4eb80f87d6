// Stand-in for the Box2D port that QuadEngineLib calls (no registry serves one): only the members the
// project uses, written from its calls. Not the real engine.
using System;

namespace Box2D.Common
{
	public struct Vec2
	{
		public float X;
		public float Y;

		public Vec2(float x, float y)
		{
			X = x;
			Y = y;
		}

		public void Set(Vec2 v)
		{
			X = v.X;
			Y = v.Y;
		}

		public float Length() => (float)Math.Sqrt(X * X + Y * Y);

		public static Vec2 operator +(Vec2 a, Vec2 b) => new Vec2(a.X + b.X, a.Y + b.Y);
		public static Vec2 operator -(Vec2 a, Vec2 b) => new Vec2(a.X - b.X, a.Y - b.Y);
		public static Vec2 operator *(Vec2 a, float f) => new Vec2(a.X * f, a.Y * f);
	}

	/// <summary>
	/// An RGB colour, each channel from 0 to 1.
	/// </summary>
	public struct Color3f
	{
		public float X;
		public float Y;
		public float Z;

		public Color3f(float r, float g, float b)
		{
			X = r;
			Y = g;
			Z = b;
		}
	}

	/// <summary>
	/// A rotation by its sine and cosine.
	/// </summary>
	public struct Rot
	{
		public float Sin;
		public float Cos;

		public Rot(float angle)
		{
			Sin = (float)Math.Sin(angle);
			Cos = (float)Math.Cos(angle);
		}

		public Vec2 Apply(Vec2 v) => new Vec2(Cos * v.X - Sin * v.Y, Sin * v.X + Cos * v.Y);
	}

	/// <summary>
	/// A body's position P and rotation Q; Apply takes a point from the body into the world.
	/// </summary>
	public struct Transform
	{
		public Vec2 P;
		public Rot Q;

		public Transform(Vec2 position, float angle)
		{
			P = position;
			Q = new Rot(angle);
		}

		public Vec2 Apply(Vec2 v) => Q.Apply(v) + P;
	}

	/// <summary>
	/// The debug drawing's view. World units are drawn as they are, so it holds nothing.
	/// </summary>
	public class OBBViewportTransform
	{
	}
}
