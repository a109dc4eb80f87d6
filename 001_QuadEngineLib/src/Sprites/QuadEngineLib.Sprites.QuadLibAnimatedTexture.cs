/*
 * A texture that advances a fractional frame counter by AnimationSpeed times dt on each update.
 * The whole part of that counter is the frame to draw, and the counter wraps to 0 after the last
 * pattern.
 */
using QuadEngine;
using System;
using System.Linq;

namespace QuadEngineLib.Sprites
{
    public class QuadLibAnimatedTexture : QuadLibTexture
    {
        public float Frame { get; set; } = 0;
        public float AnimationSpeed { get; set; }
        private UInt16 FramesCountValue = 0;
        public UInt16 FramesCount
        {
            get
            {
                return FramesCountValue;
            }
            set
            {
                // The value is clamped to the pattern count: with 8 patterns, 10 becomes 8, and
                // with no texture it becomes 0.
                FramesCountValue = (UInt16)Math.Max(0, Math.Min(Texture?.GetPatternCount() ?? 0, value));
            }
        }

        /// <summary>
        /// A Frame of 2.7 gives frame 2.
        /// </summary>
        public UInt16 CurrentFrame => (UInt16)Math.Truncate(Frame);

        private void ConstructorInit(float animSpeed)
        {
            FramesCountValue = (UInt16)(Texture?.GetPatternCount() ?? 0);
            AnimationSpeed = animSpeed;
        }

        public QuadLibAnimatedTexture(IQuadTexture tex, float animSpeed = 0) : base(tex)
        {
            ConstructorInit(animSpeed);
        }
        public QuadLibAnimatedTexture(string filename, Vec2f frameSize, float animSpeed = 0) : this(MakeTexture(filename, frameSize), animSpeed)
        {
            ConstructorInit(animSpeed);
        }
        public override void Update(float dt)
        {
            base.Update(dt);
            // At speed 10 and dt 0.016, Frame grows by 0.16 per update, so each frame lasts about
            // six ticks.
            Frame += dt * AnimationSpeed;
            // Frame wraps once it passes the last pattern. With 4 frames it goes back to 0 when it
            // reaches 4.
            if (Frame >= FramesCount)
            {
                // Any overshoot is dropped: with 4 frames, 3.9 plus 0.16 restarts at 0, not at
                // 0.06. With a FramesCount of 0, Frame is reset on every update.
                this.Frame = 0;
            }
        }
        public static IQuadTexture MakeTexture(string filename, Vec2f frameSize)
        {
            IQuadTexture tex;
            // If either side of frameSize is zero, both sides are passed as 0; otherwise each side
            // is truncated to an int.
            if (frameSize.X == 0 || frameSize.Y == 0)
                Quad.Device.CreateAndLoadTexture(0, filename, out tex, 0, 0);
            else
                Quad.Device.CreateAndLoadTexture(0, filename, out tex, (int)frameSize.X, (int)frameSize.Y);
            return tex;
        }
    }
}
