/*
 * Shows a helper figure with a speech bubble that explains a shop or team-selection button. The
 * figure slides up from the bottom of a 720-pixel-high screen and slides back down when B is
 * pressed. The constructor adds the component to Game.Components itself and picks the text from
 * the button name. Update moves _elapsed up to _scrollIn on the way in and back down to 0 on the
 * way out, and the text and back prompt are drawn only while the helper is fully in. When the
 * slide-out ends, _label is cleared; once OnClose has a subscriber, the component removes itself,
 * disposes its sprite batch and raises OnClose.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SilentEngine.Game_2D.Sprites;
#endregion

namespace Football
{
    public class LittleHelper : DrawableGameComponent
    {
        private PlayerIndex _pIndex;
        private SpriteBatch _spriteBatch;

        /// <summary>
        /// _scrollIn is the slide duration in seconds. _elapsed is the progress through the slide,
        /// from 0 (hidden) to _scrollIn (fully shown).
        /// </summary>
        private float _scrollIn, _elapsed;
        private Sprite _helper, _speechBubble, _back;
        private string _label;
        private SpriteFont _font;
        /// <summary>
        /// _in is true while sliding in, and _out is true while sliding out.
        /// </summary>
        private bool _in, _out;

        public event EventHandler OnClose;

        /// <summary>
        /// Upgrade names must match exactly. After those, "Buy" and "Demo" are matched as
        /// substrings, and any other name gets the select-and-back text. Buy prices are 10 coins
        /// for OldPanthers, 20 for Boners and 25 for anything else.
        /// </summary>
        public LittleHelper(Game game, PlayerIndex pIndex, string bName, SpriteFont font)
            : base(game)
        {
            this._helper = new Sprite(game.Content.Load<Texture2D>(@"Menu\Helper"));
            this._helper.Y = 720;
            this._speechBubble = new Sprite(game.Content.Load<Texture2D>(@"Menu\SpeechBubble"));
            this._speechBubble.Y = 720;
            this._back = new Sprite(game.Content.Load<Texture2D>(@"Menu\B_Back"));
            this._back.X = 850;
            this._back.Y = 650;
            this._scrollIn = 0.66f;
            this._font = font;
            this._spriteBatch = new SpriteBatch(game.GraphicsDevice);
            this._pIndex = pIndex;
            this._in = true;
            this._out = false;

            // Because the component registers itself, its Update and Draw run without the caller
            // adding it.
            this.Game.Components.Add(this);

            if (bName == "Lives")
            {
                this._label = "LIVES\nCOSTS: 5 COINS\nINCREASES THE TIMES YOU CAN\nCRASH AGAINST SOMETHING.\nVERY HELPFULL!!";
            }
            else if (bName == "VerticalSpeed")
            {
                this._label = "VERTICALSPEED\nCOSTS 0COINS\nINCREASE OR DECREASE\nYOUR VERTICALSPEED.";
            }
            else if (bName == "HorizontalSpeed")
            {
                this._label = "HORIZONTALSPEED\nCOSTS 0 COINS\nINCREASE OR DECREASE\nYOUR HORIZONTALSPEED.";
            }
            else if (bName == "HighJump")
            {
                this._label = "HIGHJUMP\nCOSTS 3 COINS\nINCREASES THE TIMESPAN OF\nTHE POWERUP HIGHJUMP.";
            }
            else if (bName == "SpeedDown")
            {
                this._label = "SPEEDDOWN\nCOSTS 3 COINS\nINCREASES THE TIMESPAN OF\nTHE POWERUP SPEEDDOWN.";
            }
            else if (bName == "Shield")
            {
                this._label = "SHIELD\nCOSTS 3 COINS\nINCREASES THE TIMESPAN OF\nTHE POWERUP SHIELD.";
            }
            else if (bName == "Special")
            {
                this._label = "SPECIAL\nCOSTS 3 COINS\nINCREASES THE TIMESPAN AND\nEFFICIENCY OF THE SPECIAL\n POWERUP";
            }
            else if (bName == "Luck")
            {
                this._label = "LUCK\nCOSTS 3\nDECREASES THE CHANCE TO GET\nA POWERDOWN.";
            }
            else if (bName.Contains("Buy"))
            {
                this._label = "BUY THIS TEAM\nCOSTS ";

                if (bName.Contains("OldPanthers"))
                {
                    this._label += "10 COINS";
                }
                else if (bName.Contains("Boners"))
                {
                    this._label += "20 COINS";
                }
                else
                {
                    this._label += "25 COINS";
                }
            }
            else if (bName.Contains("Demo"))
            {
                this._label = "NEW TEAMS ARE ONLY \nAVAILABLE WITH THE FULL \nVERSION OF THIS GAME!\nWHAT YOU'RE WAITING FOR?";
            }
            else
            {

                this._label = "SELECT AND BACK\nSELECT THE CURRENT SHOWN\nTEAM FOR INGAME AND GO BACK\nTO THE MAIN MENU.";
            }
        }

        #region Overrides

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// Both sprites follow Y = 720 - 720 * (_elapsed / _scrollIn). With _scrollIn = 0.66, an
        /// _elapsed of 0.33 gives Y = 360. Overshooting the duration snaps them to 0 and ends the
        /// slide-in.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (this._in)
            {
                if (this._elapsed < this._scrollIn)
                {
                    this._elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    this._helper.Y = (int)(720 - 720 * (this._elapsed / this._scrollIn));
                    this._speechBubble.Y = (int)(720 - 720 * (this._elapsed / this._scrollIn));

                    if (this._elapsed > this._scrollIn)
                    {
                        this._helper.Y = 0;
                        this._speechBubble.Y = 0;
                        this._elapsed = this._scrollIn;

                        this._in = false;
                    }
                }
            }

            // The slide-out counts down from wherever _elapsed stands. Pressing B halfway through
            // the slide-in therefore reverses the motion from that point instead of jumping.
            if (this._out)
            {
                this._elapsed -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                this._helper.Y = (int)(720 - 720 * (this._elapsed / this._scrollIn));
                this._speechBubble.Y = (int)(720 - 720 * (this._elapsed / this._scrollIn));

                // The slide-out ends at 0 with the sprites at Y = 720. Clearing _label marks the
                // helper as closed.
                if (this._elapsed < 0)
                {
                    this._helper.Y = 720;
                    this._speechBubble.Y = 720;
                    this._elapsed = 0;
                    this._out = false;
                    this._label = null;
                }
            }

            // B is read only from a connected gamepad for this player index, and it is checked on
            // every frame.
            var gpState = GamePad.GetState(this._pIndex);
            if (gpState.IsConnected)
            {

                if (GamePad.GetState(this._pIndex).Buttons.B == ButtonState.Pressed)
                {
                    this._out = true;
                    this._in = false;
                }
            }

            // Removal, disposal and OnClose happen only when a subscriber exists. Without one, the
            // cleared helper stays registered.
            if (this._label == null && this.OnClose != null)
            {
                this.Game.Components.Remove(this);
                // A closed helper is never shown again, so its sprite batch is released.
                this._spriteBatch.Dispose();
                this.OnClose(this, null);
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// _label is cleared only in the same step that sets Y to 720, so the Y == 0 check keeps a
        /// cleared label from being drawn. The text at (400, 450) and the back prompt appear only
        /// while the helper is fully shown.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            this._helper.Draw(this._spriteBatch);
            this._speechBubble.Draw(this._spriteBatch);

            if (this._helper.Y == 0)
            {
                this._spriteBatch.Begin();
                this._spriteBatch.DrawString(this._font, this._label, new Vector2(400, 450), Color.Black);
                this._spriteBatch.End();

                this._back.Draw(this._spriteBatch);
            }
            base.Draw(gameTime);
        }
        #endregion
    }
}
