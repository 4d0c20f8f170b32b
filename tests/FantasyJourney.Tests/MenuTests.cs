/*
 * Checks the main menu's language choice and music switch in a running game, then in a second game
 * started on the same save folder. A setting counts as kept only if that restart shows it again.
 * Texts are read from the screen dump by their object path.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    public class MenuTests
    {
        static bool Music() => GameObject.Find("musicToPass").GetComponent<AudioSource>().isPlaying;

        // Arabic presentation forms (U+FE70–U+FEFF): the letters joined by ArabicFixer
        static bool Joined(string text) => text.Any(c => c >= '\uFE70' && c <= '\uFEFF');

        /// <summary>
        /// Returns the text after "path: " on the first screen line that starts with it, with any
        /// trailing carriage return removed. Returns null when no line matches.
        /// </summary>
        static string Line(string screen, string path) =>
            screen.Split('\n').FirstOrDefault(l => l.StartsWith(path + ": "))?.Substring(path.Length + 2).TrimEnd('\r');

        [Fact]
        public void ArabicChosenOnTheFirstStartShowsJoinedTextsClosesThePanelAndIsKept()
        {
            using var game = new Game();
            game.ToMainMenu();
            game.Run("button \"Main Camera\" SetLanguage _ar");
            var screen = game.Screen();
            var options = Line(screen, "MainCanvas/optionsText");
            Assert.True(Joined(options));
            // "خيارات" in display order: its first letter, in its initial form (U+FEA7), stands at the right end
            Assert.EndsWith("\uFEA7", options);
            Assert.True(Joined(Line(screen, "MainCanvas/firstLanguage/Child0/Child0/Child0")));
            // The prefs command prints "key = value", so "choosenLanguage = _ar" splits to "_ar".
            Assert.Equal("_ar", game.Run("prefs choosenLanguage").Trim().Split(" = ")[1]);

            game.Run("button \"Main Camera\" CloseFirstLanguage", "wait 1.5");
            Assert.DoesNotContain("firstLanguage", game.Screen());

            using var again = new Game(game.DataFolder);
            again.ToMainMenu();
            // The same joined text as before the restart shows that the saved language was applied
            // again.
            Assert.Equal(options, Line(again.Screen(), "MainCanvas/optionsText"));
        }

        [Fact]
        public void MusicSwitchedOffInOptionsStopsTheMusicAndStaysOffAfterARestart()
        {
            using var game = new Game();
            game.ToMainMenu();
            Assert.True(Music());
            game.Run("button OptionsButton Click", "button MusicToggle Click", "wait 1");
            Assert.False(Music());
            // The music toggle turns off only the music; sound effects stay on.
            Assert.True(SoundManager.SoundOn);

            using var again = new Game(game.DataFolder);
            again.ToMainMenu();
            Assert.False(Music());
            Assert.False(SoundManager.MusicOn);
        }
    }
}
