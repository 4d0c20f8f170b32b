using System.Linq;
using MyNamespace;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    // The board rules of InGameManager as GameScene runs them, through the player's drags.
    public class BoardTests
    {
        [Fact]
        public void TableBuildsABoardOfItsSizeWithNoLineOfThree()
        {
            using var game = Play.Level(4);
            var g = InGameManager.activeObject;
            Assert.Equal((9, 9), (g.numberOfColumns, g.numberOfRows));
            var colours = Play.Colours();
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                {
                    Assert.Equal(new Vector3(x, y, 0), g.mainMatrix[x, y].transform.position);
                    Assert.False(Play.Line(colours, x, y), $"a line of three through {x},{y}");
                }
        }

        [Fact]
        public void SwapThatMakesALineClearsItScoresDropsTheGemsAboveAndRefills()
        {
            using var game = Play.Level(4);
            var g = InGameManager.activeObject;
            // a row of two reds with a red above the gap: the swap makes a line of three in row 0
            Play.Paint((2, 0, 0), (4, 0, 0), (3, 1, 0));
            var above = g.mainMatrix[2, 1];
            var line = new[] { g.mainMatrix[2, 0], g.mainMatrix[3, 1], g.mainMatrix[4, 0] };
            game.Run("drag 3 1 3 0", "wait 2");
            Assert.All(line, gem => Assert.True(gem == null, "a gem of the line is still there"));
            Assert.Same(above, g.mainMatrix[2, 0]);
            Assert.Equal(new Vector3(2, 0, 0), above.transform.position);
            Assert.Equal(81, Enumerable.Range(0, 81).Count(i => g.mainMatrix[i % 9, i / 9] != null && g.mainMatrix[i % 9, i / 9].transform.position == new Vector3(i % 9, i / 9, 0)));
            Assert.Equal("4", Play.Shown(game, "Canvas/movesText"));
            Assert.True(int.Parse(Play.Shown(game, "scoreText")) >= 30);
        }

        // The gems that fall in to refill the board can be MagicBreakers, at the level's rate, or, past level 6, drops
        // of the level's resource, the likelier the fewer the player has.
        [Theory]
        [InlineData(4, "gemFallProbability", GemTypeEnum.MagicBreaker)]
        [InlineData(7, "percentOfRes", GemTypeEnum.ResourcesDrop)]
        public void RefillDropsTheLevelsSpecialGems(int level, string rate, GemTypeEnum type)
        {
            using var game = Play.Level(level);
            var g = InGameManager.activeObject;
            Host.Run(() => typeof(InGameManager).GetField(rate, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(g, 1000f));
            var s = Play.Swap(true);
            game.Run($"drag {s[0]} {s[1]} {s[2]} {s[3]}", "wait 2");
            Assert.Contains(Enumerable.Range(0, g.numberOfColumns * g.numberOfRows), i => g.mainMatrix[i % g.numberOfColumns, i / g.numberOfColumns]?.typeOfGem.GemType == type);
        }

        [Fact]
        public void SwapThatMakesNoLineGoesBackAndCostsNoMove()
        {
            using var game = Play.Level(4);
            var g = InGameManager.activeObject;
            var swap = Play.Swap(false);
            var first = g.mainMatrix[swap[0], swap[1]];
            var second = g.mainMatrix[swap[2], swap[3]];
            game.Run($"drag {swap[0]} {swap[1]} {swap[2]} {swap[3]}", "wait 2");
            Assert.Same(first, g.mainMatrix[swap[0], swap[1]]);
            Assert.Same(second, g.mainMatrix[swap[2], swap[3]]);
            Assert.Equal(new Vector3(swap[0], swap[1], 0), first.transform.position);
            Assert.Equal("5", Play.Shown(game, "Canvas/movesText"));
            Assert.Null(Play.Shown(game, "scoreText"));
        }

        [Fact]
        public void LinesOfFourAndFiveMakeAStripedGemAndAColourBomb()
        {
            using var game = Play.Level(4);
            var g = InGameManager.activeObject;
            // row 0: purple at 0, 1, 3 and above 2: the swap makes four in a row
            Play.Paint((0, 0, 5), (1, 0, 5), (3, 0, 5), (2, 1, 5));
            game.Run("drag 2 1 2 0", "wait 2");
            Assert.Equal(GemTypeEnum.SpecialVertical, g.mainMatrix[2, 0].typeOfGem.GemType);
            Assert.Equal(GemColorEnum.Purple, g.mainMatrix[2, 0].typeOfGem.GemColor);

            // row 8: red at 0, 1, 3, 4 and below 2: five in a row
            Play.Paint((0, 8, 0), (1, 8, 0), (3, 8, 0), (4, 8, 0), (2, 7, 0));
            game.Run("drag 2 7 2 8", "wait 2");
            Assert.Equal(GemTypeEnum.SpecialSuper, g.mainMatrix[2, 8].typeOfGem.GemType);
        }
    }
}
