/*
 * Plays the full game from its main menu through KeyboardPad input. Time advances through
 * Harness.Step and Harness.Press in 1/60 s frames. Save folders come from Harness.NewSaveFolder,
 * and saved sets are written and read through StorageXbox. State that is not public (the level's
 * _character and _gameMap, and the game's _menu and _info) is read with Harness.Field. Dispose
 * removes the game from the static pad device so the next test starts with no stale listener.
 */
using System;
using System.Linq;
using System.Reflection;
using Football;
using Football.Character;
using Microsoft.Xna.Framework;
using PadLauncher;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game from its start, driven through the pad stand-in.
    /// </summary>
    public class MainTests : IDisposable
    {
        /// <summary>
        /// The game is kept here only so Dispose can remove it from the pad device.
        /// </summary>
        Main _game;

        /// <summary>
        /// The pad device is static: a finished test's game stops listening to it.
        /// </summary>
        public void Dispose()
        {
            // _game stays null if a test fails before it creates a game.
            if (_game != null)
                SilentEngine.Controlls.GamePadDevice.Discard(_game, PlayerIndex.One);
        }

        static GameAdministration Level(Main game)
        {
            // Returns null while no level is running. SingleOrDefault throws if two levels run at
            // once.
            return game.Components.OfType<GameAdministration>().SingleOrDefault();
        }

        static ExtendedFootballPlayer Player(Main game)
        {
            return (ExtendedFootballPlayer)Harness.Field(Level(game), "_character");
        }

        /// <summary>
        /// Runs until the level's menu is open, at most a minute of play.
        /// </summary>
        static void PlayUntilMenu(Main game)
        {
            // 3600 frames cap the wait at one minute of play. The loop ends as soon as the level's
            // menu is open.
            for (int i = 0; i < 3600 && !Level(game).InOptions; i++)
                Harness.Step(game, 1, false);
            Assert.True(Level(game).InOptions);
        }

        /// <summary>
        /// Starts the game with the pad stand-in, up to its main menu.
        /// </summary>
        Main StartGame(out KeyboardPad pad)
        {
            Main game = _game = new Main();
            pad = new KeyboardPad(game);
            Harness.Start(game);
            // One frame after Start brings the main menu up. The pad is created before that first
            // frame.
            Harness.Step(game);
            return game;
        }

        /// <summary>
        /// Starts the game and picks the Tutorial in Saison mode from the main menu.
        /// </summary>
        Main StartTutorial(out KeyboardPad pad)
        {
            Main game = StartGame(out pad);
            Harness.Press(game, pad, "A");
            Harness.Press(game, pad, "A");
            // Two presses of A select the Saison mode and then the Tutorial, after which a level
            // component exists.
            Assert.NotNull(Level(game));
            return game;
        }

        static InformationSet Saved()
        {
            // Loads the save for player one and returns the set it produced.
            StorageXbox.LoadData(null, PlayerIndex.One);
            return StorageXbox.GetInfo();
        }

        /// <summary>
        /// A set in a new save folder: Steroyd with the given lives, the first level unlocked.
        /// </summary>
        static InformationSet NewSave(int lives)
        {
            Harness.NewSaveFolder();
            InformationSet info = Saved();
            info.ActiveTeam = "Steroyd";
            // Only the first level is unlocked, and every power-up is at level 5.
            info.LevelInfo[0] = 1;
            info.SteroydInfo.Lives = lives;
            info.SteroydInfo.PowerUpLvl = new[] { 5, 5, 5, 5 };
            return info;
        }

        [Fact]
        public void StartGivesANewSaveItsDefaultsAndShowsTheMainMenu()
        {
            // A fresh, empty save folder makes the game create its default set.
            Harness.NewSaveFolder();
            using (Main game = Harness.Start(_game = new Main()))
            {
                Harness.Step(game);

                Assert.Equal(new Point(1280, 720), new Point(game.GraphicsDevice.Viewport.Width, game.GraphicsDevice.Viewport.Height));
                Assert.NotNull(Harness.Field(game, "_menu"));
                InformationSet info = (InformationSet)Harness.Field(game, "_info");
                Assert.Equal("Steroyd", info.ActiveTeam);
                Assert.Equal(3, info.BonersInfo.Lives);
                Assert.Equal(new[] { 5, 5, 5, 5 }, info.MediEvilInfo.PowerUpLvl);
                Assert.Equal(1, info.LevelInfo[0]);
            }
        }

        [Fact]
        public void ThePadSteersThePlayerInsideTheMapAndStartPauses()
        {
            Harness.NewSaveFolder();
            KeyboardPad pad;
            using (Main game = StartTutorial(out pad))
            {
                // 250 frames let the level leave its start state and run.
                Harness.Step(game, 250);
                Assert.Equal(GameState.Run, Level(game).State);

                int x = Player(game).X;
                Harness.Press(game, pad, "Right", 10);
                // Ten held frames of Right move the player 60, which is 6 per frame. The released
                // frame adds nothing.
                Assert.Equal(x + 10 * 6, Player(game).X);

                // Losing the window's focus pauses the level; getting it back runs it again.
                typeof(Game).GetMethod("OnDeactivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { game, EventArgs.Empty });
                Assert.Equal(GameState.Pause, Level(game).State);
                typeof(Game).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { game, EventArgs.Empty });
                Assert.Equal(GameState.Run, Level(game).State);

                Harness.Press(game, pad, "Up", 100);
                // A hundred frames of Up stop at Y 420, the map's limit.
                Assert.Equal(420, Player(game).Y);

                Harness.Press(game, pad, "A");
                Assert.True(Player(game).IsJumping);

                Harness.Press(game, pad, "Start", 3);
                Assert.True(Level(game).InOptions);
                x = Player(game).X;
                Harness.Press(game, pad, "Right", 10);
                // While the level's menu is open, Right does not move the player.
                Assert.Equal(x, Player(game).X);

                // RESUME is the pause menu's first button.
                Harness.Press(game, pad, "A");
                Assert.False(Level(game).InOptions);
                Harness.Press(game, pad, "Right", 10);
                // After RESUME, Right moves the player again.
                Assert.True(Player(game).X > x);
            }
        }

        [Fact]
        public void SurvivalRecyclesTheCourseFasterEachLapAndScoresOnExit()
        {
            Harness.NewSaveFolder();
            KeyboardPad pad;
            using (Main game = StartGame(out pad))
            {
                Harness.Press(game, pad, "Down", 1);
                Harness.Press(game, pad, "Down", 1);
                Harness.Press(game, pad, "A");
                // Two Downs and A choose the third main menu entry, and the second A starts the
                // level.
                Harness.Press(game, pad, "A");

                SilentEngine.Game_2D.GameMap.GameMapObject map =
                    (SilentEngine.Game_2D.GameMap.GameMapObject)Harness.Field(Level(game), "_gameMap");
                int objects = map.CollisionObjects.Count;
                // 1300 frames go through the countdown and past laps of the course.
                Harness.Step(game, 1300, false);

                Assert.Equal(-4f, map.Speed.X);
                // The object count is unchanged: the course reuses its objects instead of adding
                // new ones.
                Assert.Equal(objects, map.CollisionObjects.Count);
                Assert.Equal(GameState.Run, Level(game).State);

                Harness.Press(game, pad, "Start");
                // Up and then A choose the pause menu's exit, and the next frame brings the main
                // menu back.
                Harness.Press(game, pad, "Up");
                Harness.Press(game, pad, "A");
                Harness.Step(game);
                Assert.NotNull(Harness.Field(game, "_menu"));
            }

            InformationSet saved = Saved();
            // About a thousand frames of scrolling after the countdown, at 3 and then 4 a frame.
            Assert.True(saved.Yards[0] > 1000 * 3 * 10);
            // Leaving the survival run pays no coins.
            Assert.Equal(0, saved.Coins);
        }

        [Fact]
        public void WrongTurnScrollsTheOtherWayAndItsFinishPaysCoins()
        {
            InformationSet info = NewSave(3);
            // Levels 2 and 3 are unlocked, so the third Saison entry can be chosen.
            info.LevelInfo[1] = info.LevelInfo[2] = 1;
            StorageXbox.StoreData(null, info);

            KeyboardPad pad;
            using (Main game = StartGame(out pad))
            {
                Harness.Press(game, pad, "A");
                Harness.Press(game, pad, "Down");
                Harness.Press(game, pad, "Down");
                // A enters Saison mode, two Downs move to the third level, and A starts it.
                Harness.Press(game, pad, "A");

                PlayUntilMenu(game);
                Assert.Equal(GameState.Options, Level(game).State);
                // AbsoluteX below 0 shows the level scrolled the other way.
                Assert.True(Level(game).AbsoluteX < 0);
                Assert.True(Level(game).TouchDownCoins);
                // A level that pays coins on its finish unlocks nothing.
                Assert.Null(Level(game).Unlocked);
            }

            // The finish is saved as 15 coins.
            Assert.Equal(15, Saved().Coins);
        }

        [Fact]
        public void AShopPurchaseIsSavedAndPlayedInTheNextLevel()
        {
            InformationSet info = NewSave(3);
            info.Coins = 7;
            StorageXbox.StoreData(null, info);

            KeyboardPad pad;
            using (Main game = StartGame(out pad))
            {
                for (int i = 0; i < 3; i++)
                    Harness.Press(game, pad, "Down");
                Harness.Press(game, pad, "A");
                Harness.Press(game, pad, "A");
                Harness.Press(game, pad, "B");
                Harness.Press(game, pad, "A");
                // From the main menu: three Downs and A open the shop, A buys a life for 5 of the
                // 7 coins, B leaves, and two presses of A start the level.
                Harness.Press(game, pad, "A");

                Assert.Equal(4, Player(game).Lives);
            }

            InformationSet saved = Saved();
            // The purchase is saved: 7 - 5 = 2 coins and 4 lives.
            Assert.Equal((2, 4), (saved.Coins, saved.SteroydInfo.Lives));
        }

        [Fact]
        public void AFinishedSaisonLevelUnlocksTheNextAndIsSaved()
        {
            Harness.NewSaveFolder();
            KeyboardPad pad;
            using (Main game = StartTutorial(out pad))
            {
                PlayUntilMenu(game);
                // Finishing the Tutorial unlocks Kickoff.
                Assert.Equal("Kickoff", Level(game).Unlocked);

                // NEXT LEVEL opens Kickoff after the loading screen.
                GameAdministration tutorial = Level(game);
                Harness.Press(game, pad, "A");
                Harness.Step(game, 10);
                Assert.NotSame(tutorial, Level(game));
                // NEXT LEVEL replaces the level component with a new one over the Kickoff map.
                Assert.Equal("Kickoff", ((SilentEngine.Game_2D.GameMap.GameMapObject)Harness.Field(Level(game), "_gameMap")).MapName);
            }

            InformationSet saved = Saved();
            Assert.Equal(1, saved.LevelInfo[1]);
            // The finished Tutorial is saved with the next level unlocked, 5 coins and a positive
            // distance.
            Assert.Equal(5, saved.Coins);
            Assert.True(saved.Yards[0] > 0);
        }

        [Fact]
        public void ADefeatOpensTheFailMenuSavesTheScoreOnlyAndRestarts()
        {
            // With a single life, the first loss ends the level in defeat.
            StorageXbox.StoreData(null, NewSave(1));

            KeyboardPad pad;
            using (Main game = StartTutorial(out pad))
            {
                PlayUntilMenu(game);
                Assert.True(Player(game).IsDefeated);

                // RESTART is the fail menu's first button; the level starts anew.
                GameAdministration failed = Level(game);
                Harness.Press(game, pad, "A");
                Harness.Step(game, 10);
                Assert.NotSame(failed, Level(game));
                Assert.Equal(GameState.Start, Level(game).State);
                // After RESTART, the level starts over in its start state and no main menu is
                // open.
                Assert.Null(Harness.Field(game, "_menu"));
            }

            InformationSet saved = Saved();
            Assert.Equal(0, saved.LevelInfo[1]);
            Assert.Equal(0, saved.Coins);
            // A defeat saves only the distance: no level is unlocked and no coins are paid.
            Assert.True(saved.Yards[0] > 0);
        }
    }
}
