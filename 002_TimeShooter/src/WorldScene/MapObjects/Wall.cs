/*
 * A wall is a static physics line from Position to PosTo, drawn Width wide in Color.
 */
using QuadEngine;
using QuadEngineLib;
using QuadEngineLib.Scenes.WorldScene;

namespace TimeShooter.WorldScene.MapObjects
{
    public class Wall : WorldObject
    {
        public Vec2f PosTo { get; set; }
        public float Width { get; set; }
        public QuadColor Color { get; set; }
        /// <summary>
        /// Set by House.AddWall.
        /// </summary>
        public House Owner { get; set; }

        public Wall(Vec2f pos, Vec2f posTo, float width, QuadColor color) : base(pos, 0)
        {
            PosTo = posTo;
            Width = width;
            Color = color;
            // Each wall adds itself to the place and becomes a static body when created.
            this.Place.AddObject(this);
            SetPhysics(QuadEngineLib.Physics.BodyType.Static);
            SetShape();
        }

        protected virtual void SetShape()
        {
            // Three points make a box along the line from the wall origin to PosTo, Width wide like
            // the drawn line.
            AddPolygonShape(1, 1, 0.5f, new[] { new Vec2f(0, 0), PosTo - Position, new Vec2f(Width, Width) }, false);
        }

        public void Move(Vec2f vec)
        {
            // Shifts both ends so the wall keeps its length and direction.
            Position += vec;
            PosTo += vec;
        }

        public override void Draw()
        {
            base.Draw();
            var pos = Position;
            var posTo = PosTo;
            Quad.Render.DrawQuadLine(ref pos, ref posTo, Width, Width, (uint)Color, (uint)Color);
        }
    }
}
