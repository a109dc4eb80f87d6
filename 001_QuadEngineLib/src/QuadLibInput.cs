/*
 * Wraps another IQuadInput and forwards every call to it unchanged. It adds overloads that take
 * any number of QuadLibKey values and report whether any of them is down or pressed. It also adds
 * mouse getters that return the vector directly instead of through an out parameter.
 */
using System.Linq;

using QuadEngine;

namespace QuadEngineLib
{
    public enum QuadLibKey:byte
    {
        Enter = 13,
        /// <summary>
        /// Up, Right and Down take 38, 39 and 40 by implicit increment from Left, so inserting a
        /// member here would shift their codes.
        /// </summary>
        Left = 37, Up, Right, Down,
        W = 87, A = 65, S = 83, D = 68
    }

    public class QuadLibInput:IQuadInput
    {
        /// <summary>
        /// Target of every forwarded call; the class keeps no other state.
        /// </summary>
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
            // True when at least one listed key is down; Any stops at the first hit, and an empty
            // argument list yields false.
            return keys.Any(key => IsKeyDown((byte)key));
        }

        public bool IsKeyPress(byte AKey)
        {
            return BaseInput.IsKeyPress(AKey);
        }
        public bool IsKeyPress(params QuadLibKey[] keys) 
        {
            // Same any-of rule as the IsKeyDown overload, so it also returns false when no keys
            // are given.
            return keys.Any(key => IsKeyPress((byte)key));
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
        /// Wraps the out-parameter form so the position can be used as an expression; the two
        /// getters below follow the same pattern.
        /// </summary>
        public Vec2f GetMousePosition() {
            GetMousePosition(out Vec2f result);
            return result;
        }

        public Vec2f GetMouseVector() {
            GetMouseVector(out Vec2f result);
            return result;
        }

        public Vec2f GetMouseWheel() {
            GetMouseWheel(out Vec2f result);
            return result;
        }
    }
}
