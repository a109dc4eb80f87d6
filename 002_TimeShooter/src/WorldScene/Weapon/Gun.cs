/*
 * A gun driven by requests: Shoot only sets NeedShot, and Update fires when no reload is running
 * and FireRate seconds have passed since the last shot. Fire spends clip rounds and raises OnShot
 * before creating the bullet, so handlers can change its angle. An empty clip is refilled from
 * AllPatrons instead, and a reload of ReloadTime seconds starts. Update must run after Shoot each
 * frame, since the flag is cleared at its end.
 */
namespace TimeShooter.WorldScene.Weapon
{
    using System.Diagnostics;

    using QuadEngine;

    using QuadEngineLib;
    using QuadEngineLib.Sprites;

    using TimeShooter.WorldScene.Bullets;
    using TimeShooter.WorldScene.Units;

    public class Gun : QuadLibSprite
    {
        public GunParams Params;

        protected int ClipPatrons;

        protected float LastFireTime;

        public Man Owner;

        protected double Reloading = 0;

        protected bool NeedShot = false;

        public Gun(Man owner, QuadLibAnimatedTexture tex, Vec2f pos, float angle = 0, float scale = 1)
            : base(tex, pos, angle, scale)
        {
            Owner = owner;
            Params = new GunParams
                         {
                             FireRate = 0.1,
                             ClipSize = 20,
                             AllPatrons = 110,
                             ReloadTime = 1,
                             Razbros = 10
                         };
        }

        public delegate void GunEventDelegate(GunEventArgs e);

        public event GunEventDelegate OnReloadStart;

        public event GunEventDelegate OnReloadFinish;

        public event GunEventDelegate OnShot;

        public override void Start()
        {
            base.Start();
            // The clip is filled here, so Start must run before the first shot.
            ClipPatrons = Params.ClipSize;
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            LastFireTime += dt;
            // The reload counts down by dt and ends once under a tenth of dt, raising
            // OnReloadFinish. No shot fires during those frames.
            if (Reloading > dt / 10F)
            {
                Reloading -= dt;
                if (Reloading <= dt / 10F)
                {
                    OnReloadFinish?.Invoke(new GunEventArgs(this, Quad.Game.Cursor.Position));
                }
            }
            else
            {
                Reloading = 0;
                if (NeedShot && LastFireTime >= Params.FireRate)
                {
                    Debug.WriteLine("fire! " + LastFireTime + "/" + Params.FireRate);
                    Fire();
                }
            }

            NeedShot = false;
        }

        protected virtual void Fire()
        {
            if (ClipPatrons > 0)
            {
                // Spread grows with owner speed. At speed 20 the factor is 3, so with Razbros 10
                // the angle falls between -15 and 15.
                var speedFactor = Owner.GetVelocity().Length() / 10F + 1F;
                var spread = (float)(Quad.Random.NextDouble() - 0.5) * Params.Razbros * speedFactor;
                var args = new GunEventArgs(this, Quad.Game.Cursor.Position) { BulletAngle = spread };
                OnShot?.Invoke(args);
                CreateBullet(args);
                LastFireTime = 0;
                ClipPatrons--;
            }
            else if (Params.AllPatrons > 0)
            {
                // Example: with ClipSize 20, an empty clip and AllPatrons 5, the reserve drops to
                // -15, loaded becomes 5 and the reserve is set to 0. The request that triggered
                // the refill does not fire.
                var loaded = Params.ClipSize - ClipPatrons;
                Params.AllPatrons -= loaded;
                if (Params.AllPatrons < 0)
                {
                    loaded += Params.AllPatrons;
                    Params.AllPatrons = 0;
                }

                ClipPatrons += loaded;
                StartReload();
            }
        }

        protected virtual void CreateBullet(GunEventArgs e)
        {
            new Bullet(Owner, e.BulletAngle);
        }

        public void StartReload()
        {
            Reloading = Params.ReloadTime;
            OnReloadStart?.Invoke(new GunEventArgs(this, Quad.Game.Cursor.Position));
        }

        public void Shoot()
        {
            NeedShot = true;
        }
    }
}
