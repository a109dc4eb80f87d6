/*
 * A time bubble is a slow bullet whose area slows other objects' bullets. Bullet multiplies its
 * speed by TimeDelay while inside one.
 */
using System.Linq;
using QuadEngine;
using QuadEngineLib.Physics;
using QuadEngineLib.Scenes.WorldScene;
using TimeShooter.WorldScene.Units;

namespace TimeShooter.WorldScene.Bullets
{
    public class Bubble : BulletBase
    {
        public float TimeDelay = 0.1f;
        public Bubble(Man owner, Vec2f pos) :
            base(owner, "TimeBubble", pos, 0, 0.2f, 30)
        {
        }

        public static Bubble FindBubble(WorldObject obj)
        {
            // Returns the first bubble whose centre lies within half its sprite width of obj and
            // whose owner is not obj, or null.
            return TimedWorld.TimedPlace.GetObjects().OfType<Bubble>().FirstOrDefault(b => (object)obj != b.Owner && b.Position.Distance(obj.Position) < b.Sprite.Size.X / 2);
        }

    }
}
