/*
 * Base for projectiles: records owner and creation time and removes itself on timeout or time
 * rewind.
 */
using QuadEngine;
using QuadEngineLib;
using QuadEngineLib.Physics;
using QuadEngineLib.Scenes.WorldScene;
using TimeShooter.WorldScene.Units;

namespace TimeShooter.WorldScene.Bullets
{
    public class BulletBase : WorldSpritedObject
    {
        private readonly float CreationTime;
        public Man Owner;
        public float LivingDuration = 30;
        private float LivingTime = 0;
        public BulletBase(Man owner, string spriteName, Vec2f pos, float angle, float scale, float livingDuration)
            : base(spriteName, pos, angle, scale)
        {
            // Universe time at creation, used to detect time running back past this point.
            CreationTime = TimedWorld.TimedPlace.UniverseTime;
            this.Place.AddObject(this);
            Owner = owner;
            LivingDuration = livingDuration;
        }
        public override void Update(float dt)
        {
            base.Update(dt);
            // Counts frame time (dt), not universe time, toward the lifetime.
            LivingTime += dt;
            // A bullet created at universe time 10 is removed once time goes below 9, or when
            // LivingTime reaches LivingDuration.
            if (TimedWorld.TimedPlace.UniverseTime < CreationTime - 1 ||
                LivingDuration <= LivingTime)
            {
                Place.RemoveObject(this);
                Dispose();
            }
        }


    }
    
}
