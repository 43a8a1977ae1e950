using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


namespace SilentEngine.Game_2D.Sprites
{
    /// <summary>
    /// A sprite that can move around the screen. From version >1.0.0.3
    /// Optional bounds can be set
    /// </summary>
    public class MovingSprite : Sprite
    {
        #region Constructor

        public MovingSprite(Texture2D texture)
            : base(texture)
        {
            BoundsActive = false;
        }
        /// <summary>
        /// Use this constructor if you want to have a scaled sprite going around. 
        /// No bounds will be set in this case.
        /// </summary>
        public MovingSprite(Texture2D texture, int width, int height)
            : base(texture, width, height)
        {
            BoundsActive = false;
        }

        /// <summary>
        /// Use this constructor if you want to have a sprite going around within a viewport
        /// </summary>
        public MovingSprite(Texture2D texture, int width, int height, Viewport viewport)
            : base(texture, width, height)
        {
            BoundsActive = true;
            UpperLeftBound = new Vector2(viewport.X, viewport.Y);
            // The lower right bound is the viewport's right and bottom edge, wherever it starts.
            LowerRightBound = new Vector2(viewport.X + viewport.Width, viewport.Y + viewport.Height);
        }

        /// <summary>
        /// Use this constructor if you want to have a sprite going around within a certain area
        /// </summary>
        public MovingSprite(Texture2D texture, int width, int height, Vector2 upperLeft, Vector2 lowerRight)
            : base(texture, width, height)
        {
            BoundsActive = true;
            UpperLeftBound = upperLeft;
            LowerRightBound = lowerRight;
        }

        /// <summary>
        /// Use this constructor if you want to have a sprite going around within a certain area
        /// </summary>
        public MovingSprite(Texture2D texture, int width, int height, int upperLeftX, int upperLeftY, int lowerRightX, int lowerRightY)
            : base(texture, width, height)
        {
            BoundsActive = true;
            UpperLeftBound = new Vector2(upperLeftX, upperLeftY);
            LowerRightBound = new Vector2(lowerRightX, lowerRightY);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns and sets the bounds of the MovingSprite. When these bounds are set, the sprite can't move
        /// further than these bounds. However, the sprinte still can be placed outside the bounds via the
        /// Junp() command!
        /// </summary>
        public bool BoundsActive { get; set; }

        /// <summary>
        /// Returns and sets the upper left corner of the working area of the MovingSprite
        /// </summary>
        public Vector2 UpperLeftBound { get; set; }

        /// <summary>
        /// Returns and sets the lower right corner of the working area of the MovingSprite
        /// </summary>
        public Vector2 LowerRightBound { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Moves the sprite to the left
        /// </summary>
        public void MoveLeft(int speed)
        {
            if (BoundsActive)
            {
                // The test is made after the step, so a step past the left bound ends on the
                // bound.
                if (X - speed > UpperLeftBound.X)
                {
                    // Nothing limits speed, so a negative value moves the sprite the other way
                    // without any bound check in that direction.
                    X = X - speed;
                }
                else
                {
                    X = (int)UpperLeftBound.X;
                }
            }
            else
            {
                X = X - speed;

            }
        }

        /// <summary>
        /// Moves the sprite to the right
        /// </summary>
        public void MoveRight(int speed)
        {
            if (BoundsActive)
            {
                // The right edge is X plus Width, so the sprite stays fully inside; for example, a
                // bound of 800 and a width of 64 snaps X to 736. As with the left bound, the test
                // is made after the step.
                if ((X + speed + Width) < LowerRightBound.X)
                {
                    X = X + speed;
                }
                else
                {
                    // A sprite wider than the bound area gets placed left of the right bound,
                    // possibly past the left bound.
                    X = (int)(LowerRightBound.X - Width);
                }
            }
            else
            {
                X = X + speed;

            }

        }

        /// <summary>
        /// Moves the sprite up
        /// </summary>
        public void MoveUp(int speed)
        {
            if (BoundsActive)
            {
                if (Y - speed > UpperLeftBound.Y)
                {
                    Y = Y - speed;
                }
                else
                {
                    Y = (int)UpperLeftBound.Y;
                }
            }
            else
            {
                Y = Y - speed;

            }

        }

        /// <summary>
        /// Moves the sprite down
        /// </summary>
        public void MoveDown(int speed)
        {
            if (BoundsActive)
            {
                // Like MoveRight, the bottom edge is Y plus Height, tested after the step.
                if ((Y + speed + Height) < LowerRightBound.Y)
                {
                    Y = Y + speed;
                }
                else
                {
                    Y = (int)(LowerRightBound.Y - Height);
                }
            }
            else
            {
                Y = Y + speed;

            }
        }
        #endregion
    }
}
