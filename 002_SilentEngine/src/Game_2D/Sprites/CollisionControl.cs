using Microsoft.Xna.Framework;


namespace SilentEngine.Game_2D.Sprites
{
    /// <summary>
    /// Provides static function to test for Collision of two Sprite objects.
    /// </summary>
    public class CollisionControl
    {
        /// <summary>
        /// Generates a collision by performing a bounding box test for two sprites.
        /// </summary>
        public virtual bool Collision(Sprite sprite1, Sprite sprite2)
        {
            // The corners of sprite2 are tested against sprite1 first; an overlap where no corner
            // of sprite2 lies inside sprite1, as in a cross shape or with sprite1 inside sprite2,
            // is found by the overlap of both spans below.
            if (ContainsPoint(sprite1, sprite2.X, sprite2.Y))
            {
                return true;
            }
            if (ContainsPoint(sprite1, sprite2.X, sprite2.Y + sprite2.Height))
            {
                return true;
            }
            if (ContainsPoint(sprite1, sprite2.X + sprite2.Width, sprite2.Y))
            {
                return true;
            }
            if (ContainsPoint(sprite1, sprite2.X + sprite2.Width, sprite2.Y + sprite2.Height))
            {
                return true;
            }
            return sprite2.X <= sprite1.X + sprite1.Width && sprite1.X <= sprite2.X + sprite2.Width
                && sprite2.Y <= sprite1.Y + sprite1.Height && sprite1.Y <= sprite2.Y + sprite2.Height;
        }

        /// <summary>
        /// Checks a Collision of a Sprite with a Rectangle
        /// </summary>
        public virtual bool CollisionRectangle(Sprite sprite, Rectangle rect)
        {
            if (ContainsPoint(sprite, rect.X, rect.Y))
            {
                return true;
            }
            if (ContainsPoint(sprite, rect.X, rect.Y + rect.Height))
            {
                return true;
            }
            if (ContainsPoint(sprite, rect.X + rect.Width, rect.Y))
            {
                return true;
            }
            if (ContainsPoint(sprite, rect.X + rect.Width, rect.Y + rect.Height))
            {
                return true;
            }
            // No corner of the rectangle inside the sprite: they still overlap where both spans do.
            return rect.X <= sprite.X + sprite.Width && sprite.X <= rect.X + rect.Width
                && rect.Y <= sprite.Y + sprite.Height && sprite.Y <= rect.Y + rect.Height;
        }

        /// <summary>
        /// Checks if a point with Vector2 coordinates is within the bounds of a sprite.
        /// </summary>
        public virtual bool ContainsPoint(Sprite sprite, Vector2 point)
        {
            // The coordinates are cut toward zero, so 3.9 is tested as 3.
            if (ContainsPoint(sprite, (int)point.X, (int)point.Y))
            {
                return true;
            }
            return false;
        }

        public virtual bool ContainsPoint(Sprite sprite, int x, int y)
        {
            // The edges are inclusive, so sprites that only touch at an edge count as colliding.
            if (x >= sprite.X && x <= (sprite.X + sprite.Width) && y >= sprite.Y && y <= (sprite.Y + sprite.Height))
            {
                return true;
            }
            return false;
        }



    }
}
