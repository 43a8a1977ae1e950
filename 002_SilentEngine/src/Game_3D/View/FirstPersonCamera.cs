/*
 * A camera that collects translation and rotation requests and applies them once in Update. Rotate
 * and RotateX store rotation deltas, and an X step is refused when Direction.X is already past
 * ±1.35 in that direction. Update multiplies the view matrix by the translation and by rotations
 * about Y and Z. It then moves the position by the current Y angle, adds the deltas to the
 * direction, wraps the Y and Z angles, clears the pending deltas and calls the base update. Draw
 * applies the X angle separately for each mesh.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SilentEngine.Game_3D.View
{
    public class FirstPersonCamera : Camera
    {
        public FirstPersonCamera(Game game, Vector3 position, Vector3 direction, float near, float far)
            : base(game, position, direction, near, far)
        {
        }

        #region Methods

        public override void Rotate(float x, float y, float z)
        {
            // The check uses the angle before the step, so it can overshoot once: 1.3 plus a step
            // of 0.1 is allowed and reaches 1.4, after which further positive steps are refused.
            if ((Direction.X  < 1.35f && x > 0) || (Direction.X > -1.35f && x < 0))
            {
                // On refusal, Rotate keeps any X delta already pending, whereas RotateX clears it.
                this._CurrentDirection.X = x;
            }
            this._CurrentDirection.Y = y;
            this._CurrentDirection.Z = z;
        }

        public override void RotateX(float x)
        {
            if ((Direction.X < 1.35f && x > 0) || (Direction.X > -1.35f && x < 0))
            {
                this._CurrentDirection.X = x;
            }
            else
            {
                this._CurrentDirection.X = 0;
            }
        }

        public override void Update(GameTime gameTime)
        {
            ViewMatrix *= Matrix.CreateTranslation(_CurrentTranslation) *
                          Matrix.CreateRotationY(_CurrentDirection.Y) *
                          Matrix.CreateRotationZ(_CurrentDirection.Z);

            // Uses the Y angle before this frame's delta is added. At angle 0, a translation of
            // (1, 0, 0) moves X by -1 and (0, 0, 1) moves Z by +1. At π/2, the same steps move Z
            // by +1 and X by +1.
            this._Position.X -= _CurrentTranslation.X * (float)Math.Cos(this._Direction.Y);
            this._Position.Z += _CurrentTranslation.X * (float)Math.Sin(this._Direction.Y);

            this._Position.Y += _CurrentTranslation.Y;

            this._Position.Z += _CurrentTranslation.Z * (float)Math.Cos(this._Direction.Y);
            this._Position.X += _CurrentTranslation.Z * (float)Math.Sin(this._Direction.Y);


            this._Direction += _CurrentDirection;
            // Angles above 2π are reduced with a remainder. Negative angles get a single addition
            // of 2π, so -0.1 becomes about 6.18, which covers angles down to -2π.
            if (this._Direction.Y > 2 * Math.PI)
            {
                this._Direction.Y = this._Direction.Y % (2 * (float)Math.PI);
            }

            if (this._Direction.Y < 0)
            {
                this._Direction.Y = 2 * (float)Math.PI + this._Direction.Y;
            }

            if (this._Direction.Z > 2 * Math.PI)
            {
                this._Direction.Z = this._Direction.Z % (2 * (float)Math.PI);
            }

            if (this._Direction.Z < 0)
            {
                this._Direction.Z = 2 * (float)Math.PI + this._Direction.Z;
            }


            // Clearing the deltas makes each request apply to one update only; without this the
            // camera would keep moving and turning every frame.
            this._CurrentTranslation = Vector3.Zero;
            this._CurrentDirection = Vector3.Zero;

            base.Update(gameTime);
        }

        /// <summary>
        /// Every effect is cast to BasicEffect, so a mesh using any other effect type throws. The X
        /// angle is applied after the stored view matrix rather than baked into it.
        /// </summary>
        public override void Draw(Microsoft.Xna.Framework.Graphics.Model model, Matrix worldMatrix)
        {
            foreach (ModelMesh mesh in model.Meshes)
            {
                foreach (Effect effect in mesh.Effects)
                {
                    BasicEffect beffect = (BasicEffect)effect;
                    
                    beffect.EnableDefaultLighting();

                    beffect.View = ViewMatrix * Matrix.CreateRotationX(Direction.X);
                    beffect.Projection = ProjectionMatrix;
                    beffect.World = worldMatrix;
                }
                mesh.Draw();
            }
        }

        #endregion
    }
}
