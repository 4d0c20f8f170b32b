using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    // The map's features: gates, caves and portals, teleports, chests, quests and events, fixed events,
    // buildings, the king of the hill and the first visit's story, each from the player on the map.
    public class MapFeatureTests
    {
        // Gates: each opening condition opens the gate and its first level when met, and is refused when not.
        [Fact]
        public void GatesOpenOnlyWhenTheirConditionIsMet()
        {
            // Four levels at three stars make the 12 total stars asserted below.
            using var game = Game.With(Stars(3, "1", "2", "3", "4").Append(("breadNumber", (object)10)).Append(("coins_fast_", 500)).ToArray());
            game.ToMap();
            Assert.Equal(12, LevelsManager.totalStars);

            // Gate 9 opens with 12 stars; the next test refuses it with 3.
            OpenGate(game, "Extra_Level_9#Gate", false);
            Assert.True(Gate("9"));
            Assert.True(Level("9_1").unlocked);
            Assert.Contains("Gate_9|Open", game.Pref("unlockedGates"));
            // The opened gate's object is gone from the scene.
            Assert.False(GameObject.Find("Extra_Level_9#Gate") != null);

            // Ten bread don't open gate 11; with 25 it opens and leaves 5, so it costs 20.
            OpenGate(game, "Extra_Level_11#Gate", false);
            Assert.False(Gate("11"));
            Assert.Equal("10", game.Pref("breadNumber"));

            // 500 coins do not buy a 600-coin gate; without a Facebook login the login gate stays shut
            OpenGate(game, "Extra_Level_11#Gate", true);
            Assert.False(Gate("11"));
            Assert.Equal(500, CoinsManager.Coins);
            // Game.With signs in only when asked, so the login gate stays shut here.
            OpenGate(game, "Extra_Level_15#Gate", false);
            Assert.False(Gate("15"));
        }

        [Fact]
        public void GatesOpenWithResourcesDailyPlaysOrCoinsAndNotWithTooFewStars()
        {
            // Five daily plays open gate 31; four lead to its level instead.
            using var game = Game.With(("breadNumber", 25), ("coins_fast_", 1000), ("Gate_31playedNumber", 5), ("levelData_StarsLevel_1", 3));
            game.ToMap();

            OpenGate(game, "Extra_Level_9#Gate", false);
            Assert.False(Gate("9"));

            OpenGate(game, "Extra_Level_11#Gate", false);
            Assert.True(Gate("11"));
            Assert.Equal("5", game.Pref("breadNumber"));

            OpenGate(game, "Extra_Level_31#Gate", false);
            Assert.True(Gate("31"));

            // a social gate (login, invite) costs 300 coins, any other 600
            OpenGate(game, "Extra_Level_15#Gate", true);
            Assert.True(Gate("15"));
            // 1000 - 300 for the social gate leaves 700; 700 - 600 for the next leaves 100.
            Assert.Equal(700, CoinsManager.Coins);
            OpenGate(game, "Extra_Level_36#Gate", true);
            Assert.True(Gate("36"));
            Assert.Equal(100, CoinsManager.Coins);
        }

        // A daily gate played fewer times than its price takes the player to its level instead: the guard's day,
        // which counts once won.
        [Fact]
        public void DailyGateNotYetPlayedEnoughLeadsToItsLevel()
        {
            using var game = Game.With(("Gate_31playedNumber", 4));
            game.ToMap();
            Click(game, "Extra_Level_31#Gate");
            game.Run("button \"Main Camera\" OpenGate false", "wait 4");
            Assert.False(Gate("31"));
            // The daily gate starts the guard's level, "Gate_31", not a map level.
            Assert.Equal("Gate_31", MyNamespace.InGameManager.LoadLevel);
            for (int i = 0; i < 12; i++) LevelTests.PlayAMove(game);
            game.Run("wait 30");
            Assert.True(MyNamespace.InGameManager.win);
            // Twelve moves and a wait end the guard's level with a win of at least 300 points.
            Assert.True(int.Parse(Play.Shown(game, "scoreText")) >= 300);
            game.Run("button \"Main Camera\" LoadNextScene", "wait 4");
            // Winning the guard's day raises the count from 4 to 5, its price.
            Assert.Equal("5", game.Pref("Gate_31playedNumber"));
        }

        // Opening the cave's gate takes the player inside: the cave camera, the cave's first level unlocked; the cave
        // entered again later focuses the cave camera on its last unlocked level.
        [Fact]
        public void OpeningTheCaveGoesInsideAndUnlocksItsLevels()
        {
            // Thirty bread are enough to open the cave's gate.
            using var game = Game.With(("breadNumber", 30));
            game.ToMap();
            Click(game, "Extra_Level_16#Cave");
            game.Run("button \"Main Camera\" OpenGate false", "wait 3");
            Assert.True(Gate("16"));
            Assert.True(Level("16_1").unlocked);
            Assert.Equal("16", CaveEvents.caveLevel);
            Assert.False(GameObject.Find("Main Camera").GetComponent<ScriptMove>().enabled);
            Assert.Equal("up16", GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaGore.name);
            Assert.True(GameObject.Find("ButtonEXIT").activeSelf);
        }

        // A teleport bought for 900 coins opens the next teleport's level and the camera goes there; 800 coins do not.
        [Fact]
        public void TeleportBoughtOpensTheNextTeleportsLevel()
        {
            // One star on level 20 makes teleport 20 reachable; 1000 - 900 leaves 100.
            using var game = Game.With(("levelData_StarsLevel_20", 1), ("coins_fast_", 1000));
            game.ToMap();
            Assert.False(Level("39").unlocked);
            Click(game, "Teleport_20");
            game.Run("button \"Main Camera\" OpenGate false", "wait 3");
            Assert.True(Level("39").unlocked);
            Assert.Equal(100, CoinsManager.Coins);
            Assert.Contains("Teleport_20|Open", game.Pref("unlockedTeleports"));
            Assert.False(GameObject.Find("Teleport_20").GetComponent<Collider>().enabled);
            // Lets the camera travel to the new level before its x is compared, within 0.01.
            game.Run("wait 7");
            var camera = GameObject.Find("Main Camera").transform.position;
            Assert.Equal(GameObject.Find("Level_39").transform.position.x, camera.x, 0.01);
        }

        [Fact]
        public void TeleportIsNotBoughtWithTooFewCoins()
        {
            // 800 coins are 100 short of the teleport's 900.
            using var game = Game.With(("levelData_StarsLevel_20", 1), ("coins_fast_", 800));
            game.ToMap();
            Click(game, "Teleport_20");
            game.Run("button \"Main Camera\" OpenGate false", "wait 3");
            Assert.False(Level("39").unlocked);
            Assert.Equal(800, CoinsManager.Coins);
        }

        // A chest of a side level not yet passed shows what to pass (its reward is coins, not an item); once the level is
        // passed, it gives its reward once and stays opened after a restart.
        [Fact]
        public void ChestGivesItsRewardOnceAndStaysOpened()
        {
            // Zero stars on 9/2 keep the chest shut; the coins stay at 500.
            using (var locked = Game.With(("sideReward", "Level_9_2"), ("levelData_StarsLevel_9_2", 0), ("coins_fast_", 500)))
            {
                locked.ToMap();
                Click(locked, "Chest#9_2");
                Assert.Contains("Canvas/disabledObjects30/Child1/Child0/Child2: Pass level 9/2", locked.Screen());
                Assert.Equal(500, CoinsManager.Coins);
            }
            // Disposed by hand below rather than with using, so its DataFolder is still at hand
            // for the restart.
            var game = Game.With(("sideReward", "Level_9_2"), ("levelData_StarsLevel_9_2", 1), ("coins_fast_", 500));
            game.ToMap();
            Assert.True(GameObject.Find("Chest#9_2").GetComponent<Collider>().enabled);
            Click(game, "Chest#9_2");
            // The chest's reward is 100 coins.
            Assert.Equal(600, CoinsManager.Coins);
            Assert.Contains("Level_9_2", game.Pref("passedSideReward"));
            Assert.False(GameObject.Find("Chest#9_2").GetComponent<Collider>().enabled);
            // A second click pays nothing.
            Click(game, "Chest#9_2");
            Assert.Equal(600, CoinsManager.Coins);
            game.Dispose();

            // The restart reads the passed chest from the same folder.
            using var again = new Game(game.DataFolder);
            again.ToMap();
            Assert.False(GameObject.Find("Chest#9_2").GetComponent<Collider>().enabled);
            Click(again, "Chest#9_2");
            Assert.Equal(600, CoinsManager.Coins);
        }

        // A fixed event after its level: accepting it pays its reward, and it is passed for good.
        [Fact]
        public void FixedEventPaysItsRewardAndIsSavedAsPassed()
        {
            using var game = Game.With(("levelData_StarsLevel_13", 1), ("coins_fast_", 500));
            game.ToMap();
            // The star on level 13 alone unlocks the fixed event at the start.
            Assert.Equal("1", game.Pref("unlockedFixed_13"));
            Click(game, "Fixed_13");
            game.Run("button \"Main Camera\" FixedEventYes", "wait 1");
            Assert.Equal(600, CoinsManager.Coins);
            Assert.Equal("1", game.Pref("passedFixed_13"));
            Assert.False(GameObject.Find("Fixed_13").GetComponent<Collider>().enabled);
        }

        // A building opens with its level's stars and is built with its resource, only when there is enough of it.
        [Fact]
        public void BuildingIsUnlockedByStarsAndUpgradedWithResources()
        {
            // 60 bread are short of the building's price; 40 more make 100, which it uses up.
            using var game = Game.With(("levelData_StarsLevel_5", 1), ("breadNumber", 60));
            game.ToMap();
            Assert.Equal("1", game.Pref("unlockedBusiness_5"));
            Click(game, "Business_5");
            game.Run("button Canvas UpgradeBusiness", "wait 1");
            Assert.NotEqual("1", game.Pref("activatedBusiness_5"));
            Assert.Equal("60", game.Pref("breadNumber"));
            Host.Run(() => ResourcesManager.activeObject.AddResources("Bread", 40));
            game.Run("button Canvas UpgradeBusiness", "wait 1");
            Assert.Equal("1", game.Pref("activatedBusiness_5"));
            Assert.Equal("0", game.Pref("breadNumber"));
            Assert.False(GameObject.Find("Business_5").GetComponent<BusinessSingleScript>().collectReady);
        }

        // A built building whose time is up is ready at the start and pays its income when collected.
        [Fact]
        public void BuildingIncomeIsCollectedWhenReady()
        {
            // The saved time is a minute past, as local ticks, so income is due at the start; the
            // income collected is 10 coins.
            using var game = Game.With(("levelData_StarsLevel_5", 1), ("unlockedBusiness_5", 1), ("activatedBusiness_5", 1), ("currentStepBusiness_5", 1),
                ("timeBusiness_5", DateTime.Now.AddMinutes(-1).Ticks.ToString()), ("coins_fast_", 500));
            game.ToMap();
            Assert.True(GameObject.Find("Business_5").GetComponent<BusinessSingleScript>().collectReady);
            Click(game, "Business_5");
            game.Run("button Canvas CollectBusiness", "wait 1");
            Assert.Equal(510, CoinsManager.Coins);
            Assert.False(GameObject.Find("Business_5").GetComponent<BusinessSingleScript>().collectReady);
        }

        // The hill ranks by the number of its levels whose best score each one holds: the player's six over the
        // enemy sheep's four.
        [Fact]
        public void KingOfTheHillRanksThePlayerAndTheEnemySheep()
        {
            // Six high scores of 20000 and one star on each of ten levels give the player's 6/10.
            using var game = Game.With(Enumerable.Range(1, 6).Select(i => ("levelData_HighScoreLevel_" + i, (object)20000))
                .Concat(Stars(1, "1", "2", "3", "4", "5", "6", "7", "8", "9", "10")).ToArray());
            game.ToMap();
            Click(game, "KingOfTheHill_1");
            var screen = game.Screen();
            Assert.Contains("Cards/Card/NameHolder/Name: User", screen);
            Assert.Contains("Cards/Card/StarsHolder/Stars: 6/10", screen);
            Assert.Contains("Cards/CardForHill(Clone)/NameHolder/Name: Gary", screen);
            Assert.Contains("Cards/CardForHill(Clone)/StarsHolder/Stars: 4/10", screen);
            Assert.Contains("6/10", screen);
            Assert.Contains("4/10", screen);
            // Closing the hill removes every card from the screen.
            Assert.DoesNotContain("Cards/", game.Run("button \"Main Camera\" CloseKingOfHill", "wait 1", "screen"));
        }

        // Every level that the map offers starts on its table: the main levels behind the teleports, the levels behind
        // the gates and those inside the oblivion portal (whose camera takes the clicks there).
        [Fact]
        public void EveryLevelOnTheMapStarts()
        {
            var levels = new[] { "20", "39", "11_1", "11_2", "15_1", "15_2", "31_1", "31_2", "36_1", "36_2", "76_1", "76_2", "148_1", "148_2", "22_1", "22_2", "22_3" };
            // A zero-star record opens each listed level; the saved stone is there for opening the
            // portal.
            using var game = Game.With(levels.Select(l => ("levelData_StarsLevel_" + l, (object)0)).Append(("stoneNumber", 50)).ToArray());
            game.ToMap();
            foreach (var level in levels)
            {
                // Levels inside the portal are reached only through it, so it is opened before
                // each one.
                if (level.StartsWith("22_")) OpenGate(game, "Extra_Level_22#Portal", false);
                var p = GameObject.Find("Level_" + level).transform.position;
                // The portal's camera draws these levels; its screen point taken back through the
                // main camera gives the world point the click needs.
                if (level.StartsWith("22_")) p = Camera.main.ScreenToWorldPoint(GameObject.Find("OblivionKameraH").GetComponent<Camera>().WorldToScreenPoint(p));
                var start = game.Run($"click {p.x} {p.y}", "wait 1", "button \"Main Camera\" LoadNewLevel", "wait 4");
                Assert.Equal("Level_" + level, MyNamespace.InGameManager.LoadLevel);
                // No "InitializeTable" in the output means the level started on its table.
                Assert.DoesNotContain("InitializeTable", start);
                game.Run("button \"Main Camera\" BackButton", "wait 4");
                Host.Run(() => LifeManager.activeObject.AddLife());   // the life that leaving the level took
            }
        }

        static (string, object)[] Stars(int stars, params string[] levels) => levels.Select(l => ("levelData_StarsLevel_" + l, (object)stars)).ToArray();

        // The gate's pop-up, then its open button: paid with its own condition, or with coins.
        static void OpenGate(Game game, string gate, bool coins)
        {
            Click(game, gate);
            // The flag is passed as text: true pays with coins, false with the gate's own
            // condition.
            game.Run("button \"Main Camera\" OpenGate " + (coins ? "true" : "false"), "wait 2");
        }

        static string Click(Game game, string name)
        {
            // Find gives null for a missing name, so a missing object ends the test with an
            // exception.
            var p = GameObject.Find(name).transform.position;
            return game.Run($"click {p.x} {p.y}", "wait 1");
        }

        static bool Gate(string gate) => LevelsManager.activeObject.unlockedGates["Gate_" + gate];

        static LevelInfo Level(string level) => LevelsManager.activeObject.levelsList["Level_" + level];
    }
}
