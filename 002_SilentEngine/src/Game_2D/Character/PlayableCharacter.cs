using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Design;
using SilentEngine.Controlls;
using SilentEngine.Game_2D.Collision;
using SilentEngine.Game_2D.Sprites;
using SilentEngine.Physics;

namespace SilentEngine.Game_2D.Character
{
    /// <summary>
    /// Represents a character used by the player
    /// </summary>
    public class PlayableCharacter : CollisionObjectWithShadow
    {
        /// <summary>
        /// Must be assigned before Update runs a jump, because it is read on every jumping frame.
        /// </summary>
        public GravityDevice gravity;
        /// <summary>
        /// Executed, if the character is no longer jumping
        /// </summary>
        protected event ReachedGround JumpEnd;

        /// <summary>
        /// The x-coordinate of the character. This is the middle of the image
        /// </summary>
        private int _XCoordinate;

        /// <summary>
        /// The y-coordinate of the character. This is the bottom of the image
        /// </summary>
        private int _YCoordinate;

        /// <summary>
        /// The height of the jump
        /// </summary>
        private int _JumpHeight;

        /// <summary>
        /// The speed to the height of the character
        /// </summary>
        protected float _CurrentZSpeed;

        /// <summary>
        /// The height of the jump with its fraction, so small steps add up
        /// </summary>
        private float _CurrentZ;

        /// <summary>
        /// Is the character jumping?
        /// </summary>
        protected bool _IsJumping;

        /// <summary>
        /// The area used for crashing. The middle of the hit area is the x and y coordinate of this character
        /// </summary>
        private Polygon _CrashArea;

        #region Properties
        public Polygon CrashArea
        {
            get
            {
                return _CrashArea;
            }
            set
            {
                _CrashArea = value;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Speed is used for both directions. The bounds are shifted so that (0,0) sits at the
        /// middle of the sprite's bottom edge, which matches the X and Y convention below.
        /// </summary>
        public PlayableCharacter(Sprite characterSprite, Sprite shadowSprite, Polygon bounds, Polygon hitArea, 
            int collisionHeight, int speed, int jumpHeight) : 
            base(characterSprite, shadowSprite, bounds, collisionHeight)
        {
            VerticalSpeed = speed;
            HorizontalSpeed = speed;
            JumpHeight = jumpHeight;

            // Put the coordinate-standard (x and y = 0) to the middle of bottom line
            _Bounds.ScrollX(_Sprite.Width / 2);
            _Bounds.ScrollY(_Sprite.Height);

            // The hit area is not shifted here; it follows the character only through the relative
            // moves made in X and Y.
            _CrashArea = hitArea;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The x-coordinate of the character. This is the middle of the image
        /// </summary>
        public override int X
        {
            get
            {
                return _XCoordinate;
            }
            // The hit area moves by the difference between the new and old value, so it has to be
            // updated before the stored coordinate changes.
            set
            {
                // Move hit areas
                _CrashArea.ScrollX(value - _XCoordinate);

                _XCoordinate = value;

                // Converts the middle coordinate to the sprite's left edge. With a width of 64 and
                // X = 100, the sprite is drawn from 68.
                base.X = _XCoordinate - (Sprite.Width / 2);
            }
        }

        /// <summary>
        /// The y-coordinate of the character. This is the bottom of the image
        /// </summary>
        public override int Y
        {
            get
            {
                return _YCoordinate;
            }
            set
            {
                // Move hit area
                _CrashArea.ScrollY(value - _YCoordinate);

                _YCoordinate = value;

                // Converts the bottom coordinate to the sprite's top edge. With a height of 80 and
                // Y = 200, the top is at 120.
                base.Y = _YCoordinate - Sprite.Height;
            }
        }

        /// <summary>
        /// The speed of the character, while walking
        /// </summary>
        public int HorizontalSpeed { get; set; }

        /// <summary>
        /// The speed of the character, while walking up/ down
        /// </summary>
        public int VerticalSpeed { get; set; }

        /// <summary>
        /// The height of the jump
        /// </summary>
        public int JumpHeight
        {
            get
            {
                return _JumpHeight;
            }
            set
            {
                _JumpHeight = value;
            }
        }

        /// <summary>
        /// Is the character jumping?
        /// </summary>
        public bool IsJumping
        {
            get
            {
                return _IsJumping;
            }
        }

        /// <summary>
        /// Is the character moving?
        /// </summary>
        public bool IsWalking { get; private set; }
        #endregion

        #region Methods
        /// <summary>
        /// A second call during a jump does nothing, so jumps never stack. The start speed equals
        /// JumpHeight.
        /// </summary>
        public virtual void Jump()
        {
            // If no jump is active, start jumping and apply speed
            if (!_IsJumping)
            {
                _IsJumping = true;
                _CurrentZSpeed = _JumpHeight;
                _CurrentZ = Z;
            }
        }

        public virtual void Update(GameTime gametime)
        {
            // Implement jumping
            if (_IsJumping)
            {
                // The jump only ends once Z has dropped below 0, one frame after it is last
                // updated.
                if (Z >= 0)
                {
                    // Gravity is subtracted once per frame; the device scales it by the frame's
                    // elapsed time.
                    _CurrentZSpeed -= (float)gravity;
                    // The height is summed with its fraction and then cut to whole pixels, so
                    // very small speeds or frame times still move Z over several frames.
                    _CurrentZ += _CurrentZSpeed * (float)gametime.ElapsedGameTime.TotalSeconds;
                    Z = (int)_CurrentZ;
                }
                else
                {
                    // Assure that Z ist 0
                    Z = 0;

                    _IsJumping = false;

                    if(JumpEnd != null)
                        JumpEnd();
                }
            }
        }
        #endregion
    }
}
