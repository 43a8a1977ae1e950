/*
 * Shows and runs a row of power-up slots filled by a timed lottery. HitTombola marks the first
 * empty slot as rolling. Update waits out the fill time, draws a result from PowerUpTombola, and
 * either stores a good result in that slot or raises a bad one as ActivePowerDown and reports it
 * through PowerDownDispatcher. Draw renders each slot, cycling images in the rolling one, plus
 * large icons for the current power-down and for the emblem set by ActivateEmblem, which Update
 * clears after their display times. Good and bad results are told apart by comparing the enum's
 * integer value with the tombola's BadIndex.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using SilentEngine.Game_2D.Sprites;
using SilentEngine.HUD;
using SilentEngine.Sound;

namespace Football.PowerUps
{
    public class PowerUpHUD
    {
        #region Fields

        /// <summary>
        /// Seconds each image stays in the rolling slot, giving eight images per second.
        /// </summary>
        private const float slotTombolaTime = 0.125f;

        /// <summary>
        /// Subscribers receive PowerUp.None after a good result or an Eater, and the drawn
        /// power-down otherwise.
        /// </summary>
        private PowerUpHandler powerDownDispatcher;

        private Sprite emptySlotSprite;
        /// <summary>
        /// Indexed directly by the PowerUp integer value, so the array order must follow the enum;
        /// the big power-down icons are indexed by value minus BadIndex, the big power-up icons by
        /// value minus 1.
        /// </summary>
        private Sprite[] powerUpSprites;
        private Sprite[] bigPowerDownSprites;
        private Sprite[] bigPowerUpSprites;
        private Arrangement arrangement;
        private Vector2 screenPosition;

        private PowerUpTombola tombola;
        /// <summary>
        /// Index of the slot currently rolling, or -1 when no draw is in progress.
        /// </summary>
        private int tombolaActive;
        private float tombolaLuck;
        private float slotFillTime;

        private float elapsedTombolaTime;
        /// <summary>
        /// Image shown in the rolling slot; Draw advances it and wraps it after tombola.LastIndex.
        /// </summary>
        private int currentSlot;

        private SoundEffect badSound;

        /// <summary>
        /// badShow is how long the big power-down icon stays up, and badElapsed counts that down;
        /// goodElapsed counts down the emblem.
        /// </summary>
        private float badShow;
        private float badElapsed;
        private float goodElapsed;
        private PowerUp activePowerUp;

        #endregion Fields

        #region Events

        public event PowerUpHandler PowerDownDispatcher
        {
            add { this.powerDownDispatcher += value; }
            remove { this.powerDownDispatcher -= value; }
        }

        #endregion Events

        #region Public Properties

        public PowerUp ActivePowerDown
        {
            get;
            set;
        }

        #endregion Public Properties

        #region Constructor

        public PowerUpHUD(Game game, 
                          int slots, 
                          Arrangement arrang, 
                          Vector2 screenPos, 
                          int badLuckIndex, 
                          float luck, 
                          float badTime)
        {
            // badLuckIndex goes to the tombola, whose BadIndex splits good results from
            // power-downs.
            this.tombola = new PowerUpTombola(slots, badLuckIndex);
            this.arrangement = arrang;
            this.screenPosition = screenPos;
            this.tombolaActive = -1;
            this.slotFillTime = 0f;
            this.tombolaLuck = luck;

            this.emptySlotSprite = new Sprite(game.Content.Load<Texture2D>("HUD\\Slot"));

            this.powerUpSprites = new Sprite[] { 
                new Sprite(game.Content.Load<Texture2D>("HUD\\Slot")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Slow")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Jump")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Shield")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Star")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\SpeedUp_small")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\NoJump_small")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Inverse_small")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Steal_small")),
            };

            this.bigPowerDownSprites = new Sprite[] {
                new Sprite(game.Content.Load<Texture2D>("HUD\\SpeedUp")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\NoJump")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Inverse")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Steal"))
            };

            this.bigPowerUpSprites = new Sprite[] {
                new Sprite(game.Content.Load<Texture2D>("HUD\\Slow_big")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Jump_big")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Shield_big")),
                new Sprite(game.Content.Load<Texture2D>("HUD\\Star_big"))
            };

            this.badSound = game.Content.Load<SoundEffect>("HUD\\EvilLaugh");
            this.badShow = badTime;
            this.badElapsed = badTime;

        }

        #endregion Constructor

        #region Update

        public void Update(GameTime gameTime)
        {
            if (this.tombolaActive != -1)
            {
                this.slotFillTime -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                if (this.slotFillTime <= 0)
                {
                    PowerUp power = this.tombola.Tombolate(this.tombolaLuck);

                    // Good results fill the rolling slot and are reported as None, not as a
                    // power-down.
                    if ((int)power < this.tombola.BadIndex)
                    {
                        this.FillSlot(power);
                        power = PowerUp.None;
                    }
                    else
                    {
                        this.ActivePowerDown = power;
                        this.badElapsed = this.badShow;
                        FXPlayer.Play(this.badSound);
                    }

                    // An Eater destroys a random slot instead of being dispatched, but stays as
                    // ActivePowerDown, so its icon is still drawn.
                    if (power == PowerUp.Eater)
                    {
                        this.tombola.DestroyRandomSlot();
                        power = PowerUp.None;
                    }

                    if (this.powerDownDispatcher != null)
                        this.powerDownDispatcher(power);

                    // Back to idle, so the next HitTombola can start a draw.
                    this.tombolaActive = -1;
                }
            }

            // The power-down icon stays until badElapsed drops below zero; then it is cleared and
            // the timer refilled. With badTime 2, that is about two seconds of frames.
            if (this.ActivePowerDown != PowerUp.None && this.badElapsed >= 0)
            {
                this.badElapsed -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                this.ActivePowerDown = PowerUp.None;
                this.badElapsed = this.badShow;
            }

            // The emblem works the same way; goodElapsed is not refilled because ActivateEmblem
            // sets it each time.
            if (this.activePowerUp != PowerUp.None && this.goodElapsed >= 0)
            {
                this.goodElapsed -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }
            else
            {
                this.activePowerUp = PowerUp.None;
            }
        }

        #endregion Update

        #region Draw

        public void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Vector2 positionOffset = Vector2.Zero;

            for (int i = 0; i < this.tombola.Slots.Length; i++)
            {
                this.emptySlotSprite.Draw(spriteBatch,
                    (int)(this.screenPosition.X + positionOffset.X),
                    (int)(this.screenPosition.Y + positionOffset.Y)
                );

                if (this.tombolaActive != i)
                {
                    this.powerUpSprites[(int)this.tombola.Slots[i]].Draw(spriteBatch,
                        (int)(this.screenPosition.X + positionOffset.X),
                        (int)(this.screenPosition.Y + positionOffset.Y)
                    );
                }
                else if(this.tombolaActive == i)
                {
                    // The rolling image is timed here in Draw, so it advances only on frames that
                    // are drawn.
                    if (this.elapsedTombolaTime > PowerUpHUD.slotTombolaTime)
                    {
                        this.elapsedTombolaTime = 0;
                        this.currentSlot++;

                        if (this.currentSlot > this.tombola.LastIndex)
                            this.currentSlot = 0;
                    }

                    this.elapsedTombolaTime += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    this.powerUpSprites[this.currentSlot].Draw(spriteBatch, 
                        (int)(this.screenPosition.X + positionOffset.X), 
                        (int)(this.screenPosition.Y + positionOffset.Y)
                    );
                }

                // Horizontal steps right, Vertical steps down, DiagonalLeftTop steps right and
                // down, and any other arrangement steps right and up, each by one slot sprite
                // size.
                if (this.arrangement == Arrangement.Horizontal)
                    positionOffset.X += this.emptySlotSprite.Width;
                else if (this.arrangement == Arrangement.Vertical)
                    positionOffset.Y += this.emptySlotSprite.Height;
                else if (this.arrangement == Arrangement.DiagonalLeftTop)
                {
                    positionOffset.X += this.emptySlotSprite.Width;
                    positionOffset.Y += this.emptySlotSprite.Height;
                }
                else
                {
                    positionOffset.X += this.emptySlotSprite.Width;
                    positionOffset.Y -= this.emptySlotSprite.Height;
                }
            }

            if (this.ActivePowerDown != PowerUp.None)
            {
                // Power-down icon at (120, 120), chosen by enum value minus BadIndex.
                this.bigPowerDownSprites[(int)this.ActivePowerDown - this.tombola.BadIndex].Draw(spriteBatch,
                120,
                  120
                );
            }

            if (this.activePowerUp != PowerUp.None)
            {
                // Right-aligned so its right edge sits 120 pixels left of x = 1280: a
                // 100-pixel-wide icon is drawn at x = 1060.
                this.bigPowerUpSprites[(int)this.activePowerUp - 1].Draw(spriteBatch,
                    1280-120-this.bigPowerUpSprites[(int)this.activePowerUp - 1].Width,
                    120
                );
            }
        }
        #endregion Draw

        #region HitTombola

        /// <summary>
        /// Starts a draw in the first empty slot. It does nothing while a draw runs or when no slot
        /// is empty. time is the seconds until the result, and luck is passed to Tombolate.
        /// </summary>
        public void HitTombola(float time, float luck)
        {
            if (this.tombolaActive != -1)
                return;

            for (int i = 0; i < this.tombola.Slots.Length; i++)
            {
                if (this.tombola.Slots[i] == PowerUp.None)
                {
                    this.tombolaActive = i;
                    this.tombolaLuck = luck;
                    this.slotFillTime = time;
                    break;
                }
            }
        }

        private void FillSlot(PowerUp power)
        {
            // Repeats the caller's BadIndex check, so only good results reach a slot.
            if ((int)power < this.tombola.BadIndex)
            {
                this.tombola.Slots[this.tombolaActive] = power;
            }
        }

        /// <summary>
        /// Delegates to the tombola, which decides what the slot returns and whether it is cleared.
        /// </summary>
        public PowerUp UseSlot(int index)
        {
            return this.tombola.UseSlot(index);
        }

        #endregion HitTombola

        #region Emblem

        /// <summary>
        /// Shows up as the big emblem for time seconds.
        /// </summary>
        public void ActivateEmblem(PowerUp up, float time)
        {
            this.activePowerUp = up;
            this.goodElapsed = time;
        }

        #endregion Emblem

        /// <summary>
        /// Hides both icons at once; Update refills badElapsed on the next frame.
        /// </summary>
        public void DisableEmblems()
        {
            this.activePowerUp = PowerUp.None;
            this.ActivePowerDown = PowerUp.None;
        }
    }
}
