using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SilentEngine.Game_2D.Sprites
{
    /// <summary>
    /// Sprite with texure
    /// </summary>
    public class Sprite : IDrawable
    {
        //Width and Height of Texture
        private Rectangle _Tile;
        /// <summary>
        /// Unscaled size kept so ScaleX and ScaleY always scale from the original size rather than
        /// compound.
        /// </summary>
        private int _Width, _Height;

        //Current
        private Rectangle? _CurrentTile;
        private int _CurrentTileWidth;
        private int _CurrentTileHeight;
        //Position of image in sheet
        private Vector2 _PosOnSheet;
        //Color effect
        private Color _ColorFilter;
        /// <summary>
        /// Unfaded channel values kept so Alpha always scales from the filter last set, not from
        /// the already faded colour.
        /// </summary>
        private int _Red, _Green, _Blue, _Alpha;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="texture">Texture</param>
        public Sprite(Texture2D texture)
        {
            Texture = texture;
            _PosOnSheet = new Vector2(0, 0);
            _Tile = new Rectangle(0, 0, this.Texture.Width, this.Texture.Height);
            _CurrentTile = new Rectangle(0, 0, this.Texture.Width, this.Texture.Height);
            _CurrentTileWidth = this.Texture.Width;
            _CurrentTileHeight = this.Texture.Height;
            ColorFilter = Color.White; //No change
            _Width = _Tile.Width;
            _Height = _Tile.Height;
        }

        /// <summary>
        /// Clone Constructor
        /// </summary>
        /// <param name="sprite">Sprite to be cloned</param>
        public Sprite(Sprite sprite)
        {
            this.Texture = sprite.Texture;
            this._PosOnSheet = new Vector2(0, 0);
            // Only size and texture are copied; sheet position restarts at 0,0 and X, Y are 0.
            this._Tile = new Rectangle(0, 0, sprite.Width, sprite.Height);
            this._CurrentTile = new Rectangle(0, 0, sprite.TileWidth, sprite.TileHeight);
            // Current tile width and height are the tile size, as the source rectangle uses.
            this._CurrentTileWidth = sprite.TileWidth;
            this._CurrentTileHeight = sprite.TileHeight;
            this.ColorFilter = sprite.ColorFilter; //No change
            this._Width = _Tile.Width;
            this._Height = _Tile.Height;
        }

        /// <summary>
        /// Constructor that modifies the scale of the texture
        /// </summary>
        /// <param name="texture">Texture of object</param>
        /// <param name="width">Width of Tile</param>
        /// <param name="height">Height of Tile</param>
        public Sprite(Texture2D texture, int width, int height)
        {
            Texture = texture;
            _PosOnSheet = new Vector2(0, 0);
            _Tile = new Rectangle(0, 0, width, height);
            _CurrentTile = new Rectangle(0, 0, width, height);
            _CurrentTileWidth = width;
            _CurrentTileHeight = height;
            ColorFilter = Color.White; //No change
            _Width = _Tile.Width;
            _Height = _Tile.Height;
        }

        /// <summary>
        /// Texture of Object
        /// </summary>
        public Texture2D Texture { get; set; }

        /// <summary>
        /// Precise of Width
        /// </summary>
        public int Width
        {
            get { return _Tile.Width; }
            set { _Width = value; _Tile.Width = value; }
        }

        /// <summary>
        /// Precise of Height
        /// </summary>
        public int Height
        {
            get { return _Tile.Height; }
            set { _Height = value; _Tile.Height = value; }
        }

        /// <summary>
        /// Scales Width
        /// </summary>
        public float ScaleX
        {
            // Scale 1 restores the original width; e.g. 0.5 on width 64 draws 32 wide.
            set { _Tile.Width = (int)(value * _Width); }
        }

        /// <summary>
        /// Scales Height
        /// </summary>
        public float ScaleY
        {
            set { _Tile.Height = (int)(value * _Height); }
        }

        /// <summary>
        /// Width of Tiling
        /// </summary>
        public int TileWidth
        {
            get { return _CurrentTileWidth; }
            set
            {
                _CurrentTileWidth = value;
                _CurrentTile = new Rectangle((int)_PosOnSheet.X, (int)_PosOnSheet.Y, _CurrentTileWidth, _CurrentTileHeight);
                // The drawn size follows the tile size, so one tile is drawn at its own pixel
                // size, and scaling starts from it.
                Width = _CurrentTileWidth;
            }
        }

        /// <summary>
        /// Height of tiling
        /// </summary>
        public int TileHeight
        {
            get { return _CurrentTileHeight; }
            set
            {
                _CurrentTileHeight = value;
                _CurrentTile = new Rectangle((int)_PosOnSheet.X, (int)_PosOnSheet.Y, _CurrentTileWidth, _CurrentTileHeight);
                Height = _CurrentTileHeight;
            }
        }

        /// <summary>
        /// X location for sprite
        /// </summary>
        public int X
        {
            get { return _Tile.X; }
            set { _Tile.X = value; }
        }

        /// <summary>
        /// Y location for sprite
        /// </summary>
        public int Y
        {
            get { return _Tile.Y; }
            set { _Tile.Y = value; }
        }

        /// <summary>
        /// X offset from the texture
        /// </summary>
        protected int ScrollX
        {
            get { return (int)_PosOnSheet.X; }
            set
            {
                _PosOnSheet.X = value;
                _CurrentTile = new Rectangle((int)_PosOnSheet.X, (int)_PosOnSheet.Y, _CurrentTileWidth, _CurrentTileHeight);
            }
        }

        /// <summary>
        /// Y offset from the texture
        /// </summary>
        protected int ScrollY
        {
            get { return (int)_PosOnSheet.Y; }
            set
            {
                _PosOnSheet.Y = value;
                _CurrentTile = new Rectangle((int)_PosOnSheet.X, (int)_PosOnSheet.Y, _CurrentTileWidth, _CurrentTileHeight);
            }
        }

        /// <summary>
        /// Row for Tiling
        /// </summary>
        public int Row
        {
            get
            {
                // Row is derived from the sheet offset; setting TileHeight to 0 makes this divide
                // by zero.
                return (int)(_PosOnSheet.Y / _CurrentTileHeight);
            }
            set
            {
                // Moves the source rectangle to the given row; e.g. row 2 with 32-high tiles
                // starts at Y 64.
                _PosOnSheet.Y = value * _CurrentTileHeight;
                _CurrentTile = new Rectangle((int)_PosOnSheet.X, (int)_PosOnSheet.Y, _CurrentTileWidth, _CurrentTileHeight);
            }
        }

        /// <summary>
        /// Column for Tiling
        /// </summary>
        public int Column
        {
            get
            {
                return (int)(_PosOnSheet.X / _CurrentTileWidth);
            }
            set
            {
                _PosOnSheet.X = (value * _CurrentTileWidth);
                _CurrentTile = new Rectangle((int)_PosOnSheet.X, (int)_PosOnSheet.Y, _CurrentTileWidth, _CurrentTileHeight);
            }
        }

        /// <summary>
        /// Color Filter for Texture(Not Alpha)
        /// </summary>
        public Color ColorFilter 
        {
            get { return this._ColorFilter; }
            set 
            { 
                this._ColorFilter.R = value.R;
                this._ColorFilter.G = value.G;
                this._ColorFilter.B = value.B;
                this._ColorFilter.A = value.A;
                // Stored as ints to serve as the base for Alpha scaling.
                _Red = value.R;
                _Green = value.G;
                _Blue = value.B;
                _Alpha = value.A;
            }
        }

        /// <summary>
        /// Alpha of Texture
        /// </summary>
        public float Alpha 
        {
            // Reads the alpha currently applied, so a fade can go on from it.
            get { return this._ColorFilter.A / 255.0f; }
            set 
            {
                // Colour channels are scaled with alpha too, giving premultiplied colour as
                // SpriteBatch expects by default; values above 1 can overflow the byte cast.
                this._ColorFilter.R = (byte)(_Red * value);
                this._ColorFilter.G = (byte)(_Green * value);
                this._ColorFilter.B = (byte)(_Blue * value );
                this._ColorFilter.A = (byte)(_Alpha * value);
            }

        }

        /// <summary>
        /// Draws Image to Screen
        /// </summary>
        /// <param name="spritebatch">SpriteBatch to draw with</param>
        public void Draw(SpriteBatch spritebatch)
        {
            // Each draw opens and closes its own batch, so callers must not be inside Begin/End.
            spritebatch.Begin();
            spritebatch.Draw(Texture, _Tile, _CurrentTile, ColorFilter);
            spritebatch.End();
        }

        /// <summary>
        /// Draws Image to Screen, flipping if true
        /// </summary>
        /// <param name="spritebatch">SpriteBatch to draw with</param>
        /// <param name="horizaontalFlip">True if should flip</param>
        public void Draw(SpriteBatch spritebatch, bool horizaontalFlip)
        {
            spritebatch.Begin();
            if (horizaontalFlip)
                spritebatch.Draw(Texture, _Tile, _CurrentTile, ColorFilter, 0, new Vector2(), SpriteEffects.FlipHorizontally, 0);
            else
                spritebatch.Draw(Texture, _Tile, _CurrentTile, ColorFilter);
            spritebatch.End();
        }

        /// <summary>
        /// Draws with an offset
        /// </summary>
        /// <param name="spritebatch">SpriteBatch to draw with</param>
        /// <param name="offsetX">Offset x</param>
        /// <param name="offsetY">Offset y</param>
        public void Draw(SpriteBatch spritebatch, int offsetX, int offsetY)
        {
            spritebatch.Begin();
            // The offset is added only for this draw and removed after, leaving the position
            // unchanged.
            _Tile.X += offsetX;
            _Tile.Y += offsetY;
            spritebatch.Draw(Texture, _Tile, _CurrentTile, ColorFilter);
            _Tile.X -= offsetX;
            _Tile.Y -= offsetY;
            spritebatch.End();
        }

        /// <summary>
        /// Clones object
        /// </summary>
        /// <returns>Object to clone, cast to sprite</returns>
        public object Clone()
        {
            // Only texture and unscaled size are kept; position, tiling and colour filter return
            // to defaults.
            return new Sprite(Texture, _Width, _Height);
        }
    }
}
