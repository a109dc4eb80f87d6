/*
 * Gives a scene object a Box2D body in the current scene's world. SetPhysics creates the body at
 * the cached Position and has to run first: the shape, force and velocity methods return without
 * effect while no body exists. Each Update copies the body's position and angle back into the
 * cached properties. When the body has contacts, Update passes one CollideInfo per contact edge to
 * OnCollide. Angles are kept in degrees here and converted to radians for the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2D.Collision;
using Box2D.Collision.Shapes;
using Box2D.Common;
using Box2D.Dynamics;
using Box2D.Dynamics.Contacts;
using Box2D.Dynamics.Joints;
using QuadEngine;
using QuadEngineLib.Physics;
using QuadEngineLib.Scenes;
using QuadEngineLib.Sprites;

namespace QuadEngineLib.Objects
{
	/// <summary>
	/// Position and Angle are cached here. While a body exists, setting either one moves the body,
	/// and Update copies the body's position and angle back.
	/// </summary>
	public abstract class QuadLibPhysObject : QuadLibObject
	{
		public Body PhysBody;
		public bool HasPhysBody => PhysBody != null;
		public bool IsStatic => PhysBody != null && PhysBody.Type == Box2D.Dynamics.BodyType.Static;

		protected World PhysWorld => Quad.Game.CurrentScene.PhysWorld;
		public Vec2f Position { get { return PositionValue; } set { SetPosition(value); } }
		Vec2f PositionValue;
		public Vec2f Size { get; set; }
		public float Angle { get { return AngleValue; } set { SetAngle(value); } }
		float AngleValue;
		public bool IsPhysEnabled = false;

		protected QuadLibPhysObject()
		{
		}

		public void SetPhysics(Physics.BodyType type)
		{
			BodyDef bodyDef = new BodyDef();
			bodyDef.Type = type.ToBox2DBodyType();
			bodyDef.Position.Set(Position.ToVec2());
			// PhysWorld is read from Quad.Game.CurrentScene at call time, so the body goes into
			// whichever scene is current at that moment.
			PhysBody = PhysWorld.CreateBody(bodyDef);
			// Other objects find this object through the body's UserData, which becomes
			// CollideInfo.OtherObject in their OnCollide.
			PhysBody.UserData = this;
			IsPhysEnabled = true;
		}

		/// <summary>
		/// Removes fixtures one at a time from the head of the list until FixtureCount reaches
		/// zero.
		/// </summary>
		public void ClearShapes()
		{
			while (PhysBody.FixtureCount > 0)
			{
				PhysBody.DestroyFixture(PhysBody.FixtureList);
			}
		}

		public void AddPolygonShape(float density = 1, float friction = 0.3f, float elastic = 0.1f,
			Vec2f[] shapePoints = null, bool isSensor = false)
		{
			if (PhysBody == null)
				return;
			// Box2D's SetAsBox takes half extents, so the default box is 2*Size.X by 2*Size.Y. It
			// is centred on the body, or on shapePoints[0] when exactly one point is given.
			var shape = new PolygonShape();
			if (shapePoints == null || shapePoints.Length < 2)
			{
				if (shapePoints != null && shapePoints.Length == 1)
				{
					shape.SetAsBox(Size.X, Size.Y, shapePoints[0].ToVec2(), 0);
				}
				else
				{
					shape.SetAsBox(Size.X, Size.Y);
				}
			}
			else
			{
				// Two points are treated as opposite corners of an axis-aligned rectangle, so
				// (0,0),(4,2) becomes (0,0),(4,0),(4,2),(0,2).
				if (shapePoints.Length == 2)
				{
					shapePoints = new[]
					{
						shapePoints[0],
						new Vec2f(shapePoints[1].X, shapePoints[0].Y),
						shapePoints[1],
						new Vec2f(shapePoints[0].X, shapePoints[1].Y)
					};
				}
				// Example: p0=(0,0), p1=(10,0), p2=(4,2) gives an angle of 0, so sin=0 and cos=1.
				// The result is the tapered quad (0,-2),(10,-1),(10,1),(0,2).
				if (shapePoints.Length == 3)
				{
					// Length(Width) -> X, Radius -> Y
					double angle = Math.Atan2(shapePoints[1].Y - shapePoints[0].Y, shapePoints[1].X - shapePoints[0].X);
					float sin = (float)Math.Sin(angle);
					float cos = (float)Math.Cos(angle);
					shapePoints = new[]
					{
						new Vec2f(shapePoints[0].X + sin*shapePoints[2].X/2, shapePoints[0].Y - cos*shapePoints[2].X/2),
						new Vec2f(shapePoints[1].X + sin*shapePoints[2].Y/2, shapePoints[1].Y - cos*shapePoints[2].Y/2),
						new Vec2f(shapePoints[1].X - sin*shapePoints[2].Y/2, shapePoints[1].Y + cos*shapePoints[2].Y/2),
						new Vec2f(shapePoints[0].X - sin*shapePoints[2].X/2, shapePoints[0].Y + cos*shapePoints[2].X/2)
					};
				}
				shape.Set(shapePoints.Select(p => p.ToVec2()).ToArray(), shapePoints.Length);
			}

			// The elastic argument becomes Box2D Restitution.
			var fixtureDef = new FixtureDef
			{
				Density = density,
				Friction = friction,
				Shape = shape,
				Restitution = elastic,
				IsSensor = isSensor
			};
			PhysBody.CreateFixture(fixtureDef);
		}

		public void AddCircleShape(Vec2f center, float radius, float density = 1, float friction = 0.3f, float elastic = 0.1f,
			bool isSensor = false)
		{
			if (PhysBody == null)
				return;
			// center is the circle's offset in the body's local space, not a world position.
			var circleShape = new CircleShape
			{
				P =
				{
					X = center.X,
					Y = center.Y
				},
				Radius = radius
			};
			var fixtureDef = new FixtureDef
			{
				Density = density,
				Friction = friction,
				Shape = circleShape,
				Restitution = elastic,
				IsSensor = isSensor
			};
			PhysBody.CreateFixture(fixtureDef);
		}

		public override void Update(float dt)
		{
			base.Update(dt);
			if (PhysBody == null)
				return;
			// Assigning Position also calls SetTransform with the cached Angle, so the body's
			// angle is read first and assigned after it.
			float angle = PhysBody.Angle.ToDegree();
			Position = PhysBody.Position.ToVec2f();
			Angle = angle;
			// Each edge yields the other body's UserData and the contact. OnCollide is not called
			// when the list is empty.
			if(PhysBody.ContactList != null)
			{
				List<CollideInfo> contacts = new List<CollideInfo>();
				for (ContactEdge edge = PhysBody.ContactList; edge != null; edge = edge.Next)
				{
					contacts.Add(new CollideInfo(edge.Other.UserData, edge.Contact));
				}
				OnCollide(contacts);
			}
		}

		protected virtual void OnCollide(List<CollideInfo> contacts)
		{

		}

		public void SeeToSprite(QuadLibSprite sprite, Vec2f shift)
		{
			SeeToPoint(sprite.Position + shift);
		}

		public void SeeToSprite(QuadLibSprite sprite)
		{
			SeeToSprite(sprite, new Vec2f(0, 0));
		}

		/// <summary>
		/// Atan2 of (self - point) plus PI gives the direction from this object toward the point,
		/// in the range (0, 360]. From (0,0), the point (0,1) gives 90 and the point (1,0) gives
		/// 360.
		/// </summary>
		public void SeeToPoint(Vec2f point)
		{
			Angle = ((float)(Math.Atan2((Position.Y - point.Y), (Position.X - point.X)) + Math.PI)).ToDegree();
		}

		/// <summary>
		/// Both setters send position and angle together through SetTransform, so changing one
		/// keeps the other as cached.
		/// </summary>
		protected virtual void SetAngle(float angle)
		{
			AngleValue = angle;
			if(PhysBody != null)
				PhysBody.SetTransform(PositionValue.ToVec2(), angle.ToRadian());
		}

		protected virtual void SetPosition(Vec2f pos)
		{
			PositionValue = pos;
			if (PhysBody != null)
				PhysBody.SetTransform(pos.ToVec2(), AngleValue.ToRadian());
		}

		/// <summary>
		/// Steps along the facing Angle through the Position setter, so the body moves too. At
		/// Angle 90, Move(5) adds about (0,5).
		/// </summary>
		public void Move(float length)
		{
			float angleRad = Angle.ToRadian();
			Position += new Vec2f((float)Math.Cos(angleRad), (float)Math.Sin(angleRad)) * length;
		}
		/// <summary>
		/// Pushes along the current facing Angle with the given magnitude.
		/// </summary>
		public void SetForce(float value)
		{
			if (PhysBody == null)
				return;
			float angleRad = Angle.ToRadian();
			Vec2f vec = new Vec2f((float)Math.Cos(angleRad), (float)Math.Sin(angleRad)) * value;
			SetForce(vec);
		}

		public void SetForce(Vec2f value)
		{
			if (PhysBody == null)
				return;
			PhysBody.ApplyForceToCenter(value.ToVec2());
		}

		public void SetVelocity(float value)
		{
			if (PhysBody == null)
				return;
			float angleRad = Angle.ToRadian();
			Vec2f vec = new Vec2f((float)Math.Cos(angleRad), (float)Math.Sin(angleRad)) * value;
			SetVelocity(vec);
		}

		public void SetVelocity(Vec2f value)
		{
			if (PhysBody == null)
				return;
			PhysBody.LinearVelocity = value.ToVec2();
		}

		/// <summary>
		/// Returns a zero vector when there is no body.
		/// </summary>
		public Vec2f GetVelocity()
		{
			return PhysBody == null ? new Vec2f() : PhysBody.LinearVelocity.ToVec2f();
		}

		public void SetAngularVelocity(float value)
		{
			if (PhysBody == null)
				return;
			PhysBody.AngularVelocity = value;
		}

		public void SetIsBullet(bool value = true)
		{
			if (PhysBody == null)
				return;
			PhysBody.Bullet = value;
		}

		/// <summary>
		/// The body is destroyed in the current scene's world, if that world is not null.
		/// </summary>
		public override void Dispose()
		{
			if (PhysBody != null)
			{
				PhysWorld?.DestroyBody(PhysBody);
			}
			base.Dispose();
		}

		public void CreateJoint(QuadLibPhysObject obj)
		{
			DistanceJointDef def = new DistanceJointDef();
			def.BodyA = PhysBody;
			def.BodyB = obj.PhysBody;
			// With CollideConnected false, the two joined bodies do not collide with each other.
			def.CollideConnected = false;
			PhysWorld?.CreateJoint(def);
		}

		/// <summary>
		/// Sets spin rate, not orientation; Box2D reads AngularVelocity in radians per second,
		/// unlike the degree-based Angle.
		/// </summary>
		public void SetRotation(float angle)
		{
			if (PhysBody == null)
				return;
			PhysBody.AngularVelocity = angle;
		}
	}
}
