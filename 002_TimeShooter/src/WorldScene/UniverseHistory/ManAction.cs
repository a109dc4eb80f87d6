/*
 * One time-stamped snapshot in a man's history: his position, facing, velocity, health and gun
 * parameters, plus what he did at that moment. During replay each snapshot stays in force until
 * the next one is due.
 */
namespace TimeShooter.WorldScene.UniverseHistory
{
    using TimeShooter.WorldScene.Units;
    using TimeShooter.WorldScene.Weapon;

    using QuadEngine;

    public class ManAction
    {
        public ManAction(float time)
        {
            UniverseTime = time;
        }

        public bool ReloadGunStart = false;

        public bool TimeWent = false;

        public Vec2f Velocity;
        public Vec2f ShootToPoint;

        public ActionShotState ShotState;

        public Man ShootToEnemy;

        public GunParams PrimaryGun;

        public GunParams SecondaryGun;

        public float BackAngle;

        public float UniverseTime;

        public Vec2f BackPos;

        public float BackHealth;

        public float BulletAngle = 0F;
    }
}
