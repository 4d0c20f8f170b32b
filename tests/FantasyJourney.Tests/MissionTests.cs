using System.Linq;
using MyNamespace;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    public class MissionTests
    {
        /// <summary>
        /// These are the colours a test paints with. Paint keeps both off the rest of the board, so
        /// a line forms only where a test puts one.
        /// </summary>
        internal const int Red = 0, Blue = 1;

        // The saved progress of a player who has won the levels before n (and so seen their tutorials and been given
        // the power-ups they bring) and seen level n's own tutorial; then the level through the map's pop-up, and the
        // board settles for a moment.
        internal static Game Level(int n, Game game = null)
        {
            // A fresh game is brought to the main menu first, so the prefs below are set with the
            // managers up.
            if (game == null) game = new Game().ToMainMenu();
            Host.Run(() =>
            {
                // One star on each earlier level opens the map up to n. Level n has none, and its
                // tutorial is marked as seen.
                for (int i = 1; i < n; i++) PlayerPrefs.SetInt("levelData_StarsLevel_" + i, 1);
                PlayerPrefs.SetInt("levelData_StarsLevel_" + n, 0);
                PlayerPrefs.SetInt("tutorijalNivoLevel_" + n, 1);
                // The managers read the new prefs now, without a restart.
                LevelsManager.activeObject.ReloadObjects();
            });
            game.StartLevel(n);
            game.Run("wait 1");
            return game;
        }

        internal static InGameManager Board => InGameManager.activeObject;

        // The board in colours 2-5 with no line of three (no red, no blue), then the given cells in their colours.
        internal static void Paint(params (int c, int r, int colour)[] cells)
        {
            Host.Run(() =>
            {
                var g = Board;
                // Colour 2 + (c + 2r) % 4 differs from every neighbour in a row and in a column.
                // Row 0 runs 2 3 4 5 2 and column 0 runs 2 4 2 4, so no three match in a line.
                for (int c = 0; c < g.numberOfColumns; c++)
                    for (int r = 0; r < g.numberOfRows; r++)
                        if (g.mainMatrix[c, r].typeOfGem.GemType == GemTypeEnum.Regular)
                            g.mainMatrix[c, r].OfarbajSe(2 + (c + 2 * r) % 4, "R");
                // The given cells are painted last, over the background.
                foreach (var (c, r, colour) in cells) g.mainMatrix[c, r].OfarbajSe(colour, "R");
            });
        }

        // Reds at columns c..c+1 and c+3 of row r: swapping c+2 with c+3 makes a line of three at c..c+2.
        internal static (int, int, int)[] RedLine(int c, int r) => new[] { (c, r, Red), (c + 1, r, Red), (c + 3, r, Red) };

        internal static string Swap(Game game, int c1, int r1, int c2, int r2)
        {
            // These are the world positions of the two gems. The drag goes from the first to the
            // second, and "wait 3" lets the clear, fall and refill end.
            var a = Board.mainMatrix[c1, r1].transform.position;
            var b = Board.mainMatrix[c2, r2].transform.position;
            return game.Run($"drag {a.x} {a.y} {b.x} {b.y}", "wait 3");
        }

        [Fact]
        public void CollectCountersGoDownAsTheAskedGemsClearAndTheLevelIsWonAtZero()
        {
            using var game = Level(9);
            // Level 9 asks for 3 red (Child0) and 3 blue (Child1); it is won only when both read
            // Done.
            Assert.Contains("Canvas/collectInfo/Child0/Child1: 0/3", game.Screen());
            Paint(RedLine(0, 0));
            Swap(game, 2, 0, 3, 0);
            var screen = game.Screen();
            Assert.Contains("Canvas/collectInfo/Child0/Child1: Done", screen);
            Assert.Contains("Canvas/collectInfo/Child1/Child1: 0/3", screen);
            Assert.False(InGameManager.win);
            // Paint repaints the whole board first, so whatever fell after the first swap does not
            // matter.
            Paint((0, 0, Blue), (1, 0, Blue), (3, 0, Blue));
            Swap(game, 2, 0, 3, 0);
            Assert.Contains("Canvas/collectInfo/Child1/Child1: Done", game.Screen());
            Assert.True(InGameManager.win);
        }

        [Fact]
        public void JellyUnderAClearedGemBreaksAndTheLevelIsWonWhenNoneIsLeft()
        {
            using var game = Level(6);
            // There are four jelly cells, none broken yet.
            Assert.Contains("Canvas/jellyInfo/Child1: 0/4", game.Screen());
            // a line over three of the four jelly cells (3-6 of row 4)
            Paint(RedLine(3, 4));
            Swap(game, 5, 4, 6, 4);
            Assert.Contains("Canvas/jellyInfo/Child1: 3/4", game.Screen());
            Assert.False(InGameManager.win);
            // a column through the last one
            Paint((6, 3, Red), (6, 5, Red), (7, 4, Red));
            Swap(game, 7, 4, 6, 4);
            Assert.Contains("Canvas/jellyInfo/Child1: Done", game.Screen());
            Assert.True(InGameManager.win);
        }
    
        [Fact]
        public void TimeMissionCountsTheSecondsDownAndEndsTheLevelAtZero()
        {
            using var game = Level(10);
            // The seconds count down once per second of game time.
            int before = int.Parse(Board.secondsText.text);
            game.Run("wait 2");
            Assert.Equal(before - 2, int.Parse(Board.secondsText.text));
            // 32 seconds in all are enough for this level's clock to reach 0.
            var screen = game.Run("wait 30", "screen");
            Assert.Contains("Canvas/secondsText: 0", screen);
            // the score was not reached: the level ends with the pop-up that offers more seconds
            Assert.Contains("PopUpGet5Turns/Child1/Child0/Child0/Child2: " + LanguageManager.secondsEndGame, screen);
            Assert.False(InGameManager.win);
        }

        [Fact]
        public void BattleLinesDamageTheEnemyWhoStrikesBackAndKillingTheBossSetsTheBossFlags()
        {
            using var game = Level(19);
            var screen = game.Screen();
            // The player's HP (Child2) starts at 100 and the troll's (Child3) at 60.
            Assert.Contains("Canvas/battleInfo/Child2/Child2: 100", screen);
            Assert.Contains("Canvas/battleInfo/Child3/Child2: 60", screen);
            Paint(RedLine(0, 0));
            Swap(game, 2, 0, 3, 0);
            // three gems of neutral colour: 30 damage and the hero's 5; the troll hits back for 8 +-10 %
            screen = game.Screen();
            // The troll is left with 60 - 30 - 5 = 25. The player is left with 100 - 8, give or
            // take 10 %, which is 91 to 93.
            Assert.Contains("Canvas/battleInfo/Child3/Child2: 25", screen);
            Assert.Matches("Canvas/battleInfo/Child2/Child2: 9[1-3]", screen);
            Paint(RedLine(0, 0));
            Swap(game, 2, 0, 3, 0);
            // The second line's 35 damage takes the troll's last 25 to 0.
            Assert.Contains("Canvas/battleInfo/Child3/Child2: 0", game.Screen());
            Assert.True(InGameManager.win);
            // the loot box, the win screen, and the boss level opens its more stars
            game.Run("wait 5", "button \"Main Camera\" ContinueWin 1", "wait 8");
            Assert.True(InGameManager.unlockAfterBoss);
            Assert.Equal("1", FantasyJourney.Player.GamePlayer.Pref("levelData_MoreStarsLevel_19"));
            // back on the map the first boss counts as beaten
            game.Run("button \"Main Camera\" LoadNextScene", "wait 8");
            Assert.Equal("MapScene", Host.SceneName);
            Assert.Equal("1", FantasyJourney.Player.GamePlayer.Pref("defeatBoss1"));
            // then the reward that the boss unlocks
            Assert.DoesNotContain("Exception", game.Run("wait 8"));
            Assert.Contains(LanguageManager.extraStarsText, game.Screen());
        }

        [Fact]
        public void BattleIsLostWhenThePlayersHpRunsOut()
        {
            // The armour is set in the main menu, before the level starts. Level hands this same
            // game back, and the using below disposes it once.
            var game = new Game().ToMainMenu();
            // the hero wears armour for 5 HP
            Host.Run(() => PlayerScript.totalArmor = 5);
            using var _ = Level(19, game);
            Paint(RedLine(0, 0));
            Swap(game, 2, 0, 3, 0);
            var screen = game.Run("wait 3", "screen");
            Assert.Contains("Canvas/battleInfo/Child2/Child2: 0", screen);
            // A lost battle ends with the box pick, and the level is not won.
            Assert.Contains("Canvas/lowsyBoxHolder/Child1/Child0: Pick 1 boxes", screen);
            Assert.False(InGameManager.win);
        }

        [Fact]
        public void BattleOutOfMovesOffersToContinueAsOtherLevelsDo()
        {
            using var game = Level(19);
            // a battle does not count its moves: they are run out here, and the move loop ends the level
            Host.Run(() => typeof(InGameManager).GetField("movesRemaining", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, 0));
            var screen = game.Run("wait 1", "screen");
            Assert.Contains("PopUpGet5Turns/Child1/Child0/Child0/Child2: " + LanguageManager.movesEndGame, screen);
            // The level ends as other levels do on running out of moves, not as a lost battle.
            Assert.DoesNotContain("lowsyBoxHolder", screen);
        }

        [Fact]
        public void PowerUpsCostTheirPriceAndTooFewCoinsOpenTheShop()
        {
            using var game = Level(19);
            // A fresh save holds 300 coins.
            Assert.Equal("300", FantasyJourney.Player.GamePlayer.Pref("coins_fast_"));
            // shuffle: 75 coins, the board's gems change places
            var before = Colours();
            // The power-up buttons stand at x = -3: shuffle at y 0, make at y 4, kill at y 2. The
            // coins go 300 - 75 = 225, then 225 - 170 = 55, which is under kill's 230.
            game.Run("click -3 0", "wait 3");
            Assert.Equal("225", FantasyJourney.Player.GamePlayer.Pref("coins_fast_"));
            Assert.NotEqual(before, Colours());
            // make: 170 coins, one gem becomes a colour bomb
            game.Run("click -3 4", "wait 1");
            Assert.Equal("55", FantasyJourney.Player.GamePlayer.Pref("coins_fast_"));
            Assert.Contains(Gems(), g => g.typeOfGem.IsSpecial());
            // kill: 230 coins are not there, the shop opens
            var screen = game.Run("click -3 2", "wait 1", "screen");
            Assert.Equal("55", FantasyJourney.Player.GamePlayer.Pref("coins_fast_"));
            Assert.Contains("Canvas/inappHolder/Child1/Child0/Child0: Shop", screen);
        }

        // Once the last shuffled gem has arrived the board is checked for lines, as after a fall: none is left standing.
        [Fact]
        public void AShuffleLeavesNoLineStanding()
        {
            using var game = Level(18);
            game.Run("click -3 0", "wait 3");
            // This builds 18 strings of 9 digits, one per column (k < 9) and one per row (k >= 9).
            // Spaces keep a run from crossing into the next line, and (\d)\1\1 finds any colour
            // three times in a row. It holds for a 9 by 9 board with colours under 10.
            Assert.DoesNotMatch(@"(\d)\1\1", string.Join(" ", Enumerable.Range(0, 18).Select(k => string.Concat(Enumerable.Range(0, 9)
                .Select(i => (int)(k < 9 ? Board.mainMatrix[k, i] : Board.mainMatrix[i, k - 9]).typeOfGem.GemColor)))));
        }

        /// <summary>
        /// Cast walks the 2D array cell by cell; null cells are skipped.
        /// </summary>
        static System.Collections.Generic.IEnumerable<GemScript> Gems() => Board.mainMatrix.Cast<GemScript>().Where(g => g != null);
        static string Colours() => string.Concat(Gems().Select(g => (int)g.typeOfGem.GemColor));
    }
}
