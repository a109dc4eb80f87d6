/*
 * A scene that shows message images one at a time, looked up by texture name. Space advances to
 * the next message. After the last one it selects NextScene and rewinds to the first. Messages
 * must be set before Update runs.
 */
using System.Collections.Generic;
using System.Linq;
using QuadEngine;
using QuadEngineLib.Input;
using QuadEngineLib.Sprites;

namespace QuadEngineLib.Scenes.MessageScene
{
	public class MessageBlock : QuadLibScene
	{
		public QuadLibScene NextScene;
		public List<string> Messages;
		public int CurrentMessageIndex = 0;
		public override void Update(float dt)
		{
			base.Update(dt);
			if (Quad.Input.IsKeyPress(QuadLibKey.Space))
				CurrentMessageIndex++;
			if (CurrentMessageIndex >= Messages.Count)
			{
				Quad.Game.SelectScene(NextScene, true, false);
				CurrentMessageIndex = 0;
			}
		}
		public override void Draw()
		{
			base.Draw();
			if (CurrentMessageIndex >= Messages.Count)
				return;
			// A new sprite is built every frame for the current message.
			var sprite = new QuadLibSprite(Quad.Game.Textures.GetTexture(Messages[CurrentMessageIndex]), new Vec2f(400, 200));
			sprite.Draw();
		}
	}
}
