/*
 * Keeps a view and a projection matrix for drawing models, plus a position and accumulated
 * rotation angles. Translate and Rotate calls only record pending amounts. Update applies them
 * once to ViewMatrix, moves _Position along the current angles, adds the pending rotation to
 * _Direction and then clears both pending vectors, so motion must be requested again every frame.
 * Draw hands the current matrices to each mesh effect.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SilentEngine.Game_3D.View
{
    public class Camera : GameComponent
    {
        /// <summary>
        /// Pending movement and rotation for the next Update; both are reset to zero at its end.
        /// </summary>
        protected Vector3 _CurrentTranslation, _CurrentDirection;

        protected Vector3 _Position;

        protected Vector3 _Direction;

        #region Properties
        public Vector3 Position
        {
            get
            {
                return _Position;
            }
            set
            {
                _Position = value;
            }
        }

        public Vector3 Direction
        {
            get
            {
                return _Direction;
            }
            set
            {
                _Direction = value;
            }
        }

        public Matrix ViewMatrix { get; set; }

        public Matrix ProjectionMatrix { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Because _Direction starts at zero, the view looks from position toward the origin with
        /// +Z as the up vector.
        /// </summary>
        public Camera(Game game, Vector3 position, Vector3 direction, float near, float far) : base(game)
        {
            _Position = position;
            _Direction = Vector3.Zero;

            ViewMatrix = Matrix.CreateLookAt(_Position, _Direction, Vector3.Backward);
            // XNA's CreatePerspective takes the view volume's width and height at the near plane,
            // here 1.2 by 0.9, a 4:3 ratio.
            ProjectionMatrix = Matrix.CreatePerspective(1.2f, .9f, near, far);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Replaces the whole pending translation, while TranslateX, TranslateY and TranslateZ add
        /// to the pending value.
        /// </summary>
        public void Translate(float x, float y, float z)
        {
            _CurrentTranslation.X = x;
            _CurrentTranslation.Y = y;
            _CurrentTranslation.Z = z;
        }

        public void TranslateX(float x)
        {
            _CurrentTranslation.X += x;
        }

        public void TranslateY(float y)
        {
            _CurrentTranslation.Y += y;
        }

        public void TranslateZ(float z)
        {
            _CurrentTranslation.Z += z;
        }

        /// <summary>
        /// Every rotate method overwrites its pending angles instead of adding, so two RotateX
        /// calls before one Update keep only the last.
        /// </summary>
        public virtual void Rotate(float x, float y, float z)
        {
            _CurrentDirection.X = x;
            _CurrentDirection.Y = y;
            _CurrentDirection.Z = z;
        }

        public virtual void RotateX(float x)
        {
            _CurrentDirection.X = x;
        }

        public void RotateY(float y)
        {
            _CurrentDirection.Y = y;
        }

        public void RotateZ(float z)
        {
            _CurrentDirection.Z = z;
        }

        public override void Update(GameTime gameTime)
        {
            // Multiplies into the existing ViewMatrix, so each frame's step builds on all earlier
            // ones; X is used as pitch, Y as yaw and Z as roll.
            ViewMatrix *= Matrix.CreateTranslation(_CurrentTranslation) * 
                        Matrix.CreateFromYawPitchRoll(_CurrentDirection.Y, _CurrentDirection.X, _CurrentDirection.Z);

            // Uses _Direction from before this frame's rotation is added below. With all angles
            // zero, a pending (1, 0, 0) moves _Position only on X; with _Direction.Z at π/2 the
            // same step moves it on Y instead.
            _Position.X += _CurrentTranslation.X * (float)System.Math.Cos(_Direction.Z) * (float)System.Math.Cos(_Direction.Y);
            _Position.Y += _CurrentTranslation.X * (float)System.Math.Sin(_Direction.Z);
            _Position.Z += _CurrentTranslation.X * (float)System.Math.Sin(_Direction.Y);

            _Position.X += _CurrentTranslation.Y * (float)System.Math.Sin(_Direction.Z);
            _Position.Y += _CurrentTranslation.Y * (float)System.Math.Cos(_Direction.X) * (float)System.Math.Cos(_Direction.Z);
            _Position.Z += _CurrentTranslation.Y * (float)System.Math.Sin(_Direction.X);

            _Position.X += _CurrentTranslation.Z * (float)System.Math.Sin(_Direction.Y);
            _Position.Y += _CurrentTranslation.Z * (float)System.Math.Sin(_Direction.X);
            _Position.Z += _CurrentTranslation.Z * (float)System.Math.Cos(_Direction.Y) * (float)System.Math.Cos(_Direction.X);

            _Direction = _Direction + _CurrentDirection;

            // Circle rotations to remove overflows
            if(_Direction.Y > 2 * System.Math.PI)
                _Direction.Y = _Direction.Y % (float)(2 * System.Math.PI);

            // Adds one full turn, so -0.5 becomes about 5.78.
            if(_Direction.Y < 0)
                _Direction.Y = (float)(System.Math.PI * 2) + _Direction.Y;

            if (_Direction.Z > 2 * System.Math.PI)
                _Direction.Z = _Direction.Z % (float)(2 * System.Math.PI);

            if (_Direction.Z < 0)
                _Direction.Z = (float)(System.Math.PI * 2) + _Direction.Z;

            _CurrentTranslation = Vector3.Zero;
            _CurrentDirection = Vector3.Zero;

            base.Update(gameTime);
        }

        public virtual void Draw(Model model, Matrix worldMatrix)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                // foreach casts each effect to BasicEffect, so a model using another effect type
                // throws here.
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.View = ViewMatrix;
                    effect.Projection = ProjectionMatrix;
                    effect.World = worldMatrix;
                }

                mesh.Draw();
            }
        }
        #endregion
    }
}
