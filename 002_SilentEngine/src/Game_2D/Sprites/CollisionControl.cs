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
            // Only the corners of sprite2 are tested against sprite1, so an overlap where neither
            // sprite has a corner inside the other, as in a cross shape, is not detected, and the
            // result can depend on argument order.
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
            return false;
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
            return false;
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
