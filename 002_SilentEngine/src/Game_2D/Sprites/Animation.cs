/*
 * Steps a sprite through a range of columns in one sprite-sheet row at a fixed frame rate.
 * AnimationData describes a clip by row, first and last column, and frames per second. Animation
 * holds one clip plus the current column and the time carried between calls. Animate adds the
 * elapsed game time and advances one column each time a frame interval has passed. It wraps from
 * EndColumn back to StartColumn and raises AnimationFinished at that wrap. A rate of zero pins the
 * sprite to the start frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SilentEngine.Game_2D.Sprites
{
    public delegate void AnimationEvent();

    public struct AnimationData
    {
        public string Name;
        public int Row;
        public int StartColumn;
        public int EndColumn;
        public int PicturesPerSecond;

        public AnimationData(string animationName, int row, int startcolumn, int endcolumn, int picturespersecond)
        {
            Name = animationName;
            Row = row;
            StartColumn = startcolumn;
            EndColumn = endcolumn;
            PicturesPerSecond = picturespersecond;
        }
    }

    public class Animation
    {
        #region Fields

        /// <summary>
        /// AnimationData is a struct, so this is a private copy; the setters below change it
        /// without touching the array entry it came from.
        /// </summary>
        private AnimationData _AnimationData;

        /// <summary>
        /// Column most recently written to the sprite, or the start column before the first step.
        /// </summary>
        private int _CurrentColumn;
        /// <summary>
        /// Seconds accumulated toward the next frame; leftover time carries over so frame timing
        /// does not drift.
        /// </summary>
        private float _ElapsedTime;
        #endregion

        #region Events

        public event AnimationEvent AnimationFinished;

        #endregion

        public Animation(int pictureRate, int row, int startColumn, int endColumn)
        {
            this._AnimationData.Name = "";
            this._AnimationData.PicturesPerSecond = pictureRate;
            this._AnimationData.Row = row;
            this._AnimationData.StartColumn = startColumn;
            this._AnimationData.EndColumn = endColumn;
            this._CurrentColumn = startColumn;
        }

        public Animation(AnimationData animationData)
        {
            this._AnimationData = animationData;
            this._CurrentColumn = animationData.StartColumn;
        }

        #region Properties

        public AnimationData AnimationDat
        {
            get
            {
                return this._AnimationData;
            }
            set
            {
                // Resets the column but keeps the accumulated time, so the first step of the new
                // clip can come early.
                this._AnimationData = value;
                this._CurrentColumn = this.StartColumn;
            }
        }

        /// <summary>
        /// Wie viele Bilder pro Sekunde abgespielt werden sollen. Bei 0 wird ein Standbild ausgegeben.
        /// </summary>
        public int PicturesPerSecond
        {
            get
            {
                return this._AnimationData.PicturesPerSecond;
            }
            set
            {
                this._AnimationData.PicturesPerSecond = value;
            }
        }


        /// <summary>
        /// Die aktuelle Reihe des Spritesheets
        /// </summary>
        public int Row
        {
            get
            {
                return this._AnimationData.Row;
            }
            set
            {
                this._AnimationData.Row = value;
            }
        }

        /// <summary>
        /// Beginn der aktuellen Animation im Spritesheet
        /// </summary>
        public int StartColumn
        {
            get
            {
                return this._AnimationData.StartColumn;
            }
            set
            {
                // Changing the start also restarts the clip from it and discards the accumulated
                // time.
                this._AnimationData.StartColumn = value;
                this._CurrentColumn = value;
                this._ElapsedTime = 0;
            }
        }

        /// <summary>
        /// Ende der Animation
        /// </summary>
        public int EndColumn
        {
            get
            {
                return this._AnimationData.EndColumn;
            }
            set
            {
                this._AnimationData.EndColumn = value;
            }
        }

        #endregion

        #region Methods

        public void Restart()
        {
            // Assigning the row to itself changes nothing; only the column and time are reset.
            this.Row = this._AnimationData.Row;
            this._CurrentColumn = this._AnimationData.StartColumn;

            this._ElapsedTime = 0;
        }

        public void Animate(Sprite sprite, GameTime gametime)
        {
            this._ElapsedTime += (float)gametime.ElapsedGameTime.TotalSeconds;

            //Falls Biderrate 0, dann Standbild und somit Startbild ausgeben.
            if (this.PicturesPerSecond == 0)
            {
                sprite.Row = this.Row;
                sprite.Column = this.StartColumn;

                this._ElapsedTime = 0;
                return;
            }

            // At most one step per call. At 10 fps the interval is 0.1 s, so 0.25 s accumulated
            // gives one step and leaves 0.15 s for the next call.
            if (this._ElapsedTime > 1.0f / this.PicturesPerSecond)
            {
                this._ElapsedTime -= 1.0f / this.PicturesPerSecond;

                // With columns 0 to 3, successive steps show 1, 2, 3, then wrap to 0, 1, 2, 3. The
                // first cycle starts one past StartColumn because the column begins at the start
                // and is incremented before being shown.
                if (this._CurrentColumn == this.EndColumn)
                {
                    // Handlers run before the reset below reads StartColumn, so a handler that
                    // swaps the clip makes the next frame the new clip's start.
                    if (this.AnimationFinished != null)
                        this.AnimationFinished();
                    // One below the start, so the increment below lands exactly on StartColumn.
                    this._CurrentColumn = this.StartColumn - 1;
                }

                // The row is written only on a step, so a row change shows up with the next frame.
                if (sprite.Row != this.Row)
                    sprite.Row = this.Row;

                this._CurrentColumn++;

                sprite.Column = this._CurrentColumn;
            }
        #endregion
        }

    }
}
