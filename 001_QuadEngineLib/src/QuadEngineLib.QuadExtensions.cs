/*
 * Converts vectors and colours between the engine's types and Box2D's, and maps the library's body
 * types onto Box2D's. It also converts angles and compares floats within a tolerance.
 */
using Box2D.Common;
using Box2D.Dynamics;
using QuadEngine;
using QuadEngineLib.Physics;
using System;

namespace QuadEngineLib
{
    public static class QuadExtensions
    {
        public static Vec2 ToVec2(this Vec2f vec)
        {
            return new Vec2(vec.X, vec.Y);
        }
        public static Vec2f ToVec2f(this Vec2 vec)
        {
            return new Vec2f(vec.X, vec.Y);
        }

        public static QuadColor ToQuadColor(this Color3f color)
        {
            // Alpha is fixed at 1, so a colour made from a Color3f is fully opaque.
            return new QuadColor(color.X, color.Y, color.Z, 1);
        }
        public static Box2D.Dynamics.BodyType ToBox2DBodyType(this QuadEngineLib.Physics.BodyType bt)
        {
            switch (bt)
            {
                case QuadEngineLib.Physics.BodyType.Dynamic: return Box2D.Dynamics.BodyType.b2_dynamicBody;
                case QuadEngineLib.Physics.BodyType.Kinematic: return Box2D.Dynamics.BodyType.b2_kinematicBody;
                // Any value other than Dynamic or Kinematic, including Static, gives a static
                // body.
                default: return Box2D.Dynamics.BodyType.b2_staticBody;
            }
        }

        public static float ToRadian(this float angle)
        {
            // An angle of 180 gives pi and 90 gives pi/2.
            return angle / 180.0f * (float)Math.PI;
        }
        public static float ToDegree(this float angle)
        {
            return angle / (float)Math.PI * 180.0f;
        }

        /// <summary>
        /// The bounds are exclusive: with E at 0.1, 0.1 is not near zero but 0.09 is.
        /// </summary>
        public static bool NearZero(this float value, float E = 0.0000001f)
        {
            return (value < E && value > -E);
        }
        public static bool Near(this float value, float value2, float E = 0.0000001f)
        {
            return (value < value2 + E && value > value2 - E);
        }

    }
}
