/*
 * Lays a row of sprites side by side along X, starting at the sprite indexed by First and wrapping
 * round the array. When Repeat is on, the X setter rotates First and Last so the row can scroll
 * without end. Setting X rebuilds every sprite's position from the given left edge, while setting
 * Y gives all sprites one value. MoveX and MoveY scale an input by the stored speeds and go
 * through those setters.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SilentEngine.Game_2D.Sprites
{
    /// <summary>
    /// Handles sprites whose x-coordinate is calculated automaticly.
    /// </summary>
    public class MovingSpriteArray : SpriteArray
    {
        private bool _Repeat;

        /// <summary>
        /// Running offset from the left edge while X lays out the sprites; it is reset to zero on
        /// each set.
        /// </summary>
        private int _CurrentWidth;

        /// <summary>
        /// base(textures) runs before this body, so the Repeat setter can already check the sprite
        /// count. The order starts unrotated, with First at 0 and Last at the final index.
        /// </summary>
        public MovingSpriteArray(float speed, bool repeat, Texture2D[] textures) : base(textures)
        {
            HorizontalSpeed = speed;
            VerticalSpeed = speed;
            Repeat = repeat;
            First = 0;
            Last = textures.Length - 1;
        }

        public MovingSpriteArray(float horizontalSpeed, float verticalSpeed, bool repeat, Texture2D[] textures) : base(textures)
        {
            HorizontalSpeed = horizontalSpeed;
            VerticalSpeed = verticalSpeed;
            Repeat = repeat;
            First = 0;
            Last = textures.Length - 1;
        }

        public MovingSpriteArray(float speed, bool repeat, Sprite[] sprites) : base(sprites)
        {
            HorizontalSpeed = speed;
            VerticalSpeed = speed;
            Repeat = repeat;
            First = 0;
            Last = sprites.Length - 1;
        }

        public MovingSpriteArray(float horizontalSpeed, float verticalSpeed, bool repeat, Sprite[] sprites) : base(sprites)
        {
            HorizontalSpeed = horizontalSpeed;
            VerticalSpeed = verticalSpeed;
            Repeat = repeat;
            First = 0;
            Last = sprites.Length - 1;
        }

        public MovingSpriteArray(float speed, bool repeat, SpriteArray spriteArray) : base(spriteArray)
        {
            HorizontalSpeed = speed;
            VerticalSpeed = speed;
            Repeat = repeat;
            First = 0;
            Last = spriteArray.Length - 1;
        }

        public MovingSpriteArray(float horizontalSpeed, float verticalSpeed, bool repeat, SpriteArray spriteArray) : base(spriteArray)
        {
            HorizontalSpeed = horizontalSpeed;
            VerticalSpeed = verticalSpeed;
            Repeat = repeat;
            First = 0;
            Last = spriteArray.Length - 1;
        }

        /// <summary>
        /// First and Last are reset rather than copied, so the copy starts in array order whatever
        /// rotation the source had.
        /// </summary>
        public MovingSpriteArray(MovingSpriteArray spriteArray) : base(spriteArray)
        {
            HorizontalSpeed = spriteArray.HorizontalSpeed;
            VerticalSpeed = spriteArray.VerticalSpeed;
            Repeat = spriteArray.Repeat;
            First = 0;
            Last = spriteArray.Length - 1;
        }

        public override int X
        {
            get
            {
                return _SpriteArray[First].X;
            }
            set
            {
                _CurrentWidth = 0;

                int second = 0;

                // Places the sprites from First to the end of the array, then continues from index
                // 0 using second. Example: four sprites 100 wide, Distance 0, First 2 and value
                // -10 give index 2 at -10, 3 at 90, 0 at 190 and 1 at 290.
                for (int pic = 0; pic < _SpriteArray.Length; pic++)
                {
                    if (First + pic < _SpriteArray.Length)
                    {
                        _SpriteArray[First + pic].X = _CurrentWidth + value;
                        _CurrentWidth += Distance + _SpriteArray[First + pic].Width;
                    }
                    else
                    {
                        _SpriteArray[second].X = _CurrentWidth + value;
                        _CurrentWidth += Distance + _SpriteArray[second].Width;
                        second++;
                    }
                }

                // Wrap image, if the first crossed the x-coordinate
                if (Repeat)
                {
                    // After the layout the First sprite sits exactly at value, so this tests how
                    // far the row has moved left past half of Width plus OffsetX. That sprite is
                    // pushed right by Width and the next index becomes First, with Last following
                    // it round the array.
                    if (value < 0 && -_SpriteArray[First].X > (Width + OffsetX) / 2)
                    {
                        _SpriteArray[First].X += Width;

                        First++;
                        First %= _SpriteArray.Length;

                        if (Last == _SpriteArray.Length - 1)
                        {
                            Last = 0;
                        }
                        else
                        {
                            Last++;
                        }
                    }
                    else if (value > 0 && _SpriteArray[Last].X + _SpriteArray[Last].Width > (Width + OffsetX) / 2)
                    {
                        // Mirror case: the Last sprite's right edge has passed half of Width plus
                        // OffsetX. It is pulled left by Width, and First and Last both step back
                        // one index, wrapping from 0 to the final index.
                        _SpriteArray[Last].X -= Width;

                        if (First == 0)
                        {
                            First = _SpriteArray.Length - 1;
                        }
                        else
                        {
                            First--;
                        }

                        if (Last == 0)
                        {
                            Last = _SpriteArray.Length - 1;
                        }
                        else
                        {
                            Last--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All sprites share one Y, so the getter reads it from the First sprite.
        /// </summary>
        public override int Y
        {
            get
            {
                return _SpriteArray[First].Y;
            }
            set
            {
                foreach (Sprite sprite in _SpriteArray)
                {
                    sprite.Y = value;
                }
            }
        }

        public float HorizontalSpeed { get; set; }

        public float VerticalSpeed { get; set; }

        public bool Repeat
        {
            get
            {
                return _Repeat;
            }
            set
            {
                _Repeat = value;

                // Cannot be repeated, if only one picture is listed
                if (_Repeat && _SpriteArray.Length == 1)
                {
                    _Repeat = false;
                }
            }
        }

        /// <summary>
        /// The index of the drawn picture witch is positioned first
        /// </summary>
        private int First { get; set; }

        /// <summary>
        /// The index of the drawn picture witch is positioned last. If Values equal there is only one drawn
        /// </summary>
        private int Last { get; set; }

        /// <summary>
        /// Subtracts the scaled input, so a positive x moves the row left. The product is cut
        /// toward zero: x of 3 at speed 0.5 moves 1 pixel, and x of 1 at that speed does not move.
        /// </summary>
        public void MoveX(int x)
        {
            X -= (int)(x * HorizontalSpeed);
        }

        /// <summary>
        /// Unlike MoveX, this adds the scaled input, so a positive y increases Y.
        /// </summary>
        public void MoveY(int y)
        {
            Y += (int)(y * VerticalSpeed);
        }

        #region ICloneable Members

        /// <summary>
        /// The clone gets its own copies of the sprites, so moving one does not move the other.
        /// </summary>
        public override object Clone()
        {
            return base.Clone();
        }

        #endregion
    }
}
