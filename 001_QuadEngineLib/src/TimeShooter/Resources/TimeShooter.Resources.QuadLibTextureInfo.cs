/*
 * Describes a texture to load: its cache name, its file, its frame size and its animation speed.
 */
using System;

namespace TimeShooter.Resources
{
    public class QuadLibTextureInfo
    {
        public readonly string Name;
        public readonly string Filename;
        public readonly Int32 FrameWidth = 0;
        public readonly Int32 FrameHeight = 0;
        public readonly float AnimSpeed = 0;
        /// <summary>
        /// Frame size and speed stay 0 here. The container passes those zeros to the device and
        /// sets AnimationSpeed to 0, so the texture does not animate.
        /// </summary>
        public QuadLibTextureInfo(string name, string filename)
        {
            this.Name = name;
            this.Filename = filename;
        }
        public QuadLibTextureInfo(string name, string filename, Int32 frameWidth, Int32 frameHeight, float animSpeed)
        {
            this.Name = name;
            this.Filename = filename;
            this.FrameWidth = frameWidth;
            this.FrameHeight = frameHeight;
            this.AnimSpeed = animSpeed;
        }
    }
}
