/*
 * Sets up a small first-person scene. Gravity is registered as both a component and a service,
 * then the camera, a Character_3D bound to it and a song list are added as components. Each Update
 * reads player one's pad directly, walks with the left stick and turns the camera with the right.
 * Draw resets depth testing, draws twenty cubes through the camera and puts the watch on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SilentEngine.Game_3D;
using SilentEngine.Game_3D.View;
using SilentEngine.HUD;
using SilentEngine.Physics;
using SilentEngine.Sound;

namespace SilentEngine.Example
{
    /// <summary>
    /// Walks a first-person character among cubes while two songs play and a watch counts the
    /// playing time. Left stick walks, right stick turns, A jumps.
    /// </summary>
    public class ExampleGame : Game
    {
        FirstPersonCamera _camera;
        Character_3D _character;
        SongAdministration _songs;
        Model _cube;
        Watch _watch;
        SpriteBatch _spriteBatch;

        public ExampleGame()
        {
            GraphicsDeviceManager graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // Character_3D finds gravity as a game service.
            GravityDevice gravity = new GravityDevice(this, 1.2f);
            Components.Add(gravity);
            Services.AddService(typeof(GravityDevice), gravity);

            // The camera looks along +Y with +Z up; the character stands two units above its floor.
            _camera = new FirstPersonCamera(this, new Vector3(0, -2, 0), Vector3.Zero, 1f, 200f);
            _character = new Character_3D(this, _camera, 0.1f, 0.3f);
            _character.underFeet = 2;
            Components.Add(_character);

            _songs = new SongAdministration(this);
            Components.Add(_songs);

            base.Initialize();
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _cube = Content.Load<Model>("Cube");
            _songs.Add("Example", 1, 2);
            _songs.SetFadeIn(1f);
            _watch = new Watch(Content.Load<SpriteFont>("Font"), new Vector2(20, 20), Color.White);
            // The watch starts at load and is advanced in Update with the game time.
            _watch.Start();
        }

        protected override void Update(GameTime gameTime)
        {
            GamePadState pad = GamePad.GetState(PlayerIndex.One);

            // A 0.25 dead zone; a held stick moves the character every frame.
            if (pad.ThumbSticks.Left.Y > 0.25f)
                _character.MoveForward();
            if (pad.ThumbSticks.Left.Y < -0.25f)
                _character.MoveBackward();
            if (pad.ThumbSticks.Left.X < -0.25f)
                _character.MoveLeft();
            if (pad.ThumbSticks.Left.X > 0.25f)
                _character.MoveRight();
            // Turning is 0.05 per frame at full deflection, scaled by the stick.
            _camera.Rotate(0, pad.ThumbSticks.Right.X * 0.05f, 0);
            // Jump is called on every frame A is held.
            if (pad.Buttons.A == ButtonState.Pressed)
                _character.Jump();

            _watch.Update(gameTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);
            // SpriteBatch drawing, as the watch does, can leave depth testing off, so it is
            // restored each frame to keep the cubes correctly ordered.
            GraphicsDevice.DepthStencilState = DepthStencilState.Default;

            // Two rows of cubes on the floor ahead.
            for (int y = 4; y <= 40; y += 4)
            {
                // y runs 4, 8, ... 40, ten positions, so twenty cubes three units to either side.
                _camera.Draw(_cube, Matrix.CreateTranslation(-3, y, -1.5f));
                _camera.Draw(_cube, Matrix.CreateTranslation(3, y, -1.5f));
            }

            // Drawn last, over the scene.
            _watch.Draw(gameTime, _spriteBatch);
            base.Draw(gameTime);
        }
    }

    static class Program
    {
        static void Main()
        {
            // The using block disposes the game once Run returns.
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }
    }
}
