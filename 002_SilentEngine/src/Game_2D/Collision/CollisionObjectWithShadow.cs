using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SilentEngine.Game_2D.Collision
{
    /// <summary>
    /// A collision object that moves a shadow sprite along with it and can raise the sprite by Z
    /// while the shadow stays on the ground.
    /// </summary>
    public class CollisionObjectWithShadow : CollisionObject
    {

        /// <summary>
        /// The shadow of the sprite
        /// </summary>
        protected SilentEngine.Game_2D.Sprites.Sprite _Shadow;

        /// <summary>
        /// Internally represents the width of the unscaled original shadow
        /// </summary>
        private int _ShadowWidth;

        /// <summary>
        /// Internally represents the height of the unscaled original shadow
        /// </summary>
        private int _ShadowHeight;

        /// <summary>
        /// Internally represents the x-offset of the shadow
        /// </summary>
        private int _ShadowXPosition;

        /// <summary>
        /// Internally represents the y-offset of the shadow
        /// </summary>
        private int _ShadowYPosition;

        /// <summary>
        /// Internally represents the Y coordinate of the sprite (so that we can change the sprites Y coordinate
        /// without interfering with the shadow.
        /// </summary>
        private int _YCoordinate;

        /// <summary>
        /// Represents the z coordinate of the sprite. Pusely eye candy 
        /// </summary>
        private int _ZCoordinate;

        /// <summary>
        /// Returns and sets the x-offset between the shadow and the sprite
        /// </summary>
        public int ShadowOffsetX
        {
            get
            {
                return _ShadowXPosition;
            }
            set
            {
                // The value is stored with centering added, so reading it back returns the full
                // offset, not the value that was set; for example, a sprite 64 wide and a shadow
                // 32 wide with a value of 0 give 16.
                _ShadowXPosition = ((_Sprite.Width - _Shadow.Width) / 2) + value;
            }
        }
        /// <summary>
        /// Returns and sets the y-offset between the shadow and the sprite (base)
        /// </summary>
        public int ShadowOffsetY
        {
            get
            {
                return _ShadowYPosition;
            }
            set
            {
                // Integer division applies only to the shadow height, placing the shadow's top at
                // four fifths of its height above the sprite's bottom; for example, 100 minus
                // 20/5*4 gives 84.
                _ShadowYPosition = _Sprite.Height - _Shadow.Height / 5 * 4 + value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CollisionObjectWithShadow(SilentEngine.Game_2D.Sprites.Sprite sprite, SilentEngine.Game_2D.Sprites.Sprite shadow,
            Polygon bounds, int height)
            : base(sprite, bounds, height)
        {
            // The shadow is cloned so that moving it does not move the caller's sprite.
            _Shadow = (SilentEngine.Game_2D.Sprites.Sprite)shadow.Clone();
            _Shadow.X = _Shadow.X + (_Sprite.Width - _Shadow.Width) / 2;
            _ShadowXPosition = _Shadow.X;
            _Shadow.Y = _Shadow.Y + _Sprite.Height - _Shadow.Height / 5 * 4;
            _ShadowYPosition = _Shadow.Y;
            _ShadowWidth = _Shadow.Width;
            _ShadowHeight = _Shadow.Height;
            _YCoordinate = 0;
            _ZCoordinate = 0;
        }

        /// <summary>
        /// Returns and sets the x coordinate of the sprite and the shadow
        /// </summary>
        public override int X
        {
            get
            {
                return base.X;
            }
            set
            {
                // The offset is applied to the new X, so the offsets are relative to the sprite's
                // position.
                _Shadow.X = value + _ShadowXPosition;
                base.X = value;
            }
        }
        /// <summary>
        /// Returns and sets the y coordinate of the sprite and the shadow
        /// </summary>
        public override int Y
        {
            get
            {
                // The ground Y, as set, so a relative step does not take Z along.
                return _YCoordinate;
            }
            set
            {
                _Shadow.Y = value + _ShadowYPosition;
                _YCoordinate = value;
                // The ground Y is kept separately so that Z lifts the drawn sprite without moving
                // the shadow.
                base.Y = _YCoordinate - _ZCoordinate;
            }
        }

        /// <summary>
        /// Returns and sets the z coordinate of the sprite, the shadow remains where
        /// it is.
        /// </summary>
        public virtual int Z
        {
            get
            {
                return _ZCoordinate;
            }
            set
            {
                _ZCoordinate = value;
                // Sets _Sprite directly instead of going through base.Y, so any logic in the base
                // Y setter is skipped here.
                _Sprite.Y = _YCoordinate - _ZCoordinate;
            }
        }
        /// <summary>
        /// Returns and sets the alpha value of the sprite and the shadow
        /// </summary>
        public override float Alpha
        {
            get
            {
                return _Shadow.Alpha;
            }
            set
            {
                _Shadow.Alpha = value;
                base.Alpha = value;
            }
        }
        /// <summary>
        /// Draws the shadow
        /// </summary>
        public void DrawShadow(SpriteBatch spritebatch)
        {
            _Shadow.Draw(spritebatch);
        }
    }
}
