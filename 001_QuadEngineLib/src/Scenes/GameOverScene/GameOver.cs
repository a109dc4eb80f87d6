/*
 * A scene type that adds nothing to QuadLibScene.
 */
using QuadEngine;
using QuadEngineLib.Input;
using QuadEngineLib.Sprites;

namespace QuadEngineLib.Scenes.GameOverScene
{
	public class GameOver : QuadLibScene
	{
	}
}
