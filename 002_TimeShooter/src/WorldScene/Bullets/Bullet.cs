/*
 * Shoots a physics bullet from its owner's position and facing. It slows down inside time bubbles,
 * leaves the world past ±1000, and on hitting a wall or another man it is removed and disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadEngine;
using QuadEngineLib;
using QuadEngineLib.Physics;
using QuadEngineLib.Scenes.WorldScene;
using TimeShooter.WorldScene.MapObjects;
using TimeShooter.WorldScene.Units;

namespace TimeShooter.WorldScene.Bullets
{
    public class Bullet : BulletBase
    {
        public float FlySpeed = 400;
        public bool IsFlying = true;
        public float Damage = 1f;
        /// <summary>
        /// Spawns at the origin with scale 1 and a lifetime of 10; Start moves it to the owner.
        /// </summary>
        public Bullet(Man owner, float angle) : base(owner, "Bullet", new Vec2f(0, 0), 0, 1, 10)
        {
            // Holds an offset relative to the owner's facing until Start adds the owner's angle.
            Angle = angle;
            Size = new Vec2f(0.1f, 0.1f);
            this.SetPhysics(BodyType.Dynamic);
            AddPolygonShape(0.1f, 1, 0f, new []{new Vec2f(Size.X / 8, 0), new Vec2f(Size.X, 0), new Vec2f(Size.Y / 2, Size.Y )}, false);
            this.SetIsBullet(true);
        }

        public override void Start()
        {
            base.Start();
            Position = Owner.Position;
            Angle = Owner.Angle + Angle;
            // Moves forward by the owner's sprite width divided by 1.8 so it starts outside the
            // shooter.
            Move(Owner.Sprite.Size.X / 1.8f);
            SetVelocity(FlySpeed);
            SetForce(FlySpeed );
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            if (IsFlying)
            {
                var bubble = Bubble.FindBubble(this);
                // Inside a bubble with TimeDelay 0.1 the speed drops from 400 to 40; outside a
                // bubble the multiplier is 1.
                SetVelocity(FlySpeed * (bubble?.TimeDelay ?? 1));
            }
            if (Math.Abs(Position.X) > 1000 || System.Math.Abs(Position.Y) > 1000)
            {
                Place.RemoveObject(this);
            }
        }

        protected override void OnCollide(List<CollideInfo> contact)
        {
            base.OnCollide(contact);
            foreach (var c in contact.Select(c => c.OtherObject))
            {
                var wall = c as Wall;
                if(wall != null) {
                    // Marks the bullet as stopped so Update stops setting its velocity.
                    IsFlying = false;
                    Place.RemoveObject(this);
                    Dispose();
                    return;
                }
                var man = c as Man;
                // The owner is skipped, so a bullet cannot damage the one who fired it.
                if(man != null && man != Owner)
                {
                    man.Damage(this);
                    Place.RemoveObject(this);
                    Dispose();
                    return;
                }
            }
        }
    }


}
