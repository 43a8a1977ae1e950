using Microsoft.Xna.Framework;
using System;
using SilentEngine.Game_3D.View;
using SilentEngine.Physics;

namespace SilentEngine.Game_3D
{
    public class Character_3D : GameComponent
    {
        private GravityDevice gravity;

        //The depth of the character's feet.
        public int underFeet;

        //Character will be controled via this camera.
        protected FirstPersonCamera _Camera;

        //Movment speed of the character (in this version it is the same for all directions)
        private float _MovementSpeed;

        //Jump speed
        private float _JumpSpeed;

        //Variables used to process Movement
        private Vector3 _CurrentSpeed;
        private Vector3 _CurrentDirection;

        //Internal states of the Character
        private bool _WalkForward, _WalkBackward, _WalkLeft, _WalkRight,_FallState,_JumpState;

        /// <summary>
        /// Initiates the character with the rendering Game, a movment speed and a jumpspeed.
        /// </summary>
        public Character_3D(Game game, FirstPersonCamera camera, float moveSpeed, float jumpSpeed)
            : base(game)
        {
            // The camera is registered as a game component here, so it must not already be in
            // Components.
            Game.Components.Add(_Camera = camera);
            _MovementSpeed = moveSpeed;
            _JumpSpeed = jumpSpeed;
        }

        /// <summary>
        /// Sanction Movment in a special direction
        /// </summary>
        public void MoveForward()
        {
            _WalkForward = true;
        }

        public void MoveBackward()
        {
            _WalkBackward = true;
        }
        public void MoveLeft()
        {
            _WalkLeft= true;
        }
        public void MoveRight()
        {
            _WalkRight = true;
        }
        public void Jump()
        {
            // A jump is only accepted on the ground; a request while airborne is dropped.
            if (!_JumpState && !_FallState)
            {
                _JumpState = true;
            }
        }
        /// <summary>
        /// Sanction bouncing over floors, walls or others.
        /// </summary>
        public void Bounce(Vector3 speed)
        {
            _CurrentSpeed = _CurrentSpeed + speed;
            // The bounce direction is the current camera heading, which is later compared with the
            // heading at each update.
            _CurrentDirection = _Camera.Direction;

            if (speed.Y != 0)
            {
                _FallState = true;
            }
        }

        /// <summary>
        /// Returns the direction where the character is looking.
        /// </summary>
        public Vector3 Direction
        {
            get
            {
                return _Camera.Direction;
            }
        }

        /// <summary>
        /// Returns the position of the character.
        /// </summary>
        public Vector3 Position
        {
            get
            {
                return _Camera.Position;
            }
        }
        /// <summary>
        /// Returns the current speed of the character.
        /// </summary>
        public Vector3 Speed
        {
            get
            {
                return _CurrentSpeed;
            }
        }

        /// <summary>
        /// Performs all the Character's move calcutations.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // The gravity service is looked up every frame; if it is not registered, the cast
            // gives null and the cast to float below throws during a fall.
            gravity = Game.Services.GetService(typeof(GravityDevice)) as GravityDevice;

            #region Falling
            // The floor is at minus underFeet; the camera is clamped onto it and falling stops,
            // which also clears any bounce speed.
            if (_Camera.Position.Y > -underFeet)
            {
                _Camera.TranslateY(-underFeet - _Camera.Position.Y);
                _FallState = false;
                _CurrentSpeed = Vector3.Zero;
            } 
            else if (_Camera.Position.Y < -underFeet && !_JumpState)
            {
                _FallState = true;
            }
            #endregion

            #region Jumping
            if(_JumpState)
            {
                // The jump speed is applied once, and gravity then reduces it every frame in the
                // block below.
                _CurrentSpeed.Y = _JumpSpeed;
                _JumpState = false;
                _FallState = true;
            }
            #endregion
            
            #region Gravity
            if (_FallState)
            {
                _CurrentSpeed.Y -= (float)gravity;
                // Y speed is positive upward, while the camera moves by its negation.
                _Camera.TranslateY(-_CurrentSpeed.Y);
            }
            #endregion

            #region Process Bouncing (X-Schwung)
            if (_CurrentSpeed.X != 0 && _FallState)
            {
                // The horizontal bounce speed is rotated by how far the heading has turned since
                // the bounce, keeping its direction in world space while the camera turns.
                _Camera.TranslateX(_CurrentSpeed.X * (float)Math.Cos(_CurrentDirection.Y - _Camera.Direction.Y));
                _Camera.TranslateZ(_CurrentSpeed.X * (float)Math.Sin(_Camera.Direction.Y - _CurrentDirection.Y));
            }
            #endregion
            #region Process Bouncing (Z-Schwung)
            if (_CurrentSpeed.Z != 0 && _FallState)
            {
                _Camera.TranslateZ(_CurrentSpeed.Z * (float)Math.Cos(_CurrentDirection.Y - _Camera.Direction.Y));
                _Camera.TranslateX(_CurrentSpeed.Z * (float)Math.Sin(_Camera.Direction.Y - _CurrentDirection.Y));
            }
            #endregion

            #region Regular Movment
            if (_WalkForward)
            {
                _Camera.TranslateZ(_MovementSpeed);
            }
            if (_WalkBackward)
            {
                _Camera.TranslateZ(-_MovementSpeed);
            }
            if (_WalkLeft)
            {
                _Camera.TranslateX(_MovementSpeed);
            }
            if (_WalkRight)
            {
                _Camera.TranslateX(-_MovementSpeed);
            }
            #endregion

            // Walk flags last only one frame, so the Move methods must be called again every
            // update.
            _WalkForward = false;
            _WalkBackward = false;
            _WalkLeft = false;
            _WalkRight = false;
        }
    }
}
