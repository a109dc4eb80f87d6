/*
 * A wall segment that swings about its first end point. Open and Close only set the target state,
 * unless fast is passed, in which case Angle jumps there at once. Each Update then moves Angle by
 * RotationSpeed degrees toward OpenedAngle or ClosedAngle and clamps it. Draw rotates the
 * segment's far end around Position by Angle and draws the result as a line of the wall's width.
 */
namespace TimeShooter.WorldScene.MapObjects
{
    using System;

    using QuadEngine;

    using QuadEngineLib;

    public class Door : Wall
    {
        public bool IsOpened { get; set; } = false;

        public float OpenedAngle = 90;

        public float ClosedAngle = 0;

        public float RotationSpeed = 1;

        private float cycle = 0;

        public Door(Vec2f pos, Vec2f posTo, float width, QuadColor color)
            : base(pos, posTo, width, color)
        {
        }

        public void Open(bool fast = false)
        {
            IsOpened = true;
            if (fast)
            {
                Angle = OpenedAngle;
            }
        }

        public void Close(bool fast = false)
        {
            IsOpened = false;
            if (fast)
            {
                Angle = ClosedAngle;
            }
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            // The step is RotationSpeed per Update call. With the defaults, a door opening from 0
            // reaches 90 after 90 updates, and the clamp catches any step that would overshoot.
            if (IsOpened && !Angle.Near(OpenedAngle))
            {
                Angle += RotationSpeed;
                if (Angle > OpenedAngle)
                {
                    Angle = OpenedAngle;
                }
            }

            if (!IsOpened && !Angle.Near(ClosedAngle))
            {
                Angle -= RotationSpeed;
                if (Angle < ClosedAngle)
                {
                    Angle = ClosedAngle;
                }
            }
        }

        public override void Draw()
        {
            // This is a polar rotation about Position: r is the distance to PosTo, the base angle
            // is the atan2 of the segment, and Angle in radians is added to it. At Angle 0 the end
            // lands on PosTo; at 90 it swings a quarter turn.
            var newX = Position.X + (Position.Distance(PosTo) * (float)Math.Cos(Math.Atan2(PosTo.Y - Position.Y, PosTo.X - Position.X) + Angle.ToRadian()));

            var newY = Position.Y + (Position.Distance(PosTo) * (float)Math.Sin(Math.Atan2(PosTo.Y - Position.Y, PosTo.X - Position.X) + Angle.ToRadian()));

            // (r*COS(B2+RADIANS(H1)); r*SIN(B2+RADIANS(H1)))+B1
            var from = Position;
            var to = new Vec2f(newX, newY);
            Quad.Render.DrawQuadLine(ref from, ref to, Width, Width, (uint)Color, (uint)Color);
        }
    }
}
