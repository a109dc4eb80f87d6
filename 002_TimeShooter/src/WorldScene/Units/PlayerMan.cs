/*
 * The man the player controls. Update turns WASD or arrow keys into velocity, faces the cursor and
 * requests shots from the mouse buttons. Each velocity change, reload start and shot is appended
 * to the inherited history, stamped with UniverseTime, so that a bot can replay it. Its teleport
 * records a TimeWent entry and schedules a new player.
 */
namespace TimeShooter.WorldScene.Units
{
    using TimeShooter.WorldScene.UniverseHistory;

    using QuadEngine;

    using QuadEngineLib;
    using QuadEngineLib.Input;

    public class PlayerMan : BacktimeMan
    {
        private Vec2f PrevVelocity;

        public PlayerMan(string spriteName, Vec2f pos, float angle = 0, float scale = 1)
            : base(spriteName, pos, angle, scale)
        {
            // With replay off, BacktimeMan.Start adds no replay hooks, and its Update returns
            // before reading history, leaving control to input.
            LiveByHistory = false;
        }

        public override void Start()
        {
            base.Start();
            PrimaryGun.OnReloadStart += args =>
                {
                    var history = AddHistory(ActionShotState.NoShoot);
                    history.ReloadGunStart = true;
                };
            // Records the aim point and the spread actually used, which the bot's hooks feed back
            // into its own shots.
            PrimaryGun.OnShot += args =>
                {
                    var history = AddHistory(ActionShotState.PrimaryShoot);
                    history.ShootToPoint = args.AimPosition;
                    history.BulletAngle = args.BulletAngle;
                };
            SecondaryGun.OnShot += args =>
                {
                    var history = AddHistory(ActionShotState.SecondaryShoot);
                    history.ShootToPoint = args.AimPosition;
                };
        }

        /// <summary>
        /// Moves by the keys, faces the cursor and shoots by the mouse buttons; each change of
        /// velocity is recorded for the replay.
        /// </summary>
        public override void Update(float dt)
        {
            base.Update(dt);
            // Opposite keys cancel out; W and D together give (30, -30) with MoveSpeed 30.
            var velocity = new Vec2f(0, 0);
            if (Quad.Input.IsKeyDown(QuadLibKey.W, QuadLibKey.Up))
                velocity.Y -= MoveSpeed;
            if (Quad.Input.IsKeyDown(QuadLibKey.S, QuadLibKey.Down))
                velocity.Y += MoveSpeed;
            if (Quad.Input.IsKeyDown(QuadLibKey.A, QuadLibKey.Left))
                velocity.X -= MoveSpeed;
            if (Quad.Input.IsKeyDown(QuadLibKey.D, QuadLibKey.Right))
                velocity.X += MoveSpeed;
            SetVelocity(velocity);
            SeeToPoint(Quad.Game.Cursor.Position);
            if (Quad.Input.IsMouseDown(MouseButtons.Left))
                PrimaryGun.Shoot();
            if (Quad.Input.IsMouseDown(MouseButtons.Right))
                SecondaryGun.Shoot();
            // Only changes are recorded, because the replay holds each velocity until the next
            // entry.
            if (velocity.X != PrevVelocity.X || velocity.Y != PrevVelocity.Y)
            {
                AddHistory(ActionShotState.NoShoot);
                PrevVelocity = velocity;
            }

            PrimaryGun.Update(dt);
            SecondaryGun.Update(dt);
        }

        public override void TeleportStart(float time)
        {
            base.TeleportStart(time);
            // The new player appears at (100, 100) after the teleport plus the jumped time;
            // CreatePlayer skips this if a Player is still present.
            Place.DoAfterSeconds(
                TeleportDuration,
                delegate
                {
                    Place.DoAfterSeconds(
                        time,
                        delegate
                        {
                            Place.CreatePlayer(new Vec2f(100, 100));
                        });
                });
            // The TimeWent entry makes the replaying bot teleport away at the same moment.
            var history = AddHistory(ActionShotState.NoShoot);
            history.TimeWent = true;
        }

        /// <summary>
        /// Snapshots the current state with the given shot state, appends it and returns it so
        /// callers can set extra fields.
        /// </summary>
        public ManAction AddHistory(ActionShotState shotState)
        {
            var history = new ManAction(TimedWorld.TimedPlace.UniverseTime)
                              {
                                  BackAngle = Angle,
                                  BackHealth = Health.Value,
                                  BackPos = Position,
                                  ShotState = shotState,
                                  PrimaryGun = PrimaryGun.Params,
                                  SecondaryGun = SecondaryGun.Params,
                                  Velocity = GetVelocity()
                              };
            ActionsHistory.Add(history);
            return history;
        }
    }
}
