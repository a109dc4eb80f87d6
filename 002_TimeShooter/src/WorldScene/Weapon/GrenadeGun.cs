/*
 * A secondary gun that creates a Bubble toward the aim point instead of a bullet. It holds one
 * round per clip and three in reserve, with a five-second reload. BacktimeMan uses it as
 * SecondaryGun.
 */
namespace TimeShooter.WorldScene.Weapon
{
    using QuadEngine;

    using QuadEngineLib.Sprites;

    using TimeShooter.WorldScene.Bullets;
    using TimeShooter.WorldScene.Units;

    public class GrenadeGun : Gun
    {
        public GrenadeGun(Man owner, QuadLibAnimatedTexture tex, Vec2f pos, float angle = 0, float scale = 1)
            : base(owner, tex, pos, angle, scale)
        {
            Params = new GunParams
                         {
                             AllPatrons = 3,
                             ClipSize = 1,
                             Razbros = 0,
                             ReloadTime = 5
                         };
        }

        protected override void CreateBullet(GunEventArgs e)
        {
            new Bubble(Owner, e.AimPosition);
        }
    }
}
