using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
namespace SilentEngine.Menu
{
    /// <summary>
    /// Provides text (string) button that can be pressed
    ///     Is affected by keyboard and mouse (cursor)
    /// </summary>
    public class StringButton : ButtonBase
    {
        protected SpriteFont _font;
        protected string _label;

        /// <summary>
        /// String color of button at inactive state
        /// </summary>
        public Color InactiveColor { get; set; }
        /// <summary>
        /// String color of button at active state
        /// </summary>
        public Color ActiveColor { get; set; }
        /// <summary>
        /// String color of button at pressed state
        /// </summary>
        public Color PressedColor { get; set; }
        /// <summary>
        /// String color of button at disabled state
        /// </summary>
        public Color DisabledColor { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="name">Name of button</param>
        /// <param name="position">Position of the button</param>
        /// <param name="font">Font used to draw button string label</param>
        /// <param name="label">Displayed string</param>
        public StringButton(string name, Vector2 position, SpriteFont font, string label)
            : base(name, position)
        {
            _font = font;
            _label = label;
            InactiveColor = Color.White;
            // Active and pressed share the same default colour, so they look identical until
            // changed.
            ActiveColor = Color.Green;
            PressedColor = Color.Green;
            DisabledColor = Color.Gray;
        }
            
        protected override void DrawInactive(SpriteBatch spriteBatch)
        {
            // Each draw opens its own batch, so the caller's SpriteBatch must not already be in
            // Begin.
            spriteBatch.Begin();
            spriteBatch.DrawString(_font, _label, Position, InactiveColor);
            spriteBatch.End();
        }

        protected override void DrawActive(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            spriteBatch.DrawString(_font, _label, Position, ActiveColor);
            spriteBatch.End();
        }

        protected override void DrawPressed(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            spriteBatch.DrawString(_font, _label, Position, PressedColor);
            spriteBatch.End();
        }

        protected override void DrawDisabled(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            spriteBatch.DrawString(_font, _label, Position, DisabledColor);
            spriteBatch.End();
        }
    }
}
