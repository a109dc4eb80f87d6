/*
 * A keyboard-driven menu scene. Each item holds a caption, an enabled flag, a visible flag and
 * callbacks, and the scene keeps a selected index. Down and Up move that index over enabled,
 * visible items, and Enter runs the selected item's OnChoose. Start first lets each item's OnShow
 * adjust the item, then selects the first item that can be chosen. Draw writes one line per
 * visible item, at a position set by its index in the list.
 */
using QuadEngine;
using QuadEngineLib.Input;
using QuadEngineLib.Scenes;
using QuadEngineLib.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadEngineLib.Scenes.MenuScene
{
    public class QuadLibMenuItem
    {
        public string Caption;
        public Action<QuadLibMenuItem> OnChoose { get; protected set; }
        public Action<QuadLibMenuItem> OnShow { get; protected set; }
        public Boolean IsEnabled = true;
        public Boolean IsVisible = true;
        /// <summary>
        /// onShow may be null, and Start then skips the item.
        /// </summary>
        public QuadLibMenuItem(string caption, Action<QuadLibMenuItem> onChoose, Action<QuadLibMenuItem> onShow = null)
        {
            this.OnChoose = onChoose;
            this.OnShow = onShow;
            this.Caption = caption;
        }
        /// <summary>
        /// AddItem calls this right after the item is added to the list.
        /// </summary>
        public virtual void Init()
        {

        }
    }
    public partial class QuadLibMenuScene : QuadLibScene
    {
        List<QuadLibMenuItem> Items;
        /// <summary>
        /// Stays -1 after Start when no item is both enabled and visible, and ChooseMenuItem then
        /// does nothing.
        /// </summary>
        public int CurrentItemIndex;
        public QuadLibMenuScene() : base()
        {
            this.Items = new List<QuadLibMenuItem>();
        }

        public virtual void AddItem(QuadLibMenuItem item)
        {
            Items.Add(item);
            item.Init();
        }
        public virtual void AddItem(String caption, QuadLibScene sceneToMove, Boolean isEnabled = true, Boolean isVisible = true)
        {
            // Choosing this item switches to sceneToMove, which hides this menu and starts that
            // scene.
            var item = new QuadLibMenuItem(caption, it=> Quad.Game.SelectScene(sceneToMove),null);
            item.IsEnabled = isEnabled;
            item.IsVisible = isVisible;
            AddItem(item);
        }

        public override void Start()
        {
            base.Start();
            // OnShow runs before the selection is reset, so an item that its own callback disables
            // or hides is skipped by the first NextMenuItem.
            foreach (var item in Items.Where(it => it.OnShow != null))
            {
                item.OnShow(item);
            }
            CurrentItemIndex = -1;
            NextMenuItem();
        }

        public override void Update(float dt)
        {
            base.Update(dt);
            if(Quad.Input.IsKeyPress(QuadLibKey.Down))
            {
                NextMenuItem();
            }
            if (Quad.Input.IsKeyPress(QuadLibKey.Up))
            {
                PrevMenuItem();
            }
            if (Quad.Input.IsKeyPress(QuadLibKey.Enter))
            {
                ChooseMenuItem();
            }
        }
        protected virtual void ChooseMenuItem()
        {
            if (CurrentItemIndex < 0 || CurrentItemIndex >= Items.Count)
                return;
            var item = Items[CurrentItemIndex];
            item?.OnChoose?.Invoke(item);
        }
        protected virtual void NextMenuItem()
        {
            // If no item is both enabled and visible, the loop below would never stop, so the
            // selection is left as it is.
            if (!Items.Any(it => it.IsEnabled && it.IsVisible))
                return;
            if (++CurrentItemIndex >= Items.Count)
            {
                CurrentItemIndex = 0;
            }
            // The recursive call advances again and wraps around. For items [enabled, disabled,
            // enabled] at index 0, the next step lands on index 2.
            while (!Items[CurrentItemIndex].IsEnabled || !Items[CurrentItemIndex].IsVisible)
            {
                NextMenuItem();
            }
        }
        protected virtual void PrevMenuItem()
        {
            if (!Items.Any(it => it.IsEnabled && it.IsVisible))
                return;
            // Wraps from the first item to the last and skips items the same way NextMenuItem
            // does.
            if (--CurrentItemIndex < 0)
            {
                CurrentItemIndex = Items.Count - 1;
            }
            while (!Items[CurrentItemIndex].IsEnabled || !Items[CurrentItemIndex].IsVisible)
            {
                PrevMenuItem();
            }
        }
        public override void Draw()
        {
            base.Draw();
            for (int w = 0; w < Items.Count; w++)
            {
                var item = Items[w];
                // Hidden items still keep their slot, because DrawItem gets the list index rather
                // than a count of the lines drawn.
                if (!item.IsVisible || String.IsNullOrWhiteSpace(item.Caption))
                    continue;
                DrawItem(item, w);
            }
        }
        /// <summary>
        /// One line an index: the current item is marked and orange, a disabled one grey.
        /// </summary>
        protected virtual void DrawItem(QuadLibMenuItem item, int index)
        {
            // Index 2, for example, is drawn at (100, 160).
            var position = new Vec2f(100, 100 + index * 30);
            bool isCurrent = index == CurrentItemIndex;
            var color = !item.IsEnabled ? new QuadColor(0.5f, 0.5f, 0.5f, 1) : isCurrent ? QuadColor.Orange : QuadColor.White;
            Quad.Font.TextOut(ref position, 1, (isCurrent ? "> " : "  ") + item.Caption, (uint)color, TqfAlign.qfaLeft);
        }
    }
}
