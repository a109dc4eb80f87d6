/*
 * Exercises QuadEngineLib apart from the game: scene selection and drawing order, object start and
 * update order, delayed actions, menus, message blocks, animated textures, sprites, texture
 * caching, Box2D shapes, contacts, motion and joints, input, cameras, the Box2D debug drawer and
 * the extension helpers. Play.Init or Play.StartTestWorld prepares the engine first. LogScene and
 * LogObject append entries such as "a start" or "a draw" to a shared list, and Probe objects carry
 * shapes in the test world. Rendering facts clear to black, draw, end the render and read pixels
 * back through Play.Pixel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Box2D.Callbacks;
using Box2D.Common;
using QuadEngine;
using QuadEngineLib;
using QuadEngineLib.Input;
using QuadEngineLib.Physics;
using QuadEngineLib.Scenes;
using QuadEngineLib.Scenes.MenuScene;
using QuadEngineLib.Scenes.MessageScene;
using QuadEngineLib.Scenes.WorldScene;
using QuadEngineLib.Sprites;
using TimeShooter.Resources;
using Xunit;
using BodyType = QuadEngineLib.Physics.BodyType;

namespace Tests
{
	public class LibraryTests
	{
		/// <summary>
		/// Colour read where nothing was drawn after a clear to QuadColor.Black.
		/// </summary>
		static readonly Color Black = Color.FromArgb(0, 0, 0);

		[Fact]
		public void L1_SelectSceneKeepsOrHidesThePreviousSceneAndDrawsTheKeptOnesUnderTheCurrentAndTheCursorLast()
		{
			Play.Init();
			var log = new List<string>();
			LogScene a = new LogScene("a", log), b = new LogScene("b", log);
			Quad.Game.AddScene(a);
			Quad.Game.AddScene(b);
			Assert.Same(a, Quad.Game.GetScene<LogScene>());
			Quad.Game.SelectScene(a);
			// hidePrevScene false keeps a drawn under b, and doSceneStart false means b never logs
			// a start.
			Quad.Game.SelectScene(b, hidePrevScene: false, doSceneStart: false);
			Play.MouseMove(300, 200);
			Play.Update();
			Quad.Render.Clear((uint)QuadColor.Black);
			Play.Draw();
			// Reselecting a runs its start again, and b, now no longer kept, is not drawn.
			Quad.Game.SelectScene(a);
			Play.Draw();
			Assert.Equal("a start, a draw, b draw, a start, a draw", string.Join(", ", log));
			// The cursor at the mouse position 300,200 shows yellow at 292,192, drawn over both
			// scenes.
			Assert.Equal(Color.FromArgb(255, 255, 0), Play.Pixel(292, 192));
			// GetScene returns the first added scene of the type, so removing a makes it return b.
			Quad.Game.RemoveScene(a);
			Assert.Same(b, Quad.Game.GetScene<LogScene>());
		}

		[Fact]
		public void L2_ObjectsRunInZIndexOrder_NewOnesStartOnceOnTheNextUpdate_AWaitRunsOnce_AndAFaultIsReported()
		{
			Play.Init();
			var log = new List<string>();
			var scene = new LogScene("scene", log);
			Quad.Game.AddScene(scene);
			var started = new List<string>();
			// Added before the scene is selected; it still logs exactly one start.
			scene.AddObject(new LogObject("early", started));
			Quad.Game.SelectScene(scene);
			var top = new LogObject("top", log);
			scene.AddObject(top);
			// ZIndex set after adding still places top after bottom in the update and draw order.
			top.ZIndex = 2;
			// born is added from inside bottom's start and must start on a later update.
			scene.AddObject(new LogObject("bottom", log) { Started = () => scene.AddObject(new LogObject("born", started)) });
			int waited = 0;
			// Waits 0.125 s: nothing after the first 0.0625 s update, exactly one run after three.
			scene.DoAfterSeconds(0.125f, () => waited++);
			// Cleared so the log holds only what the next update and draw do.
			log.Clear();
			Play.Update(0.0625);
			Assert.Equal(0, waited);
			Play.Draw();
			// Starts follow adding order, while updates and draws run by ascending ZIndex, with
			// the scene's own draw before its objects.
			Assert.Equal("top start, bottom start, bottom update, top update, scene draw, bottom draw, top draw", string.Join(", ", log));
			Play.Update(0.0625);
			Play.Update(0.0625);
			Assert.Equal(1, waited);
			Assert.Equal(new[] { "early start", "born start" }, started.Where(entry => entry.EndsWith("start")));

			var report = new StringWriter();
			var listener = new System.Diagnostics.TextWriterTraceListener(report);
			System.Diagnostics.Trace.Listeners.Add(listener);
			// Its start throws; the update must not pass the exception on, and its message must
			// reach the Trace listeners.
			scene.AddObject(new LogObject("broken", log) { Started = () => throw new InvalidOperationException("broken start") });
			Play.Update(0.0625);
			// Removed so later facts do not write into report.
			System.Diagnostics.Trace.Listeners.Remove(listener);
			Assert.Contains("broken start", report.ToString());
		}

		[Fact]
		public void L2_DebugShowingLevelsDrawNothingCentresOrAllShapes()
		{
			var world = Play.StartTestWorld();
			// Size acts as half extents, as the L6 shape trace shows, so the box spans 190 to 210:
			// 200,200 is its centre and 205,205 is inside it but off the centre.
			var box = new Probe(new Vec2f(200, 200), BodyType.Static) { Size = new Vec2f(10, 10) };
			box.AddPolygonShape();
			var seen = new List<Color>();
			foreach (var level in new[] { DebugShowingLevel.None, DebugShowingLevel.Some, DebugShowingLevel.Full })
			{
				world.PhysDebugShowingLevel = level;
				Play.Draw();
				seen.Add(Play.Pixel(205, 205));
				seen.Add(Play.Pixel(200, 200));
			}
			// None leaves both pixels black, Some marks only the centre, and Full fills the shape;
			// seen[5] is not checked.
			Assert.Equal(Black, seen[0]);
			Assert.Equal(Black, seen[1]);
			Assert.Equal(Black, seen[2]);
			Assert.NotEqual(Black, seen[3]);
			Assert.NotEqual(Black, seen[4]);
		}

		/// <summary>
		/// Records the index and caption of each item the base menu draws.
		/// </summary>
		class Menu : QuadLibMenuScene
		{
			public readonly List<string> Drawn = new List<string>();

			protected override void DrawItem(QuadLibMenuItem item, int index)
			{
				Drawn.Add(index + " " + item.Caption);
				base.DrawItem(item, index);
			}
		}

		[Fact]
		public void L3_MenuPicksOnlyShownEnabledItemsWrapsChoosesAndDrawsTheVisibleOnes()
		{
			Play.Init();
			var menu = new Menu();
			var target = new LogScene("target", new List<string>());
			string chosen = null;
			// The third argument sets IsEnabled false on New, so it is drawn but never picked.
			menu.AddItem(new QuadLibMenuItem("New", it => chosen = "New", it => it.IsEnabled = false));
			menu.AddItem("Hidden", target, isVisible: false);
			menu.AddItem("Play", target);
			menu.AddItem("Quit", target, isEnabled: false);
			menu.AddItem(new QuadLibMenuItem("Help", it => chosen = "Help"));
			Quad.Game.AddScene(menu);
			Quad.Game.SelectScene(menu);
			// Starts on 2, Play, the first shown enabled item; Down goes to Help at 4 and wraps
			// back to 2, and Up wraps the same way.
			var picked = new List<int> { menu.CurrentItemIndex };
			foreach (var key in new[] { Keys.Down, Keys.Down, Keys.Up, Keys.Up })
			{
				Play.Press(key);
				picked.Add(menu.CurrentItemIndex);
			}
			Assert.Equal(new[] { 2, 4, 2, 4, 2 }, picked);
			Play.Press(Keys.Down);
			// Down from 2 to 4, then Enter runs Help's action.
			Play.Press(Keys.Enter);
			Assert.Equal("Help", chosen);
			Play.Draw();
			Assert.Equal(new[] { "0 New", "2 Play", "3 Quit", "4 Help" }, menu.Drawn);
			// Down wraps to Play, whose Enter selects target.
			Play.Press(Keys.Down);
			Play.Press(Keys.Enter);
			Assert.Same(target, Quad.Game.CurrentScene);

			// With its only item disabled the menu has no current item, index -1, and Enter leaves
			// it current.
			var empty = new QuadLibMenuScene();
			empty.AddItem("Off", target, isEnabled: false);
			Quad.Game.SelectScene(empty);
			Play.Press(Keys.Down);
			Play.Press(Keys.Enter);
			Assert.Equal(-1, empty.CurrentItemIndex);
			Assert.Same(empty, Quad.Game.CurrentScene);
		}

		[Fact]
		public void L4_MessageBlockShowsOneMessageASpaceThenSelectsItsNextScene()
		{
			Play.Init();
			var next = new LogScene("next", new List<string>());
			// Each Space advances one message; the Space on the last selects NextScene and resets
			// CurrentMessageIndex to 0.
			var block = new MessageBlock { NextScene = next, Messages = new List<string> { "Message1", "Message2" } };
			Quad.Game.AddScene(block);
			Quad.Game.SelectScene(block);
			Play.Update();
			Play.Draw();
			Assert.Equal(Color.FromArgb(0x20, 0x30, 0x60), Play.Pixel(410, 210));
			Play.Press(Keys.Space);
			Play.Draw();
			Assert.Equal(Color.FromArgb(0x20, 0x60, 0x30), Play.Pixel(410, 210));
			Play.Press(Keys.Space);
			Assert.Same(next, Quad.Game.CurrentScene);
			Assert.Equal(0, block.CurrentMessageIndex);

			Quad.Render.Clear((uint)QuadColor.Black);
			// With the list empty, a direct Draw and a full draw must both run without painting
			// the box, leaving the pixel black.
			block.Messages.Clear();
			block.Draw();
			Play.Draw();
			Assert.Equal(Black, Play.Pixel(410, 210));
		}

		[Fact]
		public void L5_AnimatedTextureAdvancesByItsSpeedAndWrapsAndClampsItsFramesCount()
		{
			Play.Init();
			// Frame size 128 by 128 at speed 2; the file holds four frames.
			var texture = new QuadLibAnimatedTexture(@"data\teleport.png", new Vec2f(128, 128), 2);
			Assert.Equal(4, texture.FramesCount);
			var frames = new List<int>();
			// Trace at speed 2: 0.75 s gives 1.5, frame 1; another 0.75 gives 3.0, frame 3; +0.25
			// gives 3.5, still 3; +0.25 gives 4.0, which wraps to 0.
			foreach (var dt in new[] { 0.75f, 0.75f, 0.25f, 0.25f })
			{
				texture.Update(dt);
				frames.Add(texture.CurrentFrame);
			}
			Assert.Equal(new[] { 1, 3, 3, 0 }, frames);
			// A count above the file's four is clamped to 4; a smaller count is kept.
			texture.FramesCount = 9;
			Assert.Equal(4, texture.FramesCount);
			texture.FramesCount = 2;
			Assert.Equal(2, texture.FramesCount);
		}

		[Fact]
		public void L5_SpriteDrawsOnlyItsFrameCentredOnPositionLessPivotTurnedScaledAndTinted()
		{
			Play.Init();
			// A 48 by 16 image of three 16-pixel frames: white, lime, blue.
			string file = Path.Combine(Path.GetTempPath(), "three-frames.png");
			using (var image = new Bitmap(48, 16))
			{
				using (var g = Graphics.FromImage(image))
				{
					g.Clear(Color.White);
					g.FillRectangle(Brushes.Lime, 16, 0, 16, 16);
					g.FillRectangle(Brushes.Blue, 32, 0, 16, 16);
				}
				image.Save(file);
			}
			// Scale 4 gives a 64-pixel square, and the pivot 32,32 moves its centre from 300,300
			// to 268,268, covering 236 to 300, so 240,240 is inside and 310,310 outside; the red
			// tint turns the white frame red.
			var sprite = new QuadLibSprite(file, new Vec2f(300, 300), new Vec2f(16, 16), 0, 4) { Pivot = new Vec2f(32, 32), Color = QuadColor.Red };
			Quad.Render.Clear((uint)QuadColor.Black);
			sprite.Draw();
			sprite.Frame = 1;
			sprite.Position = new Vec2f(500, 300);
			sprite.Pivot = new Vec2f(0, 0);
			// Frame 1 is lime; turned 45 degrees about 500,300 with a half side of 32, points 38
			// away along the axes lie inside, while 470,270 lies about 42 from the centre across a
			// side, outside.
			sprite.Angle = 45;
			sprite.Color = QuadColor.White;
			sprite.Draw();
			// Ends the render before pixels are read.
			Quad.Render.EndRender();
			Assert.Equal(Color.FromArgb(255, 0, 0), Play.Pixel(240, 240));
			Assert.Equal(Black, Play.Pixel(310, 310));
			foreach (var (x, y) in new[] { (500, 262), (538, 300), (500, 338), (462, 300) })
				Assert.Equal(Color.FromArgb(0, 255, 0), Play.Pixel(x, y));
			Assert.Equal(Black, Play.Pixel(470, 270));
		}

		[Fact]
		public void L5_TexturesContainerCachesByNameFallsBackToTheFileAndHasNoUnknownName()
		{
			Play.Init();
			var textures = new QuadLibTexturesContainer();
			var bullet = textures.LoadTexture(@"data\bullet.png", "B");
			// A second load under name B returns the cached texture even though the file differs.
			Assert.Same(bullet, textures.LoadTexture(@"data\cursor.png", "B"));
			// An empty name stores the texture under its file path.
			Assert.Same(textures.LoadTexture(@"data\cursor.png", ""), textures.GetTexture(@"data\cursor.png"));
			Assert.Null(textures.GetTexture("Unknown"));
			textures.LoadTextures(TexturesResourcesList.GetAllTextures());
			// The two entries loaded above plus nine from the resource list; Teleport's animation
			// speed is 1.
			Assert.Equal(2 + 9, textures.Count);
			Assert.Equal(1, textures.GetTexture("Teleport").AnimationSpeed);
		}

		/// <summary>
		/// Records only solid polygons, as vertex lists, and solid circles, as centre and radius,
		/// ignoring every other call; Flags asks Box2D for shapes only.
		/// </summary>
		class ShapeLog : DebugDraw
		{
			public readonly List<string> Shapes = new List<string>();

			public ShapeLog() : base(new OBBViewportTransform())
			{
				Flags = DrawFlags.e_shapeBit;
			}

			public override void DrawSolidPolygon(Vec2[] vertices, int vertexCount, Color3f color) =>
				Shapes.Add(string.Join(" ", vertices.Take(vertexCount).Select(v => $"{v.X:0.#},{v.Y:0.#}")));
			public override void DrawSolidCircle(Vec2 center, float radius, Vec2 axis, Color3f color) => Shapes.Add($"circle {center.X:0.#},{center.Y:0.#} {radius}");
			public override void DrawPoint(Vec2 argPoint, float argRadiusOnScreen, Color3f argColor) { }
			public override void DrawCircle(Vec2 center, float radius, Color3f color) { }
			public override void DrawSegment(Vec2 p1, Vec2 p2, Color3f color) { }
			public override void DrawTransform(Transform xf) { }
			public override void DrawString(float x, float y, string s, Color3f color) { }
		}

		[Fact]
		public void L6_ShapesAreBoxesMovedBoxesCornersWallOutlinesOutlinesAndCircles()
		{
			var world = Play.StartTestWorld();
			foreach (var points in new[]
			{
				null, new[] { new Vec2f(10, 0) }, new[] { new Vec2f(0, 0), new Vec2f(4, 2) },
				new[] { new Vec2f(0, 0), new Vec2f(10, 0), new Vec2f(4, 2) }, new[] { new Vec2f(0, 0), new Vec2f(0, 10), new Vec2f(4, 2) },
				new[] { new Vec2f(0, 0), new Vec2f(5, 0), new Vec2f(5, 5), new Vec2f(0, 5), new Vec2f(-2, 2) }
			})
				new Probe(new Vec2f(100, 100)) { Size = new Vec2f(4, 2) }.AddPolygonShape(shapePoints: points);
			new TimeShooter.WorldScene.MapObjects.Wall(new Vec2f(100, 100), new Vec2f(110, 110), 4, QuadColor.Maroon);
			new Probe(new Vec2f(100, 100)).AddCircleShape(new Vec2f(1, 2), 3);
			var log = new ShapeLog();
			world.PhysWorld.DebugDraw = log;
			world.PhysWorld.DrawDebugData();
			// Expected shapes in creation order, ending with the rotated wall and the circle
			// centred at offset 1,2 with radius 3.
			Assert.Equal(new[]
			{
				"96,98 104,98 104,102 96,102", "106,98 114,98 114,102 106,102", "100,100 104,100 104,102 100,102",
				"100,98 110,99 110,101 100,102", "102,100 101,110 99,110 98,100", "100,100 105,100 105,105 100,105 98,102",
				"101.4,98.6 111.4,108.6 108.6,111.4 98.6,101.4", "circle 101,102 3"
			}, log.Shapes);
		}

		[Fact]
		public void L6_TouchingObjectsGetEachOtherInOnCollideUntilApartOrRemoved()
		{
			var world = Play.StartTestWorld();
			// Radius-5 circles at -8, static, at 0 and at 8: a overlaps both others, while b and
			// the wall are 16 apart and do not touch.
			var a = new Probe(new Vec2f(0, 0));
			var b = new Probe(new Vec2f(8, 0));
			var wall = new Probe(new Vec2f(-8, 0), BodyType.Static);
			foreach (var probe in new[] { a, b, wall })
				probe.AddCircleShape(new Vec2f(0, 0), 5);
			Play.Update();
			Play.Update();
			// OrderBy on o == b puts the wall first, so the order inside Touching does not matter.
			Assert.Equal(new object[] { wall, b }, a.Touching.OrderBy(o => o == b));
			Assert.Equal(new object[] { a }, b.Touching);
			// At 20, b is further from a than the 10 the two radii reach.
			b.Position = new Vec2f(20, 0);
			Play.Update();
			Play.Update();
			Assert.Equal(new object[] { wall }, a.Touching);
			b.Position = new Vec2f(8, 0);
			Play.Update();
			// Removing and disposing the wall drops it from a's contacts, while b, moved back,
			// touches again.
			world.RemoveObject(wall);
			wall.Dispose();
			Play.Update();
			Assert.Equal(new object[] { b }, a.Touching);
			// With no shapes left, a touches nothing.
			a.ClearShapes();
			Play.Update();
			Play.Update();
			Assert.Empty(a.Touching);
		}

		[Fact]
		public void L6_ObjectsMoveByVelocityForceAndAngle_AndAJointKeepsTheirDistance()
		{
			var world = Play.StartTestWorld();
			var mover = new Probe(new Vec2f(0, 0));
			mover.AddPolygonShape();
			// 16 per second moves 3 units over the two 0.0625 s updates, the same 0.1875 s span
			// seen in the sprite fact below, and GetVelocity reads back exactly 16,0.
			mover.SetVelocity(new Vec2f(16, 0));
			Play.Update(0.0625);
			Play.Update(0.0625);
			Assert.Equal(3, mover.Position.X, 3);
			Assert.Equal(new Vec2f(16, 0), mover.GetVelocity());
			mover.SetForce(new Vec2f(0, 32));
			mover.SetForce(new Vec2f(0, 32));
			Play.Update(0.0625);
			Assert.Equal(new Vec2f(16, 4), mover.GetVelocity());

			// Turning toward a point below gives 90 degrees, and SetVelocity with one number then
			// moves along that facing, +y; turning back to the right reads 360, not 0.
			mover.SeeToPoint(mover.Position + new Vec2f(0, 10));
			Assert.Equal(90, mover.Angle, 3);
			mover.SetVelocity(8);
			Assert.Equal(8, mover.GetVelocity().Y, 3);
			mover.SeeToPoint(mover.Position + new Vec2f(10, 0));
			Assert.Equal(360, mover.Angle, 3);
			var from = mover.Position;
			// Move shifts the position 5 along the facing, x here.
			mover.Move(5);
			Assert.Equal(from.X + 5, mover.Position.X, 3);

			var anchor = new Probe(from + new Vec2f(0, 10));
			anchor.AddPolygonShape();
			// The anchor sits at from + (0,10) and the mover at from + (5,0), so the joint holds
			// sqrt(25 + 100) = sqrt(125), which pushing the mover toward -y must not change.
			mover.CreateJoint(anchor);
			mover.SetVelocity(new Vec2f(0, -16));
			Play.Update(0.0625);
			Play.Update(0.0625);
			Assert.Equal(Math.Sqrt(125), mover.Position.Distance(anchor.Position), 2);
		}

		[Fact]
		public void L6_ASpritedObjectKeepsItsSpriteOnItsMovingAndTurningBody_AndAnUnknownSpriteIsEmpty()
		{
			Play.StartTestWorld();
			var ship = new WorldSpritedObject("Player", new Vec2f(50, 50), 0, 0.5f);
			// The Player sprite at scale 0.5 gives Size 32 by 32.
			Assert.Equal(new Vec2f(32, 32), ship.Size);
			ship.Place.AddObject(ship);
			ship.SetPhysics(BodyType.Dynamic);
			ship.SetVelocity(new Vec2f(32, 0));
			ship.Angle = 30;
			Play.Update(0.0625);
			Play.Update(0.0625);
			// 32 per second over the two updates moves the sprite 6, from 50 to 56, and the sprite
			// takes the body's angle of 30.
			Assert.Equal(new Vec2f(56, 50), ship.Sprite.Position);
			Assert.Equal(30, ship.Sprite.Angle);
			// A rate of π/2 per 0.1875 s turns 90 degrees over the same span as above, from 30 to
			// 120.
			ship.SetRotation((float)Math.PI / 2 / 0.1875f);
			Play.Update(0.0625);
			Play.Update(0.0625);
			Assert.Equal(120, ship.Sprite.Angle, 3);

			// An unknown sprite name gives a zero size, and Draw must still not throw.
			var unknown = new WorldSpritedObject("Unknown", new Vec2f(50, 50), 0, 1);
			Assert.Equal(new Vec2f(0, 0), unknown.Size);
			unknown.Draw();
		}

		[Fact]
		public void L7_InputAnswersForAnyOfItsKeysAndTheCursorFollowsTheMouse()
		{
			Play.StartTestWorld();
			Play.KeyDown(Keys.A);
			Play.MouseMove(30, 40);
			Play.Update();
			// IsKeyDown is true when any listed key is down and false with none listed; IsKeyPress
			// is true only on the update right after the key goes down.
			Assert.True(Quad.Input.IsKeyDown(QuadLibKey.W, QuadLibKey.A));
			Assert.False(Quad.Input.IsKeyDown(QuadLibKey.W, QuadLibKey.D));
			Assert.False(Quad.Input.IsKeyDown());
			Assert.True(Quad.Input.IsKeyPress(QuadLibKey.Left, QuadLibKey.A));
			Assert.Equal(new Vec2f(30, 40), Quad.Input.GetMousePosition());
			Assert.Equal(new Vec2f(30, 40), Quad.Game.Cursor.Position);
			Play.MouseMove(35, 30);
			Play.Update();
			Assert.False(Quad.Input.IsKeyPress(QuadLibKey.A));
			// The mouse vector is the change since the last update: 35 - 30 and 30 - 40.
			Assert.Equal(new Vec2f(5, -10), Quad.Input.GetMouseVector());
			// Releases A so it does not stay down for later facts.
			Play.KeyUp(Keys.A);
		}

		[Fact]
		public void L7_ASystemCursorAskedForBeforeInitIsSetAtInit()
		{
			// Isolated, so the cursor set before Init does not touch the Quad.Game shared by other
			// facts; the cursor texture exists only after Init.
			Assert.Equal("before False after True", Play.Isolated(() =>
			{
				Quad.Game.SetSystemCursor(@"data\cursor.png", 8, 8);
				bool before = Quad.Game.Textures.GetTexture("Cursor") != null;
				Quad.Game.Init(false, 800, 600);
				AppDomain.CurrentDomain.SetData("result", $"before {before} after {Quad.Game.Textures.GetTexture("Cursor") != null}");
			}));
		}

		[Fact]
		public void L8_CreateCameraGivesACameraTheRenderDrawsThrough()
		{
			Play.Init();
			var camera = Quad.Game.CreateCamera();
			var at = new Vec2f(100, 50);
			camera.SetPosition(ref at);
			var point = new Vec2f(150, 80);
			camera.Project(ref point, out var seen);
			// At position 100,50 the camera maps world 150,80 to screen 50,30 by subtracting its
			// position.
			Assert.Equal(new Vec2f(50, 30), seen);
			Quad.Render.Clear((uint)QuadColor.Black);
			// While enabled, drawing goes through the camera: the red square around 150,80 lands
			// around 50,30, and the sprite at 300,200 lands around 200,150, leaving their world
			// spots black.
			camera.Enable();
			Vec2f a = new Vec2f(140, 70), b = new Vec2f(160, 70), c = new Vec2f(160, 90), d = new Vec2f(140, 90);
			Quad.Render.Polygon(ref a, ref b, ref c, ref d, (uint)QuadColor.Red);
			new QuadLibSprite(Quad.Game.Textures.GetTexture("Player"), new Vec2f(300, 200), 0, 0.25f).Draw();
			camera.Disable();
			Quad.Render.EndRender();
			Assert.Equal(Color.FromArgb(255, 0, 0), Play.Pixel(50, 30));
			Assert.Equal(Black, Play.Pixel(150, 80));
			Assert.Equal(Color.FromArgb(255, 255, 255), Play.Pixel(210, 160));
			Assert.Equal(Black, Play.Pixel(300, 200));
		}

		[Fact]
		public void L9_DebugDrawerDrawsPointsPolygonsCirclesSegmentsTransformsAndText()
		{
			Play.Init();
			Quad.Render.Clear((uint)QuadColor.Black);
			var drawer = new QuadBox2DDebugDrawer();
			var red = new Color3f(1, 0, 0);
			// Five vertices, the fifth at 50,10, so 35,12 turns red only if the fifth vertex is
			// drawn too.
			drawer.DrawSolidPolygon(new[] { new Vec2(10, 10), new Vec2(30, 10), new Vec2(30, 30), new Vec2(10, 30), new Vec2(50, 10) }, 5, red);
			drawer.DrawCircle(new Vec2(100, 100), 10, red);
			drawer.DrawSolidCircle(new Vec2(150, 100), 10, new Vec2(1, 0), red);
			drawer.DrawSegment(new Vec2(200, 50), new Vec2(260, 50), red);
			drawer.DrawTransform(new Transform(new Vec2(300, 300), 0));
			drawer.DrawPoint(new Vec2(500, 500), 1, red);
			drawer.DrawString(400, 400, "WWW", new Color3f(1, 1, 1));
			Quad.Render.EndRender();
			// Each call leaves red at one of its points: the square, the extra vertex's part, the
			// outline circle's edge, the solid circle's centre, the segment, the transform origin
			// and the point; the outline circle's centre stays black.
			foreach (var (x, y) in new[] { (20, 20), (35, 12), (109, 100), (150, 100), (230, 50), (300, 300), (500, 500) })
				Assert.True(Play.Pixel(x, y).R > 100, $"{x},{y}");
			Assert.Equal(Black, Play.Pixel(100, 100));
			// The white text must leave a bright green value somewhere on row 407 between x 400
			// and 419.
			Assert.Contains(Enumerable.Range(400, 20), x => Play.Pixel(x, 407).G > 100);
		}

		[Fact]
		public void L10_ExtensionsConvertVectorsColoursBodyTypesAndAnglesAndCompareNearly()
		{
			Assert.Equal(new Vec2(1, 2), new Vec2f(1, 2).ToVec2());
			Assert.Equal(new Vec2f(3, 4), new Vec2(3, 4).ToVec2f());
			// Green 128/255 becomes 0x80 in 0xAARRGGBB order with full alpha.
			Assert.Equal(0xFFFF8000, (uint)new Color3f(1, 128 / 255f, 0).ToQuadColor());
			Assert.Equal(Box2D.Dynamics.BodyType.b2_dynamicBody, BodyType.Dynamic.ToBox2DBodyType());
			Assert.Equal(Box2D.Dynamics.BodyType.b2_kinematicBody, BodyType.Kinematic.ToBox2DBodyType());
			Assert.Equal(Box2D.Dynamics.BodyType.b2_staticBody, BodyType.Static.ToBox2DBodyType());
			// Any value outside the three known types maps to static.
			Assert.Equal(Box2D.Dynamics.BodyType.b2_staticBody, ((BodyType)9).ToBox2DBodyType());
			Assert.Equal(Math.PI, 180f.ToRadian(), 5);
			Assert.Equal(90, ((float)Math.PI / 2).ToDegree(), 4);
			// The NearZero threshold lies between 5e-8 and 1e-7, and a difference equal to the
			// tolerance, 0.5, does not count as near.
			Assert.True(0.00000005f.NearZero());
			Assert.False(0.0000001f.NearZero());
			Assert.True(1.25f.Near(1, 0.5f));
			Assert.False(1.5f.Near(1, 0.5f));
		}

		[Fact]
		public void L10_WaiterActsOnceItsTimeIsReachedAndAgainOnEachWaitAfter()
		{
			int runs = 0;
			// A waiter for 0.5 s: two waits of 0.25 reach it and run the action, and a third wait
			// past that runs it again.
			var waiter = new QuadLibWaiter(0.5f, () => runs++);
			waiter.Wait(0.25f);
			Assert.False(waiter.IsFinished);
			waiter.Wait(0.25f);
			Assert.True(waiter.IsFinished);
			waiter.Wait(0.25f);
			Assert.Equal(2, runs);
			// A zero time is finished at once, and a null action is accepted at construction.
			Assert.True(new QuadLibWaiter(0, null).IsFinished);
		}
	}
}
