/*
 * Base for scene objects, with Start, Update, Draw and Dispose hooks that do nothing unless
 * overridden. Changing ZIndex notifies the current scene through UpdateZIndex.
 */
using System;

namespace QuadEngineLib
{
    public abstract class QuadLibObject : IDisposable
    {
        public QuadLibObject() { }

        public virtual void Start() { }
        public virtual void Update(double dt) { }
        public virtual void Draw() { }

        public int ZIndex 
        {
            get { return ZIndexValue; }
            set 
            {
                // Skipping equal values avoids a scene-wide UpdateZIndex call when nothing
                // changed.
                if (value == ZIndexValue)
                    return;

                ZIndexValue = value;
                Quad.Game.CurrentScene.UpdateZIndex();
            }
        }
        private int ZIndexValue = 0;

        public virtual void Dispose() { }
    }
}
