using System.Linq;
using MyNamespace;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace FantasyJourney.Tests
{
    public class MissionTests2
    {
        readonly ITestOutputHelper log;
        public MissionTests2(ITestOutputHelper log) { this.log = log; }

        static Game Level(int n, Game game = null)
        {
            if (game == null) game = new Game().ToMainMenu();
            Host.Run(() =>
            {
                for (int i = 1; i < n; i++) PlayerPrefs.SetInt("levelData_StarsLevel_" + i, 1);
                PlayerPrefs.SetInt("levelData_StarsLevel_" + n, 0);
                PlayerPrefs.SetInt("tutorijalNivoLevel_" + n, 1);
                LevelsManager.activeObject.ReloadObjects();
            });
            game.StartLevel(n);
            game.Run("wait 1");
            return game;
        }

        static InGameManager Board => InGameManager.activeObject;
        const int Red = 0, Blue = 1;

        // The regular gems in a pattern of four colours other than `line` with no line of three, then the given cells in `line`.
        static void Paint(int line, params (int c, int r)[] cells)
        {
            Host.Run(() =>
            {
                var g = Board;
                var others = Enumerable.Range(0, 6).Where(c => c != line).Take(4).ToArray();
                for (int c = 0; c < g.numberOfColumns; c++)
                    for (int r = 0; r < g.numberOfRows; r++)
                        if (g.mainMatrix[c, r] != null && g.mainMatrix[c, r].typeOfGem.GemType == GemTypeEnum.Regular)
                            g.mainMatrix[c, r].OfarbajSe(others[(c + 2 * r) % 4], "R");
                foreach (var (c, r) in cells) g.mainMatrix[c, r].OfarbajSe(line, "R");
            });
        }

        static void Paint(params (int c, int r, int colour)[] cells)
        {
            Paint(Red, cells.Select(x => (x.c, x.r)).ToArray());
        }

        static (int, int, int)[] RedLine(int c, int r) => new[] { (c, r, Red), (c + 1, r, Red), (c + 3, r, Red) };

        static string Swap(Game game, int c1, int r1, int c2, int r2)
        {
            var a = Board.mainMatrix[c1, r1].transform.position;
            var b = Board.mainMatrix[c2, r2].transform.position;
            return game.Run($"drag {a.x} {a.y} {b.x} {b.y}", "wait 3");
        }

        // Level 11: two items (A) above row 0, whose exits (E) are the bottom row; a line under one lets it fall out.
        [Fact]
        public void BringDownItemsAreCountedAtTheBottomRowAndTheLevelIsWonAtZero()
        {
            using var game = Level(11);
            Assert.Contains("Canvas/bringDownInfo/Child1: 0/2", game.Screen());
            Paint(RedLine(1, 0));
            Swap(game, 3, 0, 4, 0);
            Assert.Contains("Canvas/bringDownInfo/Child1: 1/2", game.Screen());
            Assert.Single(Gems(), g => g.typeOfGem.GemType == GemTypeEnum.DropDown);
            Assert.False(InGameManager.win);
            Paint(RedLine(5, 0));
            Swap(game, 7, 0, 8, 0);
            Assert.Contains("Canvas/bringDownInfo/Child1: Done", game.Screen());
            Assert.True(InGameManager.win);
        }

        // A column of three up from the gem at (x, y), the third gem swapped in from the right.
        static void LineUpFrom(Game game, int x, int y)
        {
            Paint((int)Board.mainMatrix[x, y].typeOfGem.GemColor, (x, y + 1), (x + 1, y + 2));
            Swap(game, x + 1, y + 2, x, y + 2);
        }

        static GemScript[] Rockets() => Gems().Where(g => g.typeOfGem.GemType == GemTypeEnum.Rocket).ToArray();

        // Level 12: one fireball on the board and two fireball slots (N) in row 0, half a fireball a move.
        [Fact]
        public void RocketsAreSpawnedInTheirSlotsAndCountedWhenCleared()
        {
            using var game = Level(12);
            Assert.Contains("Canvas/rocketInfo/Child1: 0/2", game.Screen());
            LineUpFrom(game, 4, 2);
            Assert.Contains("Canvas/rocketInfo/Child1: 1/2", game.Screen());
            Assert.Empty(Rockets());
            // the second move brings a fireball into one of the slots
            Paint(RedLine(0, 6));
            Swap(game, 2, 6, 3, 6);
            var rocket = Rockets().Single().transform.position;
            Assert.Equal(0, rocket.y);
            Assert.Contains(rocket.x, new[] { 2f, 6f });
            Assert.False(InGameManager.win);
            LineUpFrom(game, (int)rocket.x, 0);
            Assert.Contains("Canvas/rocketInfo/Child1: Done", game.Screen());
            Assert.True(InGameManager.win);
        }

        // Level 13: six red on the left pan, six blue on the right, a gap of six loses.
        [Fact]
        public void TheScaleMovesWithTheColoursClearedAndTipsOverAtTheLargestGap()
        {
            using var game = Level(13);
            var scale = Board.balanceAnim.GetComponent<Animation>()["BalanceProgress"];
            Assert.Equal(0.5f, scale.normalizedTime);
            Paint(RedLine(0, 4));
            Swap(game, 2, 4, 3, 4);
            Assert.Contains("Canvas/balanceInfo/Child0/Child0/Child0/Child2: 3/6", game.Screen());
            Assert.Equal(0.25f, scale.normalizedTime, 0.011f);
            Paint(RedLine(0, 4));
            Swap(game, 2, 4, 3, 4);
            var screen = game.Screen();
            Assert.Contains("Canvas/balanceInfo/Child0/Child0/Child0/Child2: Done", screen);
            Assert.Contains("PopUpGet5Turns/Child1/Child0/Child0/Child2: " + LanguageManager.scaleEndGame, screen);
            Assert.False(InGameManager.win);
        }

        // Level 15: a stone in row 0 and one in the top row; the rows that come in from below are the table's own, top first.
        [Fact]
        public void TheTableMovesUpWhenTheBottomRowIsDugOut()
        {
            using var game = Level(15);
            Assert.Contains("Canvas/digInfo/Child1: 0/2", game.Screen());
            var top = Board.mainMatrix[1, 8];
            Paint(RedLine(0, 1));
            Swap(game, 2, 1, 3, 1);
            Assert.Contains("Canvas/digInfo/Child1: 1/2", game.Screen());
            // the top row left the board; the stone of the table's top row came in at the bottom
            Assert.True(top == null);
            var stone = Assert.Single(Gems(), g => g.typeOfGem.IsStone());
            Assert.Equal(new Vector2(1, 0), stone.placeInMatrix);
            Assert.False(InGameManager.win);
            Paint(RedLine(0, 1));
            Swap(game, 2, 1, 3, 1);
            Assert.Contains("Canvas/digInfo/Child1: 2/2", game.Screen());
            Assert.True(InGameManager.win);
        }

        static System.Collections.Generic.IEnumerable<GemScript> Gems() => Board.mainMatrix.Cast<GemScript>().Where(g => g != null);

        [Theory]
        [InlineData(11)]
        [InlineData(12)]
        [InlineData(13)]
        [InlineData(15)]
        public void Explore(int n)
        {
            using var game = Level(n);
            log.WriteLine(game.Output.ToString().Split('\n').Where(l => l.Contains("rror")).Take(10).Aggregate("", (a, b) => a + b + "\n"));
            log.WriteLine(game.Run("board", "screen"));
        }
    }
}
