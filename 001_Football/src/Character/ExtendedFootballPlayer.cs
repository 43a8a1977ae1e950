/*
 * Adds timed power-ups and power-downs to the football player. ActivatePowerUp and
 * ActivatePowerDown store an effect and its duration. Update counts both down each frame and
 * clears them when their time runs out. The overridden Crash, walk and Jump methods check the
 * active effects to absorb hits, swap directions or block jumping. JumpHeight is changed while
 * HighJump is active and is restored only by ResetPowerUp, so every path that ends a power-up must
 * go through that method.
 */
using Football.PowerUps;
using Microsoft.Xna.Framework;
using SilentEngine.Game_2D.Character;

namespace Football.Character
{
    public class ExtendedFootballPlayer : FootballPlayer
    {
        #region Field

        private float mPowerUpTime;
        private float mPowerDownTime;

        /// <summary>
        /// Amount the last HighJump added to JumpHeight, kept so ResetPowerUp can subtract exactly
        /// that amount.
        /// </summary>
        private int mHighJumpBonus;

        /// <summary>
        /// Compared against fixed team strings to pick the team-specific Special behaviour.
        /// </summary>
        protected string mTeam;

        #endregion Field

        #region Property

        public PowerUp ActivePowerUp
        {
            get;
            set;
        }

        public PowerUp ActivePowerDown
        {
            get;
            set;
        }

        /// <summary>
        /// Stored in the player's private CharacterInformation as TombolaLuck; only the constructor
        /// writes it.
        /// </summary>
        public float Luck
        {
            get { return mInfo.TombolaLuck; }
            private set { mInfo.TombolaLuck = value; }
        }

        public int[] PowerUpLevel
        {
            get { return mInfo.PowerUpLvl; }
            private set { mInfo.PowerUpLvl = value; }
        }

        public int PowerDownLevel
        {
            get { return mInfo.PowerDownLvl; }
            private set { mInfo.PowerDownLvl = value; }
        }

        #endregion Property

        #region Constructor

        public ExtendedFootballPlayer(Game game, CharacterObject obj, CharacterInformation info, string team)
            : base(game, obj, info)
        {
            this.ActivePowerUp = PowerUp.None;
            this.ActivePowerDown = PowerUp.None;

            this.mPowerDownTime = 0;
            this.mPowerUpTime = 0;

            // Integer division makes luck rise in steps of 0.2 per five power-down levels:
            // PowerDownLvl 7 gives 7 / 5 = 1, so 0.75 + 0.2 = 0.95, while levels 0 to 4 all give
            // 0.75.
            this.Luck = 0.75f + ((info.PowerDownLvl / 5) * 0.2f);

            this.mTeam = team;
        }

        #endregion Constructor

        #region Update

        public override void Update(GameTime gameTime)
        {
            if (this.ActivePowerUp != PowerUp.None)
            {
                this.mPowerUpTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (this.mPowerUpTime <= 0)
                {
                    // ResetPowerUp removes any HighJump bonus; the unlock then releases a special
                    // animation that ActivatePowerUp locked.
                    this.ResetPowerUp();
                    this.UnlockAnimation();
                }
            }

            if (this.ActivePowerDown != PowerUp.None)
            {
                this.mPowerDownTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (this.mPowerDownTime <= 0)
                {
                    this.ResetPowerDown();
                }
            }

            base.Update(gameTime);
        }

        #endregion Update

        #region PowerUp

