// Stand-in for the native QuadEngine: the render, textures, font and camera on GDI+. Not the real
// engine.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace QuadEngine
{
	/// <summary>
	/// Draws into a back buffer of the window's size; EndRender puts it on the window.
	/// </summary>
	class QuadRender : IQuadRender
	{
		readonly QuadDevice Device;
		QuadWindow Window;
		Graphics Graphics;

		public QuadRender(QuadDevice device)
		{
			Device = device;
		}

		/// <summary>
		/// The graphics to draw with, through the camera while one is enabled.
		/// </summary>
		internal Graphics Canvas
		{
			get
			{
				if (Device.Camera == null)
					Graphics.ResetTransform();
				else
					Graphics.Transform = Device.Camera.Matrix;
				return Graphics;
			}
		}

		public void Initialize(IntPtr handle, int width, int height, bool isFullscreen, TQuadShaderModel shaderModel)
		{
			var buffer = new Bitmap(width, height);
			Graphics = Graphics.FromImage(buffer);
			Graphics.SmoothingMode = SmoothingMode.AntiAlias;
			Window = Control.FromHandle(handle) as QuadWindow;
			if (Window != null)
				Window.BackBuffer = buffer;
		}

		public void BeginRender()
		{
		}

		public void EndRender()
		{
			Graphics.Flush();
			Window?.Invalidate();
		}

		/// <summary>
		/// GDI+ always blends by the source's alpha.
		/// </summary>
		public void SetBlendMode(TQuadBlendMode mode)
		{
		}

		public void Clear(uint color) => Graphics.Clear(ToColor(color));

		public void DrawPoint(ref Vec2f point, uint color)
		{
			using (var brush = new SolidBrush(ToColor(color)))
				Canvas.FillRectangle(brush, point.X, point.Y, 1, 1);
		}

		public void DrawLine(ref Vec2f from, ref Vec2f to, uint color)
		{
			using (var pen = new Pen(ToColor(color)))
				Canvas.DrawLine(pen, from.X, from.Y, to.X, to.Y);
		}

		/// <summary>
		/// A line width1 wide at its start and width2 at its end, shaded from color1 to color2.
		/// </summary>
		public void DrawQuadLine(ref Vec2f from, ref Vec2f to, float width1, float width2, uint color1, uint color2)
		{
			float length = from.Distance(to);
			if (length == 0)
				return;
			var normal = new Vec2f(from.Y - to.Y, to.X - from.X) / length;
			var corners = new[] { from + normal * (width1 / 2), to + normal * (width2 / 2), to - normal * (width2 / 2), from - normal * (width1 / 2) };
			using (var brush = new LinearGradientBrush(ToPoint(from), ToPoint(to), ToColor(color1), ToColor(color2)))
				Canvas.FillPolygon(brush, Array.ConvertAll(corners, ToPoint));
		}

		/// <summary>
		/// The ring between innerRadius and radius; an inner radius of 0 fills the circle.
		/// </summary>
		public void DrawCircle(ref Vec2f center, float radius, float innerRadius, uint color)
		{
			if (innerRadius <= 0)
			{
				using (var brush = new SolidBrush(ToColor(color)))
					Canvas.FillEllipse(brush, center.X - radius, center.Y - radius, radius * 2, radius * 2);
				return;
			}
			float middle = (radius + innerRadius) / 2;
			using (var pen = new Pen(ToColor(color), radius - innerRadius))
				Canvas.DrawEllipse(pen, center.X - middle, center.Y - middle, middle * 2, middle * 2);
		}

		public void Polygon(ref Vec2f v1, ref Vec2f v2, ref Vec2f v3, ref Vec2f v4, uint color)
		{
			using (var brush = new SolidBrush(ToColor(color)))
				Canvas.FillPolygon(brush, new[] { ToPoint(v1), ToPoint(v2), ToPoint(v3), ToPoint(v4) });
		}

		internal static Color ToColor(uint argb) => Color.FromArgb((int)argb);
		internal static PointF ToPoint(Vec2f v) => new PointF(v.X, v.Y);
	}

	/// <summary>
	/// An image cut into patterns of the given size, numbered row by row.
	/// </summary>
	class QuadTexture : IQuadTexture
	{
		readonly QuadDevice Device;
		readonly Bitmap Image;
		readonly int PatternWidth;
		readonly int PatternHeight;

		public QuadTexture(QuadDevice device, Bitmap image, int patternWidth, int patternHeight)
		{
			Device = device;
			Image = image;
			PatternWidth = patternWidth > 0 ? Math.Min(patternWidth, image.Width) : image.Width;
			PatternHeight = patternHeight > 0 ? Math.Min(patternHeight, image.Height) : image.Height;
		}

		public int GetPatternCount() => Image.Width / PatternWidth * (Image.Height / PatternHeight);
		public int GetPatternWidth() => PatternWidth;
		public int GetPatternHeight() => PatternHeight;

		/// <summary>
		/// Position is the pattern's centre; the pattern is scaled, turned by angle (degrees) about it
		/// and tinted by the colour. It is placed by the canvas's transform, as libgdiplus draws
		/// DrawImage's corner-points form without that transform and the source rectangle's size.
		/// </summary>
		public void DrawRotFrame(ref Vec2f position, float angle, float scale, ushort pattern, uint color)
		{
			int columns = Image.Width / PatternWidth;
			int frame = pattern % GetPatternCount();
			var canvas = Device.Render.Canvas;
			var saved = canvas.Transform;
			canvas.TranslateTransform(position.X, position.Y);
			canvas.RotateTransform(angle);
			canvas.ScaleTransform(scale, scale);
			canvas.TranslateTransform(-PatternWidth / 2f, -PatternHeight / 2f);
			using (var attributes = new ImageAttributes())
			{
				var tint = QuadRender.ToColor(color);
				attributes.SetColorMatrix(new ColorMatrix { Matrix00 = tint.R / 255f, Matrix11 = tint.G / 255f, Matrix22 = tint.B / 255f, Matrix33 = tint.A / 255f });
				canvas.DrawImage(Image, new Rectangle(0, 0, PatternWidth, PatternHeight), frame % columns * PatternWidth, frame / columns * PatternHeight,
					PatternWidth, PatternHeight, GraphicsUnit.Pixel, attributes);
			}
			canvas.Transform = saved;
		}
	}

	class QuadFont : IQuadFont
	{
		readonly QuadDevice Device;

		public QuadFont(QuadDevice device)
		{
			Device = device;
		}

		public void TextOut(ref Vec2f position, float scale, string text, uint color, TqfAlign align)
		{
			using (var font = new Font(FontFamily.GenericSansSerif, 12 * scale, GraphicsUnit.Pixel))
			using (var brush = new SolidBrush(QuadRender.ToColor(color)))
				Device.Render.Canvas.DrawString(text, font, brush, position.X, position.Y);
		}
	}

	/// <summary>
	/// Keeps what it is set to; while enabled, the render draws through it.
	/// </summary>
	class QuadCamera : IQuadCamera
	{
		readonly QuadDevice Device;
		Vec2f Position;
		float Angle;
		float Scale = 1;

		public QuadCamera(QuadDevice device)
		{
			Device = device;
		}

		/// <summary>
		/// From the world to the window: moved by -Position, turned by Angle, then scaled.
		/// </summary>
		internal Matrix Matrix
		{
			get
			{
				var matrix = new Matrix();
				matrix.Scale(Scale, Scale);
				matrix.Rotate(Angle);
				matrix.Translate(-Position.X, -Position.Y);
				return matrix;
			}
		}

		public void SetScale(float scale) => Scale = scale;
		public void Rotate(float angle) => Angle += angle;
		public void Translate(ref Vec2f distance) => Position += distance;
		public void SetAngle(float angle) => Angle = angle;
		public void SetPosition(ref Vec2f position) => Position = position;
		public void GetPosition(out Vec2f position) => position = Position;
		public float GetAngle() => Angle;
		public float GetScale() => Scale;
		public void Enable() => Device.Camera = this;

		public void Reset()
		{
			Position = new Vec2f(0, 0);
			Angle = 0;
			Scale = 1;
		}

		public void Disable()
		{
			if (Device.Camera == this)
				Device.Camera = null;
			Reset();
		}

		public void GetMatrix(out TMatrix4x4 matrix4x4)
		{
			float[] e = Matrix.Elements;
			matrix4x4 = new TMatrix4x4 { M11 = e[0], M12 = e[1], M21 = e[2], M22 = e[3], M33 = 1, M41 = e[4], M42 = e[5], M44 = 1 };
		}

		public void Project(ref Vec2f vec, out Vec2f projectedVec)
		{
			var points = new[] { QuadRender.ToPoint(vec) };
			Matrix.TransformPoints(points);
			projectedVec = new Vec2f(points[0].X, points[0].Y);
		}
	}
}
