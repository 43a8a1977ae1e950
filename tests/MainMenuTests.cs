/*
 * Checks the shop rules of MainMenu by passing hand-built GamePadState values straight to
 * UpdateControlls. xUnit builds a new instance of this class for each test, so each test gets its
 * own started TestGame. OpenShop creates a menu over an InformationSet with a given number of
 * coins and walks into the shop. Every InformationChanged event is recorded as the last reported
 * set plus a running count, and most assertions read those two values.
 */
using System;
using System.Linq;
using Football;
using Football.Character;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shop's rules, pressed through the menu's pad input. No pad is attached, so every state
    /// handed in is a new press.
    /// </summary>
    public class MainMenuTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs once per test, because xUnit creates a new instance for every
        /// test.
        /// </summary>
        TestGame _game = Harness.Start(new TestGame());
        MainMenu _menu;
        InformationSet _changed;
        int _changes;

        public void Dispose()
        {
            // Guide.SimulateTrialMode is static. It is set back to true here so that the false set
            // by one test does not carry into the next.
            Guide.SimulateTrialMode = true;
            _menu.DiscardControlls();
            _game.Dispose();
        }

        static InformationSet Info(int coins)
        {
            InformationSet info = new InformationSet { ActiveTeam = "Steroyd", Coins = coins, LevelInfo = new int[50], Yards = new int[50] };
            // Each team's entry is assigned through the reference Main.TeamInfo returns: 3 lives
            // and every power-up at level 5.
            foreach (string team in Main.Teams)
                Main.TeamInfo(ref info, team) = new CharacterInformation { Lives = 3, PowerUpLvl = new[] { 5, 5, 5, 5 } };
            return info;
        }

        void OpenShop(int coins)
        {
            _menu = new MainMenu(_game, PlayerIndex.One, Info(coins));
            _menu.InformationChanged += info => { _changed = info; _changes++; };
            // Three Downs and then A open the shop from the main menu, the same route MainTests
            // uses.
            Press(Buttons.DPadDown, 3);
            Press(Buttons.A);
        }

        void Press(Buttons button, int times = 1)
        {
            for (int i = 0; i < times; i++)
                _menu.UpdateControlls(new GamePadState(new GamePadThumbSticks(), new GamePadTriggers(), new GamePadButtons(button),
                    new GamePadDPad(button == Buttons.DPadUp ? ButtonState.Pressed : ButtonState.Released,
                        button == Buttons.DPadDown ? ButtonState.Pressed : ButtonState.Released,
                        button == Buttons.DPadLeft ? ButtonState.Pressed : ButtonState.Released,
                        button == Buttons.DPadRight ? ButtonState.Pressed : ButtonState.Released)));
        }

        [Fact]
        public void PurchasesCostTheirPriceAndNeedEnoughCoins()
        {
            OpenShop(9);

            Press(Buttons.A);
            // A life costs 5: coins go from 9 to 4 and lives from 3 to 4.
            Assert.Equal((4, 4), (_changed.Coins, _changed.SteroydInfo.Lives));

            Press(Buttons.A);
            // A second life needs 5 coins, but only 4 remain, so no change is reported.
            Assert.Equal(1, _changes);

            // Down past the two sliders to HIGHJUMP, the second power-up.
            Press(Buttons.DPadDown, 4);
            Press(Buttons.A);
            // The power-up costs 3 of the 4 coins, leaving 1, and the second level goes from 5 to
            // 6.
            Assert.Equal(1, _changed.Coins);
            Assert.Equal(new[] { 5, 6, 5, 5 }, _changed.SteroydInfo.PowerUpLvl);

            Press(Buttons.DPadDown, 3);
            Press(Buttons.A);
            // The A three buttons further down reports no change with 1 coin left.
            Assert.Equal(2, _changes);
        }

        [Fact]
        public void TheSpeedSlidersStayWithinTheirRange()
        {
            OpenShop(0);

            Press(Buttons.DPadDown);
            Press(Buttons.DPadRight, 4);
            // Four Rights from 0 stop at 2. Each of the two real steps reports a change, and
            // presses at the limit report nothing.
            Assert.Equal(2, _changed.SteroydInfo.HorizontalPlus);

            Press(Buttons.DPadDown);
            Press(Buttons.DPadLeft, 5);
            Assert.Equal(-2, _changed.SteroydInfo.VerticalPlus);
            // Five Lefts stop at -2. With 2 changes to the right and 2 to the left, the count is
            // 4.
            Assert.Equal(4, _changes);
        }

        [Fact]
        public void InTheTrialATeamCannotBeBoughtNorSelected()
        {
            OpenShop(30);

            // The next team is not owned: its demo button stands above select-and-back.
            Press(Buttons.DPadRight);
            Press(Buttons.DPadUp, 2);
            Press(Buttons.A);
            Press(Buttons.DPadDown);
            Press(Buttons.A);

            // Neither the demo button nor select-and-back reports a change while in trial mode.
            Assert.Equal(0, _changes);
        }

        [Fact]
        public void AFullGameBuysATeamThatCanThenBeSelected()
        {
            Guide.SimulateTrialMode = false;
            OpenShop(30);

            Press(Buttons.DPadRight, 2);
            Press(Buttons.DPadUp, 2);
            Press(Buttons.A);
            // The team costs 20: coins go from 30 to 10, and the team is marked as enabled.
            Assert.Equal((10, true), (_changed.Coins, _changed.BonersEnabled));

            // Bought, the page has no buy button: select-and-back is the last one.
            Press(Buttons.DPadUp);
            Press(Buttons.A);
            Assert.Equal("Boners", _changed.ActiveTeam);
            Assert.Equal(2, _changes);
        }

        [Fact]
        public void YShowsTheHelpPanelAndTheShopWaitsUntilItCloses()
        {
            OpenShop(10);

            Press(Buttons.Y);
            Assert.Single(_game.Components.OfType<LittleHelper>());
            // While the help panel is open, A leaves the shop unchanged.
            Press(Buttons.A);
            Assert.Equal(0, _changes);
        }
    }
}
