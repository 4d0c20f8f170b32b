using System.Linq;
using MyNamespace;
using UnityEngine;
using Xunit;
using static FantasyJourney.Tests.MissionTests;

namespace FantasyJourney.Tests
{
    public class SpecialMissionTests
    {
        const int Red = 0, Blue = 1;

        // The regular gems in a pattern of four colours other than `line` with no line of three, then the given cells in `line`.
        static void Paint(int line, params (int c, int r)[] cells)
        {
            Host.Run(() =>
            {
                var g = Board;
                var others = Enumerable.Range(0, 6).Where(c => c != line).Take(4).ToArray();
                // The index (c + 2r) % 4 repeats every four cells along a row and alternates two
                // colours down a column, so neither holds three alike. Only Regular gems are
                // repainted.
                for (int c = 0; c < g.numberOfColumns; c++)
                    for (int r = 0; r < g.numberOfRows; r++)
                        if (g.mainMatrix[c, r] != null && g.mainMatrix[c, r].typeOfGem.GemType == GemTypeEnum.Regular)
                            g.mainMatrix[c, r].OfarbajSe(others[(c + 2 * r) % 4], "R");
                // Painted after the pattern so these cells override it.
                foreach (var (c, r) in cells) g.mainMatrix[c, r].OfarbajSe(line, "R");
            });
        }

        static void Paint(params (int c, int r, int colour)[] cells)
        {
            // Only the positions are passed on; every given cell takes Red as the line colour.
            Paint(Red, cells.Select(x => (x.c, x.r)).ToArray());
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
            // The gem at (x, y) must not be Regular. Paint repaints every Regular gem in a colour
            // other than the line colour, so the column would not form.
            Paint((int)Board.mainMatrix[x, y].typeOfGem.GemColor, (x, y + 1), (x + 1, y + 2));
            // Moves the painted gem from column x + 1 into (x, y + 2), completing rows y to y + 2.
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
            // Two moves at half a fireball each make exactly one.
            var rocket = Rockets().Single().transform.position;
            Assert.Equal(0, rocket.y);
            // The two slots in row 0.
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
            // 0.5 is level; each gem of difference moves it 0.5 / 6, so three red cleared gives
            // 0.5 − 3 × 0.5 / 6 = 0.25.
            Assert.Equal(0.5f, scale.normalizedTime);
            Paint(RedLine(0, 4));
            Swap(game, 2, 4, 3, 4);
            Assert.Contains("Canvas/balanceInfo/Child0/Child0/Child0/Child2: 3/6", game.Screen());
            Assert.Equal(0.25f, scale.normalizedTime, 0.011f);
            Paint(RedLine(0, 4));
            Swap(game, 2, 4, 3, 4);
            var screen = game.Screen();
            // The second line of three makes the gap six, the largest, which ends the level as a
            // loss.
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

        static string Coins() => FantasyJourney.Player.GamePlayer.Pref("coins_fast_");
        static string Colours() => string.Concat(Gems().Select(g => (int)g.typeOfGem.GemColor));

        // The shuffle and make rings give one free use each in a level; the kill costs its 230 coins and removes the gem
        // clicked next. The buttons stand left of the board: shuffle (-3, 0), kill (-3, 2), make (-3, 4).
        [Fact]
        public void RingChargesPayForShuffleAndMakeAndKillRemovesOneGem()
        {
            var game = new Game().ToMainMenu();
            Host.Run(() => { PlayerScript.extraShuffle = true; PlayerScript.extraSpecial = true; });
            using var _ = Level(19, game);
            var before = Colours();
            game.Run("click -3 0", "wait 3");
            Assert.Equal("300", Coins());
            Assert.NotEqual(before, Colours());
            game.Run("click -3 4", "wait 1");
            Assert.Equal("300", Coins());
            Assert.Contains(Gems(), g => g.typeOfGem.IsSpecial());
            var victim = Board.mainMatrix[8, 8];
            // The kill takes the next board click as its target.
            game.Run("click -3 2", "wait 1", "click 8 8", "wait 3");
            // 300 − 230: shuffle and make were free, and the kill paid.
            Assert.Equal("70", Coins());
            Assert.True(victim == null);
        }

        const int Green = 2;

        /// <summary>
        /// Rows and columns are nine cells long.
        /// </summary>
        static GemScript[] Row(int r) => Enumerable.Range(0, 9).Select(c => Board.mainMatrix[c, r]).ToArray();
        static GemScript[] Column(int c) => Enumerable.Range(0, 9).Select(r => Board.mainMatrix[c, r]).ToArray();

        // Level 4 (a score level of 1500 points) is the table for the specials.
        [Fact]
        public void SpecialsClearWhatTheirKindClears()
        {
            using var game = Level(4);
            // a horizontal striped gem in a line clears its row
            Paint(Green, (0, 3), (1, 3), (3, 3));
            Host.Run(() => Board.mainMatrix[0, 3].switchToSpecialHorizontal());
            var row = Row(3);
            // One row up, outside the cleared row.
            var above = Board.mainMatrix[4, 4];
            Swap(game, 3, 3, 2, 3);
            Assert.All(row, g => Assert.True(g == null));
            Assert.True(above != null);
            // a vertical striped gem in a line clears its column
            Paint(Green, (5, 0), (5, 1), (6, 2));
            Host.Run(() => Board.mainMatrix[5, 1].switchToSpecialVertical());
            var column = Column(5);
            // The swap moves the gem at (6, 2) into (5, 2), so that gem is the one cleared there.
            column[2] = Board.mainMatrix[6, 2];
            Swap(game, 6, 2, 5, 2);
            Assert.All(column, g => Assert.True(g == null));
            // two striped gems swapped together clear a row and a column
            Paint(Green);
            Host.Run(() => { Board.mainMatrix[2, 6].switchToSpecialHorizontal(); Board.mainMatrix[3, 6].switchToSpecialVertical(); });
            var cross = Row(6).Concat(Column(3)).ToArray();
            var beside = Board.mainMatrix[4, 5];
            Swap(game, 2, 6, 3, 6);
            Assert.All(cross, g => Assert.True(g == null));
            Assert.True(beside != null);
            // a colour bomb swapped with a gem clears every gem of that gem's colour
            Paint(Green);
            Host.Run(() => Board.mainMatrix[4, 5].OfarbajSe(Green, "S"));
            // With Green excluded, (4, 4) gets others[(4 + 8) % 4] = others[0], which is Red.
            var colour = Board.mainMatrix[4, 4].typeOfGem.GemColor;
            var sameColour = Gems().Where(g => g.typeOfGem.GemType == GemTypeEnum.Regular && g.typeOfGem.GemColor == colour).ToArray();
            // The colour is spread widely enough that a row or column clear cannot account for it.
            Assert.True(sameColour.Length > 15);
            Swap(game, 4, 5, 4, 4);
            Assert.All(sameColour, g => Assert.True(g == null));
            Assert.Contains(Gems(), g => g.typeOfGem.GemColor != colour);
            Assert.False(InGameManager.win);
        }

        /// <summary>
        /// Cast flattens the 2D array; empty cells are skipped.
        /// </summary>
        static System.Collections.Generic.IEnumerable<GemScript> Gems() => Board.mainMatrix.Cast<GemScript>().Where(g => g != null);
    }
}
