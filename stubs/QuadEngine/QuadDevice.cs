// Stand-in for the native QuadEngine: device, window, timers and input on Windows Forms. Not the real
// engine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuadEngine
{
	class QuadDevice : IQuadDevice
	{
		OnEvent OnError;
		internal QuadRender Render;
		internal QuadCamera Camera;

		public void CreateWindow(out IQuadWindow window) => window = new QuadWindow();
		public void CreateRender(out IQuadRender render) => render = Render = new QuadRender(this);
		public void CreateTimer(out IQuadTimer timer) => timer = new QuadTimer(this);
		public void CreateCamera(out IQuadCamera camera) => camera = new QuadCamera(this);

		/// <summary>
		/// A pattern size of 0 makes the whole image one pattern.
		/// </summary>
		public void CreateAndLoadTexture(byte register, string filename, out IQuadTexture texture, int patternWidth, int patternHeight)
		{
			texture = new QuadTexture(this, new Bitmap(FindFile(filename)), patternWidth, patternHeight);
		}

		/// <summary>
		/// Text is drawn with a GDI+ font; the engine's font files are not read.
		/// </summary>
		public void CreateAndLoadFont(string textureFilename, string mapFilename, out IQuadFont font) => font = new QuadFont(this);

		public void SetOnErrorCallBack(IntPtr procedure) => OnError = Marshal.GetDelegateForFunctionPointer<OnEvent>(procedure);

		public void ShowCursor(bool show)
		{
			if (show)
				Cursor.Show();
			else
				Cursor.Hide();
		}

		/// <summary>
		/// The system cursor keeps its own image here.
		/// </summary>
		public void SetCursorProperties(int hotSpotX, int hotSpotY, IQuadTexture texture)
		{
		}

		internal void ReportError(Exception error)
		{
			Console.Error.WriteLine(error);
			OnError?.Invoke();
		}

		/// <summary>
		/// The program writes Windows paths (data\player.png); they are looked for from the working
		/// folder, then from the program's own.
		/// </summary>
		static string FindFile(string filename)
		{
			string path = filename.Replace('\\', Path.DirectorySeparatorChar);
			return File.Exists(path) ? path : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
		}
	}

	class QuadWindow : Form, IQuadWindow
	{
		OnEvent OnClose;
		internal Bitmap BackBuffer;

		public QuadWindow()
		{
			Text = Application.ProductName;
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
		}

		public void SetSize(int width, int height) => ClientSize = new Size(width, height);
		public void SetOnClose(IntPtr procedure) => OnClose = Marshal.GetDelegateForFunctionPointer<OnEvent>(procedure);
		public void CreateInput(out IQuadInput input) => input = new QuadInput(this);
		public uint GetHandle() => (uint)Handle.ToInt64();

		/// <summary>
		/// Runs the message loop until the window is closed.
		/// </summary>
		public void Start() => Application.Run(this);

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			base.OnFormClosed(e);
			OnClose?.Invoke();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (BackBuffer != null)
				e.Graphics.DrawImageUnscaled(BackBuffer, 0, 0);
		}

		/// <summary>
		/// Tab and the arrows are the game's keys, not the dialog's.
		/// </summary>
		protected override bool IsInputKey(Keys keyData) => true;
	}

	/// <summary>
	/// Runs its callback on the window's thread, with delta the seconds since the previous tick.
	/// </summary>
	class QuadTimer : IQuadTimer
	{
		static uint LastId;
		readonly uint Id = ++LastId;
		readonly QuadDevice Device;
		readonly Timer Timer = new Timer();
		readonly Stopwatch SinceTick = new Stopwatch();
		TimerProcedure Procedure;

		public QuadTimer(QuadDevice device)
		{
			Device = device;
			Timer.Tick += delegate { Tick(); };
		}

		public void SetInterval(ushort milliseconds) => Timer.Interval = Math.Max((int)milliseconds, 1);
		public void SetCallBack(IntPtr procedure) => Procedure = Marshal.GetDelegateForFunctionPointer<TimerProcedure>(procedure);

		public void SetState(bool enabled)
		{
			if (enabled && !Timer.Enabled)
				SinceTick.Restart();
			Timer.Enabled = enabled;
		}

		void Tick()
		{
			double delta = SinceTick.Elapsed.TotalSeconds;
			SinceTick.Restart();
			try
			{
				Procedure?.Invoke(ref delta, Id);
			}
			catch (Exception error)
			{
				Device.ReportError(error);
			}
		}
	}

	/// <summary>
	/// Keys and buttons as the window's events report them. A press or click counts from one Update
	/// to the next; the mouse vector is the movement between them.
	/// </summary>
	class QuadInput : IQuadInput
	{
		readonly bool[] KeysDown = new bool[256];
		HashSet<byte> KeysPressed = new HashSet<byte>(), KeysPressedSince = new HashSet<byte>();
		readonly HashSet<MouseButtons> ButtonsDown = new HashSet<MouseButtons>();
		HashSet<MouseButtons> Clicked = new HashSet<MouseButtons>(), ClickedSince = new HashSet<MouseButtons>();
		Vec2f Position, PositionAtUpdate, Vector;
		float Wheel, WheelSince;

		public QuadInput(Control window)
		{
			window.KeyDown += (s, e) =>
			{
				byte key = (byte)e.KeyCode;
				if (!KeysDown[key])
					KeysPressedSince.Add(key);
				KeysDown[key] = true;
			};
			window.KeyUp += (s, e) => KeysDown[(byte)e.KeyCode] = false;
			window.MouseMove += (s, e) => Position = new Vec2f(e.X, e.Y);
			window.MouseDown += (s, e) =>
			{
				if (ButtonsDown.Add(ToButton(e.Button)))
					ClickedSince.Add(ToButton(e.Button));
			};
			window.MouseUp += (s, e) => ButtonsDown.Remove(ToButton(e.Button));
			window.MouseWheel += (s, e) => WheelSince += e.Delta / 120f;
		}

		static MouseButtons ToButton(System.Windows.Forms.MouseButtons button) =>
			button == System.Windows.Forms.MouseButtons.Right ? MouseButtons.Right
			: button == System.Windows.Forms.MouseButtons.Middle ? MouseButtons.Middle : MouseButtons.Left;

		public bool IsKeyDown(byte key) => KeysDown[key];
		public bool IsKeyPress(byte key) => KeysPressed.Contains(key);
		public bool IsMouseDown(MouseButtons button) => ButtonsDown.Contains(button);
		public bool IsMouseClick(MouseButtons button) => Clicked.Contains(button);
		public void GetMousePosition(out Vec2f position) => position = Position;
		public void GetMouseVector(out Vec2f vector) => vector = Vector;
		public void GetMouseWheel(out Vec2f vector) => vector = new Vec2f(0, Wheel);

		public void Update()
		{
			(KeysPressed, KeysPressedSince) = (KeysPressedSince, KeysPressed);
			KeysPressedSince.Clear();
			(Clicked, ClickedSince) = (ClickedSince, Clicked);
			ClickedSince.Clear();
			Vector = Position - PositionAtUpdate;
			PositionAtUpdate = Position;
			Wheel = WheelSince;
			WheelSince = 0;
		}
	}
}
