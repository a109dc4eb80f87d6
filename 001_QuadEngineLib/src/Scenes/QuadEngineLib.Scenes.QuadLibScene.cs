/*
 * Holds a scene's objects sorted by ZIndex, starts newly added objects on the next tick, and
 * updates and draws them all. It also runs delayed actions. Once SetPhysSettings has been called,
 * it steps a Box2D world and draws its debug view. Start starts every object present, while
 * objects added later wait in a pending list that Update starts before updating. Dispose disposes
 * the objects and removes the scene from Quad.Game.
 */
using Box2D.Callbacks;
using Box2D.Dynamics;
using QuadEngineLib.Objects;
using QuadEngineLib.Physics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadEngineLib.Scenes
{
    /// <summary>
    /// How much of the physics world a scene draws over itself: nothing, joints and centres, or all.
    /// </summary>
    public enum DebugShowingLevel
    {
        None, Some, Full
    }

    public abstract class QuadLibScene : QuadEngineLib.Objects.QuadLibObject
    {
        private bool IsStarted = false;
        public bool IsVisible = false;
        private List<QuadLibObject> Objects;
        /// <summary>
        /// Null until SetPhysSettings is called, and Update and Draw skip physics while it is null.
        /// </summary>
        public World PhysWorld = null;

        
        private DebugShowingLevel PhysDebugLevelValue = DebugShowingLevel.None;
        public DebugShowingLevel PhysDebugShowingLevel
        {
            get
            {
                return PhysDebugLevelValue;
            }
            // Uses DebugDrawer, which only SetPhysSettings creates, so set this only after the
            // physics world exists.
            set
            {
                PhysDebugLevelValue = value;
                SetB2DDebugShowing();
            }
        }

        /// <summary>
        /// Objects added since the last Start or tick that have not been started yet.
        /// </summary>
        List<QuadLibObject> ObjectNeedStarted;

        DebugDraw DebugDrawer;

        List<QuadLibWaiter> Waiters;
        public QuadLibScene()
        {
            this.Objects = new List<QuadLibObject>();
            Waiters = new List<QuadLibWaiter>();
            ObjectNeedStarted = new List<QuadLibObject>();
        }
        /// <summary>
        /// The whole list is sorted again on every add.
        /// </summary>
        public void AddObject(QuadLibObject obj)
        {
            this.Objects.Add(obj);
            UpdateZIndex();
            ObjectNeedStarted.Add(obj);
        }
        public void RemoveObject(QuadLibObject obj)
        {
            this.Objects.Remove(obj);
            ObjectNeedStarted.Remove(obj);
        }
        /// <summary>
        /// This overload is chosen only when the argument's static type is QuadLibPhysObject. A
        /// physics object passed as a QuadLibObject takes the other overload, and its body stays in
        /// the world.
        /// </summary>
        public void RemoveObject(QuadLibPhysObject obj)
        {
            if (PhysWorld != null && obj.PhysBody != null)
            {
                PhysWorld.DestroyBody(obj.PhysBody);
            }
            RemoveObject((QuadLibObject)obj);
        }
        /// <summary>
        /// Returns a copy, so callers can change the scene while iterating over it.
        /// </summary>
        public List<QuadLibObject> GetObjects()
        {
            return this.Objects.ToList();
        }

        internal void UpdateZIndex()
        {
            // Sorts by ascending ZIndex, and Draw follows this order, so a higher ZIndex is drawn
            // on top. List.Sort is not stable, so objects with equal ZIndex may swap places after
            // an add.
            this.Objects.Sort((x, y) => { return x.ZIndex - y.ZIndex; });
        }

        public override void Start()
        {
            base.Start();
            // Objects started here are no longer pending; one that a Start adds stays pending.
            ObjectNeedStarted.Clear();
            Objects.ToList().ForEach(o => o.Start());
            IsStarted = true;
        }
        public virtual void Activate(bool hidePrevScene = true, bool doSceneStart = true)
        {
            Quad.Game.SelectScene(this, hidePrevScene, doSceneStart);
        }

        public override void Update(float dt)
        {
            try
            {
                base.Update(dt);
                // The pending list is copied and cleared before any object starts. An object added
                // by another object's Start therefore waits for the next tick instead of changing
                // the list being walked.
                var ons = ObjectNeedStarted.ToList();
                ObjectNeedStarted.Clear();
                ons.ForEach(o => o.Start());
                Objects.ToList().ForEach(o => o.Update(dt));
                // Finished waiters are removed right after waiting, so each action runs only on
                // the tick its time is reached.
                Waiters.ToList().ForEach(w => w.Wait(dt));
                Waiters.ToList().Where(w => w.IsFinished).ToList().ForEach(w => Waiters.Remove(w));
                // Three Box2D steps of dt each, with 10 velocity and 10 position iterations. One
                // tick of 0.016 therefore advances the physics by 0.048.
                for (int i = 0; i < 3; i++)
                {
                    PhysWorld?.Step(dt, 10, 10);
                }

                
            }
            catch (Exception e)
            {
                // The rest of this tick is skipped; the exception is reported, not dropped.
                System.Diagnostics.Debug.WriteLine(e);
            }
        }
        public override void Draw()
        {
            base.Draw();
            // The physics debug view is drawn after the objects, over them.
            Objects.ToList().ForEach(o => { o.Draw(); });
            PhysWorld?.DrawDebugData();
        }

        public override void Dispose()
        {
            base.Dispose();
            Objects.ForEach(o => {
                if (o == null)
                    return;
                o.Dispose();
            });
            Objects.Clear();
            // Removes this scene from the game's list so Quad no longer draws it.
            Quad.Game.RemoveScene(this);
        }

        public void SetPhysSettings(QuadEngine.Vec2f gravity)
        {
            // Each call replaces the world, and the new world holds none of the previous world's
            // bodies.
            PhysWorld = new World(gravity.ToVec2());
            PhysWorld.AllowSleep = true;
            DebugDrawer = new QuadBox2DDebugDrawer();
            PhysWorld.DebugDraw = DebugDrawer;
        }
        private void SetB2DDebugShowing() 
        {
            switch (PhysDebugLevelValue)
            {
                case DebugShowingLevel.Some:
                    // Some shows joints, centres of mass and the broad-phase tree; Full adds
                    // bounding boxes, contact pairs and shapes.
                    DebugDrawer.Flags = DebugDraw.DrawFlags.e_jointBit | DebugDraw.DrawFlags.e_centerOfMassBit | DebugDraw.DrawFlags.e_dynamicTreeBit;
                    break;
                case DebugShowingLevel.Full:
                    DebugDrawer.Flags =
                         DebugDraw.DrawFlags.e_aabbBit
                         | DebugDraw.DrawFlags.e_centerOfMassBit
                         | DebugDraw.DrawFlags.e_jointBit
                         | DebugDraw.DrawFlags.e_pairBit
                         | DebugDraw.DrawFlags.e_shapeBit
                         | DebugDraw.DrawFlags.e_dynamicTreeBit;
                    break;
                default:
                    DebugDrawer.Flags = (DebugDraw.DrawFlags)0;
                    break;
            }
        }

        /// <summary>
        /// The seconds are counted from the dt values passed to Update, not from the wall clock.
        /// </summary>
        public void DoAfterSeconds(float seconds, Action action)
        {
            Waiters.Add(new QuadLibWaiter(seconds, action));
        }
    }
}
