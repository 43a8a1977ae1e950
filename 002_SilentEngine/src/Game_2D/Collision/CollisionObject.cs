using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using SilentEngine.Game_2D.Sprites;

namespace SilentEngine.Game_2D.Collision
{
    /// <summary>
    /// Provides an object that has collision
    /// </summary>
    public class CollisionObject
    {
        //Object Bounds for collision
        protected Polygon _Bounds;
        //Sprite for object
        protected Sprite _Sprite;
        //Height of object for collision
        protected int _Height;
        //Draw offset from the x
        protected int SpriteOffsetX { get; set; }
        //Draw offset from the y
        protected int SpriteOffsetY { get; set; }
        //Max x collision
        protected int _MaxHorizontalCollision = 0;
        //Min x collision
        protected int _MinHorizontalCollision = 0;
        //Max y collision
        protected int _MaxVerticalCollision = 0;
        //Min y collision
        protected int _MinVerticalCollision = 0;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="texture">Texture of the sprite</param>
        /// <param name="bounds">Bounds of polygon for collision</param>
        /// <param name="height">Height of collision</param>
        public CollisionObject(Texture2D texture, Vector2[] bounds, int height)
        {
            // The polygon is built straight from the given corners; the other constructors copy
            // their input instead.
            _Bounds = new Polygon(bounds);
            _Sprite = new Sprite(texture);
            _Height = height;
            searchMaxMin();
        }
        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="sprite">Sprite of object</param>
        /// <param name="bounds">Bounds of polygon for collision</param>
        /// <param name="height">Height of collision</param>
        public CollisionObject(Sprite sprite, Polygon bounds, int height)
        {
            // Bounds and sprite are cloned so moving this object never moves the caller's polygon
            // or sprite.
            _Bounds = (Polygon)(bounds.Clone());
            // Sprite.Clone keeps only texture and size, so position, tiling and colour filter of
            // the given sprite are not carried over.
            _Sprite = (Sprite)(sprite.Clone());
            _Height = height;
            searchMaxMin();
        }

        /// <summary>
        /// CLone constructor
        /// </summary>
        /// <param name="obj">Object that to clone</param>
        public CollisionObject(CollisionObject obj)
        {
            // Copies the polygon and sprite so a cloned object moves independently of the one it
            // came from.
            this._Bounds = new Polygon(obj._Bounds);
            this._Sprite = new Sprite(obj.Sprite);
            this._Height = obj.Height;
            searchMaxMin();
        }

        /// <summary>
        /// Searches for the Maximum and Minimums for horizontal
        /// and vertical collision
        /// </summary>
        private void searchMaxMin()
        {
            // Min starts at int.MaxValue so the first corner always replaces it; max starts at 0,
            // so a polygon lying wholly at negative Y keeps a max of 0.
            _MinVerticalCollision = int.MaxValue;
            foreach (Vector2 v in _Bounds.Corners)
            {
                // Corner values are truncated to int, so 3.7 is stored as 3.
                if (_MaxVerticalCollision < v.Y)
                    _MaxVerticalCollision = (int)v.Y;
                if (_MinVerticalCollision > v.Y)
                    _MinVerticalCollision = (int)v.Y;
            }

            // Same scheme as the vertical pass: min from int.MaxValue, max from 0, so all-negative
            // X corners leave the max at 0.
            _MinHorizontalCollision = int.MaxValue;
            foreach (Vector2 v in _Bounds.Corners)
            {
                if (_MaxHorizontalCollision < v.X)
                    _MaxHorizontalCollision = (int)v.X;
                if (_MinHorizontalCollision > v.X)
                    _MinHorizontalCollision = (int)v.X;
            }
        }

        /// <summary>
        /// Sprite of the object
        /// </summary>
        public Sprite Sprite { get { return _Sprite; } }
        /// <summary>
        /// Collision Bounds of object
        /// </summary>
        public Polygon Bounds { get { return _Bounds; } }

        /// <summary>
        /// X location of object
        /// </summary>
        public virtual int X
        {
            get { return _Sprite.X; }
            // The polygon is shifted by the difference before the sprite moves, keeping bounds and
            // sprite aligned; e.g. X from 10 to 25 scrolls the bounds by 15.
            set { _Bounds.ScrollX(value - _Sprite.X); _Sprite.X = value; }
        }

        /// <summary>
        /// Y location of object
        /// </summary>
        public virtual int Y
        {
            get { return _Sprite.Y; }
            // Same ordering as X: the delta must be taken from the old sprite Y before it is
            // overwritten.
            set { _Bounds.ScrollY(value - _Sprite.Y); _Sprite.Y = value; }
        }

        /// <summary>
        /// Height of object
        /// </summary>
        public virtual int Height
        {
            get { return _Height; }
            set { _Height = value; }
        }

        /// <summary>
        /// Maximum Y value of collision bound
        /// </summary>
        public virtual int MaxVerticalCollision
        {
            // The stored extremes are relative to the sprite origin, so the current Y is added;
            // e.g. stored max 20 at Y 100 gives 120.
            get { return (_MaxVerticalCollision + this.Y); }
        }

        /// <summary>
        /// Minimum Y value of collision bound
        /// </summary>
        public virtual int MinVerticalCollision
        {
            get { return (_MinVerticalCollision + this.Y); }
        }

        /// <summary>
        /// Maximum X value of collision bound
        /// </summary>
        public int MaxHorizontalCollision
        {
            // Relative extreme plus current X, as with the vertical values.
            get { return (_MaxHorizontalCollision + this.X); }
        }

        /// <summary>
        /// Minimum X value of collision bound
        /// </summary>
        public int MinHorizontalCollision
        {
            get { return (_MinHorizontalCollision + this.X); }
        }

        /// <summary>
        /// Returns true if point is contained in the bounds of the object
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        /// <returns>True if contained in bounds</returns>
        public virtual bool Contains(int x, int y)
        {
            return _Bounds.Contains(x, y);
        }

        /// <summary>
        /// Returns true if point is contained in the bounds of the object
        /// </summary>
        /// <param name="vector">vector(x, y)</param>
        /// <returns>True if contained in bounds</returns>
        public bool Contains(Vector2 vector)
        {
            return _Bounds.Contains(vector);
        }

        /// <summary>
        /// A ColorFilter value that is used on the sprite of the object
        /// </summary>
        public virtual Color ColorFilter
        {
            get { return _Sprite.ColorFilter; }
            set { _Sprite.ColorFilter = value; }
        }

        /// <summary>
        /// Affects the alpha value of the object
        /// </summary>
        public virtual float Alpha
        {
            get { return _Sprite.Alpha; }
            set { _Sprite.Alpha = value; }
        }

        /// <summary>
        /// Draws the object to the screen
        /// </summary>
        /// <param name="spritebatch">SpriteBatch from game to draw with</param>
        public virtual void Draw(SpriteBatch spritebatch)
        {
            // The sprite offsets are applied only while drawing, so the collision polygon is
            // unaffected by them.
            _Sprite.Draw(spritebatch, SpriteOffsetX, SpriteOffsetY);
        }
    }
}
