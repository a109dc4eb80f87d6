/*
 * A name-keyed cache of animated textures. Loading a name that is already stored returns the
 * stored entry without reading the file. Otherwise the file is loaded through Quad's device, using
 * the frame size and speed from its description.
 */
using System;
using System.Collections.Generic;

namespace QuadEngineLib.Sprites
{
    //--------------------- QuadLibTexturesContainer -------------------
    public class QuadLibTexturesContainer : Dictionary<string, QuadLibAnimatedTexture>, IDisposable
    {
        public QuadLibAnimatedTexture LoadTexture(string filename, string name)
        {
            // A null or empty name makes the filename the key.
            if (string.IsNullOrEmpty(name))
                name = filename;
            return LoadTexture(new TimeShooter.Resources.QuadLibTextureInfo(name, filename));
        }
        public QuadLibAnimatedTexture LoadTexture(TimeShooter.Resources.QuadLibTextureInfo texInfo)
        {
            // Only the name is compared, so a different filename under a name that is already
            // stored is ignored.
            if (ContainsKey(texInfo.Name))
                return this[texInfo.Name];
            else
            {
                QuadEngine.IQuadTexture tex;
                Quad.Device.CreateAndLoadTexture(0, texInfo.Filename, out tex, texInfo.FrameWidth, texInfo.FrameHeight);
                QuadLibAnimatedTexture texture = new QuadLibAnimatedTexture(tex)
                {
                    AnimationSpeed = texInfo.AnimSpeed
                };
                this.Add(texInfo.Name, texture);
                return texture;
            }
        }
        public QuadLibAnimatedTexture GetTexture(String name)
        {
            // Returns null for an unknown name instead of throwing.
            if (!ContainsKey(name))
                return null;
            else
                return this[name];
        }

        /// <summary>
        /// Only empties the dictionary.
        /// </summary>
        public void Dispose()
        {
            base.Clear();
        }

        /// <summary>
        /// When the list repeats a name, the first entry is kept.
        /// </summary>
        public void LoadTextures(List<TimeShooter.Resources.QuadLibTextureInfo> textures)
        {
            foreach (var tex in textures)
                this.LoadTexture(tex);
        }
    }

}
