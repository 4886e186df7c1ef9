// Stand-in for an Xbox 360 controller: an SDL virtual game controller as pad one, whose Start is held with Escape.
using System;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Zombie_Game
{
    class VirtualGamePad : GameComponent
    {
        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendorId, productId, padding;
            public uint buttonMask, axisMask;
            public IntPtr name, userdata, update, setPlayerIndex, rumble, rumbleTriggers, setLed, sendEffect;
        }

        // The same SDL that MonoGame loads, so that it sees this controller.
        const string Sdl = "libSDL2-2.0.so.0";

        [DllImport(Sdl)]
        static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);

        [DllImport(Sdl)]
        static extern IntPtr SDL_JoystickOpen(int deviceIndex);

        [DllImport(Sdl)]
        internal static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);

        internal const int startButton = 6;
        IntPtr joystick;

        public VirtualGamePad(Game game) : base(game)
        {
        }

        // SDL maps it as a standard game controller: A is button 0, Start button 6.
        internal static IntPtr Attach()
        {
            VirtualJoystickDesc desc = new VirtualJoystickDesc { version = 1, type = 1, naxes = 6, nbuttons = 15, buttonMask = 0x7fff, axisMask = 0x3f };
            return SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref desc));
        }

        public override void Update(GameTime gameTime)
        {
            if (joystick == IntPtr.Zero)
                joystick = Attach();
            SDL_JoystickSetVirtualButton(joystick, startButton, (byte)(Keyboard.GetState().IsKeyDown(Keys.Escape) ? 1 : 0));
            base.Update(gameTime);
        }

        static void Main()
        {
            using (Game1 game = new Game1())
            {
                game.Components.Add(new VirtualGamePad(game));
                game.Run();
            }
        }
    }
}
