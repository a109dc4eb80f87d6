/*
 * Event data for gun events: the gun, the cursor aim position, and a BulletAngle that OnShot
 * handlers may overwrite.
 */
namespace TimeShooter.WorldScene.Weapon
{
    using System;

    using QuadEngine;

    public class GunEventArgs : EventArgs
    {
        public Gun Pushka;

        public Vec2f AimPosition;

        public float BulletAngle;

        public GunEventArgs(Gun pushka, Vec2f aimPosition)
        {
            Pushka = pushka;
            AimPosition = aimPosition;
        }
    }
}
