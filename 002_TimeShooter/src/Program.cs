/*
 * Starts the game. It initializes the engine with 800 by 600, loads every listed texture and
 * registers a game-over scene and the TimedWorld scene, selecting the world. It then replaces the
 * system cursor with the "Cursor" texture and runs the engine until Start returns.
 */
namespace TimeShooter
{
    using System.Windows.Forms;

    using QuadEngine;

    using static QuadEngineLib.Quad;

    using TimeShooter.Resources;
    using TimeShooter.WorldScene;

    internal static class Program
    {
        private static void Main()
        {
            Game.Init(false, 800, 600);
            Game.Textures.LoadTextures(TexturesResourcesList.GetAllTextures());

            // TimedWorld's constructor sets the static TimedWorld.TimedPlace, and every
            // BacktimeMan constructor reads UniverseTime through it.
            using (var world = new TimedWorld())
            {
                InitScenes(world);
                Game.SetCursor(Game.Textures.GetTexture("Cursor"), new Vec2f(8, 8));
                Cursor.Hide();
                Game.Start();
                Game.Dispose();
            }
        }
        private static void InitScenes(TimedWorld world)
        {
            Game.AddScene(new QuadEngineLib.Scenes.GameOverScene.GameOver());
            Game.AddScene(world);
            Game.SelectScene(world);
        }
    }
}
