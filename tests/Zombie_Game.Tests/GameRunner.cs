using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zombie_Game.Tests
{
    // Runs the real Game1 under the X display one update and one draw a frame, as fast as software
    // rendering allows (no multisampling), with keys pushed into SDL's event queue and SDL virtual
    // controllers as pads; its saves go to a folder of its own.
    sealed class GameRunner : IDisposable
    {
        /// <summary>
        /// SDL keycodes for letters and space are their lowercase characters, and Return is a
        /// carriage return.
        /// </summary>
        public const int T = 't', W = 'w', A = 'a', S = 's', D = 'd', J = 'j', Space = ' ', Enter = '\r';
        public const int Start = VirtualGamePad.startButton;

        public readonly Game1 Game;
        public readonly string DataFolder;
        public readonly IntPtr[] Pads;
        readonly object platform;
        readonly MethodInfo runLoop;

        [DllImport("libSDL2-2.0.so.0")]
        static extern int SDL_PushEvent(byte[] sdlEvent);

        public GameRunner(int pads = 1, string dataFolder = null)
        {
            // A new temporary folder is made unless one is given. Passing in an earlier runner's
            // folder reopens its saves.
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory().FullName;
            // This is set before Game1 is built so that its saves land under DataFolder, where
            // SavedTable reads them.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
            Game = new Game1();
            // The game neither sleeps while its window is inactive nor waits for a fixed step, so
            // each frame runs at once.
            Game.InactiveSleepTime = TimeSpan.Zero;
            Game.IsFixedTimeStep = false;
            GraphicsDeviceManager graphics = (GraphicsDeviceManager)Game.Services.GetService(typeof(Microsoft.Xna.Framework.Graphics.IGraphicsDeviceService));
            graphics.PreparingDeviceSettings += (s, e) => e.GraphicsDeviceInformation.PresentationParameters.MultiSampleCount = 0;
            // Game.Run is never called. The platform's private SDL loop is pumped by hand so that
            // pushed events reach the game.
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            runLoop = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
            Pads = Enumerable.Range(0, pads).Select(i => VirtualGamePad.Attach()).ToArray();
            Frames(3);
        }

        // One pass of the run loop: SDL's events, then one frame of the game.
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                runLoop.Invoke(platform, null);
                Game.RunOneFrame();
            }
        }

        public bool Until(Func<bool> condition, int maxFrames)
        {
            // The condition is checked before every frame and once more at the end. With maxFrames
            // 0 it is only checked.
            for (int i = 0; i < maxFrames && !condition(); i++)
                Frames(1);
            return condition();
        }

        public void Key(int key, bool down)
        {
            // An SDL_Event is 56 bytes: the type sits at offset 0 (0x300 for key down, 0x301 for
            // key up), the state at 12 and keysym.sym at 20.
            byte[] sdlEvent = new byte[56];
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(sdlEvent, 0);
            sdlEvent[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(key).CopyTo(sdlEvent, 20);
            SDL_PushEvent(sdlEvent);
        }

        public void Press(int key)
        {
            // The key is held for one frame, then two frames run after the release so the game
            // sees it go up before the next step.
            Key(key, true);
            Frames(1);
            Key(key, false);
            Frames(2);
        }

        public void PressButton(int pad, int button)
        {
            VirtualGamePad.SDL_JoystickSetVirtualButton(Pads[pad], button, 1);
            Frames(1);
            VirtualGamePad.SDL_JoystickSetVirtualButton(Pads[pad], button, 0);
            Frames(2);
        }

        public T Get<T>(string field)
        {
            // This reads a private Game1 field by name. A wrong name or type fails only at run
            // time.
            return (T)typeof(Game1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        }

        // How often the game asked MonoGame to leave its run loop.
        public int ExitRequests
        {
            get { return (int)platform.GetType().GetField("_isExiting", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(platform); }
        }

        public string State
        {
            get { return Get<object>("gamestate").ToString(); }
        }

        public Man Man
        {
            get { return Get<Man>("Man"); }
        }

        public Enemy[] Enemies
        {
            get { return Get<Enemy[]>("Enemy"); }
        }

        public string[] SavedTable()
        {
            return File.ReadAllLines(Path.Combine(DataFolder, Global.containerName, Global.fileName_highScores));
        }

        // From the title into the menu, then each key once the selection takes keys again.
        public void Menu(params int[] keys)
        {
            Press(T);
            foreach (int key in keys)
            {
                Frames(21);
                Press(key);
            }
        }

        // Title, menu, Play, and the story until the first wave runs.
        public void StartPlay()
        {
            Menu(Enter);
            Assert.Equal("play", State);
            Assert.True(Until(() => !Get<bool>("story"), 1000));
        }

        // MonoGame shuts OpenAL down with its game and opens it again only when told it never was.
        public void Dispose()
        {
            Game.Dispose();
            FieldInfo soundSystem = typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            soundSystem.SetValue(null, Enum.ToObject(soundSystem.FieldType, 0));
        }
    }
}
