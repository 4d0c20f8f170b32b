/*
 * Sets levels up for tests and plays them through the same game loop the tests drive. Play.Level
 * writes progress prefs and walks from the start to a level's settled board; Colours copies the
 * gem colours out of InGameManager's live matrix; Line and Swap search that copy for a move; Paint
 * repaints the live board on the game's thread. LevelTests then play levels with Game's text
 * commands (click, drag, button, wait) and check the screen, the saved prefs and the managers'
 * statics. Colours, Swap and Paint read InGameManager.activeObject, so they only work while a
 * level scene is loaded.
 */
using System;
using MyNamespace;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    // Setting up and reading a level as a test needs it.
    static class Play
    {
        // A new game at the settled board of a level, its first-play tutorial already seen; levels up to `level` open.
        public static Game Level(int level, string dataFolder = null)
        {
            var game = new Game(dataFolder);
            // Writing a star count of 0 for a level opens it, so Level(4) writes keys for levels
            // 2, 3 and 4. Level_1 needs no key. These are written before StartLevel walks to the
            // map, so the map reads them.
            for (int i = 2; i <= level; i++) Pref("levelData_StarsLevel_" + i, 0);
            Pref("tutorijalNivoLevel_" + level, 1);
            game.StartLevel(level);
            // Gives the freshly loaded board a second to settle before a test reads or paints it.
            game.Run("wait 1");
            return game;
        }

        // the text the screen shows at an object's path, null if none
        public static string Shown(Game game, string path)
        {
            // The screen prints one "path: text" line per object. The ": " in the prefix keeps a
            // longer path with the same start from matching. TrimEnd strips the '\r' left by CRLF
            // output.
            foreach (var line in game.Screen().Split('\n'))
                if (line.StartsWith(path + ": ")) return line.Substring(path.Length + 2).TrimEnd('\r');
            return null;
        }

        public static void Pref(string key, int value) => Host.Run(() => PlayerPrefs.SetInt(key, value));

        // the colours of the board, [column, row]
        public static int[,] Colours()
        {
            // The result is indexed [column, row], and each value is the GemColor enum as an int.
            // The board test maps these ints into "RBGYOPWL".
            var g = InGameManager.activeObject;
            var b = new int[g.numberOfColumns, g.numberOfRows];
            for (int x = 0; x < g.numberOfColumns; x++)
                for (int y = 0; y < g.numberOfRows; y++)
                    b[x, y] = (int)g.mainMatrix[x, y].typeOfGem.GemColor;
            return b;
        }

        /// <summary>
        /// Returns -1 for any cell off the board, so Line's scans stop at the edges instead of
        /// indexing out of range.
        /// </summary>
        static int At(int[,] b, int x, int y) => x < 0 || y < 0 || x >= b.GetLength(0) || y >= b.GetLength(1) ? -1 : b[x, y];

        // whether the gem at x, y is in a line of three or more of its colour
        public static bool Line(int[,] b, int x, int y)
        {
            // h and v both start at 1 for the gem itself, then count same-coloured neighbours left
            // and right, then down and up. For example, c at x=3 with the same colour at x=2 and
            // x=4 gives h=3, which is a line.
            int c = b[x, y], h = 1, v = 1;
            for (int i = x - 1; At(b, i, y) == c; i--) h++;
            for (int i = x + 1; At(b, i, y) == c; i++) h++;
            for (int j = y - 1; At(b, x, j) == c; j--) v++;
            for (int j = y + 1; At(b, x, j) == c; j++) v++;
            return h >= 3 || v >= 3;
        }

        // a swap of two neighbours of different colours that makes a line, or with makesLine false none: x1, y1, x2, y2
        public static int[] Swap(bool makesLine)
        {
            // Works on a copy. Each candidate is swapped in place, tested, then swapped back, so
            // every try sees the original board.
            var b = Colours();
            for (int x = 0; x < b.GetLength(0); x++)
                for (int y = 0; y < b.GetLength(1); y++)
                    foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                    {
                        int x2 = x + dx, y2 = y + dy;
                        // Only right and upper neighbours are tried, so each pair is checked once.
                        // Equal colours are skipped because swapping them changes nothing.
                        if (x2 >= b.GetLength(0) || y2 >= b.GetLength(1) || b[x, y] == b[x2, y2]) continue;
                        (b[x, y], b[x2, y2]) = (b[x2, y2], b[x, y]);
                        // Both cells are checked because either moved gem can complete the line.
                        bool line = Line(b, x, y) || Line(b, x2, y2);
                        (b[x, y], b[x2, y2]) = (b[x2, y2], b[x, y]);
                        // Returns the first match in column-major order. Callers index the result
                        // directly, so the board must hold such a swap.
                        if (line == makesLine) return new[] { x, y, x2, y2 };
                    }
            return null;
        }

        // Repaints the board (the gems' own OfarbajSe) in a pattern of blue, green, yellow and brown with no line and no
        // swap that makes one, then gives the cells their colours (x, y, colour).
        public static void Paint(params (int x, int y, int colour)[] cells) => Host.Run(() =>
        {
            // Runs inside Host.Run so the matrix is changed on the game's own thread.
            var g = InGameManager.activeObject;
            for (int x = 0; x < g.numberOfColumns; x++)
                for (int y = 0; y < g.numberOfRows; y++)
                    g.mainMatrix[x, y].OfarbajSe(1 + (x + y) % 4);
            // The listed cells are applied after the stripes, so they override them, and a later
            // entry for the same cell wins.
            foreach (var (x, y, colour) in cells) g.mainMatrix[x, y].OfarbajSe(colour);
        });
    }

    // The jobs of a level from the player.
    public class LevelTests
    {
        // a swap that makes a line, dragged as the player would; then the board is let to settle
        internal static string PlayAMove(Game game)
        {
            var s = Play.Swap(true);
            // The drag takes column and row of both cells. The two-second wait lets matches and
            // cascades finish before the next move reads the board.
            return game.Run($"drag {s[0]} {s[1]} {s[2]} {s[3]}", "wait 2");
        }

        [Fact]
        public void LevelPopUpShowsItsMissionOnceTheTutorialIsSeen()
        {
            using var game = new Game();
            // Marking level 1's tutorial as seen makes its pop-up show the mission text instead of
            // the tutorial.
            Play.Pref("tutorijalNivoLevel_1", 1);
            game.ToMap().Run("click 0 2", "wait 1");
            Assert.Contains("Canvas/levelPopUp/Child1/Child1/Child0: Score 60 points in 5 moves", game.Screen());
        }

        [Fact]
        public void BoardCommandShowsTheGemsThatDragsSwap()
        {
            using var game = Play.Level(4);
            var rows = game.Run("board").Split('\n');
            var colours = Play.Colours();
            // The board command prints the top row first: row y is rows[8 - y] and column x is the
            // character at 2 + x, on this 9×9 board.
            for (int y = 0; y < 9; y++)
                for (int x = 0; x < 9; x++)
                    Assert.Equal("RBGYOPWL"[colours[x, y]], rows[8 - y][2 + x]);
            PlayAMove(game);
            Assert.NotEqual(rows, game.Run("board").Split('\n'));
            // Level 4 starts with 5 moves (see the retry below), so one move leaves 4.
            Assert.Equal("4", Play.Shown(game, "Canvas/movesText"));
            Assert.NotNull(Play.Shown(game, "scoreText"));
        }

        [Fact]
        public void WinSavesStarsAndHighScoreOpensTheNextLevelAndTheMapShowsTheStar()
        {
            using var game = Play.Level(1);
            PlayAMove(game);
            // The long wait lets the won level's end sequence finish before its pop-up is read.
            game.Run("wait 30");
            var score = Play.Shown(game, "scoreText");
            Assert.Equal("Well done!", Play.Shown(game, "Canvas/levelFinished/Child1/Child1/Child6"));
            Assert.Equal(score, Play.Shown(game, "Canvas/levelFinished/Child1/Child1/Child5"));
            Assert.Equal("levelData_StarsLevel_1 = 1", game.Run("prefs levelData_StarsLevel_1").Trim());
            Assert.Equal("levelData_HighScoreLevel_1 = " + score, game.Run("prefs levelData_HighScoreLevel_1").Trim());
            Assert.Equal("levelData_StarsLevel_2 = 0", game.Run("prefs levelData_StarsLevel_2").Trim());

            game.Run("button \"Main Camera\" LoadNextScene", "wait 4");
            Assert.Equal("MapScene", Host.SceneName);
            // Child 1 of the level's info object holds the star sprite. starSprites[1] is the
            // one-star picture.
            var stars = GameObject.Find("Level_1").transform.Find("levelInfo(Clone)").GetChild(1).GetComponent<SpriteRenderer>().sprite;
            Assert.Same(MapSceneScript.activeObject.starSprites[1], stars);
            Assert.Contains("Levels/Level_2/levelInfo(Clone)/Type/Number: 2", game.Screen());
        }

        [Fact]
        public void OutOfMovesOffersFiveMoreForCoinsOnceAndRestartTakesALife()
        {
            using var game = Play.Level(4);
            // Lowers the coins so they pay for the first five extra moves but not a second
            // purchase, which opens the shop instead.
            Host.Run(() => CoinsManager.activeObject.ReduceCoins(100));
            for (int i = 0; i < 5; i++) PlayAMove(game);
            var popUp = "Canvas/PopUpGet5Turns/Child1/Child0/Child0/Child";
            Assert.Equal("You are out of moves. Keep playing with 5 more moves?", Play.Shown(game, popUp + "2"));
            Assert.Equal("150", Play.Shown(game, popUp + "5"));

            game.Run("button \"Main Camera\" ContinuePlaying");
            Assert.Equal("5", Play.Shown(game, "Canvas/movesText"));
            Assert.Equal("50", Play.Shown(game, "Canvas/TopInterface/Child1/Child1"));
            for (int i = 0; i < 5; i++) PlayAMove(game);
            game.Run("button \"Main Camera\" ContinuePlaying");
            Assert.Equal("0", Play.Shown(game, "Canvas/movesText"));
            Assert.Contains(": Shop", game.Screen());

            // Closing the shop and retrying restarts the board with its 5 moves and a score of 0.
            game.Run("button \"Main Camera\" CloseInApp", "button \"Main Camera\" RetryBoard", "wait 3");
            Assert.Equal("5", Play.Shown(game, "Canvas/movesText"));
            Assert.Equal("0", Play.Shown(game, "scoreText"));
            PlayAMove(game);
            // A restart from the pause menu takes a life. The test checks it both on screen and in
            // the saved prefs.
            game.Run("button \"Main Camera\" PauseButton", "button \"Main Camera\" RestartButton", "wait 3");
            Assert.Equal("5", Play.Shown(game, "Canvas/movesText"));
            Assert.Equal("4", Play.Shown(game, "Canvas/TopInterface/Child0/Child0"));
            Assert.Equal("LIVES_ignore_ = 4", game.Run("prefs LIVES_ignore_").Trim());
        }

        [Fact]
        public void OutOfMovesDeclinedTakesALifeAndTheConsolationBoxGivesItsRewardThenFailed()
        {
            using var game = Play.Level(4);
            for (int i = 0; i < 5; i++) PlayAMove(game);
            game.Run("button \"Main Camera\" CloseContinuePlaying", "wait 1");
            Assert.Equal("LIVES_ignore_ = 4", game.Run("prefs LIVES_ignore_").Trim());
            Assert.Equal("Pick 1 boxes", Play.Shown(game, "Canvas/lowsyBoxHolder/Child1/Child0"));
            // Sums coins and the level's resources, because the box's reward can be either.
            int Riches() => CoinsManager.Coins + ResourcesManager.activeObject.ResourcesNumberForLevel("Level_4");
            int before = Riches();
            game.Run("button \"Main Camera\" ContinueFail 1", "wait 2");
            Assert.True(Riches() > before);
            Assert.Equal("Failed!", Play.Shown(game, "Canvas/levelFinished/Child1/Child1/Child5"));
        }

        [Fact]
        public void LeavingTheAppInALevelTakesALifeAtTheNextStart()
        {
            string folder;
            using (var game = Play.Level(1))
            {
                folder = game.DataFolder;
                // Pausing the app mid-level is the leaving. A new Game on the same data folder
                // then starts again, and the life is found taken by the main menu.
                Host.ApplicationPause(true);
            }
            using (var game = new Game(folder))
            {
                game.ToMainMenu();
                Assert.Equal("LIVES_ignore_ = 4", game.Run("prefs LIVES_ignore_").Trim());
            }
        }
    }
}
