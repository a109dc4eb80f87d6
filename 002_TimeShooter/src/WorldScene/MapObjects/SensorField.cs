/*
 * Detects objects entering and leaving an area through physics contacts. OnCollide marks each
 * touching object as present and raises EnterObject the first time. Each Update removes objects
 * that were not touched since the previous Update and raises ExitObject, then clears every mark.
 * An object therefore leaves one Update after its contacts stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuadEngine;
using QuadEngineLib;
using QuadEngineLib.Physics;
using QuadEngineLib.Scenes.WorldScene;

namespace TimeShooter.WorldScene.MapObjects
{
    public class SensorField : WorldSpritedObject
    {
        #region Fields
        /// <summary>
        /// Maps each object inside to whether it touched the sensor since the last Update.
        /// </summary>
        protected Dictionary<WorldObject, bool> InnerObjects;
        /// <summary>
        /// Corners of the sensor box relative to its position; SetObjectsMonitoring uses them to
        /// build the shape.
        /// </summary>
        public Vec2f BoxLow;
        public Vec2f BoxHigh;
        #endregion

        #region Events
        public delegate void SensorFieldEventDelegate(SensorFieldEventArgs e);

        public event SensorFieldEventDelegate EnterObject;
        public event SensorFieldEventDelegate ExitObject;
        #endregion 

        #region constructors
        private void SensorInit()
        {
            InnerObjects = new Dictionary<WorldObject, bool>();
            this.Place.AddObject(this);
            SetPhysics(BodyType.Dynamic);
        }

        public SensorField(Vec2f pos, float angle) : base(pos, angle)
        {
            SensorInit();
        }

        public SensorField(string spriteName, Vec2f pos, float angle, float scale) : base(spriteName, pos, angle, scale)
        {
            SensorInit();
            BoxLow = new Vec2f(0, 0);
            // With a sprite, the box defaults to the sprite size.
            BoxHigh = Sprite.Size;

        }
        #endregion

        public virtual void SetObjectsMonitoring()
        {
            // Replaces any earlier shape, so the method can be called again after the box changes.
            ClearShapes();
            AddPolygonShape(1, 0.3f, .1f, new []
            {BoxLow, BoxHigh}, true);
        }

        public List<WorldObject> GetInnerObjects()
        {
            return InnerObjects.Keys.ToList();
        }

        protected override void OnCollide(List<CollideInfo> contacts)
        {
            base.OnCollide(contacts);
            foreach (var io in contacts.Where(c => c.OtherObject is WorldObject))
            {
                var o = io.OtherObject as WorldObject;
                // Objects without active physics and static bodies such as walls are ignored.
                if (!o.IsPhysEnabled || !o.HasPhysBody || o.IsStatic)
                    continue;
                // Doors are skipped so a door never counts as entering.
                if(o is Door)
                    continue;
                if (InnerObjects.ContainsKey(o))
                {
                    InnerObjects[o] = true;
                }
                else
                {
                    InnerObjects.Add(o, true);
                    EnterObject?.Invoke(new SensorFieldEventArgs(this, o));
                }
            }
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            // Works on a copy because the dictionary is changed while it is walked.
            var oldState = InnerObjects.ToDictionary(io => io.Key, io => io.Value);
            foreach (var od in oldState.Where(od => od.Value == false))
            {
                InnerObjects.Remove(od.Key);
                ExitObject?.Invoke(new SensorFieldEventArgs(this, od.Key));
            }
            // Takes a new copy after removals, then resets all marks for the next round of
            // contacts.
            oldState = InnerObjects.ToDictionary(io => io.Key, io => io.Value);
            foreach (var od in oldState)
            {
                InnerObjects[od.Key] = false;
            }
        }
    }
     
    public class SensorFieldEventArgs : EventArgs
    {
        public SensorField Field;
        public WorldObject Object;

        public SensorFieldEventArgs(SensorField field, WorldObject o)
        {
            this.Field = field;
            this.Object = o;
        }
    }
}
