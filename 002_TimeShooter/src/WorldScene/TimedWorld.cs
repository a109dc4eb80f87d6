/*
 * The world scene that drives time travel. UniverseTime grows by dt on every Update. Men who
 * jumped back in time are kept as prototypes, and Update picks one of them each frame; whenever
 * that pick changes, a bot is built to replay the prototype's history. TimedPlace gives units a
 * static handle to this world.
 */
namespace TimeShooter.WorldScene
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using QuadEngine;

    using QuadEngineLib.Scenes.WorldScene;

    using TimeShooter.Levels;
    using TimeShooter.WorldScene.Units;

    public class TimedWorld : World
    {
        public float UniverseTime = 0.0F;

        private List<BacktimeMan> TimedMenPrototypes;

        private BacktimeMan WaitManForCreation;

        public TimedWorld()
            : base(new Vec2f(0, 0))
        {
            TimedMenPrototypes = new List<BacktimeMan>();
            TimedPlace = this;
        }

        public PlayerMan Player;

        public static TimedWorld TimedPlace { get; private set; }

        public Level CurrentLevel;

        public override void Start()
        {
            base.Start();
            CreatePlayer(new Vec2f(100, 100));
            CurrentLevel = new Level1();
        }

        public override void CreatePlayer(Vec2f pos)
        {
            // The new PlayerMan adds itself to the place in the Man constructor, so creation is
            // skipped while the current Player is still among the objects.
            if (GetObjects().Contains(Player))
            {
                return;
            }

            Player = new PlayerMan("Player", pos, 0F, 0.3F);
        }
        public override void Update(float dt)
        {
            base.Update(dt);

            // Picks the last prototype starting no later than UniverseTime + 0.1, or else the
            // first. For example, with starts 0 and 5, time 3 picks the first and 4.95 already
            // picks the second. An empty list gives null.
            var lastTimedMan = TimedMenPrototypes.LastOrDefault(m => m.GetStartedTime() <= UniverseTime + 0.1)
                               ?? TimedMenPrototypes.FirstOrDefault();
            if (WaitManForCreation != lastTimedMan)
            {
                if (lastTimedMan != null)
                {
                    BacktimeMan.CreateBotFrom(lastTimedMan);
                }

                // Remembering the pick spawns one bot per change rather than one per frame.
                WaitManForCreation = lastTimedMan;
            }

            CurrentLevel.Update();
            UniverseTime += dt;
        }
        /// <summary>
        /// Starts the man's teleport at his start time plus the jump. After TeleportDuration it
        /// stores him as a prototype, rewinds UniverseTime to the first prototype's start, and
        /// clears the pick so Update spawns again.
        /// </summary>
        public void TimeWent(BacktimeMan man, float time)
        {
            man.TeleportStart(time + man.GetStartedTime());
            DoAfterSeconds(
                man.TeleportDuration,
                delegate
                {
                    TimedMenPrototypes.Add(man);
                    UniverseTime = TimedMenPrototypes.FirstOrDefault().GetStartedTime();
                    WaitManForCreation = null;
                });
            man.TeleportFinish();
        }
    }
}
