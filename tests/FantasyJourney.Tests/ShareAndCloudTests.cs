using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    // The rest of the social jobs: brag and share, cloud save of what was set before sign-in, achievements after a win.
    // Each test begins signed out with the stand-ins' kept requests, shares and cloud store emptied (SocialTests.Reset).
    public class ShareAndCloudTests : IDisposable
    {
        public ShareAndCloudTests() => SocialTests.Reset();
        public void Dispose() => SocialTests.Reset();

        // one swap that makes a line: level 1 (60 points in 5 moves) is won, and the end screen is let to open
        static string WinLevelOne(Game game)
        {
            var s = Play.Swap(true);
            return game.Run($"drag {s[0]} {s[1]} {s[2]} {s[3]}", "wait 30");
        }

        // a friend saved in the cloud as ParseManager reads one: a user row and its level table
        static void SaveFriend(string facebookId, int levelOneScore)
        {
            var user = new Parse.ParseObject("UserInfo");
            user["faceBookID"] = facebookId;
            user.SaveAsync().Wait();
            var levels = new Parse.ParseObject("LevelDataTable");
            levels["key"] = user.ObjectId;
            levels["levelData_StarsLevel_1"] = 1;
            levels["levelData_HighScoreLevel_1"] = levelOneScore;
            levels.SaveAsync().Wait();
        }

        static Parse.ParseObject CloudUser(string googleId) =>
            Parse.ParseObject.GetQuery("UserInfo").WhereEqualTo("googleId", googleId).FindAsync().Result.Single();

        // The brag opens only for the friend just passed: one whose score lies above the player's old high score.
        [Theory]
        [InlineData(0, true)]
        [InlineData(50, false)]
        public void AWinThatPassesAFriendOffersTheBragWhichIsPostedOnTheFriendsWall(int oldHighScore, bool passed)
        {
            SaveFriend("100002", 10);
            using var game = new Game(signIn: true);
            Play.Pref("tutorijalNivoLevel_1", 1);
            if (oldHighScore > 0) Play.Pref("levelData_HighScoreLevel_1", oldHighScore);
            game.ToMainMenu().Run("button \"Main Camera\" FacebookLogin", "wait 2");
            game.StartLevel(1).Run("wait 1");
            // the sheep's score for the level, drawn at random in 5000-10000, below the player's
            Host.Run(() => LevelsManager.activeObject.enemyScores[0] = 100);
            WinLevelOne(game);
            var screen = game.Screen();
            Assert.Contains("Friend_1(Clone)/Name: Ana", screen);
            Assert.Equal(passed, screen.Contains("Canvas/bragToFriendHolder/Child1/Child0/Child0/Child2/Child0/Child1: Ana"));
            if (!passed) return;

            int coins = CoinsManager.Coins;
            game.Run("button \"Main Camera\" PublishBrag", "wait 1");
            var brag = FB.Shares.Single();
            Assert.Equal("100002", brag.ToId);
            Assert.Equal("I passed you on level 1 in Fantasy Journey", brag.LinkDescription);
            Assert.Equal(coins + GlobalVariables.shareOnFacebookReward, CoinsManager.Coins);
            // the Share button posts the new score on the player's own wall
            game.Run("button \"Main Camera\" ShareButton");
            var share = FB.Shares.Last();
            Assert.Equal("", share.ToId);
            Assert.Equal("I got new score of " + Play.Shown(game, "scoreText") + " on level 1 on Fantasy Match 3", share.LinkDescription);
        }

        // A friend who played level 1 on the same cloud file (a save folder of its own, signed in as the friend from
        // the start) shows at the level on the map, in its pop-up, on the hill with the levels whose best score is the
        // friend's and in the level-end ranking; a win that passes the friend offers the brag, which is posted (the
        // player signs in with Facebook only: the brag is for Facebook friends).
        [Fact]
        public void AFriendWhoPlayedOnTheSameCloudShowsOnTheMapAndAtTheLevelEnd()
        {
            var ana = Path.Combine(Directory.CreateTempSubdirectory("fj-ana").FullName, "signin.json");
            File.WriteAllText(ana, "{ \"id\": \"100002\", \"name\": \"Ana Friend\", \"friends\": [ { \"id\": \"100001\", \"name\": \"Local Player\" } ] }");
            using (var friend = Game.With(true, ("tutorijalNivoLevel_1", 1)))
            {
                Environment.SetEnvironmentVariable("FANTASY_JOURNEY_SIGNIN", ana);
                friend.ToMainMenu().Run("button \"Main Camera\" FacebookLogin", "wait 2");
                WinLevelOne(friend.StartLevel(1));
                friend.Run("button \"Main Camera\" LoadNextScene", "wait 4", "button \"Main Camera\" OpenCharacterScreen", "wait 2");
            }
            SocialTests.SignOut();
            using var game = Game.With(("tutorijalNivoLevel_1", 1));
            game.ToMainMenu();
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_SIGNIN", null);
            game.Run("button \"Main Camera\" FacebookLogin", "wait 4");
            game.ToMap();
            Host.Run(() => LevelsManager.activeObject.enemyScores[0] = 100);
            var hill = GameObject.Find("KingOfTheHill_1").transform.position;
            var map = game.Run($"click {hill.x} {hill.y}", "wait 1", "screen", "click 0 2", "wait 1", "screen");
            Assert.Contains("Levels/Level_1/FriendForLevel(Clone)/Holder/Name: Ana", map);
            Assert.Matches("CardForHill\\(Clone\\)/NameHolder/Name: Ana\\s.*Rank: 2\\s.*Stars: 1/10", map);
            Assert.Contains("levelPopUp/Child1/Child0/Child0/Child0/Child0/Friend_1(Clone)/Name: Ana", map);
            // the invite goes to the friends who do not play yet
            game.Run("button \"Main Camera\" InviteFacebook");
            Assert.Equal(new[] { "100003" }, FB.SentRequests.Single().To);
            // another board than the friend's: a higher score
            Host.Seed(4);
            game.Run("button \"Main Camera\" LoadNewLevel", "wait 5");
            WinLevelOne(game);
            var end = game.Screen();
            // the ranking's rows by score (the player, the friend, the sheep), then the one invite row, named as the code reads it
            Assert.Matches("(?s)levelFinished/Child1/Child0/Child0/Child0/Child0/Friend_1\\(Clone\\)/Name: Local\\s.*Friend_1\\(Clone\\)/Name: Ana\\s.*"
                + "Friend_1\\(Clone\\)/Name: Gary\\s+Canvas/levelFinished/Child1/Child0/Child0/Child0/Child0/FriendInvite/Child0/Child0: Invite\\s", end);
            Assert.Single(Regex.Matches(end, "levelFinished/.*Invite"));
            Assert.Contains("Canvas/bragToFriendHolder/Child1/Child0/Child0/Child2/Child0/Child1: Ana", end);
            game.Run("button \"Main Camera\" PublishBrag", "wait 1");
            Assert.Equal("100002", FB.Shares.Single().ToId);
        }

        [Fact]
        public void ValuesSetBeforeSignInReachTheCloudOnceSignedIn()
        {
            using var game = new Game();
            game.ToMainMenu();
            Host.Run(() => PlayerPrefs.SetInt("sheepNumber", 4));
            // now the device has an account: Google Play Games' login button
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_SIGNIN", null);
            game.Run("button \"Main Camera\" GoogleLogin", "wait 3");
            // its first sign-in reward at once
            Assert.Equal(500, CoinsManager.Coins);
            // the progress is synced on the way to another scene
            game.ToMap().Run("button \"Main Camera\" OpenCharacterScreen", "wait 2");
            var user = CloudUser("100001");
            Assert.Equal(4L, user["sheepNumber"]);
        }

        // Google Play Games friends who play get their stars from their level tables, read as far as they are kept:
        // a friend whose table holds no level yet does not stop the friends after it.
        [Fact]
        public async System.Threading.Tasks.Task GoogleFriendsGetTheirStarsPastAFriendWhoseLevelTableIsEmpty()
        {
            foreach (var (id, stars) in new[] { ("100002", 0), ("100003", 2) })
            {
                var user = new Parse.ParseObject("UserInfo");
                user["googleId"] = id;
                await user.SaveAsync();
                var levels = new Parse.ParseObject("LevelDataTable");
                levels["key"] = user.ObjectId;
                if (stars > 0) (levels["levelData_StarsLevel_1"], levels["levelData_HighScoreLevel_1"]) = (stars, 900);
                await levels.SaveAsync();
            }
            using var game = new Game(signIn: true);
            game.ToMainMenu().Run("wait 3");
            Assert.Equal(new[] { 0, 2 }, App42Manager.Instance.FriendsList.Select(friend => friend.stars));
        }

        // Back on the map after a win: the first-ten-levels stars achievement and the leaderboard get the new stars.
        [Fact]
        public void AWinReportsTheStarsAchievementAndTheLeaderboardOnReturnToTheMap()
        {
            using var game = new Game(signIn: true);
            Play.Pref("tutorijalNivoLevel_1", 1);
            game.StartLevel(1).Run("wait 1");
            WinLevelOne(game);
            var map = game.Run("button \"Main Camera\" LoadNextScene", "wait 4");
            Assert.Equal("MapScene", Host.SceneName);
            Assert.Contains("Google Play Games: achievement " + GlobalVariables.googleStarsString + " at 3%", map);
            Assert.Contains("Google Play Games: score 1 on " + GlobalVariables.googleLeaderboardString, map);
            Assert.Equal("1", game.Run("prefs firstStars").Trim().Split(" = ")[1]);
        }
    }
}
