/*
 * Base for units. A man starts with health 100 of 100 and a primary Gun, adds itself to the place
 * and gets a dynamic circle body. Each Update removes and disposes it once health reaches 0 or
 * below.
 */
namespace TimeShooter.WorldScene.Units
{
    using TimeShooter.WorldScene.Bullets;
    using TimeShooter.WorldScene.Weapon;

    using QuadEngine;

    using QuadEngineLib.Physics;
    using QuadEngineLib.Scenes.WorldScene;
    using QuadEngineLib.Sprites;

    public abstract class Man : WorldSpritedObject
    {
        public Param Health;
        public Gun PrimaryGun;
        public Gun SecondaryGun;

        public float MoveSpeed = 30;

        public Man(string spriteName, Vec2f pos, float angle, float scale)
            : base(spriteName, pos, angle, scale)
        {
            Health = new Param(100, 100);
            PrimaryGun = new Gun(this, QuadLibSprite.Empty, Position);
            Place.AddObject(this);
            SetPhysics(BodyType.Dynamic);
            AddCircleShape(new Vec2f(1, 0), Sprite.Size.X / 2, 100, 0.3F, 0.1F);
            SetIsBullet(true);
        }

        public override void Start()
        {
            base.Start();
            // The null checks are needed because Man creates only PrimaryGun; BacktimeMan adds the
            // second gun.
            PrimaryGun?.Start();
            SecondaryGun?.Start();
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            if (Health.Value <= 0)
            {
                Place.RemoveObject(this);
                Dispose();
            }
        }

        public void Damage(Bullet bullet)
        {
            // Harm scales with bullet speed: Damage 10 at speed 50 removes 10 × 5 = 50 health.
            Health.Value -= bullet.Damage * (bullet.GetVelocity().Length() / 10);
        }
    }
}
