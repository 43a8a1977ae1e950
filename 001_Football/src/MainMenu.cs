/*
 * Builds three pages (mode choice, level list and shop) and routes every button press through
 * ButtonPressedAction by the button's name. A mode button only remembers the mode. A level button
 * then raises LevelSelected with it, which is how Main opens a level. The shop changes the shown
 * team's entry in the menu's InformationSet, charges coins from that set and raises
 * InformationChanged after each change so Main can save. Changing the shown team rebuilds the shop
 * page, since its rows depend on the team and on whether it is owned.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SilentEngine.Controlls;
using SilentEngine.Menu;
using SilentEngine.Game_2D.Sprites;
using Football.Character;
using Football.PowerUps;

namespace Football
{
    /// <summary>
    /// Main menu: a mode, then a level of that mode; and the shop, which shows one team at a time.
    /// </summary>
    public class MainMenu : MenuBase
    {
        #region EventHandlers
        /// <summary>
        /// LevelSelected gets the level's name, its index and the mode picked before it;
        /// InformationChanged gets the whole updated set.
        /// </summary>
        public event Selection LevelSelected;
        public event InformationUpdate InformationChanged;
        #endregion

        #region Variables
        /// <summary>
        /// Prices of the teams in Main.Teams; the first team is always owned.
        /// </summary>
        static readonly int[] TeamPrices = { 0, 10, 20, 25 };

        /// <summary>
        /// Shop sliders change a speed by at most this much either way.
        /// </summary>
        const int SpeedRange = 2;

        Game _game;
        InformationSet _info;
        SpriteFont _font;
        Sprite _background;
        Cursor _cursor;
        /// <summary>
        /// The mode chosen on the Main page, kept until a level button is pressed.
        /// </summary>
        GameMode _mode;
        /// <summary>
        /// Index into Main.Teams of the team the shop shows; it starts at 0.
        /// </summary>
        int _team;
        /// <summary>
        /// Stays set until the panel's OnClose handler clears it.
        /// </summary>
        LittleHelper _helper;
        #endregion

        #region Constructor
        public MainMenu(Game game, PlayerIndex controller, InformationSet info)
            : base(controller)
        {
            _game = game;
            _info = info;
            _background = new Sprite(game.Content.Load<Texture2D>(@"Menu\InGame\Menu"));
            _font = game.Content.Load<SpriteFont>(@"Font\CrystalFont");
            _cursor = new Cursor(new Sprite(game.Content.Load<Texture2D>(@"Menu\Cursor")));

            MenuPage main = new MenuPage("Main", _background);
            MenuPage levels = new MenuPage("Levels", _background);
            AddMenuPage(main);
            AddMenuPage(levels);
            // The shop is first built for team 0; ShowTeam replaces it later.
            AddMenuPage(BuildShop());
            ScrollTime = 0.666f;

            string[] modes = { "SAISON", "TIME ATTACK", "SURVIVAL" };
            for (int i = 0; i < modes.Length; i++)
            {
                // Mode i is GameMode value i, and its name is used as the button name so
                // ButtonPressedAction can parse it back; the labels follow the enum's order. The
                // button is made without a page and handed to LinkMenuPage with Main and Levels.
                AnchoredStringButton mode = AddButton(null, ((GameMode)i).ToString(), 550, 200 + 70 * i, modes[i]);
                LinkMenuPage("Main", "Levels", mode);
            }
            LinkMenuPage("Main", "Shop", AddButton(null, "Shop", 550, 410, "SHOP"));
            AddButton(main, "Exit", 550, 480, "EXIT");
            main.AddCursor(_cursor);

            for (int i = 0; i < Main.Levels.Length; i++)
            {
                AddButton(levels, "Level" + i, 550, 250 + 70 * i, Main.Levels[i].ToUpper());
                // The first level is always selectable; the others stay disabled while their
                // LevelInfo entry is 0. DisableButton takes a position, which equals i because the
                // buttons are added in level order.
                if (i > 0 && info.LevelInfo[i] == 0)
                    levels.DisableButton(i);
            }
            levels.AddCursor(_cursor);

            _pages[_activePage].First();
        }
        #endregion

        #region Methods
        AnchoredStringButton AddButton(MenuPage page, string name, int x, int y, string label)
        {
            AnchoredStringButton button = new AnchoredStringButton(name, new Vector2(x, y), _font, label, new Vector2(-50, 0));
            button.Pressed += ButtonPressedAction;
            if (page != null)
                page.AddButton(button);
            return button;
        }

        bool Owned(int team)
        {
            // Team 0 is always owned; teams 1 to 3 depend on the three Enabled flags, in the order
            // of Main.Teams.
            return team == 0 || (team == 1 && _info.OldPanthersEnabled) || (team == 2 && _info.BonersEnabled)
                || (team == 3 && _info.MediEvilEnabled);
        }

        /// <summary>
        /// The shop page for the shown team: its upgrades, the two speed sliders, buying the team
        /// (a demo button in the trial) and select-and-back.
        /// </summary>
        MenuPage BuildShop()
        {
            MenuPage shop = new MenuPage("Shop", _background);
            // Read only for the sliders' starting positions.
            CharacterInformation info = Main.TeamInfo(ref _info, Main.Teams[_team]);
            // Rows are 55 apart: Lives at 130, the sliders at 185 and 240, and the five power-ups
            // from 295 to 515. Buy is at 570 when shown, then Select is one row lower. Draw puts
            // the values at the same heights.
            int y = 130;

            AddButton(shop, "Lives", 200, y, "LIVES");
            foreach (string speed in new[] { "HorizontalSpeed", "VerticalSpeed" })
            {
                int value = speed == "HorizontalSpeed" ? info.HorizontalPlus : info.VerticalPlus;
                // The slider has five positions (2 * SpeedRange + 1). A stored plus of -2 starts
                // at position 0, a plus of 0 at 2, and +2 at 4.
                SpriteSwitch slider = new SpriteSwitch(speed, new Vector2(200, y += 55), _font, speed.ToUpper().Replace("SPEED", " SPEED"),
                    new Vector2(20, 10), new Sprite(_game.Content.Load<Texture2D>(@"Menu\Bar")),
                    new Sprite(_game.Content.Load<Texture2D>(@"Menu\Switch")), 2 * SpeedRange + 1, value + SpeedRange, false);
                slider.StateChangedEvent += SpeedChanged;
                shop.AddButton(slider);
            }
            foreach (string power in new[] { "SpeedDown", "HighJump", "Shield", "Special", "Luck" })
                AddButton(shop, power, 200, y += 55, power.ToUpper());
            if (!Owned(_team))
            {
                // In trial mode the button is named Demo plus the team, otherwise Buy plus the
                // team.
                string buy = (Guide.IsTrialMode ? "Demo" : "Buy") + Main.Teams[_team];
                AddButton(shop, buy, 200, y += 55, "BUY TEAM");
            }
            // Not added to y, since this is the last row.
            AddButton(shop, "Select", 200, y + 55, "SELECT AND BACK");
            shop.AddCursor(_cursor);
            shop.First();
            return shop;
        }

        /// <summary>
        /// Shows another team: the shop page is built anew in its place.
        /// </summary>
        void ShowTeam(int step)
        {
            // Adding Length before the modulo keeps the index non-negative: team 0 with step -1
            // gives (0 - 1 + 4) % 4 = 3. A step of 0 keeps the team and only rebuilds the page.
            _team = (_team + step + Main.Teams.Length) % Main.Teams.Length;
            // Replaced at the same index, so the shop stays the active page if it was.
            _pages[SearchMenuPageByName("Shop")] = BuildShop();
        }

        void Changed()
        {
            // Main saves the set on every call.
            if (InformationChanged != null)
                InformationChanged(_info);
        }

        void SpeedChanged(string name, string state)
        {
            // A ref, so the write lands in _info itself.
            ref CharacterInformation info = ref Main.TeamInfo(ref _info, Main.Teams[_team]);
            // The switch state is a position from 0 to 4, and subtracting SpeedRange gives -2 to
            // +2; for example, "3" stores +1.
            if (name == "HorizontalSpeed")
                info.HorizontalPlus = int.Parse(state) - SpeedRange;
            else
                info.VerticalPlus = int.Parse(state) - SpeedRange;
            Changed();
        }

        /// <summary>
        /// Pays for a purchase; false when the coins are too few.
        /// </summary>
        bool Pay(int price)
        {
            // Exactly enough coins is allowed and leaves 0.
            if (_info.Coins < price)
                return false;
            _info.Coins -= price;
            return true;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            base.Draw(gameTime, spriteBatch);

            // Other pages show only what base.Draw draws.
            if (_pages[_activePage].Name != "Shop")
                return;

            CharacterInformation info = Main.TeamInfo(ref _info, Main.Teams[_team]);
            // Eight values, one per shop row from Lives down to Luck. The four PowerUpLvl entries
            // match SpeedDown through Special, and PowerDownLvl matches Luck.
            string[] values = { info.Lives.ToString(), info.HorizontalPlus.ToString(), info.VerticalPlus.ToString(),
                info.PowerUpLvl[0] + " S", info.PowerUpLvl[1] + " S", info.PowerUpLvl[2] + " S", info.PowerUpLvl[3] + " S",
                info.PowerDownLvl.ToString() };

            spriteBatch.Begin();
            // The arrows show that left and right change the team.
            spriteBatch.DrawString(_font, "< " + Main.Teams[_team].ToUpper() + (Owned(_team) ? "" : " (NOT OWNED)") + " >",
                new Vector2(200, 40), Color.White);
            spriteBatch.DrawString(_font, "COINS: " + _info.Coins, new Vector2(850, 40), Color.Yellow);
            for (int i = 0; i < values.Length; i++)
                spriteBatch.DrawString(_font, values[i], new Vector2(800, 130 + 55 * i), Color.White);
            spriteBatch.End();
        }

        /// <summary>
        /// Up and down move the selection; A presses. B goes back. In the shop, left and right
        /// move a slider or show another team, and Y opens the help for the selected button.
        /// </summary>
        public override void UpdateControlls(GamePadState padState)
        {
            // The shop waits while its help panel is open.
            if (_helper != null)
                return;

            GamePadState last = GamePadDevice.GetLastState(this);
            MenuPage page = _pages[_activePage];

            // A stick move counts only on the frame it crosses 0.25, and the D-pad only on the
            // press, so holding moves one step.
            if (padState.ThumbSticks.Left.Y < -0.25f && last.ThumbSticks.Left.Y >= -0.25f ||
                padState.DPad.Down == ButtonState.Pressed && last.DPad.Down == ButtonState.Released)
            {
                page.Next();
            }
            if (padState.ThumbSticks.Left.Y > 0.25f && last.ThumbSticks.Left.Y <= 0.25f ||
                padState.DPad.Up == ButtonState.Pressed && last.DPad.Up == ButtonState.Released)
            {
                page.Back();
            }

            if (page.Name == "Shop")
            {
                bool left = padState.ThumbSticks.Left.X < -0.25f && last.ThumbSticks.Left.X >= -0.25f ||
                    padState.DPad.Left == ButtonState.Pressed && last.DPad.Left == ButtonState.Released;
                bool right = padState.ThumbSticks.Left.X > 0.25f && last.ThumbSticks.Left.X <= 0.25f ||
                    padState.DPad.Right == ButtonState.Pressed && last.DPad.Right == ButtonState.Released;

                // On a slider, left and right move it; on any other shop row they change the team.
                if (page.IsSwitch())
                {
                    if (left)
                        page.SwitchLeft();
                    if (right)
                        page.SwitchRight();
                }
                else if (left || right)
                {
                    // Returns after rebuilding, since page still refers to the replaced shop page.
                    ShowTeam(left ? -1 : 1);
                    return;
                }

                if (padState.Buttons.Y == ButtonState.Pressed && last.Buttons.Y == ButtonState.Released)
                {
                    // The help shown is for the name of the selected button.
                    _helper = new LittleHelper(_game, _playerIndex, page.NameOfButton(), _font);
                    _helper.OnClose += (sender, e) => _helper = null;
                    return;
                }
            }

            // B returns to Main from Levels and Shop; on Main it does nothing.
            if (padState.Buttons.B == ButtonState.Pressed && last.Buttons.B == ButtonState.Released && page.Name != "Main")
            {
                SwitchPage("Main", null);
                return;
            }

            // Press fires on the frame A goes down; every other frame calls Release.
            if (padState.Buttons.A == ButtonState.Pressed && last.Buttons.A == ButtonState.Released)
                page.Press();
            else
                page.Release();
        }

        /// <summary>
        /// Dispatch is by button name.
        /// </summary>
        void ButtonPressedAction(string name)
        {
            // A ref, so purchases change the shown team's entry in _info.
            ref CharacterInformation info = ref Main.TeamInfo(ref _info, Main.Teams[_team]);
            PowerUp power;

            // A mode button: the mode is remembered for the following level button.
            if (Enum.TryParse(name, out GameMode mode))
            {
                _mode = mode;
            }
            else if (name.StartsWith("Level"))
            {
                // The digits after "Level" are the index: "Level2" gives 2, which is Wrong Turn.
                int index = int.Parse(name.Substring(5));
                if (LevelSelected != null)
                    LevelSelected(Main.Levels[index], index, _mode);
            }
            else if (name == "Exit")
            {
                _game.Exit();
            }
            else if (name == "Lives" && Pay(5))
            {
                // A life costs 5 coins; a power-up level or a luck level costs 3.
                info.Lives++;
                Changed();
            }
            else if (Enum.TryParse(name, out power) && Pay(3))
            {
                // PowerUp value 1 goes to PowerUpLvl[0], so the enum's order after None must match
                // the shop's power-up rows.
                info.PowerUpLvl[(int)power - 1]++;
                Changed();
            }
            else if (name == "Luck" && Pay(3))
            {
                // Luck raises PowerDownLvl, which is shown in the last value row.
                info.PowerDownLvl++;
                Changed();
            }
            else if (name.StartsWith("Buy") && Pay(TeamPrices[_team]))
            {
                // The price comes from TeamPrices by team index, e.g. 20 coins for Boners.
                if (_team == 1) _info.OldPanthersEnabled = true;
                if (_team == 2) _info.BonersEnabled = true;
                if (_team == 3) _info.MediEvilEnabled = true;
                Changed();
                // Rebuilds the page for the same, now owned, team, so the buy row is gone.
                ShowTeam(0);
            }
            else if (name == "Select" && Owned(_team))
            {
                // Only an owned team can become active; the menu then returns to Main.
                _info.ActiveTeam = Main.Teams[_team];
                Changed();
                SwitchPage("Main", null);
            }
        }
        #endregion
    }
}
