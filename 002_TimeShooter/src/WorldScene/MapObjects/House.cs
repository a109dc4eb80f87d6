/*
 * A house is a sensor field that owns walls placed relative to its position. Moving the house
 * moves its walls, and SetObjectsMonitoring sizes the sensor to fit all of them.
 */
using System.Collections.Generic;
using System.Linq;
using QuadEngine;

namespace TimeShooter.WorldScene.MapObjects
{
    public class House : SensorField
    {
        private readonly List<Wall> Walls;
        public QuadColor NewWallColorDefault;
        /// <summary>
        /// Used only by the two-point AddWall overload.
        /// </summary>
        public float NewWallWidthDefault = 1;

        public House(Vec2f pos)
            : base(pos, 0)
        {
            Walls = new List<Wall>();
            NewWallColorDefault = QuadColor.Black;
        }

        public void AddWall(Vec2f point1, Vec2f point2)
        {
            AddWall(point1, point2, NewWallWidthDefault, NewWallColorDefault);
        }

        public void AddWall(Vec2f point1, Vec2f point2, float width, QuadColor color)
        {
            var wall = new Wall(point1, point2, width, color);
            AddWall(wall);
        }

        public void AddWall(Wall wall)
        {
            Walls.Add(wall);
            wall.Owner = this;
            
            // Shifts wall points from house-relative to world coordinates, so callers pass points
            // relative to the house.
            wall.Move(Position);

        }

        protected override void SetPosition(Vec2f pos)
        {
            var diff = pos - Position;
            base.SetPosition(pos);
            // Walls is still null if this runs before the constructor body assigns it.
            if (Walls == null) return;
            // Shifts every wall by the same offset as the house.
            Walls.ForEach(w => w.Move(diff));
        }

        public  void SetObjectsMonitoring()
        {
            // With no walls the sensor keeps no shape.
            if (!Walls.Any())
                return;
            var min = Walls.First();
            BoxLow = GetWallMinPoint(min);
            BoxHigh = GetWallMaxPoint(min);
            // Grows the box over all wall endpoints. Wall width is not included.
            for (int i = 1; i < Walls.Count; i++)
            {
                var low = GetWallMinPoint(Walls[i]);
                var high = GetWallMaxPoint(Walls[i]);
                BoxLow = new Vec2f(System.Math.Min(BoxLow.X, low.X), System.Math.Min(BoxLow.Y, low.Y));
                BoxHigh = new Vec2f(System.Math.Max(BoxHigh.X, high.X), System.Math.Max(BoxHigh.Y, high.Y));
            }
            // Converts the world-space box back to house-relative coordinates for the sensor
            // shape.
            BoxLow -= Position; BoxHigh -= Position;
            base.SetObjectsMonitoring();
        }

        private Vec2f GetWallMinPoint(Wall wall)
        {
            return new Vec2f(System.Math.Min(wall.Position.X, wall.PosTo.X),
                System.Math.Min(wall.Position.Y, wall.PosTo.Y));
        }

        private Vec2f GetWallMaxPoint(Wall wall)
        {
            return new Vec2f(System.Math.Max(wall.Position.X, wall.PosTo.X),
                             System.Math.Max(wall.Position.Y, wall.PosTo.Y));
        }
    }
}
