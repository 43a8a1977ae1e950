/*
 * Extends the playable character with sprite-sheet animation, picking clips by name from a fixed
 * array of animation descriptions. A single Animation instance is reused. SetAnimation swaps its
 * clip, and Update advances it onto the character sprite after the base update, unless
 * StopAnimation has paused it. An in-animation flag and a handler that unsubscribes itself turn
 * each completed cycle of the inner Animation into one raise of this class's AnimationFinished
 * event. The next Update then subscribes the handler again.
 */
using System;
using System.Collections.Generic;
using SilentEngine.Game_2D.Sprites;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace SilentEngine.Game_2D.Character
{
    public class AnimatedCharacter : PlayableCharacter
    {
        #region Events

        /// <summary>
        /// Raised from IsFinished once per completed cycle of the inner animation, while the
        /// handler is subscribed.
        /// </summary>
        public event AnimationEvent AnimationFinished;

        #endregion

        #region Fields

        protected Animation _Animation;
        /// <summary>
        /// Clips that can be selected by name; index 0 is the one played after construction.
        /// </summary>
        protected AnimationData[] _AnimationData;
        protected Dictionary<string, List<SoundEffect>> _AnimationSounds;

        /// <summary>
        /// Index into _AnimationData of the clip being played.
        /// </summary>
        private int _CurrentAnimation;
        /// <summary>
        /// True while IsFinished is subscribed to the inner animation; Update subscribes again only
        /// when this is false.
        /// </summary>
        private bool _IsInAnimation;
        /// <summary>
        /// When false, Update stops advancing frames but still runs the subscription logic.
        /// </summary>
        private bool _EnableAnimation;

        #endregion

        #region Properties

        public AnimationData[] AnimationData
        {
            get
            {
                return this._AnimationData;
            }
            set
            {
                this._AnimationData = value;
            }
        }

        public Dictionary<string, List<SoundEffect>> AnimationSounds
        {
            get
            {
                return this._AnimationSounds;
            }
            set
            {
                this._AnimationSounds = value;
            }
        }

        #endregion

        #region Constructor

        public AnimatedCharacter(Sprite characterSprite, Sprite shadowSprite, Polygon bounds, Polygon hitarea,
                                 int collisionHeight, int speed, int jumpHeight, AnimationData[] animationData)
            : base(characterSprite, shadowSprite, bounds, hitarea, collisionHeight, speed, jumpHeight)
        {
            this._AnimationData = animationData;

            this._CurrentAnimation = 0;
            // Requires a non-empty array: index 0 starts playing, so an empty array throws here.
            this._Animation = new Animation(this._AnimationData[0]);

            _EnableAnimation = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the end of the inner animation. It unsubscribes itself and clears the flag so
        /// the next Update subscribes it again, then forwards the event to this class's listeners.
        /// </summary>
        private void IsFinished()
        {
            this._IsInAnimation = false;
            this._Animation.AnimationFinished -= this.IsFinished;

            if (this.AnimationFinished != null)
                this.AnimationFinished();
        }

        /// <summary>
        /// Searches the clips by exact, case-sensitive name. An unknown name, or the name of the
        /// clip already playing, changes nothing. Assigning AnimationDat restarts the inner
        /// animation at the new clip's start column.
        /// </summary>
        public virtual void SetAnimation(string animName)
        {
            for (int i = 0; i < this._AnimationData.Length; i++)
            {
                if (this._AnimationData[i].Name.Equals(animName) && this._CurrentAnimation != i)
                {
                    this._CurrentAnimation = i;
                    this._Animation.AnimationDat = this._AnimationData[i];
                    this._IsInAnimation = true;
                    // SetAnimation sets _IsInAnimation, so the next Update does not add the
                    // handler a second time; one that Update has already added is removed first.
                    this._Animation.AnimationFinished -= this.IsFinished;
                    this._Animation.AnimationFinished += this.IsFinished;

                    break;
                }
            }
        }

        public void PlayAnimation()
        {
            _EnableAnimation = true;
        }

        public void StopAnimation()
        {
            _EnableAnimation = false;
        }

        #endregion

        #region Update-, Draw-Methods

        /// <summary>
        /// Runs the base update first, then subscribes the end handler if it is not subscribed,
        /// then advances the frame.
        /// </summary>
        public override void Update(GameTime gametime)
        {
 		    base.Update(gametime);

            //Animation nur einmal ausführen. Erneute Ausführung ist nur nach
            //Beendigung möglich oder durch setzen einer neuen Animation.
            if (!this._IsInAnimation)
            {
                this._IsInAnimation = true;
                this._Animation.AnimationFinished += this.IsFinished;

                // Reloads the current clip, restarting at its start column, only when the inner
                // animation's row no longer matches it.
                if (this._Animation.Row != this._AnimationData[this._CurrentAnimation].Row)
                    this._Animation.AnimationDat = this._AnimationData[this._CurrentAnimation];
            }

            // StopAnimation freezes the sprite on its current frame; PlayAnimation resumes from
            // there, with the time already accumulated.
            if (_EnableAnimation)
                this._Animation.Animate(this._Sprite, gametime);
        }

        #endregion
    }
}
