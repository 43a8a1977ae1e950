/*
 * Drives a running character's animation, sound, movement and crash and life handling on top of
 * AnimatedCharacter. Update does this work only while EnableMovement is set. It counts down the
 * crash timer and the blinking invulnerability ("bling") timer, and fires self-removing handlers
 * when they expire. It also picks the run or jump sequence and plays step sounds at a rate derived
 * from the run animation. Crash and Finish start chains of locked animations continued through
 * AnimationFinished. Because mLockAnimation makes SetAnimation ignore requests, these methods
 * unlock, set and relock in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SilentEngine.Game_2D.Character;
using SilentEngine.Game_2D.Sprites;
using SilentEngine.Sound;
using SilentEngine.Game_2D;

namespace Football.Character
{
    public class FootballPlayer : AnimatedCharacter
    {
        #region Fields

        /// <summary>
        /// Backing delegates for the private EndUpBling and EndUpCrash events. Update invokes them
        /// every frame once the matching timer is at or below zero, and each handler removes itself
        /// on its first call.
        /// </summary>
        private EndBling mEndBling;
        private EndCrash mEndCrash;

        /// <summary>
        /// A private copy built in the constructor, so changes to lives or levels here don't alter
        /// the caller's CharacterInformation.
        /// </summary>
        protected CharacterInformation mInfo;

        /// <summary>
        /// Seconds since the last step sound, and the seconds needed between step sounds.
        /// </summary>
        private float mStepTime;
        private float mStepInterval;

        /// <summary>
        /// Remaining seconds of the crash state and of the blinking invulnerability after a hit.
        /// </summary>
        private float mCrashTime;
        private float mBlingTime;

        /// <summary>
        /// While true, SetAnimation ignores every request.
        /// </summary>
        private bool mLockAnimation;

        private Random mRandom;

        /// <summary>
        /// Set by Finish; stops Update from switching back to the run or jump animations.
        /// </summary>
        private bool mIsFinished;

        #endregion Fields

        #region Properties

        public bool IsCrashed
        {
            get;
            set;
        }

        public bool IsDefeated
        {
            get;
            private set;
        }

        public string GameOverSequenz
        {
            get;
            set;
        }

        public string DefeadetSequenz
        {
            get;
            set;
        }

        public string RunSequenz
        {
            get;
            set;
        }

        public string JumpSequenz
        {
            get;
            set;
        }

        public string BurnSequenz
        {
            get;
            set;
        }

        public string StartSequenz
        {
            get;
            set;
        }

        public string FinishSequenz
        {
            get;
            set;
        }

        public string EndSequenz
        {
            get;
            set;
        }

        public string CrashSequenz
        {
            get;
            set;
        }

        public string SpecialSequenz
        {
            get;
            set;
        }

        public bool EnableMovement
        {
            get;
            set;
        }

        public int Lives
        {
            get { return this.mInfo.Lives; }
            set { this.mInfo.Lives = value; }
        }

        public int MaxLives
        {
            get;
            private set;
        }

        #endregion Properties

        #region Event

        private event EndBling EndUpBling
        {
            add { this.mEndBling += value; }
            remove { this.mEndBling -= value; }
        }

        private event EndCrash EndUpCrash
        {
            add { this.mEndCrash += value; }
            remove { this.mEndCrash -= value; }
        }

        #endregion Event

        #region Constructor

        /// <summary>
        /// Only forwards sprite, collision and animation data to AnimatedCharacter.
        /// </summary>
        private FootballPlayer(Sprite sprite, Sprite shadow, Polygon bound, Polygon crash, int height, int vertSpeed, int jumpPower, AnimationData[] animations)
            : base(sprite, shadow, bound, crash, height, vertSpeed, jumpPower, animations)
        {

        }

        public FootballPlayer(Microsoft.Xna.Framework.Game game, CharacterObject obj, CharacterInformation info)
            : this(obj.Sprite, obj.ShadowSprite, obj.Bounds, obj.CrashArea, obj.Height, obj.VerticalSpeed, obj.JumpPower, obj.Animations.ToArray())
        {
            this.AnimationSounds = obj.GenerateSoundSet(game);
            this.SpriteOffsetX = obj.SpriteOffsetX;
            this.SpriteOffsetY = obj.SpriteOffsetY;
            this.HorizontalSpeed = obj.HorizontalSpeed;

            this.mStepTime = 0;
            this.mCrashTime = 0;
            this.mBlingTime = 0;

            this.mLockAnimation = false;

            this.mInfo = new CharacterInformation();
            this.mInfo.Lives = info.Lives;
            this.mInfo.HorizontalPlus = info.HorizontalPlus;
            this.mInfo.VerticalPlus = info.VerticalPlus;
            // Copies the four power-up levels into a new array, so info.PowerUpLvl needs at least
            // four entries.
            this.mInfo.PowerUpLvl = new int[] { info.PowerUpLvl[0], info.PowerUpLvl[1], info.PowerUpLvl[2], info.PowerUpLvl[3] };
            this.mInfo.PowerDownLvl = info.PowerDownLvl;

            this.mRandom = new Random();

            this.GameOverSequenz = "gameover";
            this.DefeadetSequenz = "defeated";
            this.RunSequenz = "run";
            this.JumpSequenz = "jump";
            this.BurnSequenz = "burn";
            this.CrashSequenz = "crash";
            this.StartSequenz = "start";
            this.FinishSequenz = "finish";
            this.SpecialSequenz = "special";
            this.EndSequenz = "end";
            this.EnableMovement = true;

            foreach (AnimationData aD in this.AnimationData)
            {
                if (aD.Name == "run")
                {
                    // One step per half run cycle: 12 pictures per second over columns 0 to 7
                    // gives 1/12 * (8 / 2) ≈ 0.33 s. Integer division turns a one-column run into
                    // 0. Without a "run" animation the interval also stays 0, and a step sound
                    // then plays every second frame.
                    this.mStepInterval = 1.0f / (aD.PicturesPerSecond) * ((aD.EndColumn - aD.StartColumn + 1) / 2);
                    break;
                }
            }

            // At least one life is guaranteed, and MaxLives records the starting count.
            if (mInfo.Lives <= 0)
            {
                mInfo.Lives = 1;
            }

            this.MaxLives = mInfo.Lives;
        }

        #endregion Constructor

        #region Update

        public override void Update(GameTime gameTime)
        {
            if (this.EnableMovement)
            {
                if (this.mBlingTime > 0)
                {
                    this.mBlingTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // Alpha follows |cos(t²)| of the remaining time, so the flicker slows as the
                    // timer nears zero.
                    this.Alpha = (float)Math.Abs(Math.Cos(this.mBlingTime * this.mBlingTime));
                }
                else
                {
                    // Fires every frame while the timer is at or below zero; StopBling detaches on
                    // its first call, so it runs once per crash.
                    if (this.mEndBling != null)
                        this.mEndBling();
                }

                if (this.mCrashTime > 0)
                {
                    this.mCrashTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
                else
                {
                    if (this.mEndCrash != null)
                        this.mEndCrash();
                }

                // Run state means not airborne, crashed, defeated or finished; each step plays a
                // random sound from the run set.
                if(!this.IsJumping && !this.IsCrashed && !this.IsDefeated && !this.mIsFinished)
                {
                    this.SetAnimation(this.RunSequenz);

                    if (this.mStepTime > this.mStepInterval)
                    {
                        this.mStepTime = 0;

                        if (this.AnimationSounds.ContainsKey(this.RunSequenz))
                        {
                            FXPlayer.Play(this.AnimationSounds[this.RunSequenz][mRandom.Next(this.AnimationSounds[this.RunSequenz].Count)]);
                        }
                    }
                    else
                    {
                        this.mStepTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                }
                else
                {
                    // While crashed, the crash lock turns this request into a no-op.
                    this.SetAnimation(this.JumpSequenz);
                    // Requested on every airborne frame; removing it first keeps BackOnGround
                    // registered once.
                    this.JumpEnd -= BackOnGround;
                    this.JumpEnd += BackOnGround;
                }
            }
            
            base.Update(gameTime);
        }

        /// <summary>
        /// Runs when a jump lands: restarts _Animation and detaches itself, so it handles one
        /// landing per jump.
        /// </summary>
        protected void BackOnGround()
        {
            this._Animation.Restart();
            this.JumpEnd -= BackOnGround;
        }

        /// <summary>
        /// Returns 0 when a life was taken, -1 when the hit ends the game, and 1 when it is ignored
        /// because blinking is still running. Lives &gt; 1 means the last life is never spent: with
        /// 2 lives the first crash leaves 1, and the next one starts the defeat sequence.
        /// </summary>
        public virtual int Crash(string animName, float crashtime, float blingTime)
        {
            const int ret_Crash = 0;

            if (this.mBlingTime <= 0 && this.mInfo.Lives > 1)
            {
                this.mCrashTime = crashtime;
                this.mBlingTime = blingTime;

                this.IsCrashed = true;
                // These handlers run once Update sees the timers expire; each removes itself.
                this.EndUpBling += StopBling;
                this.EndUpCrash += CrashFinished;

                this.mInfo.Lives--;

                this.SetAnimation(animName);
                // Locking after setting keeps the crash animation in place against Update's run
                // and jump requests until CrashFinished unlocks.
                this.mLockAnimation = true;

                if (animName == this.CrashSequenz)
                {
                    if (this.AnimationSounds.ContainsKey(this.CrashSequenz))
                    {
                            FXPlayer.Play(this.AnimationSounds[this.CrashSequenz][mRandom.Next(this.AnimationSounds[this.CrashSequenz].Count)]);
                    }
                }
                else if (animName == this.BurnSequenz)
                {
                    if (this.AnimationSounds.ContainsKey(this.BurnSequenz))
                    {
                            FXPlayer.Play(this.AnimationSounds[this.BurnSequenz][mRandom.Next(this.AnimationSounds[this.BurnSequenz].Count)]);
                    }
                }

                return ret_Crash;
            }
            else if(this.mBlingTime <= 0)
            {
                // Disabling movement stops Update's timer and animation work; the unlock lets the
                // game-over sequence replace any locked animation.
                this.EnableMovement = false;
                this.mLockAnimation = false;
                this.IsDefeated = true;

                this.SetAnimation(this.GameOverSequenz);
                // When the game-over animation ends, GameOver switches to DefeadetSequenz.
                this.AnimationFinished += GameOver;
                this.mLockAnimation = true;

                if (this.AnimationSounds.ContainsKey(this.DefeadetSequenz))
                {
                    FXPlayer.Play(this.AnimationSounds[this.DefeadetSequenz][mRandom.Next(this.AnimationSounds[this.DefeadetSequenz].Count)]);
                }
                
                return -1;
            }
            
            return 1;
        }

        /// <summary>
        /// Called from Update when the crash timer expires; clears the lock and the crashed flag so
        /// the run sequence can resume.
        /// </summary>
        private void CrashFinished()
        {
            this.mCrashTime = 0;
            this.mLockAnimation = false;
            this.IsCrashed = false;
            this.EndUpCrash -= CrashFinished;
        }

        /// <summary>
        /// Second step of the defeat chain; detaching first makes it run once.
        /// </summary>
        private void GameOver()
        {
            this.AnimationFinished -= GameOver;

            this.mLockAnimation = false;
            this.SetAnimation(this.DefeadetSequenz);
            this.mLockAnimation = true;

            if (this.AnimationSounds.ContainsKey(this.GameOverSequenz))
            {
                FXPlayer.Play(this.AnimationSounds[this.GameOverSequenz][mRandom.Next(this.AnimationSounds[this.GameOverSequenz].Count)]);
            }

            this.IsDefeated = true;
        }

        /// <summary>
        /// Stops movement and plays the finish animation locked; EndPose follows it through
        /// AnimationFinished.
        /// </summary>
        public void Finish()
        {
            this.EnableMovement = false;
            this.mLockAnimation = false;
            this.SetAnimation(this.FinishSequenz);
            this.mIsFinished = true;
            this.AnimationFinished += EndPose;
            this.mLockAnimation = true;

            if (this.AnimationSounds.ContainsKey(this.FinishSequenz))
            {
                FXPlayer.Play(this.AnimationSounds[this.FinishSequenz][mRandom.Next(this.AnimationSounds[this.FinishSequenz].Count)]);
            }
        }

        private void EndPose()
        {
            this.AnimationFinished -= EndPose;

            this.mLockAnimation = false;
            this.SetAnimation(this.EndSequenz);
            this.mLockAnimation = true;

            if (this.AnimationSounds.ContainsKey(this.EndSequenz))
            {
                FXPlayer.Play(this.AnimationSounds[this.EndSequenz][mRandom.Next(this.AnimationSounds[this.EndSequenz].Count)]);
            }
        }

        /// <summary>
        /// Ends invulnerability and restores full opacity; after this, Crash can take another life.
        /// </summary>
        private void StopBling()
        {
            this.mBlingTime = 0;
            this.Alpha = 1;

            this.EndUpBling -= StopBling;
        }

        /// <summary>
        /// Gates every animation change, including those made by the base class and by subclasses.
        /// </summary>
        public override void SetAnimation(string anim)
        {
            if (!this.mLockAnimation)
                base.SetAnimation(anim);
        }

        public void LockAnimation()
        {
            this.mLockAnimation = true;
        }

        public void UnlockAnimation()
        {
            this.mLockAnimation = false;
        }

        public virtual void WalkForward(float intensity)
        {
            // Speed plus bonus, times intensity, truncated to whole pixels: (4 + 1) * 0.5 = 2.5
            // moves 2, and any product below 1 moves nothing.
            this.X += (int)((this.HorizontalSpeed + this.mInfo.HorizontalPlus) * intensity);
        }

        public virtual void WalkBackward(float intensity)
        {
            this.X -= (int)((this.HorizontalSpeed + this.mInfo.HorizontalPlus) * intensity);
        }

        public virtual void WalkUp(float intensity)
        {
            // Up decreases Y and Down increases it, with the same truncation as horizontal
            // walking.
            this.Y -= (int)((this.VerticalSpeed + this.mInfo.VerticalPlus) * intensity);
        }

        public virtual void WalkDown(float intensity)
        {
            this.Y += (int)((this.VerticalSpeed + this.mInfo.VerticalPlus) * intensity);
        }

        public override void Jump()
        {
            // The jump sound plays only when a new jump starts; the base Jump is skipped while
            // airborne.
            if (!this.IsJumping)
            {
                if (this.AnimationSounds.ContainsKey(this.JumpSequenz))
                {
                    FXPlayer.Play(this.AnimationSounds[this.JumpSequenz][mRandom.Next(this.AnimationSounds[this.JumpSequenz].Count)]);
                }

                base.Jump();
            }
        }
        #endregion Update
    }
}
