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
