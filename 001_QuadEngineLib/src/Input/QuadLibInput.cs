/*
 * Wraps an engine input object. Every IQuadInput member forwards to the wrapped instance, and the
 * extra overloads add named keys and return-value forms of the out-parameter mouse queries. The
 * key overloads are true when any listed key is down or pressed, so IsKeyDown(QuadLibKey.W,
 * QuadLibKey.Up) covers both bindings. With no keys passed, they return false.
 */
using System.Linq;
using QuadEngine;

namespace QuadEngineLib.Input
{
	/// <summary>
	/// Virtual-key codes of the keys the library and the game read.
	/// </summary>
	public enum QuadLibKey : byte
	{
		TAB = 9, Enter = 13, Space = 32,
		/// <summary>
		/// Up, Right and Down follow Left in order, so they take 38, 39 and 40.
		/// </summary>
		Left = 37, Up, Right, Down,
		W = 87, A = 65, S = 83, D = 68
	}

	public class QuadLibInput : IQuadInput
	{
		private IQuadInput BaseInput;

		public QuadLibInput(IQuadInput baseInput)
		{
			BaseInput = baseInput;
		}

		public bool IsKeyDown(byte AKey)
		{
			return BaseInput.IsKeyDown(AKey);
		}

		public bool IsKeyDown(params QuadLibKey[] keys)
		{
			return keys.Any(key => IsKeyDown((byte) key));
		}

		public bool IsKeyPress(byte AKey)
		{
			return BaseInput.IsKeyPress(AKey);
		}

		public bool IsKeyPress(params QuadLibKey[] keys)
		{
			return keys.Any(key => IsKeyPress((byte) key));
		}

		public bool IsMouseDown(MouseButtons button)
		{
			return BaseInput.IsMouseDown(button);
		}

		public bool IsMouseClick(MouseButtons button)
		{
			return BaseInput.IsMouseClick(button);
		}

		public void GetMousePosition(out Vec2f position)
		{
			BaseInput.GetMousePosition(out position);
		}

		public void GetMouseVector(out Vec2f vector)
		{
			BaseInput.GetMouseVector(out vector);
		}

		public void GetMouseWheel(out Vec2f vector)
		{
			BaseInput.GetMouseWheel(out vector);
		}

		public void Update()
		{
			BaseInput.Update();
		}

		/// <summary>
		/// Calls the out overload, so the result comes from the same wrapped input.
		/// </summary>
		public Vec2f GetMousePosition()
		{
			Vec2f pos;
			GetMousePosition(out pos);
			return pos;
		}

		public Vec2f GetMouseVector()
		{
			Vec2f vec;
			GetMouseVector(out vec);
			return vec;
		}

		public Vec2f GetMouseWheel()
		{
			Vec2f wheel;
			GetMouseWheel(out wheel);
			return wheel;
		}
	}
}
