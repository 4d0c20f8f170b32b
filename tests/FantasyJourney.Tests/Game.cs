using System;
using System.IO;
using FantasyJourney.Player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FantasyJourney.Tests
{
    // One run of the game as the player starts it, with its own saved-data folder and a log of what it printed.
    public class Game : IDisposable
    {
        public readonly string DataFolder;
        public readonly StringWriter Output = new StringWriter();
        public readonly GamePlayer Player;

        public Game(string dataFolder = null, bool signIn = false)
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("fj-test").FullName;
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_DATA", DataFolder);
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_SIGNIN", signIn ? null : Path.Combine(AppContext.BaseDirectory, "signin-none.json"));
            Host.LogHook = line => Output.WriteLine(line);
            Player = new GamePlayer(Output);
            Player.Start();
        }

        // Runs the commands and gives what they printed.
        public string Run(params string[] commands)
        {
            var before = Output.ToString().Length;
            foreach (var c in commands) Player.Execute(c);
            return Output.ToString().Substring(before);
        }

        public string Screen() => Run("screen");

        // From the start to the main menu: the intro loads its services, then its light animation leads on.
        public Game ToMainMenu()
        {
            for (int i = 0; i < 40 && Host.SceneName != "MainMenu"; i++) Run("wait 1");
            Assert.Equal("MainMenu", Host.SceneName);
            return this;
        }

        public void Dispose()
        {
            Host.LogHook = null;
        }
    }
}
