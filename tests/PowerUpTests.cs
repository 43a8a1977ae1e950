using System.Collections.Generic;
using Football;
using Football.Character;
using Football.PowerUps;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The power-up lottery, through the HUD and a level that uses its slots.
    /// </summary>
    public class PowerUpTests
    {
        class TestLevel : BaseGameAdministration
        {
            public TestLevel(Game game)
                : base(game, "Tutorial", "Steroyd", new CharacterInformation { Lives = 3, PowerUpLvl = new[] { 5, 5, 5, 5 } })
            {
            }

            public ExtendedFootballPlayer Character
            {
                get { return _character; }
            }

            public void Collect()
            {
                OnCollect(null);
            }
        }

        static PowerUpHUD Hud(TestLevel level)
        {
            return (PowerUpHUD)Harness.Field(level, "_powerUpHUD");
        }

        static PowerUp[] Slots(TestLevel level)
        {
            return ((PowerUpTombola)Harness.Field(Hud(level), "tombola")).Slots;
        }

        static int ScrollOfNextFrame(TestGame game, TestLevel level)
        {
            int before = level.AbsoluteX;
            Harness.Step(game);
            return level.AbsoluteX - before;
        }

        /// <summary>
        /// Spins the first empty slot with the given luck and shows its result at once.
        /// </summary>
        static void Draw(TestGame game, TestLevel level, float luck)
        {
            Hud(level).HitTombola(0f, luck);
            Harness.Step(game);
        }

        [Fact]
        public void ACollectOnTheTutorialFillsASlotWithARewardAfterTheSpin()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                TestLevel level = new TestLevel(game);
                game.Components.Add(level);

                level.Collect();
                Harness.Step(game, 118);
                Assert.Equal(PowerUp.None, Slots(level)[0]);

                Harness.Step(game, 4);
                Assert.InRange((int)Slots(level)[0], (int)PowerUp.SpeedDown, (int)PowerUp.Special);
                Assert.Equal(PowerUp.None, Slots(level)[1]);
            }
        }

        [Fact]
        public void WithNoLuckEveryDrawIsAPenaltyThatReachesTheLevel()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                TestLevel level = new TestLevel(game);
                game.Components.Add(level);
                level.CharacterJump();
                Assert.True(level.Character.IsJumping);
                Harness.Step(game, 90);

                HashSet<PowerUp> seen = new HashSet<PowerUp>();
                for (int i = 0; i < 60 && seen.Count < 4; i++)
                {
                    if (Slots(level)[0] == PowerUp.None)
                        Draw(game, level, 1f);
                    PowerUp reward = Slots(level)[0];

                    Draw(game, level, 0f);
                    PowerUp penalty = Hud(level).ActivePowerDown;
                    Assert.InRange((int)penalty, (int)PowerUp.SpeedUp, (int)PowerUp.Eater);
                    Assert.Equal(PowerUp.None, Slots(level)[1]);
                    seen.Add(penalty);

                    if (penalty == PowerUp.SpeedUp)
                        Assert.Equal(7, ScrollOfNextFrame(game, level));
                    if (penalty == PowerUp.NoJump)
                    {
                        level.CharacterJump();
                        Assert.False(level.Character.IsJumping);
                    }
                    if (penalty == PowerUp.Invert)
                        Assert.Equal(PowerUp.Invert, level.Character.ActivePowerDown);
                    Assert.Equal(penalty == PowerUp.Eater ? PowerUp.None : reward, Slots(level)[0]);
                }
                Assert.Equal(4, seen.Count);
            }
        }

        [Fact]
        public void UsingASlotActivatesItsPowerUpOnceAndEmptiesIt()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                TestLevel level = new TestLevel(game);
                game.Components.Add(level);

                HashSet<PowerUp> seen = new HashSet<PowerUp>();
                for (int i = 0; i < 60 && seen.Count < 4; i++)
                {
                    Draw(game, level, 1f);
                    PowerUp power = Slots(level)[0];
                    seen.Add(power);

                    level.UsePowerUpSlot(0);
                    Assert.Equal(PowerUp.None, Slots(level)[0]);
                    if (power == PowerUp.SpeedDown)
                    {
                        // The slow-down is capped one below the map's speed of 3.
                        Assert.Equal(1, ScrollOfNextFrame(game, level));
                    }
                    else
                    {
                        Assert.Equal(power, level.Character.ActivePowerUp);
                        level.Character.ResetPowerUp();
                        level.UsePowerUpSlot(0);
                        Assert.Equal(PowerUp.None, level.Character.ActivePowerUp);
                    }
                }
                Assert.Equal(4, seen.Count);
            }
        }
    }
}
