/*
 * A man whose actions are kept as a time-stamped ManAction history and, while LiveByHistory is
 * set, replayed. Each Update applies the last action stamped at or before UniverseTime: gun
 * settings, reload, shot or facing, velocity and the time-jump flag. PlayerMan records such a
 * history with replay off. CreateBotFrom copies it into a new man that starts at the first
 * action's position and angle.
 */
namespace TimeShooter.WorldScene.Units
{
    using System.Collections.Generic;
    using System.Linq;

    using TimeShooter.WorldScene.MapObjects;
    using TimeShooter.WorldScene.UniverseHistory;
    using TimeShooter.WorldScene.Weapon;

    using QuadEngine;

    using QuadEngineLib.Objects;
    using QuadEngineLib.Scenes.WorldScene;
    using QuadEngineLib.Sprites;

    public class BacktimeMan : Man
    {
        protected List<ManAction> ActionsHistory;

        protected bool LiveByHistory;

        public BacktimeMan(string spriteName, Vec2f pos, float angle, float scale)
            : base(spriteName, pos, angle, scale)
        {
            SecondaryGun = new GrenadeGun(this, QuadLibSprite.Empty, Position);
            // SecondaryGun is created first because this entry reads its Params. Index 0 is the
            // start state that GetStartedTime and CreateBotFrom rely on.
            ActionsHistory = new List<ManAction>
                                 {
                                     new ManAction(TimedWorld.TimedPlace.UniverseTime) {
                                         BackAngle = Angle,
                                         BackHealth = Health.Value,
                                         BackPos = Position,
                                         PrimaryGun =
                                             PrimaryGun.Params,
                                         SecondaryGun =
                                             SecondaryGun
                                                 .Params,
                                         Velocity = new Vec2f(0, 0),
                                         ShotState =
                                             ActionShotState
                                                 .NoShoot
                                     },
                                 };
            // On by default; PlayerMan switches it off after this constructor runs.
            LiveByHistory = true;
        }

        public delegate void BonusUpDelegate(BonusEventArgs e);

        public event BonusUpDelegate BonusUp;

        /// <summary>
        ///     Длительность телепортации с точки зрения туда мана.
        /// </summary>
        public float TeleportDuration = 2;

        public override void Start()
        {
            base.Start();
            if (!LiveByHistory)
            {
                return;
            }

            // OnShot runs inside Fire before the bullet is made, so the recorded angle and aim
            // point replace the random spread and the cursor.
            PrimaryGun.OnShot += args =>
                {
                    var action = ActionsHistory.LastOrDefault(ah => ah.UniverseTime <= TimedWorld.TimedPlace.UniverseTime);
                    args.BulletAngle = action.BulletAngle;
                };
            SecondaryGun.OnShot += args =>
                {
                    var action = ActionsHistory.LastOrDefault(ah => ah.UniverseTime <= TimedWorld.TimedPlace.UniverseTime);
                    args.AimPosition = action.ShootToPoint;
                };
        }

        public void SetHistoryFrom(BacktimeMan bm)
        {
            // ToList gives the bot its own list, so entries the player adds later don't reach it;
            // the ManAction objects themselves are shared.
            ActionsHistory = bm.ActionsHistory.ToList();
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            if (!LiveByHistory)
            {
                return;
            }

            // Example: with actions at 0, 1.5 and 3 and UniverseTime 2, the action at 1.5 is
            // applied every frame until 3 is reached. A null result means time is before the first
            // action.
            var action = ActionsHistory.LastOrDefault(a => a.UniverseTime <= TimedWorld.TimedPlace.UniverseTime);
            if (action == null)
            {
                return;
            }

            PrimaryGun.Params = action.PrimaryGun;
            SecondaryGun.Params = action.SecondaryGun;
            // At most one of reload, primary shot, secondary shot or restoring the recorded angle
            // happens per frame, in that priority.
            if (action.ReloadGunStart)
            {
                PrimaryGun.StartReload();
            }
            else if (action.ShotState == ActionShotState.PrimaryShoot)
            {
                if (action.ShootToEnemy != null)
                {
                    SeeToSprite(action.ShootToEnemy.Sprite);
                    PrimaryGun.Shoot();
                }
                else
                {
                    SeeToPoint(action.ShootToPoint);
                    PrimaryGun.Shoot();
                }
            }
            else if (action.ShotState == ActionShotState.SecondaryShoot)
            {
                SecondaryGun.Shoot();
            }
            else
            {
                SetAngle(action.BackAngle);
            }

            // A recorded time jump ends the replay: the bot leaves through a teleport and stops
            // following its history.
            if (action.TimeWent)
            {
                TeleportStart(0);
                LiveByHistory = false;
            }

            SetVelocity(action.Velocity);
            // Shoot only sets a flag, so the guns must be updated here for replayed shots to fire.
            PrimaryGun.Update(dt);
            SecondaryGun.Update(dt);
        }
        /// <summary>
        /// Shows a Teleport sprite at half scale where the man stands, removes him from the place,
        /// and removes the sprite after TeleportDuration. PlayerMan's override uses time.
        /// </summary>
        public virtual void TeleportStart(float time)
        {
            var teleport = new WorldSpritedObject("Teleport", Position, 0F, Sprite.Scale / 2);
            Place.AddObject(teleport);
            Place.RemoveObject(this);
            Place.DoAfterSeconds(TeleportDuration, () => Place.RemoveObject(teleport));
        }

        public virtual void TeleportFinish()
        {
        }
        /// <summary>
        /// The bot reuses the Player sprite and scale; the Man constructor adds it to the place.
        /// </summary>
        public static BacktimeMan CreateBotFrom(BacktimeMan man)
        {
            var nextBacktimeMan = new BacktimeMan(
                "Player",
                man.ActionsHistory[0].BackPos,
                man.ActionsHistory[0].BackAngle,
                man.Sprite.Scale);
            nextBacktimeMan.SetHistoryFrom(man);
            return nextBacktimeMan;
        }

        /// <summary>
        /// When this man's timeline began; TimedWorld spawns and rewinds by it.
        /// </summary>
        public float GetStartedTime()
        {
            return ActionsHistory[0].UniverseTime;
        }

        public override void Draw()
        {
            base.Draw();
            if (!LiveByHistory)
            {
                return;
            }

            // Replaying men are tinted orange.
            Sprite.Color = QuadColor.Orange;
        }

        public void SetBonus(Bonus bonus)
        {
            BonusUp?.Invoke(new BonusEventArgs(bonus));
        }
    }
}
