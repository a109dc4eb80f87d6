/*
 * An abstract physics scene that creates its Box2D world from a fixed gravity on each Start,
 * clears the screen to black before drawing, and toggles the physics debug view with TAB.
 * WorldObject ties a physics object to the first World scene registered with the game.
 * WorldSpritedObject adds an optional sprite that follows the object's position and angle.
 */
using Box2D.Dynamics;
using QuadEngineLib.Objects;
using QuadEngineLib.Physics;
using QuadEngineLib.Sprites;
using System;

namespace QuadEngineLib.Scenes.WorldScene
{
    public abstract class World : QuadLibScene
    {
        public abstract void CreatePlayer(QuadEngine.Vec2f pos);
        public QuadEngine.Vec2f Gravity { get; }
        public World(QuadEngine.Vec2f gravity) : base()
        {
            Gravity = gravity;
        }
        public override void Start()
        {
            base.Start();
            // The physics world is built after the objects have started, and every Start builds a
            // new one.
            SetPhysSettings(Gravity);
        }
        public override void Update(float dt)
        {
            base.Update(dt);
            if (Quad.Input.IsKeyPress(Input.QuadLibKey.TAB))
            {
                // TAB only switches between None and Some; Full is never chosen here.
                PhysDebugShowingLevel = PhysDebugShowingLevel == DebugShowingLevel.None ? DebugShowingLevel.Some : DebugShowingLevel.None;
            }
        }
        public override void Draw()
        {
            // The screen is cleared first, so base.Draw paints the objects and the debug view onto
            // a blank frame.
            Quad.Render.Clear((uint)QuadEngine.QuadColor.Black);
            base.Draw();
        }
    }

    public class WorldObject : QuadLibPhysObject
    {
        public World Place { get; }
        public WorldObject(QuadEngine.Vec2f pos, float angle)
        {
            // Gets the first World registered through AddScene, or null when none is registered.
            Place = Quad.Game.GetScene<World>();
            Position = pos;
            Angle = angle;
            Size = new QuadEngine.Vec2f(1, 1);
        }
    }
    public class WorldSpritedObject : WorldObject
    {
        public QuadLibSprite Sprite;
        public WorldSpritedObject(String spriteName, QuadEngine.Vec2f pos, float angle, float scale) : base(pos, angle)
        {
            // An unknown spriteName gives a textureless sprite of size (0,0). Size is half the
            // scaled pattern size, so a 64x32 pattern at scale 2 gives a Size of 64x32.
            this.Sprite = new QuadLibSprite(Quad.Game.Textures.GetTexture(spriteName), pos, angle, scale);
            Size = (Sprite.Size / 2);
        }
        public WorldSpritedObject(QuadEngine.Vec2f pos, float angle) : base(pos, angle)
        {
            Sprite = null;
            Size = new QuadEngine.Vec2f(0, 0);
        }
        QuadEngine.Vec2f pos;
        public override void Start()
        {
            base.Start();
            Sprite?.Start();
        }
        public override void Draw()
        {
            base.Draw();
            Sprite?.Draw();
        }
        public override void Update(float dt)
        {
            base.Update(dt);
            Sprite?.Update(dt);
        }
        public override void Dispose()
        {
            base.Dispose();
            Sprite?.Dispose();
        }
        protected override void SetAngle(float angle)
        {
            base.SetAngle(angle);
            // Sprite is null when the object is built by the second constructor.
            if (Sprite == null)
                return;
            Sprite.Angle = angle;
        }

        protected override void SetPosition(QuadEngine.Vec2f pos)
        {
            base.SetPosition(pos);
            if (Sprite == null)
                return;
            Sprite.Position = pos;
        }
    }
}
