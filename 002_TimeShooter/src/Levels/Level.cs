/*
 * Base for levels: keeps a list of houses that subclasses fill and update each frame.
 */
using System.Collections.Generic;
using TimeShooter.WorldScene.MapObjects;

namespace TimeShooter.Levels
{
    public abstract class Level
    {
        protected List<House> Map;

        public abstract void Update();

        public Level()
        {
            Map = new List<House>();
        }
    }
}
