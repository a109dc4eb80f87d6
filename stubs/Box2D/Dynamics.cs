// Stand-in for the Box2D port that QuadEngineLib calls (no registry serves one): only the members the
// project uses, written from its calls. Not the real engine: bodies move by their velocities and
// forces, bodies whose bounding boxes overlap are listed as in contact, and a dynamic body is pushed
// out of the boxes of static bodies' solid fixtures.
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.Callbacks;
using Box2D.Collision;
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics.Contacts;
using Box2D.Dynamics.Joints;

namespace Box2D.Dynamics
{
	public enum BodyType
	{
		b2_staticBody, b2_kinematicBody, b2_dynamicBody,
		Static = b2_staticBody
	}

	public class BodyDef
	{
		public BodyType Type;
		public Vec2 Position;
	}

	public class FixtureDef
	{
		public Shape Shape;
		public float Density;
		public float Friction;
		public float Restitution;
		public bool IsSensor;
	}

	public class Fixture
	{
		internal readonly Shape Shape;
		internal readonly float Density;
		internal readonly bool IsSensor;

		internal Fixture(FixtureDef def)
		{
			Shape = def.Shape;
			Density = def.Density;
			IsSensor = def.IsSensor;
		}
	}

	public class Body
	{
		internal readonly List<Fixture> Fixtures = new List<Fixture>();
		internal Vec2 Force;

		internal Body(BodyDef def)
		{
			Type = def.Type;
			Position = def.Position;
		}

		public BodyType Type { get; }
		public Vec2 Position { get; private set; }
		public float Angle { get; private set; }
		public Vec2 LinearVelocity { get; set; }
		public float AngularVelocity { get; set; }
		public bool Bullet { get; set; }
		public object UserData { get; set; }
		public ContactEdge ContactList { get; internal set; }
		public Fixture FixtureList => Fixtures.FirstOrDefault();
		public int FixtureCount => Fixtures.Count;

		/// <summary>
		/// Density times area of all fixtures; 1 where that is 0.
		/// </summary>
		internal float Mass
		{
			get
			{
				float mass = Fixtures.Sum(f => f.Density * f.Shape.Area);
				return mass > 0 ? mass : 1;
			}
		}

		internal Transform Transform => new Transform(Position, Angle);

		/// <summary>
		/// Angle in radians.
		/// </summary>
		public void SetTransform(Vec2 position, float angle)
		{
			Position = position;
			Angle = angle;
		}

		/// <summary>
		/// Adds to the force that the next step applies.
		/// </summary>
		public void ApplyForceToCenter(Vec2 force)
		{
			Force += force;
		}

		public Fixture CreateFixture(FixtureDef def)
		{
			var fixture = new Fixture(def);
			Fixtures.Add(fixture);
			return fixture;
		}

		public void DestroyFixture(Fixture fixture)
		{
			Fixtures.Remove(fixture);
		}

		internal IEnumerable<AABB> GetAABBs(bool solidOnly = false)
		{
			var xf = Transform;
			return Fixtures.Where(f => !solidOnly || !f.IsSensor).Select(f => f.Shape.ComputeAABB(xf)).Where(box => box.HasValue).Select(box => box.Value);
		}

		internal void Advance(Vec2 gravity, float dt)
		{
			if (Type == BodyType.b2_dynamicBody)
				LinearVelocity += (gravity + Force * (1 / Mass)) * dt;
			Force = new Vec2(0, 0);
			if (Type == BodyType.Static)
				return;
			// Like the engine it stands for, a body moves at most MaxTranslation in one step.
			float length = LinearVelocity.Length() * dt;
			if (length > World.MaxTranslation)
				LinearVelocity *= World.MaxTranslation / length;
			Position += LinearVelocity * dt;
			Angle += AngularVelocity * dt;
		}
	}

	public class World
	{
		internal const float MaxTranslation = 2;

