using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SilentEngine.Game_2D.Sprites;

namespace SilentEngine.Menu
{
    /// <summary>
    /// A picture that marks the selected button at its anchor.
    /// </summary>
    public class Cursor
    {
        private Sprite _Sprite;

        public Cursor(Sprite sprite)
        {
            _Sprite = sprite;
        }

        public Vector2 Position { get; set; }

        public void Draw(SpriteBatch spriteBatch)
        {
            _Sprite.X = (int)Position.X;
            _Sprite.Y = (int)Position.Y;
            _Sprite.Draw(spriteBatch);
        }
    }
}
