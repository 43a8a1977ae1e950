// Stand-in for the console's game pad, which these machines lack. It attaches an SDL virtual game
// controller to the SDL that MonoGame has started and drives it from the keyboard: arrow keys are
// the left stick, A and D keys the right stick's left and right, Space A, Escape B, X and Y keys
// X and Y, Enter Start. The game reads it through
// GamePad.GetState like a real pad. It starts the game, or the engine's example.
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace PadLauncher
{
    public class KeyboardPad : GameComponent
    {
        // SDL_GameControllerButton and SDL_GameControllerAxis numbers
        const int ButtonA = 0, ButtonB = 1, ButtonX = 2, ButtonY = 3, ButtonStart = 6, AxisLeftX = 0, AxisLeftY = 1, AxisRightX = 2;

        [DllImport("SDL2")] static extern int SDL_JoystickAttachVirtual(int type, int axes, int buttons, int hats);
        [DllImport("SDL2")] static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("SDL2")] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport("SDL2")] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("SDL2")] static extern void SDL_JoystickUpdate();

        static KeyboardPad()
        {
            // The libSDL2 that MonoGame ships and has already loaded.
            string sdl = Path.Combine(AppContext.BaseDirectory, "runtimes",
                "linux-" + RuntimeInformation.ProcessArchitecture.ToString().ToLowerInvariant(), "native", "libSDL2-2.0.so.0");
            NativeLibrary.SetDllImportResolver(typeof(KeyboardPad).Assembly,
                (name, assembly, path) => name == "SDL2" ? NativeLibrary.Load(sdl) : IntPtr.Zero);
        }

        IntPtr _joystick;

        public KeyboardPad(Game game)
            : base(game)
        {
            // Type 1 is a game controller: 6 axes, 15 buttons, no hats.
            _joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtual(1, 6, 15, 0));
        }

        /// <summary>
        /// Sets the virtual pad; it reads so at once. Sticks go from -32768 to 32767, up is negative.
        /// </summary>
        public void Set(bool left, bool right, bool up, bool down, bool a, bool b, bool x, bool y, bool start,
            bool turnLeft = false, bool turnRight = false)
        {
            SDL_JoystickSetVirtualAxis(_joystick, AxisRightX, (short)(turnLeft ? -32768 : turnRight ? 32767 : 0));
            SDL_JoystickSetVirtualAxis(_joystick, AxisLeftX, (short)(left ? -32768 : right ? 32767 : 0));
            SDL_JoystickSetVirtualAxis(_joystick, AxisLeftY, (short)(up ? -32768 : down ? 32767 : 0));
            SDL_JoystickSetVirtualButton(_joystick, ButtonA, (byte)(a ? 1 : 0));
            SDL_JoystickSetVirtualButton(_joystick, ButtonB, (byte)(b ? 1 : 0));
            SDL_JoystickSetVirtualButton(_joystick, ButtonX, (byte)(x ? 1 : 0));
            SDL_JoystickSetVirtualButton(_joystick, ButtonY, (byte)(y ? 1 : 0));
            SDL_JoystickSetVirtualButton(_joystick, ButtonStart, (byte)(start ? 1 : 0));
            SDL_JoystickUpdate();
        }

        public override void Update(GameTime gameTime)
        {
            KeyboardState k = Keyboard.GetState();
            Set(k.IsKeyDown(Keys.Left), k.IsKeyDown(Keys.Right), k.IsKeyDown(Keys.Up), k.IsKeyDown(Keys.Down),
                k.IsKeyDown(Keys.Space), k.IsKeyDown(Keys.Escape), k.IsKeyDown(Keys.X), k.IsKeyDown(Keys.Y), k.IsKeyDown(Keys.Enter),
                k.IsKeyDown(Keys.A), k.IsKeyDown(Keys.D));
            base.Update(gameTime);
        }
    }

    static class Program
    {
        /// <summary>
        /// Starts the game, or with the argument "example" the engine's example.
        /// </summary>
        static void Main(string[] args)
        {
            using (Game game = args.Length > 0 && args[0] == "example" ? new SilentEngine.Example.ExampleGame() : new Football.Main())
            {
                game.Components.Add(new KeyboardPad(game));
                game.Run();
            }
        }
    }
}
