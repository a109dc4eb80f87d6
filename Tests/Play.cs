using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using QuadEngineLib;
using QuadEngineLib.Objects;
using QuadEngineLib.Physics;
using QuadEngineLib.Scenes;
using QuadEngineLib.Scenes.WorldScene;
using TimeShooter.Resources;
using TimeShooter.WorldScene;
using TimeShooter.WorldScene.Units;
using TimeShooter.WorldScene.UniverseHistory;
using Vec2f = QuadEngine.Vec2f;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Drives the one Quad game as its timers, keys and mouse do: Update and Draw are the methods its
	/// timers call, and input arrives as the window's own key and mouse events.
	/// </summary>
	static class Play
	{
		const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
		public const double Tick = 1 / 64.0;

		/// <summary>
		/// A new window, render and input with no scene left from another test; textures and the
		/// cursor as Program.Main sets them.
		/// </summary>
		public static void Init()
		{
			for (var scene = Quad.Game.GetScene<QuadLibScene>(); scene != null; scene = Quad.Game.GetScene<QuadLibScene>())
				Quad.Game.RemoveScene(scene);
			typeof(Quad).GetProperty("CurrentScene").GetSetMethod(true).Invoke(Quad.Game, new object[] { null });
			Quad.Game.Init(false, 800, 600);
			Quad.Game.Textures.LoadTextures(TexturesResourcesList.GetAllTextures());
			Quad.Game.SetCursor(Quad.Game.Textures.GetTexture("Cursor"), new Vec2f(8, 8));
		}

		/// <summary>
		/// The world as Program.Main selects it, after its first update (level 1's first messages).
		/// </summary>
		public static TimedWorld StartWorld(bool skipMessages = true)
		{
			Init();
			var world = new TimedWorld();
			typeof(TimedWorld).Assembly.GetType("TimeShooter.Program").GetMethod("InitScenes", Hidden).Invoke(null, new object[] { world });
			Update();
			if (skipMessages)
			{
				Press(Keys.Space);
				Press(Keys.Space);
			}
			return world;
		}

		public static TestWorld StartTestWorld()
		{
			Init();
			var world = new TestWorld();
			Quad.Game.AddScene(world);
			Quad.Game.SelectScene(world);
			return world;
		}

		public static void Update(double dt = Tick) => Invoke("Update", dt);
		public static void Draw() => Invoke("Draw", 0.0);
		static void Invoke(string name, double dt) => typeof(Quad).GetMethod(name, Hidden).Invoke(Quad.Game, new object[] { dt, 0u });

		public static void Run(double seconds)
		{
			for (double time = 0; time < seconds; time += Tick)
				Update();
		}

		static Control Window => (Control)Quad.Window;
		static void Raise(string name, EventArgs e) => typeof(Control).GetMethod(name, Hidden, null, new[] { e.GetType() }, null).Invoke(Window, new object[] { e });

		public static void KeyDown(Keys key) => Raise("OnKeyDown", new KeyEventArgs(key));
		public static void KeyUp(Keys key) => Raise("OnKeyUp", new KeyEventArgs(key));

		/// <summary>
		/// A tap between two updates, then the update that sees it.
		/// </summary>
		public static void Press(Keys key)
		{
			KeyDown(key);
			KeyUp(key);
			Update();
		}

		public static void MouseMove(float x, float y) => Raise("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, (int)x, (int)y, 0));
		public static void MouseDown(MouseButtons button) => Raise("OnMouseDown", new MouseEventArgs(button, 1, 0, 0, 0));
		public static void MouseUp(MouseButtons button) => Raise("OnMouseUp", new MouseEventArgs(button, 1, 0, 0, 0));

		/// <summary>
		/// The colour at a point of the window's last frame.
		/// </summary>
		public static Color Pixel(int x, int y)
		{
			using (var frame = new Bitmap(800, 600))
			{
				Window.DrawToBitmap(frame, new Rectangle(0, 0, 800, 600));
				return frame.GetPixel(x, y);
			}
		}

		public static List<ManAction> History(BacktimeMan man) => (List<ManAction>)typeof(BacktimeMan).GetField("ActionsHistory", Hidden).GetValue(man);

		/// <summary>
		/// Runs action in an application domain of its own, where Quad is new: for what comes before
		/// the first Init or after Dispose. Returns what the action left under "result". The domain is
		/// not unloaded: Mono aborts unloading one that has run Windows Forms.
		/// </summary>
		public static object Isolated(CrossAppDomainDelegate action)
		{
			var domain = AppDomain.CreateDomain("Isolated", null, AppDomain.CurrentDomain.SetupInformation);
			domain.DoCallBack(action);
			return domain.GetData("result");
		}
	}

	class TestWorld : World
	{
		public TestWorld() : base(new Vec2f(0, 0)) { }
		public override void CreatePlayer(Vec2f pos) { }
	}

	/// <summary>
	/// A physics object of the test world that notes what it touched in its last update.
	/// </summary>
	class Probe : WorldObject
	{
		public readonly List<object> Touching = new List<object>();

		public Probe(Vec2f pos, BodyType type = BodyType.Dynamic) : base(pos, 0)
		{
			Place.AddObject(this);
			SetPhysics(type);
			Size = new Vec2f(0.5f, 0.5f);
		}

		public override void Update(float dt)
		{
			Touching.Clear();
			base.Update(dt);
		}

		protected override void OnCollide(List<CollideInfo> contacts) => Touching.AddRange(contacts.Select(c => c.OtherObject));
	}

	class LogScene : QuadLibScene
	{
		readonly string Name;
		readonly List<string> Log;

		public LogScene(string name, List<string> log)
		{
			Name = name;
			Log = log;
		}

		public override void Start()
		{
			base.Start();
			Log.Add(Name + " start");
		}

		public override void Draw()
		{
			Log.Add(Name + " draw");
			base.Draw();
		}
	}

	class LogObject : QuadLibObject
	{
		readonly string Name;
		readonly List<string> Log;

		public LogObject(string name, List<string> log)
		{
			Name = name;
			Log = log;
		}

		public Action Started;

		public override void Start()
		{
			Log.Add(Name + " start");
			Started?.Invoke();
		}

		public override void Update(float dt) => Log.Add(Name + " update");
		public override void Draw() => Log.Add(Name + " draw");
	}
}
