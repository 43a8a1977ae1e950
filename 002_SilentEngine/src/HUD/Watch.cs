using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace SilentEngine.HUD
{
    /// <summary>
    /// A watch to show the playing time.
    /// </summary>
    public class Watch
    {
        /// <summary>
        /// Returns the time elapsed since the set start time.
        /// </summary>
        public TimeSpan Elapsed { get; private set; }

        /// <summary>
        /// the font drawn
        /// </summary>
        SpriteFont font;

        /// <summary>
        /// the position of the textSprite
        /// </summary>
        Vector2 position;

        /// <summary>
        /// is the watch running?
        /// </summary>
        bool running;

        /// <summary>
        /// the color the sprite is drawn in
        /// </summary>
        Color color;

        /// <summary>
        /// Ctor. Needs the position of the label and the fontcolor
        /// </summary>
        public Watch(SpriteFont spritefont, Vector2 pos, Color fontColor)
        {
            font = spritefont;
            position = pos;
            running = false;
            color = fontColor;
        }

        /// <summary>
        /// Starts the watch.
        /// </summary>
        public void Start()
        {
            running = true;
        }

        /// <summary>
        /// Stops the watch
        /// </summary>
        public void Stop()
        {
            running = false;
        }

        /// <summary>
        /// Updates the watch
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (running)
            {
                // Only time passed while running is added; Stop pauses and there is no reset.
                Elapsed += gameTime.ElapsedGameTime;
            }
        }

        /// <summary>
        /// Draws the watch
        /// </summary>
        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The method runs its own Begin and End, so it must be called outside any other Begin.
            spriteBatch.Begin();
            spriteBatch.DrawString(font, 
                string.Format("{0:00}:{1:00}:{2:00}", Elapsed.Minutes, Elapsed.Seconds, Elapsed.Milliseconds / 10),
                position, color);
            spriteBatch.End();
        }
    }
}