        public void ActivatePowerUp(PowerUp powerUp, float upTime)
        {
            // Clearing the previous power-up first takes back its HighJump bonus, so bonuses never
            // stack.
            this.ResetPowerUp();

            // For "Boners" a Special becomes a Shield with one extra life, lasting PowerUpLvl[3]
            // seconds instead of upTime, and the special animation stays locked until the effect
            // expires.
            if (powerUp == PowerUp.Special && this.mTeam == "Boners")
            {
                this.mInfo.Lives++;
                powerUp = PowerUp.Shield;
                upTime = this.mInfo.PowerUpLvl[3];
                this.SetAnimation(this.SpecialSequenz);
                this.LockAnimation();
            }
            else if (powerUp == PowerUp.Special)
            {
                // For "MediEvil" and "Steroyd" the Special keeps its type; its animation plays
                // locked and Jump is refused until it ends.
                if (this.mTeam == "MediEvil" || this.mTeam == "Steroyd")
                {
                    this.SetAnimation(this.SpecialSequenz);
                    this.LockAnimation();
                }
            }

            this.ActivePowerUp = powerUp;
            this.mPowerUpTime = upTime;

            if (this.ActivePowerUp == PowerUp.HighJump)
            {
                // Doubles the jump height: with JumpHeight 40 the bonus is 40 and the height
                // becomes 80, and ResetPowerUp later subtracts the 40.
                this.mHighJumpBonus = this.JumpHeight;

                this.JumpHeight += mHighJumpBonus;

                CheckPowerOverload();
            }
        }

        public void ActivatePowerDown(PowerUp powerDown, float downTime)
        {
            this.ResetPowerDown();

            this.ActivePowerDown = powerDown;
            this.mPowerDownTime = downTime;

            // Checked after both kinds of activation, so a HighJump and a NoJump cancel whichever
            // arrives second.
            CheckPowerOverload();
        }

        private bool CheckPowerOverload()
        {
            // NoJump and HighJump cancel out: both are cleared, and clearing the power-up also
            // removes the jump bonus.
            if (this.ActivePowerDown == PowerUp.NoJump && this.ActivePowerUp == PowerUp.HighJump)
            {
                this.ResetPowerUp();
                this.ResetPowerDown();

                return true;
            }

            return false;
        }

        public void ResetPowerUp()
        {
            if (this.ActivePowerUp == PowerUp.HighJump)
            {
                this.JumpHeight -= this.mHighJumpBonus;
            }

            this.ActivePowerUp = PowerUp.None;
        }

        public void ResetPowerDown()
        {
            this.ActivePowerDown = PowerUp.None;
        }

        #endregion PowerUp

        #region Collision

        /// <summary>
        /// A Shield absorbs the hit: the base crash handling, including the loss of a life, is
        /// skipped and 0 is returned.
        /// </summary>
        public override int Crash(string animName, float crashtime, float blingTime)
        {
            if (this.ActivePowerUp != PowerUp.Shield)
            {
                return base.Crash(animName, crashtime, blingTime);
            }

            return 0;
        }

        #endregion Collision

        #region Controlls

        /// <summary>
        /// While Invert is active, each direction maps to its opposite; here up becomes down.
        /// </summary>
        public override void WalkUp(float intensity)
        {
            if (this.ActivePowerDown != PowerUp.Invert)
                base.WalkUp(intensity);
            else
                base.WalkDown(intensity);
        }

        public override void WalkDown(float intensity)
        {
            if (this.ActivePowerDown != PowerUp.Invert)
                base.WalkDown(intensity);
            else
                base.WalkUp(intensity);
        }

        public override void WalkBackward(float intensity)
        {
            if (this.ActivePowerDown != PowerUp.Invert)
                base.WalkBackward(intensity);
            else
                base.WalkForward(intensity);
        }

        public override void WalkForward(float intensity)
        {
            if (this.ActivePowerDown != PowerUp.Invert)
                base.WalkForward(intensity);
            else
                base.WalkBackward(intensity);
        }

        /// <summary>
        /// Jumping is refused under NoJump and while a MediEvil or Steroyd Special is running.
        /// </summary>
        public override void Jump()
        {
            if (this.ActivePowerDown != PowerUp.NoJump &&
               !(this.ActivePowerUp == PowerUp.Special && (this.mTeam == "MediEvil" || this.mTeam == "Steroyd")))
                base.Jump();
        }

        #endregion Controlls
    }
}
