using System.Linq;
using Football;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class MainTests
    {
        [Fact]
        public void StartGivesANewSaveItsDefaultsAndShowsTheMainMenu()
        {
            Harness.NewSaveFolder();
            using (Main game = Harness.Start(new Main()))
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
    }
}
