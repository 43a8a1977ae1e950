using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Xunit;

// One game window at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A game with a graphics device and the game's content, for tests of the engine's parts.
    /// </summary>
    public class TestGame : Game
    {
        public TestGame()
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }
    }

    public static class Harness
    {
        public static readonly GameTime Frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.0 / 60));

        static readonly MethodInfo UpdateMethod = typeof(Game).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo DrawMethod = typeof(Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Runs the game's first frame, which initializes it. Saves go to a new empty folder.
        /// </summary>
        public static T Start<T>(T game) where T : Game
        {
            game.RunOneFrame();
            return game;
        }

        public static void NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "football-tests", Guid.NewGuid().ToString());
            Environment.SetEnvironmentVariable("STORAGE_DEVICE_DIR", folder);
        }

        /// <summary>
        /// Updates and draws the game for the given number of frames of 1/60 s.
        /// </summary>
        public static void Step(Game game, int frames = 1, bool draw = true)
        {
            for (int i = 0; i < frames; i++)
            {
                UpdateMethod.Invoke(game, new object[] { Frame });
                if (draw)
                    DrawMethod.Invoke(game, new object[] { Frame });
            }
        }

        /// <summary>
        /// A private field of the object or of a class it derives from.
        /// </summary>
        public static object Field(object target, string name)
        {
            for (Type type = target.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null)
                    return field.GetValue(target);
            }
        }

        /// <summary>
        /// Holds the pad stand-in's buttons (A, B, X, Y, Start, Up, Down, Left, Right) for one
        /// frame, then lets go for one frame.
        /// </summary>
        public static void Press(Game game, PadLauncher.KeyboardPad pad, string button, int frames = 1)
        {
            pad.Set(button == "Left", button == "Right", button == "Up", button == "Down", button == "A", button == "B",
                button == "X", button == "Y", button == "Start");
            Step(game, frames);
            pad.Set(false, false, false, false, false, false, false, false, false);
            Step(game);
        }
    }
}
