using System;
using System.Linq;
using MyNamespace;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    // The remaining map features: the collaboration gate, the oblivion portal and the quest log's way to a
    // quest's place on the map, each from the player on the map.
    public class CollaborationAndPortalTests : IDisposable
    {
        // the sign-in stand-ins keep their state for the process: each test starts and ends signed out
        public CollaborationAndPortalTests() => SocialTests.Reset();
        public void Dispose() => SocialTests.Reset();

        // The collaboration gate (148) has three slots: a mercenary hired for 100 coins takes one, and is refused with
        // fewer coins; each friend picked (one who plays the game, not yet in a slot) takes one; the gate and its first
        // level open when the third slot is filled.
        [Fact]
        public void CollaborationGateOpensWhenAMercenaryAndFriendsFillItsSlots()
        {
            var friends = new[] { Friend("100002"), Friend("100003") };
            using var game = Game.With(true, ("levelData_StarsLevel_148", 1));
            game.ToMainMenu().Run("button \"Main Camera\" FacebookLogin", "wait 2");
            game.ToMap();
            Host.Run(() => CoinsManager.activeObject.ReduceCoins(CoinsManager.Coins - 150));
            Click(game, "Extra_Level_148#Gate");

            game.Run("button \"Main Camera\" HireMerc", "wait 1");
            Assert.Equal(("Merc", 50), (game.Pref("Gate_148Slot1"), CoinsManager.Coins));
            game.Run("button \"Main Camera\" HireMerc", "wait 1");
            Assert.Equal(("(none)", 50), (game.Pref("Gate_148Slot2"), CoinsManager.Coins));

            game.Run("button \"Main Camera\" PickFriendAtRandom", "wait 1");
            Assert.Equal(friends[0], game.Pref("Gate_148Slot2"));
            Assert.False(Gate("148"));
            Assert.False(Level("148_1").unlocked);
            game.Run("button \"Main Camera\" PickFriendAtRandom", "wait 2");
            Assert.Equal(friends[1], game.Pref("Gate_148Slot3"));
            Assert.True(Gate("148"));
            Assert.True(Level("148_1").unlocked);
            Assert.Contains("Gate_148|Open", game.Pref("unlockedGates"));
        }

        // A slot whose friend is not among the loaded friends (signed out here) shows no friend in it, and the pop-up opens.
        [Fact]
        public void ASlotWhoseFriendIsNotLoadedShowsNoFriend()
        {
            using var game = Game.With(("levelData_StarsLevel_148", 1), ("Gate_148Slot1", Friend("100002")));
            game.ToMap();
            var screen = Click(game, "Extra_Level_148#Gate") + game.Screen();
            Assert.DoesNotContain("Exception", screen);
            Assert.DoesNotContain("disabledObjects20/Child1/Child0/Child0/Child5/Child1:", screen);
            Assert.Contains("Canvas/disabledObjects20/Child1/Child0/Child0/Child6/Child1: " + LanguageManager.emptyText, screen);
        }

        // Gate 22 is an oblivion portal paid in stone: opened, it takes the player inside (the oblivion camera between
        // the portal's edges, the map camera stopped) and its first level unlocks.
        [Fact]
        public void OpeningTheOblivionPortalGoesInsideAndUnlocksItsLevels()
        {
            using var game = Game.With(false, ("stoneNumber", 50));
            game.ToMap();
            Click(game, "Extra_Level_22#Portal");
            game.Run("button \"Main Camera\" OpenGate false", "wait 3");
            Assert.True(Gate("22"));
            Assert.Equal("10", game.Pref("stoneNumber"));
            Assert.True(Level("22_1").unlocked);
            Assert.False(Level("22_2").unlocked);
            Assert.Equal("22", CaveEvents.caveLevel);
            Assert.False(GameObject.Find("Main Camera").GetComponent<ScriptMove>().enabled);
            var oblivion = GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>();
            Assert.Equal(("up22", "down22"), (oblivion.ivicaGore.name, oblivion.ivicaDole.name));
            Assert.True(GameObject.Find("OblivionHolder").activeSelf);
        }

        // A quest row of the quest log (a fixed event here) takes the camera to the quest's place on the map when that
        // lies more than 80 units away, and leaves it where it is when nearer (today's daily made already).
        [Fact]
        public void QuestRowTakesTheCameraToAFarQuestsPlace()
        {
            using var game = Game.With(false, ("levelData_StarsLevel_13", 1), ("levelData_StarsLevel_20", 1), ("DailyEventStart", DateTime.Now.Ticks));
            game.ToMap().Run("wait 10");
            var camera = GameObject.Find("Main Camera").transform;
            var start = camera.position;
            var rows = GameObject.Find("QuestsListHolder").transform;
            Assert.Equal(new[] { "Fixed_13", "Fixed_20" }, Enumerable.Range(0, rows.childCount).Select(i => rows.GetChild(i).GetComponent<EventHolder>().locationName));

            Host.Run(() => rows.GetChild(0).GetComponent<UnityEngine.UI.Button>().onClick.Invoke());
            game.Run("wait 3");
            Assert.Equal(start, camera.position);

            Host.Run(() => rows.GetChild(1).GetComponent<UnityEngine.UI.Button>().onClick.Invoke());
            game.Run("wait 3");
            Assert.Equal(GameObject.Find("Fixed_20").transform.position.x, camera.position.x, 0.01);
            Assert.True(camera.position.y > start.y + 50);
        }

        // a friend who plays the game: a user row in the cloud under the friend's Facebook id
        static string Friend(string facebookId)
        {
            var user = new Parse.ParseObject("UserInfo");
            user["faceBookID"] = facebookId;
            user.SaveAsync().Wait();
            return user.ObjectId;
        }



        static string Click(Game game, string name)
        {
            var p = GameObject.Find(name).transform.position;
            return game.Run($"click {p.x} {p.y}", "wait 1");
        }

        static bool Gate(string gate) => LevelsManager.activeObject.unlockedGates["Gate_" + gate];

        static LevelInfo Level(string level) => LevelsManager.activeObject.levelsList["Level_" + level];
    }
}
