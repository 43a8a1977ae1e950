using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SilentEngine.Menu
{
    /// <summary>
    /// Provides text (string) button that can be pressed
    ///     Is affected by keyboard and mouse (cursor)
    /// </summary>
    public class AnchoredStringButton : StringButton, IAnchored
    {
        /// <summary>
        /// Anchored to selector, it is agnostic of the buttons draw location
        /// </summary>
        public Vector2 CursorAnchor { get; set; }

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="name">Name of button</param>
        /// <param name="position">Position of the button</param>
        /// <param name="font">Font used to draw button string label</param>
        /// <param name="label">Displayed string</param>
        public AnchoredStringButton(string name, Vector2 position, SpriteFont font, string label, Vector2 cursorOffset)
            : base (name, position, font, label)
        {
            // The anchor is fixed here; later changes to Position do not move it.
            CursorAnchor = position + cursorOffset;
        }
    }
}
