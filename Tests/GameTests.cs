/*
 * Drives the TimeShooter game end to end through the Play helpers. They feed keys and mouse input,
 * advance updates and read back pixels, and the asserts check what the world, its objects, guns,
 * bullets and recorded histories show afterwards. Most facts start from Play.StartWorld, which
 * gives the level 1 TimedWorld with the player at 100,100. The first fact instead runs the whole
 * program inside Play.Isolated, which returns the string stored under "result". Shot, TakeBonus
 * and Listen build shared situations, and several facts write actions into a man's history through
 * Play.History for a BacktimeMan to replay by the universe clock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuadEngine;
using QuadEngineLib;
using QuadEngineLib.Scenes;
using QuadEngineLib.Scenes.MessageScene;
using QuadEngineLib.Scenes.WorldScene;
using TimeShooter.WorldScene;
using TimeShooter.WorldScene.Bullets;
using TimeShooter.WorldScene.MapObjects;
using TimeShooter.WorldScene.Units;
using TimeShooter.WorldScene.UniverseHistory;
using TimeShooter.WorldScene.Weapon;
using Xunit;
using MouseButtons = System.Windows.Forms.MouseButtons;

namespace Tests
{
	public class GameTests
	{
		[Fact]
		public void G1_StartOpensTheWorldAndClosingTheWindowEndsTheProgram()
		{
			// The whole expectation is one string, so a mismatch shows every observed fact side by
			// side; "exit 0 disposed True" is read only after Program.Main has returned.
			Assert.Equal("800x600 MessageBlock player at start True walls 7 doors 1 houses 2 sensors 4 bonus ChBonus "
				+ "cursor on mouse True player drawn True cursor drawn True exit 0 disposed True", Play.Isolated(StartAndClose));
		}

		/// <summary>
		/// In a domain of its own, as Game.Dispose ends the Quad it runs in: Program.Main, with a
		/// timer that moves the mouse once the game runs, looks, then closes the window.
		/// </summary>
		static void StartAndClose()
		{
			// Stays null if the window closes before the recording tick, which then shows as an
			// empty leading part of the result.
			string seen = null;
			var timer = new Timer { Interval = 400 };
			timer.Tick += delegate
			{
				// The cursor follows the mouse through game updates, so a tick that still finds X
				// away from 300 moves the mouse and leaves the check to a later tick.
				if (Quad.Game.Cursor.Position.X != 300)
				{
					Play.MouseMove(300, 200);
					return;
				}
				// Stops the timer before closing, so no later tick runs against a closed window.
				timer.Stop();
				var objects = TimedWorld.TimedPlace.GetObjects();
				seen = $"{((Form)Quad.Window).ClientSize.Width}x{((Form)Quad.Window).ClientSize.Height} {Quad.Game.CurrentScene.GetType().Name} "
					+ $"player at start {TimedWorld.TimedPlace.Player.Position.Equals(new Vec2f(100, 100))} walls {objects.OfType<Wall>().Count()} doors {objects.OfType<Door>().Count()} "
					+ $"houses {objects.OfType<House>().Count()} sensors {objects.OfType<SensorField>().Count()} bonus {objects.OfType<Bonus>().Single().Name} "
					+ $"cursor on mouse {Quad.Game.Cursor.Position.Equals(new Vec2f(300, 200))} player drawn {Play.Pixel(110, 110) == Color.FromArgb(255, 255, 255)} "
					+ $"cursor drawn {Play.Pixel(292, 192) == Color.FromArgb(255, 255, 0)}";
				((Form)Quad.Window).Close();
			};
			timer.Start();
			// Runs the game's entry point in this domain and returns only when Main ends, which
			// the Close in the tick brings about.
			int exitCode = AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TimeShooter.exe"));
			// Read after Main has returned: a null device and an empty object list show the game
			// was torn down, not merely hidden.
			bool disposed = Quad.Device == null && TimedWorld.TimedPlace.GetObjects().Count == 0;
			AppDomain.CurrentDomain.SetData("result", $"{seen} exit {exitCode} disposed {disposed}");
		}

		[Fact]
		public void G2_Level1ShowsTwoMessagesOverTheWorldAndSpaceTurnsThemBackToTheWorld()
		{
			// skipMessages false keeps the opening message scene, so level 1 begins on a
			// MessageBlock drawn over the world.
			var world = Play.StartWorld(skipMessages: false);
			var block = Assert.IsType<MessageBlock>(Quad.Game.CurrentScene);
			Assert.Equal(new[] { "Message1", "Message2" }, block.Messages);
			Play.Draw();
			// The player at 100,100 is still drawn under the message, so the world shows through
			// it.
			Assert.Equal(Color.FromArgb(255, 255, 255), Play.Pixel(110, 110));
			// Colour of the first message's box, which changes after one Space.
			Assert.Equal(Color.FromArgb(0x20, 0x30, 0x60), Play.Pixel(410, 210));
			Play.Press(Keys.Space);
			Play.Draw();
			Assert.Equal(Color.FromArgb(0x20, 0x60, 0x30), Play.Pixel(410, 210));
			Play.Press(Keys.Space);
			// The second Space leaves the last message and returns to the same world instance, and
			// half a second later it is still current, so the messages do not come back.
			Assert.Same(world, Quad.Game.CurrentScene);
			Play.Run(0.5);
			Assert.Same(world, Quad.Game.CurrentScene);
		}

		[Fact]
		public void G3_KeysMoveThePlayerWhichFacesTheCursorShootsAndRecordsWhatItDid()
		{
			var world = Play.StartWorld();
			var player = world.Player;
			// The player starts at 100,100, so the cursor sits straight below it.
			Play.MouseMove(100, 300);
			Play.KeyDown(Keys.D);
			Play.Run(1);
			Play.KeyUp(Keys.D);
			// Both buttons go down in one update: the primary gun fires bullets and the secondary
			// one places a bubble at the cursor.
			Play.MouseDown(MouseButtons.Left);
			Play.MouseDown(MouseButtons.Right);
			Play.Update();
			Play.MouseUp(MouseButtons.Left);
			Play.MouseUp(MouseButtons.Right);
			Play.Update();

			// A range allows for the update steps around the key press and release.
			Assert.InRange(player.Position.X, 180, 200);
			Assert.Equal(100, player.Position.Y, 3);
			// Expected facing in degrees from the player to the cursor at 100,300, computed by
			// Atan2 with y before x.
			var toCursor = Math.Atan2(300 - player.Position.Y, 100 - player.Position.X) * 180 / Math.PI;
			Assert.Equal(toCursor, player.Angle, 2);
			Assert.NotEmpty(world.GetObjects().OfType<Bullet>());
			Assert.Equal(new Vec2f(100, 300), world.GetObjects().OfType<Bubble>().Single().Position);
			var history = Play.History(player);
			// The history must hold a moving action at MoveSpeed with no shot, a stopped one after
			// 0.5 s of universe time, and each kind of shot, the secondary one aimed at y 300.
			Assert.Contains(history, a => a.Velocity.X == player.MoveSpeed && a.ShotState == ActionShotState.NoShoot);
			Assert.Contains(history, a => a.Velocity.X == 0 && a.UniverseTime > 0.5f);
			Assert.Contains(history, a => a.ShotState == ActionShotState.PrimaryShoot);
			Assert.Contains(history, a => a.ShotState == ActionShotState.SecondaryShoot && a.ShootToPoint.Y == 300);
		}

		/// <summary>
		/// NextDouble is fixed at 0.9, so any spread drawn from Quad.Random gives the same angle on
		/// each shot.
		/// </summary>
		class HighRandom : Random
		{
			public override double NextDouble() => 0.9;
		}

		/// <summary>
		/// Records shot, reload start and reload finish events in the order they fire, after
		/// letting one second pass on the gun before the caller starts shooting.
		/// </summary>
		static List<string> Listen(Gun gun)
		{
			var log = new List<string>();
			gun.OnShot += e => log.Add("shot");
			gun.OnReloadStart += e => log.Add("reload");
			gun.OnReloadFinish += e => log.Add("ready");
			gun.Update(1);
			return log;
		}

		[Fact]
		public void G4_AGunFiresAtItsRateEmptiesItsClipThenReloadsFromTheReserve()
		{
			var gun = Play.StartWorld().Player.PrimaryGun;
			var log = Listen(gun);
			// Eight steps of 0.0625 s, half a second in all, must give four shots, one every 0.125
			// s.
			for (int i = 0; i < 8; i++)
			{
				gun.Shoot();
				gun.Update(0.0625f);
			}
			Assert.Equal(4, log.Count);
			// Trace: 16 more shots empty a clip of 20, one step starts the reload, 8 steps of
			// 0.125 s cover it, and the last step fires again.
			for (int i = 0; i < 16 + 1 + 8 + 1; i++)
			{
				gun.Shoot();
				gun.Update(0.125f);
			}
			Assert.Equal(Enumerable.Repeat("shot", 20).Concat(new[] { "reload", "ready", "shot" }), log);
			// After that one reload the reserve holds 90.
			Assert.Equal(90, gun.Params.AllPatrons);
		}

		[Fact]
		public void Gun_TakesOnlyWhatTheReserveHoldsAndThenStops()
		{
			var gun = Play.StartWorld().Player.PrimaryGun;
			var log = Listen(gun);
			// With a reserve of 5 the reload takes only 5 rounds: 20 shots, the reload step, 8
			// reloading steps, 5 shots, then the last 3 steps fire nothing.
			gun.Params.AllPatrons = 5;
			for (int i = 0; i < 20 + 1 + 8 + 5 + 3; i++)
			{
				gun.Shoot();
				gun.Update(0.125f);
			}
			Assert.Equal(Enumerable.Repeat("shot", 20).Concat(new[] { "reload", "ready" }).Concat(Enumerable.Repeat("shot", 5)), log);
			Assert.Equal(0, gun.Params.AllPatrons);
		}

		[Fact]
		public void Gun_SpreadWidensWithTheOwnersSpeed()
		{
			var player = Play.StartWorld().Player;
			var angles = new List<float>();
			player.PrimaryGun.OnShot += e => angles.Add(e.BulletAngle);
			player.PrimaryGun.Update(1);
			// Quad.Random is shared static state, so the fixed generator is swapped in only for
			// these two shots and replaced straight after.
			Quad.Random = new HighRandom();
			player.PrimaryGun.Shoot();
			player.PrimaryGun.Update(0.25f);
			player.SetVelocity(new Vec2f(0, 30));
			player.PrimaryGun.Shoot();
			player.PrimaryGun.Update(0.25f);
			Quad.Random = new Random();
			// With the random at 0.9 the bullet angle is 4 degrees at rest and 16 once the owner
			// moves at 30 along y.
			Assert.Equal(4, angles[0], 3);
			Assert.Equal(16, angles[1], 3);
		}

		/// <summary>
		/// The world with the player facing right (the cursor at its right) and a bullet of its.
		/// </summary>
		static (TimedWorld, Bullet) Shot()
		{
			var world = Play.StartWorld();
			// Two updates after the mouse move let the player turn toward 300,100 before the
			// bullet is made with angle 0.
			Play.MouseMove(300, 100);
			Play.Update();
			Play.Update();
			return (world, new Bullet(world.Player, 0));
		}

		[Fact]
		public void G5_ABulletFliesFromItsOwnerAlongItsAimAndSlowsInsideATimeBubble()
		{
			var (world, bullet) = Shot();
			Play.Update();
			// The bullet starts ahead of the player by the sprite width divided by 1.8, on the
			// player's y.
			Assert.Equal(100 + world.Player.Sprite.Size.X / 1.8f, bullet.Position.X, 3);
			Assert.Equal(100, bullet.Position.Y, 3);
			float free = bullet.GetVelocity().X;
			Assert.True(free > 100);
			// A bubble dropped on the bullet; two updates later its speed is a tenth of FlySpeed,
			// still straight along x.
			new Bubble(world.Player, bullet.Position);
			Play.Update();
			Play.Update();
			Assert.Equal(bullet.FlySpeed * 0.1f, bullet.GetVelocity().X, 3);
			Assert.Equal(0, bullet.GetVelocity().Y, 3);
		}

		[Fact]
		public void Bullet_IsRemovedAtAWallPastTheBoundsAndAfterItsLivingTime()
		{
			var (world, atWall) = Shot();
			// A wall across x 150 from y 50 to 150 lies in the path of atWall, which flies right.
			new Wall(new Vec2f(150, 50), new Vec2f(150, 150), 6, QuadColor.Maroon);
			// Both new bullets have angle 180 and fly left; one is moved to x -1001, past the
			// bounds, the other lives only 0.5 s.
			var outOfBounds = new Bullet(world.Player, 180);
			var old = new Bullet(world.Player, 180) { LivingDuration = 0.5f };
			Play.Update();
			outOfBounds.Position = new Vec2f(-1001, 100);
			Play.Run(0.25);
			Assert.DoesNotContain(atWall, world.GetObjects());
			Assert.DoesNotContain(outOfBounds, world.GetObjects());
			// After one update plus 0.25 s only old remains, and 0.3 s more takes it past its 0.5
			// s.
			Assert.Contains(old, world.GetObjects());
			Play.Run(0.3);
			Assert.DoesNotContain(old, world.GetObjects());
		}

		[Fact]
		public void G5_ABulletDamagesAnotherManByItsSpeedButNotItsOwner_AndAManWithoutHealthIsRemoved()
		{
			var (world, bullet) = Shot();
			// A BacktimeMan 60 to the right of the player, in the bullet's path.
			var other = new BacktimeMan("Player", new Vec2f(160, 100), 0, 0.3f);
			Play.Run(0.2);
			Assert.DoesNotContain(bullet, world.GetObjects());
			Assert.Equal(100, world.Player.Health.Value);
			// The owner keeps full health, while the other loses 2 / Play.Tick / 10, an amount
			// tied to the tick length.
			Assert.Equal(100 - 2 / (float)Play.Tick / 10, other.Health.Value, 2);
			// At zero health the man is removed on the next update.
			other.Health.Value = 0;
			Play.Update();
			Assert.DoesNotContain(other, world.GetObjects());
		}

		[Fact]
		public void G6_ThePlayerEnteringHouse1OpensItsDoorAndAnythingInTheStripByHouse2ClosesIt()
		{
			var world = Play.StartWorld();
			var door = world.GetObjects().OfType<Door>().Single();
			Assert.False(door.IsOpened);
			// 450,200 is inside house 1; within 0.25 s the door is open and swung to between 10
			// and 20 degrees.
			world.Player.Position = new Vec2f(450, 200);
			Play.Run(0.25);
			Assert.True(door.IsOpened);
			Assert.InRange(door.Angle, 10, 20);
			// 550,590 lies in the strip by house 2, which closes the door again.
			world.Player.Position = new Vec2f(550, 590);
			Play.Run(0.1);
			Assert.False(door.IsOpened);
		}

		[Fact]
		public void G6_House1sWallStopsThePlayer_AndItsClosedDoorStopsAManUntilItIsOpen()
		{
			var world = Play.StartWorld();
			Play.KeyDown(Keys.D);
			// At the rate seen in G3, four seconds of D would carry the player past x 372, so the
			// range shows house 1's wall stopping it.
			Play.Run(4);
			Play.KeyUp(Keys.D);
			Assert.InRange(world.Player.Position.X, 372, 380);
			var door = world.GetObjects().OfType<Door>().Single();
			var bot = new BacktimeMan("Player", new Vec2f(470, 133), 0, 0.3f);
			// One recorded action moving right at 30; with the door shut the bot stops at x 496 to
			// 500.
			Play.History(bot).Add(new ManAction(world.UniverseTime)
				{ Velocity = new Vec2f(30, 0), ShotState = ActionShotState.NoShoot, PrimaryGun = bot.PrimaryGun.Params, SecondaryGun = bot.SecondaryGun.Params });
			Play.Run(1);
			Assert.InRange(bot.Position.X, 496, 500);
			// After a fast open, one more second carries the bot on to 560–600.
			door.Open(fast: true);
			Play.Run(1);
			Assert.InRange(bot.Position.X, 560, 600);
		}

		[Fact]
		public void SensorField_RaisesEnterOnceWhileInsideAndExitWhenLeft_NotForStaticObjects()
		{
			var world = Play.StartWorld();
			var field = new SensorField(new Vec2f(100, 300), 0) { BoxLow = new Vec2f(0, 0), BoxHigh = new Vec2f(50, 50) };
			field.SetObjectsMonitoring();
			var log = new List<string>();
			field.EnterObject += e => log.Add("enter " + e.Object.GetType().Name);
			field.ExitObject += e => log.Add("exit " + e.Object.GetType().Name);
			// A static wall placed in the field's box never appears in the log; only the player's
			// entry and exit do.
			new Wall(new Vec2f(110, 310), new Vec2f(140, 310), 4, QuadColor.Maroon);
			world.Player.Position = new Vec2f(120, 320);
			Play.Run(0.2);
			world.Player.Position = new Vec2f(100, 100);
			Play.Run(0.1);
			// One enter over the whole 0.2 s inside shows the event is not repeated on each
			// update.
			Assert.Equal(new[] { "enter PlayerMan", "exit PlayerMan" }, log);
		}

		/// <summary>
		/// Puts the player on the bonus of level 1, which takes it on the second update.
		/// </summary>
		static Bonus TakeBonus(TimedWorld world)
		{
			var bonus = world.GetObjects().OfType<Bonus>().Single();
			world.Player.Position = bonus.Position + new Vec2f(20, 20);
			Play.Update();
			Play.Update();
			return bonus;
		}

		[Fact]
		public void G7_ATimeTravellerTakesTheBonusWhichThenGoes_AndLevel1MovesToItsSecondStep()
		{
			var world = Play.StartWorld();
			Bonus taken = null;
			// BonusUp hands over the taken bonus, which must be the level's single bonus; it
			// leaves the world and level 1's next step opens a MessageBlock with Message3.
			world.Player.BonusUp += e => taken = e.ReceivedBonus;
			var bonus = TakeBonus(world);
			Assert.Same(bonus, taken);
			Assert.DoesNotContain(bonus, world.GetObjects());
			Assert.Equal(new[] { "Message3" }, Assert.IsType<MessageBlock>(Quad.Game.CurrentScene).Messages);
		}

		[Fact]
		public void G8_TheJumpRewindsTheClockAndAnOrangeBotReplaysTheFirstRunThenANewPlayerComes()
		{
			var world = Play.StartWorld();
			var first = world.Player;
			// First run: the player walks right for 0.5 s facing 300,100, then takes the bonus, so
			// its history has movement to replay.
			Play.MouseMove(300, 100);
			Play.KeyDown(Keys.D);
			Play.Run(0.5);
			Play.KeyUp(Keys.D);
			Play.Update();
			TakeBonus(world);
			// Space jumps back while the world stays current: the first player is gone, one object
			// of exactly WorldSpritedObject type appears, and the last history action is marked
			// TimeWent.
			Play.Press(Keys.Space);
			float jumpedAt = world.UniverseTime;
			Assert.Same(world, Quad.Game.CurrentScene);
			Assert.DoesNotContain(first, world.GetObjects());
			Assert.Single(world.GetObjects(), o => o.GetType() == typeof(WorldSpritedObject));
			Assert.True(Play.History(first).Last().TimeWent);

			// Once the teleport time has passed that object is gone, a BacktimeMan replays the
			// first run and the clock is back between 0 and 0.2.
			Play.Run(first.TeleportDuration + 0.1);
			Assert.DoesNotContain(world.GetObjects(), o => o.GetType() == typeof(WorldSpritedObject));
			var bot = world.GetObjects().OfType<BacktimeMan>().Single();
			Assert.InRange(world.UniverseTime, 0, 0.2);
			Play.Draw();
			Assert.Equal(QuadColor.Orange, bot.Sprite.Color);
			Play.Run(0.4);
			// 0.4 s in, the replayed walk has carried the bot to x 110–150.
			Assert.InRange(bot.Position.X, 110, 150);
			// Running a further jumpedAt passes the moment the jump was recorded, after which the
			// bot is gone.
			Play.Run(jumpedAt);
			Assert.Empty(world.GetObjects().OfType<BacktimeMan>());

			// Clock trace: about 0.1 after the teleport, then 0.4, then jumpedAt, then 5.1 - 0.5 -
			// jumpedAt, about 5.1 s since the rewind in all; by then a new player stands at
			// 100,100 and the bonus is back.
			Play.Run(5 + 0.1 - 0.5 - jumpedAt);
			Assert.NotSame(first, world.Player);
			Assert.Contains(world.Player, world.GetObjects());
			Assert.Equal(new Vec2f(100, 100), world.Player.Position);
			Assert.Single(world.GetObjects().OfType<Bonus>());
		}

		[Fact]
		public void BacktimeMan_ReplaysAReloadAShotABubbleAndItsJumpByTheClock()
		{
			var world = Play.StartWorld();
			var bot = new BacktimeMan("Player", new Vec2f(100, 400), 0, 0.3f);
			Play.Update();
			var log = new List<string>();
			bot.PrimaryGun.OnReloadStart += e => log.Add("reload");
			bot.PrimaryGun.OnShot += e => log.Add("shot " + e.BulletAngle);
			bot.SecondaryGun.OnShot += e => log.Add($"bubble {e.AimPosition.X},{e.AimPosition.Y}");
			ManAction At(float time, ActionShotState state) => new ManAction(world.UniverseTime + time)
				{ ShotState = state, PrimaryGun = bot.PrimaryGun.Params, SecondaryGun = bot.SecondaryGun.Params };
			Play.History(bot).AddRange(new[]
			{
				At(0.1f, ActionShotState.NoShoot), At(0.2f, ActionShotState.NoShoot), At(1.4f, ActionShotState.PrimaryShoot),
				At(1.5f, ActionShotState.SecondaryShoot), At(1.6f, ActionShotState.NoShoot)
			});
			// Indices 1 to 5 assume one entry already sits at index 0, so they map to the actions
			// at 0.1, 0.2, 1.4, 1.5 and 1.6 s.
			Play.History(bot)[1].ReloadGunStart = true;
			Play.History(bot)[3].BulletAngle = 7;
			Play.History(bot)[3].ShootToPoint = new Vec2f(300, 400);
			Play.History(bot)[4].ShootToPoint = new Vec2f(200, 450);
			Play.History(bot)[5].TimeWent = true;
			Play.Run(1.8);
			// Distinct folds repeated entries, so only the order of first appearances is checked:
			// the reload, the shot at angle 7, then the bubble at that action's ShootToPoint.
			Assert.Equal(new[] { "reload", "shot 7", "bubble 200,450" }, log.Distinct());
			Assert.Equal(new Vec2f(200, 450), world.GetObjects().OfType<Bubble>().Single().Position);
			// The TimeWent action at 1.6 s has removed the bot by 1.8 s.
			Assert.DoesNotContain(bot, world.GetObjects());
		}

		[Fact]
		public void G9_TabTogglesTheWorldsPhysicsDebugDrawing()
		{
			var world = Play.StartWorld();
			// Each Tab moves one step: from None to Some, then back to None.
			Play.Press(Keys.Tab);
			Assert.Equal(DebugShowingLevel.Some, world.PhysDebugShowingLevel);
			Play.Press(Keys.Tab);
			Assert.Equal(DebugShowingLevel.None, world.PhysDebugShowingLevel);
		}
	}
}
