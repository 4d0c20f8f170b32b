/*
 * Start-up checks: the intro scene leads to the main menu, the first-language prompt appears only
 * while no earlier start has saved the FirstLanguages pref, the frame rate is shown after a
 * second, and level 1 opens from the map.
 */
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    public class StartTests
    {
        [Fact]
        public void IntroLeadsToMainMenuWithItsTextsAndAsksForTheLanguage()
        {
            using var game = new Game();
            Assert.Equal("IntroScene", Host.SceneName);
            game.ToMainMenu();
            var screen = game.Screen();
            Assert.Contains("MainCanvas/optionsText: Options", screen);
            Assert.Contains("MainCanvas/firstLanguage/Child0/Child0/Child0: Language", screen);
            // The prefs command prints "key = value", so the part after " = " is the stored flag.
            Assert.Equal("1", game.Run("prefs FirstLanguages").Trim().Split(" = ")[1]);

            // a later start does not ask again
            using var again = new Game(game.DataFolder);
            // The second game reuses the first game's data folder, so the saved flag keeps the
            // prompt away.
            again.ToMainMenu();
            Assert.Contains("MainCanvas/optionsText: Options", again.Screen());
            Assert.DoesNotContain("firstLanguage/", again.Screen());
        }

        [Fact]
        public void FpsDisplayShowsTheRateOfTheFrames()
        {
            using var game = new Game();
            game.ToMainMenu();
            // The rate is read only after a one-second wait.
            Assert.Contains("MainCanvas/FPS: 60.00 FPS", game.Run("wait 1", "screen"));
        }
    
        [Fact]
        public void MapLevelPopUpLeadsToTheLevel()
        {
            using var game = new Game();
            game.StartLevel(1);
            Assert.Equal("Level_1", MyNamespace.InGameManager.LoadLevel);
            Assert.Contains("Canvas/movesText: 5", game.Screen());
        }
    }
}
