// Stand-in for the native QuadEngine (a Windows/DirectX engine reached through its C# header, of which
// only src/QuadEngine/IQuadCamera.cs is in the tree): the members the project calls, written from those
// calls and built on Windows Forms and GDI+. Not the real engine.
using System;

namespace QuadEngine
{
	public struct Vec2f
	{
		public float X;
		public float Y;

		public Vec2f(float x, float y)
		{
			X = x;
			Y = y;
		}

		public float Length() => (float)Math.Sqrt(X * X + Y * Y);
		public float Distance(Vec2f other) => (this - other).Length();

		public static Vec2f operator +(Vec2f a, Vec2f b) => new Vec2f(a.X + b.X, a.Y + b.Y);
		public static Vec2f operator -(Vec2f a, Vec2f b) => new Vec2f(a.X - b.X, a.Y - b.Y);
		public static Vec2f operator *(Vec2f a, float f) => new Vec2f(a.X * f, a.Y * f);
		public static Vec2f operator /(Vec2f a, float f) => new Vec2f(a.X / f, a.Y / f);
	}

	/// <summary>
	/// A colour of four channels from 0 to 1; the engine's calls take it as a uint ARGB.
	/// </summary>
	public struct QuadColor
	{
		public float R;
		public float G;
		public float B;
		public float A;

		public QuadColor(float r, float g, float b, float a = 1)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}

		public static QuadColor White => new QuadColor(1, 1, 1);
		public static QuadColor Black => new QuadColor(0, 0, 0);
		public static QuadColor Red => new QuadColor(1, 0, 0);
		public static QuadColor Green => new QuadColor(0, 1, 0);
		public static QuadColor Maroon => new QuadColor(0.5f, 0, 0);
		public static QuadColor Orange => new QuadColor(1, 0.65f, 0);

		public static explicit operator uint(QuadColor c) =>
			Channel(c.A) << 24 | Channel(c.R) << 16 | Channel(c.G) << 8 | Channel(c.B);

		static uint Channel(float value) => (uint)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
	}

	/// <summary>
	/// A 2D transform kept in a 4x4 matrix, rows as in DirectX: (M11 M12) and (M21 M22) turn and
	/// scale, (M41 M42) moves.
	/// </summary>
	public struct TMatrix4x4
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;
	}

	public enum MouseButtons
	{
		Left, Right, Middle
	}

	public enum TQuadShaderModel
	{
		qsm20
	}

	public enum TQuadBlendMode
	{
		qbmSrcAlpha
	}

	public enum TqfAlign
	{
		qfaLeft
	}

	public delegate void OnEvent();

	public delegate void TimerProcedure(ref double delta, uint id);

	public static class QuadEngine
	{
		/// <summary>
		/// This stub makes a managed device that draws with Windows Forms and GDI+, whereas the
		/// engine this file stands in for creates a native DirectX device.
		/// </summary>
		public static void CreateQuadDevice(out IQuadDevice device)
		{
			device = new QuadDevice();
		}
	}

	public interface IQuadDevice
	{
		void CreateWindow(out IQuadWindow window);
		void CreateRender(out IQuadRender render);
		void CreateTimer(out IQuadTimer timer);
		void CreateCamera(out IQuadCamera camera);
		void CreateAndLoadTexture(byte register, string filename, out IQuadTexture texture, int patternWidth, int patternHeight);
		void CreateAndLoadFont(string textureFilename, string mapFilename, out IQuadFont font);
		void SetOnErrorCallBack(IntPtr procedure);
		void ShowCursor(bool show);
		void SetCursorProperties(int hotSpotX, int hotSpotY, IQuadTexture texture);
	}

	public interface IQuadWindow
	{
		void SetSize(int width, int height);
		void SetOnClose(IntPtr procedure);
		void CreateInput(out IQuadInput input);
		uint GetHandle();
		void Start();
	}

	public interface IQuadRender
	{
		void Initialize(IntPtr handle, int width, int height, bool isFullscreen, TQuadShaderModel shaderModel);
		void BeginRender();
		void EndRender();
		void SetBlendMode(TQuadBlendMode mode);
		void Clear(uint color);
		void DrawPoint(ref Vec2f point, uint color);
		void DrawLine(ref Vec2f from, ref Vec2f to, uint color);
		void DrawQuadLine(ref Vec2f from, ref Vec2f to, float width1, float width2, uint color1, uint color2);
		void DrawCircle(ref Vec2f center, float radius, float innerRadius, uint color);
		void Polygon(ref Vec2f v1, ref Vec2f v2, ref Vec2f v3, ref Vec2f v4, uint color);
	}

	public interface IQuadTexture
	{
		int GetPatternCount();
		int GetPatternWidth();
		int GetPatternHeight();
		void DrawRotFrame(ref Vec2f position, float angle, float scale, ushort pattern, uint color);
	}

	public interface IQuadFont
	{
		void TextOut(ref Vec2f position, float scale, string text, uint color, TqfAlign align);
	}

	public interface IQuadTimer
	{
		void SetInterval(ushort milliseconds);
		void SetCallBack(IntPtr procedure);
		void SetState(bool enabled);
	}

	public interface IQuadInput
	{
		bool IsKeyDown(byte key);
		bool IsKeyPress(byte key);
		bool IsMouseDown(MouseButtons button);
		bool IsMouseClick(MouseButtons button);
		void GetMousePosition(out Vec2f position);
		void GetMouseVector(out Vec2f vector);
		void GetMouseWheel(out Vec2f vector);
		void Update();
	}
}
