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
            // Without a folder each game gets a fresh temp folder; passing an earlier game's
            // DataFolder starts again on its saved data.
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory("fj-test").FullName;
            // Set before the player is created and started, so the data location is in place from
            // the first frame.
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_DATA", DataFolder);
            // Without sign-in the variable points at signin-none.json beside the test binaries;
            // with it, null removes the variable.
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_SIGNIN", signIn ? null : Path.Combine(AppContext.BaseDirectory, "signin-none.json"));
            // Log lines go to the same writer as the player's own output, so Run returns both in
            // order.
            Host.LogHook = line => Output.WriteLine(line);
            Player = new GamePlayer(Output);
            Player.Start();
        }

        // Runs the commands and gives what they printed.
        public string Run(params string[] commands)
        {
            // Output is never cleared, so only the text after this length belongs to these
            // commands.
            var before = Output.ToString().Length;
            foreach (var c in commands) Player.Execute(c);
            return Output.ToString().Substring(before);
        }

        public string Screen() => Run("screen");

        // A saved value as the `prefs` command prints it.
        public string Pref(string key) => Run("prefs " + key).Trim().Split(" = ", 2)[1];

        // A new game whose saved progress is written at the intro, before the main menu's managers read it; the first
        // map visit's story is behind it.
        public static Game With(params (string key, object value)[] prefs) => With(false, prefs);

        public static Game With(bool signIn, params (string key, object value)[] prefs)
        {
            var game = new Game(signIn: signIn);
            Host.Run(() =>
            {
                // Written before the given prefs, so a "Story" pair among them overrides it.
                PlayerPrefs.SetInt("Story", 1);
                foreach (var (key, value) in prefs)
                {
                    // Ints are saved as ints, anything else as its ToString, such as a ticks
                    // count.
                    if (value is int i) PlayerPrefs.SetInt(key, i);
                    else PlayerPrefs.SetString(key, value.ToString());
                }
                PlayerPrefs.Save();
            });
            return game;
        }

        // From the start to the main menu: the intro loads its services, then its light animation leads on.
        public Game ToMainMenu()
        {
            // At most 40 one-unit waits; the assert below fails a stuck intro instead of looping.
            for (int i = 0; i < 40 && Host.SceneName != "MainMenu"; i++) Run("wait 1");
            Assert.Equal("MainMenu", Host.SceneName);
            return this;
        }

        // Main menu, then its Play button (wired in the scene to MenuManager.LoadScene), through eMainToMap to the map;
        // the first visit's story is let to end.
        public Game ToMap()
        {
            if (Host.SceneName != "MainMenu") ToMainMenu();
            Run("button MainCanvas LoadScene eMainToMap", "wait 4");
            Assert.Equal("MapScene", Host.SceneName);
            return this;
        }

        // From the map: the level's pop-up and its Play button, through eMapToGame to the level.
        public Game StartLevel(int level)
        {
            if (Host.SceneName != "MapScene") ToMap();
            var where = GameObject.Find("Level_" + level).transform.position;
            Run($"click {where.x} {where.y}", "wait 1", "button \"Main Camera\" LoadNewLevel", "wait 4");
            Assert.Equal("GameScene", Host.SceneName);
            return this;
        }

        public void Dispose()
        {
            // Only the log hook is undone; the data folder stays, so a later Game can start on it.
            Host.LogHook = null;
        }
    }
}
