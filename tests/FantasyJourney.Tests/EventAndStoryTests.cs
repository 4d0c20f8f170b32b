using System;
using System.Linq;
using MyNamespace;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    // The rest of the map's features: the daily and weekly events with their quests, the first visit's story
    // and tutorial, and the SkipLevel button, each from the player on the map.
    public class EventAndStoryTests
    {
        // The boss (Level_19) won for the first time opens Level_20 and starts a daily event: replay a one-star level
        // (the first one, Level_6, its jelly for a second star) within 24 h for 50 coins. It shows in the quest log;
        // winning that level pays, counts the daily and clears the quest; the 20th daily offers the super ring, which
        // the claim button gives and equips. This week's weekly is started already (else it would take Level_6).
        [Fact]
        public void DailyEventIsGeneratedAfterTheBossAndPaysWhenItsLevelIsWon()
        {
            // Levels 1-5 have three stars, so they are not replayed. Level_6, with one star and
            // its tutorial seen, is the first candidate. Level_19, the boss, is open, and 19
            // dailies are already counted, so this one is the 20th.
            using var game = Game.With(Enumerable.Range(1, 5).SelectMany(i => new (string, object)[] { ("levelData_StarsLevel_" + i, 3),
                ("levelData_MoreStarsLevel_" + i, 1) }).Concat(new (string, object)[] { ("levelData_StarsLevel_6", 1), ("levelData_MoreStarsLevel_6", 1),
                ("levelData_StarsLevel_7", 0), ("levelData_StarsLevel_19", 0), ("tutorijalNivoLevel_6", 1), ("DailyLevelsNumber", 19),
                ("WeeklyEventStart", DateTime.Now.Ticks), ("unlockedBusiness_5", 1) }).ToArray());
            game.ToMap();
            // Before the boss there is no daily. The list may still be null, hence the null check.
            Assert.Null(EventManager.activeObject.activeEvents?.FirstOrDefault(e => e.eventType == GameEventTypeEnum.Daily));
            SkipLevel(game, "Level_19");
            var daily = EventManager.activeObject.activeEvents.Single(e => e.eventType == GameEventTypeEnum.Daily);
            Assert.Equal("Level_6", daily.whatsNeeded);
            // Durations are in seconds: 86400 is 24 h.
            Assert.Equal(("Coins", 50, 86400), (daily.rewardType, daily.rewardNumber, daily.duration));
            Assert.NotEqual("(none)", game.Pref("DailyEventStart"));
            Assert.Contains("QuestsListHolder/questPrefab(Clone)/Child2: Pass level 6", game.Screen());

            var coins = CoinsManager.Coins;
            game.StartLevel(6);
            game.Run("wait 1");
            // lines over the four jelly cells (3-6 of row 4), as the jelly mission's test makes them
            MissionTests.Paint(MissionTests.RedLine(3, 4));
            // The line through the jelly row is cleared by this first swap.
            MissionTests.Swap(game, 5, 4, 6, 4);
            MissionTests.Paint((6, 3, MissionTests.Red), (6, 5, MissionTests.Red), (7, 4, MissionTests.Red));
            // This drag puts a red at (6,4), between the reds above and below it, for a line of
            // three in column 6.
            MissionTests.Swap(game, 7, 4, 6, 4);
            // No further moves: the two swaps already won the level, and WinAndReturn only waits
            // and leaves.
            WinAndReturn(game, 0);
            Assert.Equal(coins + 50, CoinsManager.Coins);
            // 19 + 1 dailies: the 20th, which makes the super ring claimable.
            Assert.Equal("20", game.Pref("DailyLevelsNumber"));
            Assert.DoesNotContain(EventManager.activeObject.activeEvents, e => e.eventType == GameEventTypeEnum.Daily);
            var screen = game.Screen();
            Assert.DoesNotContain("questPrefab(Clone)", screen);
            Assert.Contains("levelPopUpDailyFinish/Child1/Child0/Child0/Child3: 20/20", screen);
            Assert.Contains("levelPopUpDailyFinish/Child1/Child0/Child1/Child1/Child1: Claim", screen);

            Assert.False(ArmoryScript.activeObject.items["MakeOneRing"].unlocked);
            game.Run("button \"Main Camera\" ClaimDailySupperRing", "wait 1");
            Assert.True(ArmoryScript.activeObject.items["MakeOneRing"].unlocked);
            // Each item's state is saved under its name followed by "unlocked" and "hidden".
            Assert.Equal(("1", "0"), (game.Pref("MakeOneRingunlocked"), game.Pref("MakeOneRinghidden")));
        }

        // The weekly event is started with the daily only once its saved start is a week old; the two are then set on
        // different one-star levels (not Level_1, the last one loaded), the weekly a battle with a rat for 250 coins.
        [Fact]
        public void WeeklyEventStartsAWeekAfterTheLastOneOnAnotherLevelThanTheDaily()
        {
            var oneStarLevels = new (string, object)[] { ("levelData_StarsLevel_1", 1), ("levelData_MoreStarsLevel_1", 1), ("levelData_StarsLevel_2", 1),
                ("levelData_MoreStarsLevel_2", 1), ("levelData_StarsLevel_3", 1), ("levelData_MoreStarsLevel_3", 1), ("levelData_StarsLevel_4", 0),
                ("levelData_StarsLevel_19", 0) };
            using (var early = Game.With(oneStarLevels))
            {
                early.ToMap();
                // Six days is under a week, so the boss starts only the daily.
                Host.Run(() => PlayerPrefs.SetString("WeeklyEventStart", DateTime.Now.AddDays(-6).Ticks.ToString()));
                SkipLevel(early, "Level_19");
                Assert.DoesNotContain(EventManager.activeObject.activeEvents, e => e.eventType == GameEventTypeEnum.Weekly);
                Assert.Single(EventManager.activeObject.activeEvents, e => e.eventType == GameEventTypeEnum.Daily);
            }

            using var game = Game.With(oneStarLevels);
            game.ToMap();
            // Eight days is past a week, so both events start.
            var start = DateTime.Now.AddDays(-8).Ticks;
            Host.Run(() => PlayerPrefs.SetString("WeeklyEventStart", start.ToString()));
            SkipLevel(game, "Level_19");
            var weekly = EventManager.activeObject.activeEvents.Single(e => e.eventType == GameEventTypeEnum.Weekly);
            var daily = EventManager.activeObject.activeEvents.Single(e => e.eventType == GameEventTypeEnum.Daily);
            // The names are sorted so the test does not depend on which event gets which level.
            Assert.Equal(new[] { "Level_2", "Level_3" }, new[] { weekly.objectName, daily.objectName }.OrderBy(n => n));
            Assert.StartsWith("EnemyRat ", weekly.whatsNeeded);
            Assert.Equal(("Coins", 250, 7 * 86400), (weekly.rewardType, weekly.rewardNumber, weekly.duration));
            // The saved start is renewed to the new weekly's start.
            Assert.True(long.Parse(game.Pref("WeeklyEventStart")) > start);
        }

        // A save past the boss: levels 1-19 won with one star (more to win), Level_20 open, Level_5's building unlocked.
        static readonly (string, object)[] PastTheBoss = Enumerable.Range(1, 19)
            .SelectMany(i => new (string, object)[] { ("levelData_StarsLevel_" + i, 1), ("levelData_MoreStarsLevel_" + i, 1) })
            .Append(("levelData_StarsLevel_20", 0)).Append(("unlockedBusiness_5", 1)).ToArray();

        // A start past the boss makes the week's and the day's events as the services wake (the saved progress read
        // before them), with no error, and the quest log lists both.
        [Fact]
        public void AStartPastTheBossMakesAWeeklyAndADailyListedInTheQuestLog()
        {
            using var game = Game.With(PastTheBoss);
            game.ToMap();
            Assert.DoesNotContain("GenerateWeeklyEvent error", game.Output.ToString());
            Assert.DoesNotContain("Error neuhvacen Event", game.Output.ToString());
            var weekly = EventManager.activeObject.activeEvents.Single(e => e.eventType == GameEventTypeEnum.Weekly);
            var daily = EventManager.activeObject.activeEvents.Single(e => e.eventType == GameEventTypeEnum.Daily);
            var screen = game.Screen();
            // objectName is "Level_N"; the quest text shows N.
            Assert.Contains("questPrefab(Clone)/Child2: Defeat the enemy at level " + weekly.objectName.Split('_')[1], screen);
            Assert.Contains("questPrefab(Clone)/Child2: Pass level " + daily.objectName.Split('_')[1], screen);
        }

        // The week's and the day's quests take the lowest free id, as the other quests do, not the counter's: a saved
        // main quest holding id 1 (the counter at 1) keeps it, and the quest log lists all three.
        [Fact]
        public void TheStartsEventsTakeIdsThatNoListedQuestHolds()
        {
            // The counter and the list both hold 1. event1 is the saved main quest in
            // '#'-separated fields.
            using var game = Game.With(PastTheBoss.Concat(new (string, object)[] { ("eventID", 1), ("activeEvents", "1"),
                ("event1", "True#False#Main#1#0#0#0#Main#1#saveYourDogText#Main#MinionsMap_1") }).ToArray());
            game.ToMainMenu();
            // The weekly and the daily take 2 and 3, and the main quest keeps 1.
            Assert.Equal("1#2#3", game.Pref("activeEvents"));
            var screen = game.ToMap().Screen();
            foreach (var quest in new[] { "Save your dog", "Defeat the enemy at level ", "Pass level " })
                Assert.Contains("questPrefab(Clone)/Child2: " + quest, screen);
        }

        // The weekly enemy stands a unit above its level: clicked, fought and beaten, it pays 250 coins and counts the
        // week; on the fifth week the claim button gives and equips the super moves ring.
        [Fact]
        public void WeeklyEnemyIsClickedFoughtAndBeatenAndTheFifthGivesTheRing()
        {
            // Four weeklies are already counted, so winning this one makes the fifth.
            using var game = Game.With(PastTheBoss.Append(("WeeklyLevelsNumber", 4)).ToArray());
            game.ToMap();
            var weekly = EventManager.activeObject.activeEvents.Single(e => e.eventType == GameEventTypeEnum.Weekly);
            var p = GameObject.Find(weekly.objectName).transform.position + Vector3.up;
            game.Run($"click {p.x} {p.y}", "wait 1", "button \"Main Camera\" LoadNewLevel", "wait 4");
            // The level is loaded as "whatsNeeded#objectName".
            Assert.Equal(weekly.whatsNeeded + "#" + weekly.objectName, InGameManager.LoadLevel);
            var coins = CoinsManager.Coins;
            // Up to ten moves, stopping early once the level is won.
            WinAndReturn(game, 10);
            Assert.Equal(coins + 250, CoinsManager.Coins);
            Assert.Equal("5", game.Pref("WeeklyLevelsNumber"));
            Assert.DoesNotContain(EventManager.activeObject.activeEvents, e => e.eventType == GameEventTypeEnum.Weekly);
            Assert.Contains("levelPopUpWeeklyFinish/Child1/Child0/Child1/Child1/Child1: Claim", game.Screen());
            game.Run("button \"Main Camera\" ClaimWeeklySupperRing", "wait 1");
            Assert.Equal(("1", "0"), (game.Pref("SuperMovesRingunlocked"), game.Pref("SuperMovesRinghidden")));
        }

        // The first map visit plays the story: it is saved as seen, the main quest is given, the skip button speeds the
        // camera's story animation up fivefold and back; at its end the first-level tutorial shows, the level's click
        // moves it on to the Play button, and Play ends it for good.
        [Fact]
        public void FirstVisitPlaysTheStoryThenTheFirstLevelTutorial()
        {
            using var game = new Game();
            // A new game has no Story key, so the map plays the story.
            game.ToMainMenu().Run("button MainCanvas LoadScene eMainToMap", "wait 1");
            var story = GameObject.Find("Main Camera").GetComponent<Animation>();
            Assert.True(story.IsPlaying("KameraMapStory"));
            Assert.Equal("1", game.Pref("Story"));
            Assert.False(GameObject.Find("Main Camera").GetComponent<ScriptMove>().enabled);
            Assert.Contains("QuestsListHolder/questPrefab(Clone)/Child2: Save your dog", game.Screen());
            Assert.Contains(EventManager.activeObject.activeEvents, e => e.eventType == GameEventTypeEnum.Main);
            game.Run("button \"Main Camera\" SpeedUpStory");
            // Each press toggles the speed between 5 and 1.
            Assert.Equal(5f, story["KameraMapStory"].speed);
            game.Run("button \"Main Camera\" SpeedUpStory");
            Assert.Equal(1f, story["KameraMapStory"].speed);

            game.Run("wait 4");
            Assert.False(story.IsPlaying("KameraMapStory"));
            var screen = game.Screen();
            Assert.Contains("Canvas/tutorialScreen/Child0/Child0/Child0/Child3/Child0: Tap the first level", screen);
            Assert.Contains("Canvas/tutorialBlack/Child0/Child2/Child0: Tap here", screen);
            Click(game, "Level_1");
            game.Run("wait 1");
            Assert.Contains("Canvas/tutorialScreen/Child0/Child0/Child0/Child3/Child0: " + LanguageManager.clickOnPlayText, game.Screen());
            // The tutorial key is saved only once Play is pressed.
            Assert.DoesNotContain("= 1", game.Run("prefs tutorialFirstLevel"));
            game.Run("button \"Main Camera\" LoadNewLevel", "wait 4");
            Assert.Equal("GameScene", Host.SceneName);
            Assert.Equal("1", game.Pref("tutorialFirstLevel"));
        }

        // SkipLevel (a debug button of the level pop-up): one star on the selected level, the next one opened, and a
        // reload through build index 1, the main menu, which leads back to the map.
        [Fact]
        public void SkipLevelGivesOneStarAndReloadsThroughTheMainMenu()
        {
            // Levels 2-5 are open but not won, and Level_6 is absent from the saves, so it is
            // locked.
            using var game = Game.With(("levelData_StarsLevel_2", 0), ("levelData_StarsLevel_3", 0), ("levelData_StarsLevel_4", 0), ("levelData_StarsLevel_5", 0));
            game.ToMap();
            Assert.False(LevelsManager.activeObject.levelsList["Level_6"].unlocked);
            Click(game, "Level_5");
            game.Run("button \"Main Camera\" SkipLevel");
            // Read with no wait: the reload stops in the main menu first, then returns to the map.
            Assert.Equal("MainMenu", Host.SceneName);
            game.Run("wait 4");
            Assert.Equal("MapScene", Host.SceneName);
            Assert.False(MapSceneScript.forSkip);
            Assert.Equal("1", game.Pref("levelData_StarsLevel_5"));
            Assert.Equal("0", game.Pref("levelData_StarsLevel_6"));
            Assert.True(LevelsManager.activeObject.levelsList["Level_6"].unlocked);
            // Only Level_5's star counts, so the total is 1.
            Assert.Equal(1, LevelsManager.totalStars);
        }

        // SkipLevel (the debug button of a level's pop-up): one star on the selected level, the next one opened, and the
        // game reloaded through the main menu (build index 1), which leads back to the map.
        static void SkipLevel(Game game, string level)
        {
            Click(game, level);
            game.Run("button \"Main Camera\" SkipLevel", "wait 4");
            Assert.Equal("MapScene", Host.SceneName);
        }

        // moves that make lines until the level is won, then back to the map
        static void WinAndReturn(Game game, int moves)
        {
            for (int i = 0; i < moves && !InGameManager.win; i++) LevelTests.PlayAMove(game);
            // The wait lets the win's pop-up sequence finish before the check.
            game.Run("wait 30");
            Assert.True(InGameManager.win);
            game.Run("button \"Main Camera\" LoadNextScene", "wait 6");
        }



        static string Click(Game game, string name)
        {
            var p = GameObject.Find(name).transform.position;
            return game.Run($"click {p.x} {p.y}", "wait 1");
        }
    }
}
