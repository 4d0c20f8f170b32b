using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    // Choosing a level with no life left.
    public class NoLifeTests
    {
        [Fact]
        public void WithNoLifeLeftLevelOneShowsTheBuyLifePopUpUntilALifeIsBought()
        {
            using var game = new Game();
            // The tutorial counts as seen, so the click goes to the level, and no life is left.
            Play.Pref("tutorijalNivoLevel_1", 1);
            Play.Pref("LIVES_ignore_", 0);
            var screen = game.ToMap().Run("click 0 2", "wait 1", "screen");
            var popUp = "Canvas/disabledObjects4/Child1/Child0/Child0/Child";
            Assert.Contains(popUp + "2: Out of lives", screen);
            Assert.Contains(popUp + "4/Child0: Get", screen);
            Assert.DoesNotContain("Canvas/levelPopUp/", screen);

            // its Get button buys a life for coins; then Level_1 opens its own pop-up
            screen = game.Run("button \"Main Camera\" BuyLife", "wait 2", "click 0 2", "wait 1", "screen");
            // The bought life shows as 1 at the top, and with it Level_1's own pop-up opens.
            Assert.Contains("Canvas/TopInterface/Child0/Child0: 1", screen);
            Assert.Contains("Canvas/levelPopUp/Child1/Child1/Child0: Score 60 points in 5 moves", screen);
        }
    }
}
