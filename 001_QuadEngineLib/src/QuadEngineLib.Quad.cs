/*
 * Runs the game as one process-wide instance. A static constructor creates the engine device. Init
 * builds the window, renderer, input and font. Start launches two engine timers that call Update
 * and Draw while the window runs its loop. Scenes are kept in a list and one of them is current:
 * only that scene is updated, while every visible scene is drawn each frame with the current one
 * last. Init must come before Start because both timers use what Init creates, and a scene or
 * cursor chosen before Init is kept and applied once the renderer exists.
 */
using QuadEngine;
using QuadEngineLib.Input;
using QuadEngineLib.Scenes;
using QuadEngineLib.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace QuadEngineLib
{
    public class Quad : IDisposable
    {
        public delegate void KeyProcedure(byte key);

        /// <summary>
        /// These are the timer periods that Start passes to CreateTimer; changing them later does
        /// not affect timers already created.
        /// </summary>
        public static UInt16 UpdatingInterval = 16;
        public static UInt16 DrawingInterval = 16;

        /// <summary>
        /// Both timers are created in Start and stopped by OnClose, OnError and Dispose.
        /// </summary>
        IQuadTimer ProcessTimer;
        IQuadTimer RenderTimer;
        /// <summary>
        /// Keeps each timer callback delegate referenced for as long as the game lives, because the
        /// native timer only holds a function pointer made from it.
        /// </summary>
        List<TimerProcedure> TimerProcedures;

        /// <summary>
        /// These are static so the close and error delegates stay referenced after Init returns,
        /// since native code calls them through pointers made from them.
        /// </summary>
        static OnEvent CloseEvent;
        static OnEvent ErrorEvent;

        // Устройство, функции для работы с DirectX
        public static IQuadDevice Device { get; private set; }
        // окно приложения 
        public static IQuadWindow Window { get; private set; }
        // контроллер, функции рисования
        public static IQuadRender Render { get; private set; }
        public static IQuadFont Font { get; set; }

        // Контроллер ввода
        public static QuadLibInput Input { get; private set; }
        public static Random Random { get; set; }
        public QuadLibTexturesContainer Textures;
        List<QuadLibScene> Scenes;
        public QuadLibScene CurrentScene { get; protected set; }
        private static Quad GameLib;
        public QuadLibCursor Cursor { get; protected set; }
        /// <summary>
        /// The instance is created on first access, and the private constructor makes this the only
        /// way to get one.
        /// </summary>
        public static Quad Game
        {
            get
            {
                GameLib = GameLib ?? new Quad();
                return GameLib;
            }
        }
        /// <summary>
        /// Runs on first use of any static member, so Device exists before any texture, timer or
        /// font is created. The random seed is the millisecond part of the clock, from 0 to 999.
        /// </summary>
        static Quad()
        {
            QuadEngine.IQuadDevice device;
            QuadEngine.QuadEngine.CreateQuadDevice(out device);
            Device = device;
            Random = new Random(DateTime.Now.Millisecond);
        }
        /// <summary>
        /// Creates the window and renderer at the requested size, then applies work deferred from
        /// before: the system cursor, the current scene (now started, since Render is set) and the
        /// sprite cursor. The font files are loaded from fixed paths under data.
        /// </summary>
        public void Init(bool fullscreen, Int32 width, Int32 height)
        {
            IQuadWindow window;
            // Создаём окно
            Device.CreateWindow(out window);
            Window = window;
            // устанавливаем размер
            width = width > 100 ? width : 100;
            height = height > 100 ? height : 100;
            Window.SetSize(width, height);
            // создаем обработчики системных событий
            CloseEvent = new OnEvent(OnClose);
            Window.SetOnClose(Marshal.GetFunctionPointerForDelegate(CloseEvent));
            ErrorEvent = new OnEvent(OnError);
            Device.SetOnErrorCallBack(Marshal.GetFunctionPointerForDelegate(ErrorEvent));


            // создаем интерфейс для спрайтов
            QuadEngine.IQuadRender render;
            Device.CreateRender(out render);
            Render = render;
            Render.Initialize((IntPtr)(int)(uint)Window.GetHandle(), width, height, fullscreen, TQuadShaderModel.qsm20);

            // SetSystemCursor only stored its arguments while the renderer was missing; they are
            // applied here and then dropped.
            if (CursorParameters != null)
            {
                SetSystemCursor(CursorParameters.Filename, CursorParameters.X, CursorParameters.Y);
                CursorParameters = null;
            }
            
            // SelectScene skipped Start while Render was null, so selecting the same scene again
            // now starts it.
            if (CurrentScene != null)
                SelectScene(CurrentScene);
            // A cursor set before Init is rebuilt from its own texture and pivot.
            if (this.Cursor != null)
                SetCursor(Cursor, Cursor.Pivot);

            IQuadInput input;
            Window.CreateInput(out input);
            Input = new QuadLibInput(input);
            QuadEngine.IQuadFont font;
            Device.CreateAndLoadFont("data\\atlas.png", "data\\map.qef", out font);
            Font = font;
        }

        /// <summary>
        /// Close and error both stop the timers so that no further Update or Draw runs; neither of
        /// them releases anything.
        /// </summary>
        private void OnError()
        {
            RenderTimer.SetState(false);
            ProcessTimer.SetState(false);
        }

        private void OnClose()
        {
            RenderTimer.SetState(false);
            ProcessTimer.SetState(false);
        }
        /// <summary>
        /// Needs Init first, because Update reads Input and CurrentScene and Draw uses Render.
        /// </summary>
        public void Start()
        {
            ProcessTimer = CreateTimer(UpdatingInterval, Update, true);
            RenderTimer = CreateTimer(DrawingInterval, Draw, true);
            Window.Start();
        }

        private Quad()
        {
            Scenes = new List<QuadLibScene>();
            Textures = new QuadLibTexturesContainer();

            TimerProcedures = new List<TimerProcedure>();
        }
        public IQuadCamera CreateCamera()
        {
            IQuadCamera camera;
            Device.CreateCamera(out camera);
            return camera;
        }
        /// <summary>
        /// Each call makes a new engine timer, but a delegate passed twice is stored only once.
        /// </summary>
        public IQuadTimer CreateTimer(UInt16 interval, TimerProcedure proc, bool enabled = true)
        {
            IQuadTimer timer;
            Device.CreateTimer(out timer);
            timer.SetInterval(interval);
            if (!TimerProcedures.Contains(proc))
                TimerProcedures.Add(proc);
            timer.SetCallBack(Marshal.GetFunctionPointerForDelegate(proc));
            timer.SetState(enabled);
            return timer;
        }
        /// <summary>
        /// Update and Draw lock on the game itself, not on CurrentScene, which a tick may switch, so
        /// that a tick and a frame never touch the scenes at the same time. CurrentScene must be set
        /// before Start.
        /// </summary>
        protected virtual void Update(ref double delta, uint Id)
        {
            // The engine passes the elapsed time as a double, and scenes take it as a float.
            float dt = (float)delta;
            // Input is polled before the scene updates, so the key state the scene reads belongs
            // to this tick.
            Input.Update();
            lock (this)
            {
                CurrentScene.Update(dt);
                Cursor?.Update(dt);
            }

        }
        protected virtual void Draw(ref double delta, uint Id)
        {
            Render.BeginRender();
            Render.SetBlendMode(QuadEngine.TQuadBlendMode.qbmSrcAlpha);

            lock (this)
            {
                // Other visible scenes are drawn first in registration order, then the current
                // one, so it and the cursor end up on top. The list is copied so that a scene's
                // Draw can add or remove scenes.
                Scenes.ToList().Where(s => s.IsVisible && !s.Equals(CurrentScene))
                    .ToList().ForEach(s => s.Draw());
                CurrentScene.Draw();
                Cursor?.Draw();
            }
            Render.EndRender();
        }
        public void AddScene(QuadLibScene obj)
        {
            Scenes.Add(obj);
        }
        public void RemoveScene(QuadLibScene obj)
        {
            Scenes.Remove(obj);
        }
        /// <summary>
        /// With hidePrevScene false the previous scene stays visible, so Draw keeps drawing it
        /// behind the new one. Start runs only when requested and only once Init has created
        /// Render.
        /// </summary>
        public void SelectScene(QuadLibScene scene, Boolean hidePrevScene = true, Boolean doSceneStart = true)
        {
            if (CurrentScene != null)
                CurrentScene.IsVisible = !hidePrevScene;
            CurrentScene = scene;
            CurrentScene.IsVisible = true;

            if (doSceneStart && Render != null)
                CurrentScene.Start();
        }
        /// <summary>
        /// Returns the first registered scene of type T, or the default of T when none matches.
        /// </summary>
        public T GetScene<T>()
        {
            var scene = Scenes.OfType<T>().FirstOrDefault();
            return scene;
        }

        public void SetCursor(QuadLibAnimatedTexture tex, Vec2f vec)
        {
            Cursor = new QuadLibCursor(tex, vec);
        }
        private class CursorParams
        {
            public String Filename;
            public UInt32 X;
            public UInt32 Y;
            public CursorParams(String fn, UInt32 x, UInt32 y)
            {
                Filename = fn;
                X = x;
                Y = y;
            }
        }
        CursorParams CursorParameters;
        /// <summary>
        /// Before Init the arguments are only stored for Init to apply. Otherwise the image is
        /// loaded through Textures under the name Cursor. LoadTexture returns any entry already
        /// stored under that name, so a later call with another file keeps the first image.
        /// </summary>
        public void SetSystemCursor(String cursorFilename, UInt32 x, UInt32 y)
        {
            if (Quad.Device == null || Quad.Render == null)
                CursorParameters = new CursorParams(cursorFilename, x, y);
            else
            {
                Device.ShowCursor(true);
                IQuadTexture cursor = Textures.LoadTexture(cursorFilename, "Cursor").Texture;
                Device.SetCursorProperties((int)x, (int)y, cursor);
            }

        }
        /// <summary>
        /// The timers are stopped first so that no tick runs during teardown. Scenes are disposed
        /// from a copy because each scene's Dispose removes itself from Scenes. The static Device,
        /// Window, Render and Input are cleared, but Game keeps returning this same instance.
        /// </summary>
        public void Dispose()
        {
            ProcessTimer?.SetState(false);
            RenderTimer?.SetState(false);

            TimerProcedures.Clear();
            Scenes.ToList().ForEach(s => s.Dispose());
            Scenes.Clear();
            Textures.Dispose();
            Textures.Clear();
            ProcessTimer = null;
            RenderTimer = null;
            Input = null;

            Render = null;

            Window = null;
            Device = null;

            Cursor?.Dispose();
            Cursor = null;
            CursorParameters = null;
        }
    }
}