		readonly Vec2 Gravity;
		readonly List<Body> Bodies = new List<Body>();
		readonly List<DistanceJoint> Joints = new List<DistanceJoint>();

		public World(Vec2 gravity)
		{
			Gravity = gravity;
		}

		public bool AllowSleep { get; set; }
		public DebugDraw DebugDraw { get; set; }

		public Body CreateBody(BodyDef def)
		{
			var body = new Body(def);
			Bodies.Add(body);
			return body;
		}

		/// <summary>
		/// Destroying a body that is gone does nothing. Its joints and contacts go with it.
		/// </summary>
		public void DestroyBody(Body body)
		{
			if (!Bodies.Remove(body))
				return;
			Joints.RemoveAll(j => j.BodyA == body || j.BodyB == body);
			body.ContactList = null;
			FindContacts();
		}

		public Joint CreateJoint(DistanceJointDef def)
		{
			var joint = new DistanceJoint(def);
			Joints.Add(joint);
			return joint;
		}

		public void Step(float dt, int velocityIterations, int positionIterations)
		{
			Bodies.ForEach(b => b.Advance(Gravity, dt));
			Joints.ForEach(j => j.Solve());
			FindContacts();
			PushOutOfStaticBodies();
		}

		/// <summary>
		/// Moves each dynamic body with a solid fixture out of each solid box of a static body that
		/// it overlaps, along the axis of the smaller overlap, and stops its velocity along that axis.
		/// Two dynamic bodies pass through each other.
		/// </summary>
		void PushOutOfStaticBodies()
		{
			var walls = Bodies.Where(b => b.Type == BodyType.Static).SelectMany(b => b.GetAABBs(solidOnly: true)).ToList();
			foreach (var body in Bodies.Where(b => b.Type == BodyType.b2_dynamicBody))
			{
				foreach (var wall in walls)
				{
					foreach (var box in body.GetAABBs(solidOnly: true).ToList())
					{
						float left = box.Upper.X - wall.Lower.X, right = wall.Upper.X - box.Lower.X;
						float up = box.Upper.Y - wall.Lower.Y, down = wall.Upper.Y - box.Lower.Y;
						float dx = left < right ? -left : right, dy = up < down ? -up : down;
						if (Math.Min(left, right) <= 0 || Math.Min(up, down) <= 0)
							continue;
						var velocity = body.LinearVelocity;
						if (Math.Abs(dx) < Math.Abs(dy))
						{
							body.SetTransform(body.Position + new Vec2(dx, 0), body.Angle);
							body.LinearVelocity = new Vec2(0, velocity.Y);
						}
						else
						{
							body.SetTransform(body.Position + new Vec2(0, dy), body.Angle);
							body.LinearVelocity = new Vec2(velocity.X, 0);
						}
						break;
					}
				}
			}
		}

		/// <summary>
		/// Two bodies, not both static, are in contact while a box of one overlaps a box of the
		/// other; bodies joined with CollideConnected false are not.
		/// </summary>
		void FindContacts()
		{
			Bodies.ForEach(b => b.ContactList = null);
			var boxes = Bodies.ToDictionary(b => b, b => b.GetAABBs().ToList());
			for (int i = 0; i < Bodies.Count; i++)
			{
				for (int j = i + 1; j < Bodies.Count; j++)
				{
					Body a = Bodies[i], b = Bodies[j];
					if (a.Type == BodyType.Static && b.Type == BodyType.Static)
						continue;
					if (Joints.Any(jt => !jt.CollideConnected && (jt.BodyA == a && jt.BodyB == b || jt.BodyA == b && jt.BodyB == a)))
						continue;
					if (!boxes[a].Any(boxA => boxes[b].Any(boxA.Overlaps)))
						continue;
					var contact = new Contact();
					a.ContactList = new ContactEdge { Other = b, Contact = contact, Next = a.ContactList };
					b.ContactList = new ContactEdge { Other = a, Contact = contact, Next = b.ContactList };
				}
			}
		}

