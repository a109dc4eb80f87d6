/*
 * Base for scene objects. Start, Update, Draw and Dispose are empty hooks to override. Changing
 * ZIndex to a different value calls the current scene's UpdateZIndex; setting the same value does
 * nothing.
 */
using System;
using QuadEngine;
using QuadEngineLib.Scenes;

namespace QuadEngineLib.Objects
{
	public abstract class QuadLibObject : IDisposable
	{
		public int ZIndex
		{
			get { return ZIndexValue; }
			set
			{
				if (value == ZIndexValue)
					return;
				ZIndexValue = value;
				Quad.Game.CurrentScene.UpdateZIndex();
			}
		}
		int ZIndexValue = 0;

		public QuadLibObject()
		{
		}

		public virtual void Start() { }
		public virtual void Update(float dt) { }
		public virtual void Draw() { }
		public virtual void Dispose() { }
	}
}
