/*
 * Tests the power-up lottery and the effects of what it draws, each on a TestLevel started and
 * stepped frame by frame through Harness. The helpers reach into the level's private HUD and
 * tombola to read or set the slots, and force a result by passing a luck value to HitTombola.
 * Draws with luck 1 put a reward into the first empty slot, and draws with luck 0 give a penalty
 * read from ActivePowerDown. Scrolling speed is measured as the change in AbsoluteX over one
 * frame. Each test adds its level to the game's Components, because the level is only updated
 * through Harness.Step while it is there.
 */
using System.Collections.Generic;
using Football;
using Football.Character;
using Football.PowerUps;
using Microsoft.Xna.Framework;
using SilentEngine.Game_2D.Collision;
using SilentEngine.Game_2D.GameMap;
using SilentEngine.Sound;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The power-up lottery, through the HUD and a level that uses its slots.
    /// </summary>
    public class PowerUpTests
    {
        /// <summary>
        /// Subclass that makes the level's protected character, map and collect handler available
        /// to the tests. The default team is Steroyd on the Tutorial map, with 3 lives and level 5
        /// in all four power-up levels.
        /// </summary>
        class TestLevel : BaseGameAdministration
        {
            public TestLevel(Game game, string team = "Steroyd", string map = "Tutorial")
                : base(game, map, team, new CharacterInformation { Lives = 3, PowerUpLvl = new[] { 5, 5, 5, 5 } })
            {
            }

            public ExtendedFootballPlayer Character
            {
                get { return _character; }
            }

            public GameMapObject Map
            {
                get { return _gameMap; }
            }

            /// <summary>
            /// Calls OnCollect with no argument, as picking up an item would, so the lottery starts
            /// without steering a player into a pickup.
            /// </summary>
            public void Collect()
            {
                OnCollect(null);
            }
        }

        /// <summary>
        /// Reads the level's private _powerUpHUD field through Harness.Field.
        /// </summary>
        static PowerUpHUD Hud(TestLevel level)
        {
            return (PowerUpHUD)Harness.Field(level, "_powerUpHUD");
        }

        /// <summary>
        /// The slot array of the HUD's private tombola. Tests also write into it to put a chosen
        /// power-up into a slot before using it.
        /// </summary>
        static PowerUp[] Slots(TestLevel level)
        {
            return ((PowerUpTombola)Harness.Field(Hud(level), "tombola")).Slots;
        }

        /// <summary>
        /// Level scroll over one frame: AbsoluteX after one Harness.Step minus AbsoluteX before it.
        /// </summary>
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

                // The spin takes time. After 118 frames slot 0 is still None, and by frame 122 it
                // holds a reward, while slot 1 stays empty.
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
                // The jump is started first and checked to be under way, so it is known to work
                // before a NoJump penalty is expected to block it.
                level.CharacterJump();
                Assert.True(level.Character.IsJumping);
                Harness.Step(game, 90);

                HashSet<PowerUp> seen = new HashSet<PowerUp>();
                // Penalties come at random, so the loop runs until four different ones have
                // appeared, with a limit of 60 rounds.
                for (int i = 0; i < 60 && seen.Count < 4; i++)
                {
                    // Refills slot 0 with a reward when an earlier Eater emptied it, so there is
                    // always something for the penalty to eat.
                    if (Slots(level)[0] == PowerUp.None)
                        Draw(game, level, 1f);
                    PowerUp reward = Slots(level)[0];

                    Draw(game, level, 0f);
                    PowerUp penalty = Hud(level).ActivePowerDown;
                    Assert.InRange((int)penalty, (int)PowerUp.SpeedUp, (int)PowerUp.Eater);
                    // A penalty never takes a slot: slot 1 stays empty.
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
                    // Only Eater empties the reward in slot 0; every other penalty leaves it in
                    // place.
                    Assert.Equal(penalty == PowerUp.Eater ? PowerUp.None : reward, Slots(level)[0]);
                }
                Assert.Equal(4, seen.Count);

                // A speed-up that meets the slow-down, capped at 2 on this map, cancels it.
                Harness.Step(game, 300, false);
                // Slot 1 is set directly to SpeedDown, which brings the scroll to 1 per frame.
                Slots(level)[1] = PowerUp.SpeedDown;
                level.UsePowerUpSlot(1);
                Assert.Equal(1, ScrollOfNextFrame(game, level));
                // The i == 0 test forces at least one draw, because ActivePowerDown can still read
                // SpeedUp from the loop above. Without it the loop could end before any new
                // speed-up has met the slow-down.
                for (int i = 0; i < 60 && (i == 0 || Hud(level).ActivePowerDown != PowerUp.SpeedUp); i++)
                    Draw(game, level, 0f);
                Assert.Equal(PowerUp.SpeedUp, Hud(level).ActivePowerDown);
                // With the slow-down cancelled the scroll goes back to the map's speed of 3.
                Assert.Equal(3, ScrollOfNextFrame(game, level));
            }
        }

        /// <summary>
        /// Removes and disposes a level, as Main does.
        /// </summary>
        static void Close(TestGame game, TestLevel level)
        {
            game.Components.Remove(level);
            // Disposing each level before the next one starts keeps only one level in Components,
            // so the next team's check is not affected by the last level.
            level.Dispose();
        }

        /// <summary>
        /// Starts a level for the team, with slot 0 set to Special and used at once.
        /// </summary>
        static TestLevel Special(TestGame game, string team)
        {
            TestLevel level = new TestLevel(game, team);
            game.Components.Add(level);
            Slots(level)[0] = PowerUp.Special;
            level.UsePowerUpSlot(0);
            return level;
        }

        [Fact]
        public void EachTeamsSpecialDoesItsOwnThing()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                TestLevel steroyd = Special(game, "Steroyd");
                // Steroyd's special fires bullets: 130 frames later the map holds two, the first
                // of type moverX.
                Harness.Step(game, 130, false);
                Assert.Equal(2, steroyd.Map.Bullets.Count);
                Assert.Equal("moverX", steroyd.Map.Bullets[0].Type);
                Close(game, steroyd);

                TestLevel panthers = Special(game, "OldPanthers");
                // OldPanthers' special lowers FXPlayer.Pitch to -0.5 and slows the scroll to 1.
                // FXPlayer.Pitch is static, and it is 0 again after 300 frames.
                Assert.Equal(-0.5f, FXPlayer.Pitch);
                Assert.Equal(1, ScrollOfNextFrame(game, panthers));
                Harness.Step(game, 300, false);
                Assert.Equal(0f, FXPlayer.Pitch);
                Close(game, panthers);

                TestLevel boners = Special(game, "Boners");
                // Boners' special adds a life (3 to 4) and a shield. With the shield up, Crash
                // returns 0 and no life is lost.
                Assert.Equal((4, PowerUp.Shield), (boners.Character.Lives, boners.Character.ActivePowerUp));
                Assert.Equal(0, boners.Character.Crash("crash", 1.5f, 1.25f));
                Assert.Equal(4, boners.Character.Lives);
                Close(game, boners);

                // MediEvil runs straight into the obstacle and breaks it without losing a life.
                TestLevel mediEvil = Special(game, "MediEvil");
                ExtendedCollisionObject obstacle = mediEvil.Map.CollisionObjects.Find(o => o.Type == "obstacle");
                obstacle.X = 600;
                // Puts the player 32 pixels right of the obstacle's X and 5 above its
                // MaxVerticalCollision, so that the next frame's collision check finds them
                // overlapping.
                mediEvil.Character.X = obstacle.X + 32;
                mediEvil.Character.Y = obstacle.MaxVerticalCollision - 5;
                Harness.Step(game);
                Assert.Equal(3, mediEvil.Character.Lives);
                Assert.True(obstacle.Crashed);
            }
        }

        /// <summary>
        /// Brings a map object on screen and stands the player's feet in its footprint.
        /// </summary>
        static ExtendedCollisionObject StandIn(TestLevel level, string type, int offsetX)
        {
            ExtendedCollisionObject obj = level.Map.CollisionObjects.Find(o => o.Type == type);
            obj.X = 600;
            // The feet stand two above the object's MaxVerticalCollision, offsetX right of its
            // left collision edge.
            level.Character.X = obj.MinHorizontalCollision + offsetX;
            level.Character.Y = obj.MaxVerticalCollision - 2;
            return obj;
        }

        /// <summary>
        /// Name of the animation now playing, found by reading the private _CurrentAnimation index
        /// into AnimationData.
        /// </summary>
        static string Animation(ExtendedFootballPlayer character)
        {
            return character.AnimationData[(int)Harness.Field(character, "_CurrentAnimation")].Name;
        }

        [Fact]
        public void ObstaclesCostALifeWithBlinkingFireBurnsAndSolidObjectsPushBack()
        {
            using (TestGame game = Harness.Start(new TestGame()))
            {
                TestLevel level = new TestLevel(game, "Steroyd", "Kickoff");
                game.Components.Add(level);

                // One life is lost (3 to 2), the crash animation plays, and a ColorFilter alpha
                // below 255 shows the blinking.
                StandIn(level, "obstacle", 20);
                Harness.Step(game, 10, false);
                Assert.Equal((2, "crash"), (level.Character.Lives, Animation(level.Character)));
                Assert.True(level.Character.ColorFilter.A < 255);

                // Still blinking: the fire costs nothing yet; afterwards it burns.
                StandIn(level, "burn", 20);
                Harness.Step(game);
                Assert.Equal(2, level.Character.Lives);
                // After 100 more frames the blinking is over, so the same fire now costs a life
                // and plays the burn animation.
                Harness.Step(game, 100, false);
                StandIn(level, "burn", 20);
                Harness.Step(game);
                Assert.Equal((1, "burn"), (level.Character.Lives, Animation(level.Character)));
                Harness.Step(game, 100, false);

                // Backing into the wall, its left edge inside, the player is pushed out past the
                // wall's right side and does not crash.
                ExtendedCollisionObject wall = StandIn(level, "solid", 30 + 5);
                int x = level.Character.X;
                Harness.Step(game);
                // The push-out takes two frames: the first frame moves the player right, and after
                // the second frame their left edge is past the wall's right edge.
                Assert.True(level.Character.X > x);
                Harness.Step(game);
                Assert.True(level.Character.MinHorizontalCollision > wall.MaxHorizontalCollision);
                // The life count is still 1 from the burn, so the wall cost nothing.
                Assert.Equal(1, level.Character.Lives);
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
                // Rewards are random too, so the loop runs until four different ones have been
                // drawn, with a limit of 60 rounds.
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
                        // After a reset, using the now empty slot again activates nothing. A
                        // slot's power-up is only used once.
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