		/// <summary>
		/// Draws, for each flag set on DebugDraw: shapes, joints, bounding boxes and centres.
		/// </summary>
		public void DrawDebugData()
		{
			if (DebugDraw == null)
				return;
			var flags = DebugDraw.Flags;
			foreach (var body in Bodies)
			{
				var xf = body.Transform;
				if (flags.HasFlag(DebugDraw.DrawFlags.e_shapeBit))
				{
					var color = body.Type == BodyType.b2_dynamicBody ? new Color3f(0.9f, 0.7f, 0.7f) : new Color3f(0.5f, 0.9f, 0.5f);
					foreach (var shape in body.Fixtures.Select(f => f.Shape))
					{
						if (shape is PolygonShape polygon)
						{
							var vertices = polygon.Vertices.Select(xf.Apply).ToArray();
							DebugDraw.DrawSolidPolygon(vertices, vertices.Length, color);
						}
						else if (shape is CircleShape circle)
							DebugDraw.DrawSolidCircle(xf.Apply(circle.P), circle.Radius, xf.Q.Apply(new Vec2(1, 0)), color);
					}
				}
				if (flags.HasFlag(DebugDraw.DrawFlags.e_aabbBit))
				{
					foreach (var box in body.GetAABBs())
					{
						var corners = new[] { box.Lower, new Vec2(box.Upper.X, box.Lower.Y), box.Upper, new Vec2(box.Lower.X, box.Upper.Y) };
						for (int i = 0; i < 4; i++)
							DebugDraw.DrawSegment(corners[i], corners[(i + 1) % 4], new Color3f(0.9f, 0.3f, 0.9f));
					}
				}
				if (flags.HasFlag(DebugDraw.DrawFlags.e_centerOfMassBit))
					DebugDraw.DrawTransform(xf);
			}
			if (flags.HasFlag(DebugDraw.DrawFlags.e_jointBit))
				Joints.ForEach(j => DebugDraw.DrawSegment(j.BodyA.Position, j.BodyB.Position, new Color3f(0.5f, 0.8f, 0.8f)));
		}
	}
}

namespace Box2D.Dynamics.Contacts
{
	public class Contact
	{
	}

	public class ContactEdge
	{
		public Body Other;
		public Contact Contact;
		public ContactEdge Next;
	}
}

namespace Box2D.Dynamics.Joints
{
	public class DistanceJointDef
	{
		public Body BodyA;
		public Body BodyB;
		public bool CollideConnected;
	}

	public abstract class Joint
	{
		public Body BodyA { get; }
		public Body BodyB { get; }
		public bool CollideConnected { get; }

		protected Joint(Body bodyA, Body bodyB, bool collideConnected)
		{
			BodyA = bodyA;
			BodyB = bodyB;
			CollideConnected = collideConnected;
		}
	}

	/// <summary>
	/// Keeps the two bodies at the distance they had when joined.
	/// </summary>
	public class DistanceJoint : Joint
	{
		readonly float Length;

		internal DistanceJoint(DistanceJointDef def) : base(def.BodyA, def.BodyB, def.CollideConnected)
		{
			Length = (BodyB.Position - BodyA.Position).Length();
		}

		/// <summary>
		/// Moves the bodies along the line between them; a static or kinematic one stays put.
		/// </summary>
		internal void Solve()
		{
			var d = BodyB.Position - BodyA.Position;
			float current = d.Length();
			if (current == 0)
				return;
			bool movesA = BodyA.Type == BodyType.b2_dynamicBody, movesB = BodyB.Type == BodyType.b2_dynamicBody;
			if (!movesA && !movesB)
				return;
			var correction = d * ((current - Length) / current / (movesA && movesB ? 2 : 1));
			if (movesA)
				BodyA.SetTransform(BodyA.Position + correction, BodyA.Angle);
			if (movesB)
				BodyB.SetTransform(BodyB.Position - correction, BodyB.Angle);
		}
	}
}
