/*
 * Builds a pause and between-level menu with three pages (standard, finished and failed) that
 * share one background sprite, font and cursor. Every button reports its name to one handler.
 * Resume and Exit raise their events at once, while Next and Restart only set flags, so that Draw
 * shows a loading texture for a short time before raising the matching event. UpdateControlls
 * turns gamepad state changes into selection moves and presses. Callers pick the visible page with
 * SetPage and can add text to it with AddString.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using SilentEngine.Controlls;
using SilentEngine.Menu;
using SilentEngine.Game_2D.Sprites;

namespace Football
{
    /// <summary>
    /// In-between-level and pause menu
    /// </summary>
    public class InGameMenu : MenuBase
    {
        #region EventHandlers
        /// <summary>
        /// Resume and Exit are raised straight from a button press; Next and Restart are raised
        /// later from Draw, once the loading texture has been shown.
        /// </summary>
        public event GameEvent Resume;
        public event GameEvent Restart;
        public event GameEvent Next;
        public event GameEvent Exit;

        #endregion

        #region Variables
        /// <summary>
        /// Font used for all text in the menu
        /// </summary>
        public SpriteFont Font { get; private set; }

        /// <summary>
        /// Determines if the next level is loaded instead of restarting the current one
        /// </summary>
        bool _next = false;
        /// <summary>
        /// Determines if we're loading the next menu.
        /// Allows menus to flipping between them while loading passed levels
        /// </summary>
        bool _loading = false;
        /// <summary>
        /// Texture displayed when _loading is true
        /// </summary>
        Texture2D _loadingTex;
        #endregion

        #region Constructor

        /// <summary>
        /// Create an in-game menu
        /// </summary>
        /// <param name="controller">who is allowed to control the menu</param>
        /// <param name="last">is this the last menu</param>
        public InGameMenu(Game game, PlayerIndex controller, bool last) 
            : base(controller)
        {
            // The menu handles its own gamepad input through the UpdateControlls override.
            DiscardControlls();

            Sprite menuSprite = new Sprite(game.Content.Load<Texture2D>(@"Menu\InGame\Menu"));
            Font = game.Content.Load<SpriteFont>(@"Font\CrystalFont");
            // One cursor instance is given to all three pages, so every page shares the same
            // cursor object.
            Cursor menuCursor = new Cursor(new Sprite(game.Content.Load<Texture2D>(@"Menu\Cursor")));

            MenuPage standard = new MenuPage("InGameStandard", menuSprite);
            MenuPage finished = new MenuPage("InGameFinished", menuSprite);
            MenuPage failed = new MenuPage("InGameFail", menuSprite);

            AddMenuPage(standard);
            AddMenuPage(finished);
            AddMenuPage(failed);

            ScrollTime = 0.666f;

            AnchoredStringButton button;

            //initialize the standard menu
            standard.AddButton(button = new AnchoredStringButton("Resume", new Vector2(550, 275), Font, "RESUME", new Vector2(-50, 0)));
            button.Pressed += ButtonPressedAction;

            standard.AddButton(button = new AnchoredStringButton("Restart", new Vector2(550, 350), Font, "RESTART", new Vector2(-50, 0)));
            button.Pressed += ButtonPressedAction;

            standard.AddButton(button = new AnchoredStringButton("Exit", new Vector2(550, 425), Font, "EXIT", new Vector2(-50, 0)));
            button.Pressed += ButtonPressedAction;

            standard.AddCursor(menuCursor);

            //initialize the failed menu
            failed.AddButton(button = new AnchoredStringButton("Restart", new Vector2(550, 310), Font, "RESTART", new Vector2(-50, 0)));
            button.Pressed += ButtonPressedAction;

            failed.AddButton(button = new AnchoredStringButton("Exit", new Vector2(550, 390), Font, "EXIT", new Vector2(-50, 0)));
            button.Pressed += ButtonPressedAction;

            failed.AddCursor(menuCursor);

            //initialize the finished menu
            if (!last)
            {
                finished.AddButton(button = new AnchoredStringButton("Next", new Vector2(550, 275), Font, "NEXT LEVEL", new Vector2(-50, 0)));
                button.Pressed += ButtonPressedAction;
                
                finished.AddButton(button = new AnchoredStringButton("Restart", new Vector2(550, 350), Font, "RESTART", new Vector2(-50, 0)));
                button.Pressed += ButtonPressedAction;

                finished.AddButton(button = new AnchoredStringButton("Exit", new Vector2(550, 425), Font, "EXIT", new Vector2(-50, 0)));
                button.Pressed += ButtonPressedAction;

                finished.AddCursor(menuCursor);
            }
            else
            {
                finished.AddButton(button = new AnchoredStringButton("Restart", new Vector2(550, 310), Font, "RESTART", new Vector2(-50, 0)));
                button.Pressed += ButtonPressedAction;

                finished.AddButton(button = new AnchoredStringButton("Exit", new Vector2(550, 390), Font, "EXIT", new Vector2(-50, 0)));
                button.Pressed += ButtonPressedAction;

                finished.AddCursor(menuCursor);
            }
            // Called once all pages are added, so the starting page is set up before the menu is
            // first shown.
            _pages[_activePage].First();
            _loadingTex = game.Content.Load<Texture2D>(@"Menu\Loading");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sets the current page
        /// </summary>
        /// <param name="name">name of the page</param>
        public void SetPage(string name)
        {
            // Scans every page without stopping, so if two pages share a name the later one wins;
            // an unknown name leaves _activePage as it was.
            for (int i = 0; i < _pages.Count; i++)
            {
                if (_pages[i].Name == name)
                {
                    _activePage = i;
                }
            }
            // Runs even when no name matched, so it resets whichever page is still active.
            _pages[_activePage].First();
        }
        /// <summary>
        /// Add a string to the current page
        /// </summary>
        /// <param name="str">the string</param>
        /// <param name="pos">it's 2d position</param>
        public void AddString(string str, Vector2 pos)
        {
            // Text goes to the page active at the time of the call, so call SetPage first.
            _pages[_activePage].AddString(str, pos);
        }
        /// <summary>
        /// Draw this menu
        /// </summary>
        /// <param name="gameTime"></param>
        /// <param name="spriteBatch"></param>
        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);

            // Page text is drawn right away unless the active or previous page has a scroll-in
            // picture; in that case it waits until _scrollInElapsed has dropped to zero or below.
            if (!(_pictureScrollIn.ContainsKey(_pages[_activePage].Name) ||
                  _pictureScrollIn.ContainsKey(_pages[_lastPage].Name)))
            {
                _pages[_activePage].DrawStrings(spriteBatch, Font, Color.White);
            }
            else if (_scrollInElapsed <= 0)
            {
                _pages[_activePage].DrawStrings(spriteBatch, Font, Color.White);
            }
            // The loading texture is stretched over the whole viewport in its own Begin/End pair.
            if (_loadingTex != null && _loading)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(_loadingTex, spriteBatch.GraphicsDevice.Viewport.Bounds, Color.White);
                spriteBatch.End();

                // _elapsed is reset to 0 by the button handler and grows here by each frame's
                // time. At 60 frames per second (about 0.0167 s a frame), it passes 0.1 after
                // roughly seven frames, so the loading screen stays up for about that long before
                // the event fires.
                if (_elapsed > 0.1f)
                {
                    // No null check is needed here because _loading is only set after
                    // ButtonPressedAction has found a subscriber for Restart or Next.
                    if (_next == false)
                    {
                        Restart();
                    }
                    else
                    {
                        Next();
                    }
                }
                else
                {
                    _elapsed += (float)gameTime.ElapsedGameTime.TotalSeconds;
                }

            }

        }

        /// <summary>
        /// Update controlls, given a controller state.
        /// Moves the selection up or down and presses or releases the selected button.
        /// </summary>
        public override void UpdateControlls(GamePadState padState)
        {
            // Acts only on the frame where input crosses the threshold. For example, a left stick
            // Y that goes from -0.1 to -0.5 moves the selection once, and holding it at -0.5 moves
            // it no further. Stick down or DPad down calls Next.
            if (padState.ThumbSticks.Left.Y < -0.25f && GamePadDevice.GetLastState(this).ThumbSticks.Left.Y >= -0.25f ||
                padState.ThumbSticks.Right.Y < -0.25f && GamePadDevice.GetLastState(this).ThumbSticks.Right.Y >= -0.25f ||
                (padState.DPad.Down == ButtonState.Pressed && 
                 GamePadDevice.GetLastState(this).DPad.Down == ButtonState.Released))
            {
                _pages[_activePage].Next();
            }
            // Mirror of the down check: crossing above 0.25 on either stick, or a fresh DPad Up
            // press, calls Back.
            if (padState.ThumbSticks.Left.Y > 0.25f && GamePadDevice.GetLastState(this).ThumbSticks.Left.Y <= 0.25f ||
               padState.ThumbSticks.Right.Y > 0.25f && GamePadDevice.GetLastState(this).ThumbSticks.Right.Y <= 0.25f ||
               (padState.DPad.Up == ButtonState.Pressed &&
                GamePadDevice.GetLastState(this).DPad.Up == ButtonState.Released))
            {
                _pages[_activePage].Back();
            }
            // Press fires only on the frame A goes from released to pressed. On every other frame,
            // including while A is held, Release is called.
            if (padState.Buttons.A == ButtonState.Pressed &&
                GamePadDevice.GetLastState(this).Buttons.A == ButtonState.Released)
            {
                _pages[_activePage].Press();
            }
            else
            {
                _pages[_activePage].Release();
            }
        }

        /// <summary>
        /// Compares against the button names given in the constructor, not their labels.
        /// </summary>
        void ButtonPressedAction(string name)
        {
            if (name == "Resume")
            {
                if (Resume != null)
                {
                    Resume();
                }
            }
            else if (name == "Next")
            {
                // With no subscriber, Next does nothing at all, and no loading screen is started.
                if (Next != null)
                {
                    _next = true;
                    _loading = true;
                    _elapsed = 0;
                }
            }
            else if (name == "Restart")
            {
                if (Restart != null)
                {
                    _next = false;
                    // _next is false here, so Draw raises Restart instead of Next once the loading
                    // delay has passed.
                    _loading = true;
                    _elapsed = 0;
                }
            }
            else if (name == "Exit")
            {
                if (Exit != null)
                {
                    Exit();
                }
            }
        } 
        #endregion
    }
}
