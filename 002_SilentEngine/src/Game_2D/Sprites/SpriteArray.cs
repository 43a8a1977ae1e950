using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SilentEngine.Game_2D.Sprites
{
    /// <summary>
    /// Class which takes an array of Textures/Sprites to build a new sprite from all them
    /// </summary>
    public class SpriteArray : IDrawable
    {
        #region Fields
        /// <summary>
        /// Array of the sprites
        /// </summary>
        protected Sprite[] _SpriteArray;

        /// <summary>
        /// The distance between the individual sprites
        /// Valid input: >0
        /// </summary>
        private int _Distance;

        /// <summary>
        /// The total width of the spriteArray
        /// </summary>
        protected int _Width;

        /// <summary>
        /// The total height of the spriteArray
        /// </summary>
        protected int _Height;

        /// <summary>
        /// helps adjusting the positions of the single sprites
        /// </summary>
        private int _CurrentWidth;

        /// <summary>
        /// Color filter
        /// </summary>
        private Color _ColorFilter;

        /// <summary>
        /// The scaling last given to the sprites, which scale from their unscaled size
        /// </summary>
        private float _ScaleX = 1, _ScaleY = 1;
        #endregion

        #region Properties
        /// <summary>
        /// X offset
        /// </summary>
        public int OffsetX { get; set; }

        /// <summary>
        /// y offset
        /// </summary>
        public int OffsetY { get; set; }

        #endregion
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SpriteArray(Texture2D[] textures)
        {
            // Every sprite is wrapped in a new Sprite; an empty array fails at textures[0] below.
            _SpriteArray = new Sprite[textures.Length];
            for (int i = 0; i < textures.Length; i++)
            {
                _SpriteArray[i] = new Sprite(textures[i]);
                _Width = _Width + textures[i].Width;
            }
            // The height comes from the first texture only, so textures of different heights are
            // not taken into account.
            _Height = textures[0].Height;
            // Setting X lays the sprites out side by side, starting at 0, with the current
            // distance between them.
            X = 0;
            OffsetX = 0;
        }
        /// <summary>
        /// Constructor, takes an array of sprites
        /// </summary>
        public SpriteArray(Sprite[] sprites)
        {
            _SpriteArray = new Sprite[sprites.Length];
            for (int i = 0; i < sprites.Length; i++)
            {
                // Each sprite goes through Sprite's copy constructor, so changes to the array's
                // sprites do not reach the caller's sprites.
                _SpriteArray[i] = new Sprite(sprites[i]);
                _Width = _Width + sprites[i].Width;
            }
            _Height = sprites[0].Height;
            X = 0;
            OffsetX = 0;
        }
        /// <summary>
        /// Pseudo copy constructor
        /// </summary>
        public SpriteArray(SpriteArray sprite)
        {
            // The sprites are cloned at their unscaled size; distance and color filter are taken
            // over, and the clones are measured and laid out as in the other constructors.
            _SpriteArray = new Sprite[sprite.Length];
            for (int i = 0; i < sprite.Length; i++)
            {
                _SpriteArray[i] = (Sprite)sprite[i].Clone();
            }
            _Distance = sprite.Distance;
            _ColorFilter = sprite.ColorFilter;
            CalcWidth();
            _Height = _SpriteArray[0].Height;
            X = 0;

        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Indexer definition
        /// </summary>
        public Sprite this[int index]
        {
            get
            {
                return _SpriteArray[index];
            }
            set
            {
                _SpriteArray[index] = value;
            }
        }
        /// <summary>
        /// Returns the number of sprites in the array
        /// </summary>
        public int Length
        {
            get
            {
                return _SpriteArray.Length;
            }
        }
        /// <summary>
        /// Returns and sets the x coordinate of the SpriteArray
        /// </summary>
        public virtual int X
        {
            get
            {
                // The position of the array is the position of its first sprite, so an empty array
                // throws here.
                return _SpriteArray[0].X;
            }
            set
            {
                _CurrentWidth = 0;
                for (int i = 0; i < _SpriteArray.Length; i++)
                {
                    // Each sprite is placed after the widths of the sprites before it plus one
                    // distance per gap; for example, widths 10 and 20 with distance 5 at X 100
                    // give 100 and 115.
                    _SpriteArray[i].X = _CurrentWidth + value;
                    _CurrentWidth = _CurrentWidth + Distance + _SpriteArray[i].Width;
                }
            }
        }
        /// <summary>
        /// Returns and sets the Y coordinate of the SpriteArray
        /// </summary>
        public virtual int Y
        {
            get
            {
                return _SpriteArray[0].Y;
            }
            set
            {
                foreach (Sprite SpriteInArray in _SpriteArray)
                {
                    SpriteInArray.Y = value;
                }
            }
        }
        /// <summary>
        /// Returns or sets the width of the SpriteArray. If you set a width, all the single sprites of the array
        /// will get the same scaling.
        /// </summary>
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                // The sprites scale from their unscaled size, so the scale they have now is taken
                // into account; the distances in the total width are not scaled.
                float scale = _ScaleX * (value - Length * Distance) / (_Width - Length * Distance);
                ScaleX = scale;
            }
        }

        /// <summary>
        /// Returns or sets the height of the SpriteArray. All the single sprites of the array
        /// will get the same scaling factor.
        /// </summary>
        public int Height
        {
            get
            {
                return _Height;
            }
            set
            {
                float scale = _ScaleY * value / _Height;
                ScaleY = scale;
            }
        }

        /// <summary>
        /// Sets the sprites array's scaling on the X-axis
        /// </summary>
        public float ScaleX
        {
            set
            {
                _ScaleX = value;
                _Width = 0;
                foreach (Sprite sprite in _SpriteArray)
                {
                    sprite.ScaleX = value;
                    // The distance is counted once per sprite, including after the last one, so
                    // the total width is one distance wider than the visible row; CalcWidth does
                    // the same.
                    _Width += Distance + sprite.Width;
                }
            }
        }

        /// <summary>
        /// Sets the sprites array's scaling on the Y-axis
        /// </summary>
        public float ScaleY
        {
            set
            {
                _ScaleY = value;
                foreach (Sprite sprite in _SpriteArray)
                {
                    sprite.ScaleY = value;
                }
                // The height is taken from the first sprite after scaling, matching the
                // constructor's rule.
                _Height = _SpriteArray[0].Height;
            }
        }
        /// <summary>
        /// Sets and returns the distance between the individual sprites in the array.
        /// The width of the array will be changed accordingly.
        /// </summary>
        public int Distance
        {
            get
            {
                return _Distance;
            }
            set
            {
                _Distance = value;
                // Only the width is recalculated; sprite positions are not updated until X is set
                // again.
                CalcWidth();
            }
        }

        /// <summary>
        /// returns and sets the color filter for the array
        /// </summary>
        public Color ColorFilter
        {
            get
            {
                return _ColorFilter;
            }
            set
            {
                _ColorFilter = value;
                foreach (Sprite sprite in _SpriteArray)
                {
                    sprite.ColorFilter = value;
                }
            }
        }

        /// <summary>
        /// returns and sets the alpha setting of the array
        /// </summary>
        public float Alpha
        {
            get
            {
                // The setter changes the sprites, so the alpha is read from them.
                return _SpriteArray[0].Alpha;
            }
            set
            {
                foreach (Sprite sprite in _SpriteArray)
                {
                    sprite.Alpha = value;
                }
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Inverts the array to have the sprites displayed in an reverse order.
        /// </summary>
        public void Invert()
        {
            // A shallow copy of the array is used as the source, so the reversal does not read
            // slots it has already overwritten. The sprites are then laid out again in the new
            // order from the same X.
            int x = X;
            Sprite[] TempArray = (Sprite[])_SpriteArray.Clone();
            for (int i = 0; i < _SpriteArray.Length; i++)
            {
                _SpriteArray[i] = TempArray[_SpriteArray.Length - i - 1];
            }
            X = x;
        }

        /// <summary>
        /// Draws the array
        /// </summary>
        public void Draw(SpriteBatch spritebatch)
        {
            foreach (Sprite sprite in _SpriteArray)
            {
                sprite.Draw(spritebatch, OffsetX, OffsetY);
            }
        }
        public virtual Object Clone()
        {
            // The clone gets its own copies of the sprites, at their current size and place, so
            // moving or scaling it leaves the original as it is.
            SpriteArray clone = (SpriteArray)this.MemberwiseClone();
            clone._SpriteArray = new Sprite[Length];
            for (int i = 0; i < Length; i++)
            {
                clone._SpriteArray[i] = new Sprite(_SpriteArray[i]);
                clone._SpriteArray[i].X = _SpriteArray[i].X;
                clone._SpriteArray[i].Y = _SpriteArray[i].Y;
            }
            clone._ScaleX = clone._ScaleY = 1;
            return clone;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Recalculates the total width from the sprites and the distance between them
        /// </summary>
        private void CalcWidth()
        {
            _Width = 0;
            foreach (Sprite sprite in _SpriteArray)
            {
                _Width += Distance + sprite.Width;
            }
        }
        #endregion
    }
}
