/*
 * Runs the game's top level: once StorageXbox has delivered the save, it creates a new save if
 * needed, then switches between the main menu and a single GameAdministration level. Menu and
 * level events never switch screens themselves. They store an action in _change, which Update runs
 * at the start of the next frame. While a level runs, player one's pad, reported through
 * GamePadDevice, becomes moves, jumps, power-up uses and the options call. The InformationSet in
 * _info is written through StorageXbox whenever the menu reports a change and whenever a level
 * finishes.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SilentEngine.Controlls;
using Football.Character;

namespace Football
{
    /// <summary>
    /// The game: loads the save, shows the main menu, runs the chosen level and steers its
    /// character with the pad of player one.
    /// </summary>
    public class Main : Game, IControllable
    {
        /// <summary>
        /// The levels in the order they are unlocked.
        /// </summary>
        public static readonly string[] Levels = { "Tutorial", "Kickoff", "Wrong Turn" };

        /// <summary>
        /// MainMenu's TeamPrices and Owned checks use these same indices, so the order matters. The
        /// first team is the one a new save starts with and the one TeamInfo falls back to.
        /// </summary>
        public static readonly string[] Teams = { "Steroyd", "OldPanthers", "Boners", "MediEvil" };

        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;
        private InformationSet _info;
        /// <summary>
        /// Set on the first frame the save has arrived, so loading and building the first menu
        /// happen once.
        /// </summary>
        private bool _loaded;
        private MainMenu _menu;
        /// <summary>
        /// Null while the menu is shown; Draw and UpdateControlls use this to tell which screen is
        /// active.
        /// </summary>
        private GameAdministration _level;
        /// <summary>
        /// Index and mode of the running level, kept for Restart, Next and the results in Finished.
        /// </summary>
        private int _levelIndex;
        private GameMode _mode;
        /// <summary>
        /// True only when focus loss paused the level, so regaining focus does not resume a game
        /// the player paused.
        /// </summary>
        private bool _pausedByFocus;

        /// <summary>
        /// A level change asked for during a menu's update or draw; it is made at the next Update.
        /// </summary>
        private Action _change;

        public Main()
        {
            _graphics = new GraphicsDeviceManager(this);
            _graphics.PreferredBackBufferWidth = 1280;
            _graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// The stored values of a team.
        /// </summary>
        public static ref CharacterInformation TeamInfo(ref InformationSet info, string team)
        {
            // Any name not matched, including one not in Teams, gives Steroyd's values.
            switch (team)
            {
                case "OldPanthers": return ref info.OldPanthersInfo;
                case "Boners": return ref info.BonersInfo;
                case "MediEvil": return ref info.MediEvilInfo;
                default: return ref info.SteroydInfo;
            }
        }

        protected override void Initialize()
        {
            // The save is only requested here; Update waits for it to arrive.
            Components.Add(new GamePadDevice(this));
            GamePadDevice.Listen(this, PlayerIndex.One);
            StorageXbox.LoadData(this, PlayerIndex.One);
            base.Initialize();
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);
        }

        protected override void Update(GameTime gameTime)
        {
            // The save arrives through the storage callbacks; until then ActiveTeam is null.
            if (!_loaded && StorageXbox.GetInfo().ActiveTeam != null)
            {
                _loaded = true;
                // An active team of "none" marks a save with no game yet; NewGame fills it before
                // the menu reads it.
                _info = StorageXbox.GetInfo();
                if (_info.ActiveTeam == "none")
                    NewGame();
                ShowMenu();
            }

            if (_change != null)
            {
                // The field is cleared before the action runs, so an action that asks for another
                // change keeps that request instead of having it wiped.
                Action change = _change;
                _change = null;
                change();
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // A running level is a component and is handled through the base calls; the menu is
            // drawn here only while no level is open.
            if (_level == null && _menu != null)
                _menu.Draw(gameTime, _spriteBatch);

            base.Draw(gameTime);
        }

        protected override void OnDeactivated(object sender, EventArgs args)
        {
            // Only a running level is paused, and only then is the flag set.
            if (_level != null && _level.State == GameState.Run)
            {
                _level.PauseGame();
                _pausedByFocus = true;
            }
            base.OnDeactivated(sender, args);
        }

        protected override void OnActivated(object sender, EventArgs args)
        {
            // Resumes only what OnDeactivated paused; the flag is cleared either way.
            if (_pausedByFocus && _level != null)
                _level.RunGame();
            _pausedByFocus = false;
            base.OnActivated(sender, args);
        }

        /// <summary>
        /// Steers the running level's character; the in-game menu reads the pad itself.
        /// </summary>
        public void UpdateControlls(GamePadState padState)
        {
            if (_level == null || _level.InOptions)
                return;

            GamePadState last = GamePadDevice.GetLastState(this);
            Vector2 stick = padState.ThumbSticks.Left;

            // Stick values run from -1 to 1. The level gets a positive strength, and the method
            // chosen gives the direction, e.g. an X of -0.6 calls CharacterBackward(0.6).
            if (stick.X > 0)
                _level.CharacterForward(stick.X);
            else if (stick.X < 0)
                _level.CharacterBackward(-stick.X);

            if (stick.Y > 0)
                _level.CharacterUp(stick.Y);
            else if (stick.Y < 0)
                _level.CharacterDown(-stick.Y);

            // Each button acts on the frame it goes from released to pressed, so holding it
            // triggers once; X and Y use power-up slots 0 and 1.
            if (padState.Buttons.A == ButtonState.Pressed && last.Buttons.A == ButtonState.Released)
                _level.CharacterJump();
            if (padState.Buttons.X == ButtonState.Pressed && last.Buttons.X == ButtonState.Released)
                _level.UsePowerUpSlot(0);
            if (padState.Buttons.Y == ButtonState.Pressed && last.Buttons.Y == ButtonState.Released)
                _level.UsePowerUpSlot(1);
            if (padState.Buttons.Start == ButtonState.Pressed && last.Buttons.Start == ButtonState.Released)
                _level.ShowOptions();
        }

        private void NewGame()
        {
            // A new save has the first team active, no coins, and music, sound and vibration on.
            _info.ActiveTeam = Teams[0];
            _info.Coins = 0;
            _info.Music = true;
            _info.Sound = true;
            _info.Vibration = true;
            // Every team starts with 3 lives and level 5 in each power-up.
            foreach (string team in Teams)
            {
                ref CharacterInformation info = ref TeamInfo(ref _info, team);
                info.Lives = 3;
                for (int i = 0; i < info.PowerUpLvl.Length; i++)
                    info.PowerUpLvl[i] = 5;
            }
            // Only the first level is unlocked.
            _info.LevelInfo[0] = 1;
        }

        private void ShowMenu()
        {
            _menu = new MainMenu(this, PlayerIndex.One, _info);
            // The level name is ignored; the index and mode are kept for OpenLevel in the next
            // frame.
            _menu.LevelSelected += (name, index, mode) => _change = () => OpenLevel(index, mode);
            _menu.InformationChanged += info =>
            {
                // The menu's set replaces Main's and is saved at once.
                _info = info;
                StorageXbox.StoreData(this, _info);
            };
        }

        /// <summary>
        /// The old level is removed and disposed first: its UnloadContent empties the whole
        /// content manager.
        /// </summary>
        private void OpenLevel(int index, GameMode mode)
        {
            CloseLevel();
            if (_menu != null)
            {
                // Dropping the menu ends its drawing; ShowMenu builds a new one on the way back.
                _menu.DiscardControlls();
                _menu = null;
            }

            _levelIndex = index;
            _mode = mode;
            // The level gets the active team's stored values. The last argument is true only for
            // the final entry of Levels, index 2.
            _level = new GameAdministration(this, Levels[index], _info.ActiveTeam, TeamInfo(ref _info, _info.ActiveTeam),
                mode, PlayerIndex.One, index == Levels.Length - 1);
            _level.FinishedGame += Finished;
            // Restart and Next reopen through _change in the next frame; Next uses the index after
            // the current one.
            _level.Restart += () => _change = () => OpenLevel(_levelIndex, _mode);
            _level.Next += () => _change = () => OpenLevel(_levelIndex + 1, _mode);
            // Exit and BackToMain both close the level and build a fresh menu from the current
            // _info.
            _level.Exit += BackToMenu;
            _level.BackToMain += BackToMenu;
            Components.Add(_level);
        }

        private void BackToMenu()
        {
            _change = () =>
            {
                CloseLevel();
                ShowMenu();
            };
        }

        private void CloseLevel()
        {
            if (_level == null)
                return;

            // Pausing makes the open in-game menu stop reading the pad.
            _level.PauseGame();
            Components.Remove(_level);
            _level.Dispose();
            // Clearing the field stops UpdateControlls steering and lets Draw show the menu again.
            _level = null;
        }

        /// <summary>
        /// Keeps the best score; a Saison finish unlocks the next level or pays coins. Then the set
        /// is saved.
        /// </summary>
        private void Finished(int score)
        {
            // Keeps the larger score: a stored 40 and a new 55 give 55, while a new 30 leaves 40.
            _info.Yards[_levelIndex] = Math.Max(_info.Yards[_levelIndex], score);

            // Only a finished Saison run pays; other modes only record the score.
            if (_mode == GameMode.Saison && _level.State == GameState.End)
            {
                // The first finish of a level whose successor is locked unlocks it and pays 5
                // coins. For example, finishing Kickoff (1) with Wrong Turn locked sets
                // LevelInfo[2] to 1.
                if (_levelIndex + 1 < Levels.Length && _info.LevelInfo[_levelIndex + 1] == 0)
                {
                    _info.LevelInfo[_levelIndex + 1] = 1;
                    _info.Coins += 5;
                    _level.Unlocked = Levels[_levelIndex + 1];
                }
                else
                {
                    // Finishing the last level, or replaying one whose successor is already open,
                    // pays 15 coins instead.
                    _info.Coins += 15;
                    _level.TouchDownCoins = true;
                }
            }

            // Saved after every finish, whatever the mode.
            StorageXbox.StoreData(this, _info);
        }
    }
}
