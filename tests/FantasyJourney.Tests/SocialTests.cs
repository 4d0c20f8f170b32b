using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace FantasyJourney.Tests
{
    // The sign-in stand-ins keep their state in statics of their own assembly, which a new start does not reset:
    // each test begins logged out of Facebook with no requests or shares kept.
    public class SocialTests : IDisposable
    {
        public SocialTests() => Reset();
        public void Dispose() => Reset();

        const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;

        // as a new device: signed out of Facebook, Google Play Games and the engine's Social
        internal static void SignOut()
        {
            FB.LogOut();
            typeof(GooglePlayGames.PlayGamesPlatform).GetField("instance", flags).SetValue(null, null);
            typeof(Social).GetField("active", flags).SetValue(null, null);
        }

        internal static void Reset()
        {
            SignOut();
            FB.SentRequests.Clear();
            FB.Shares.Clear();
            // a cloud file of its own, shared by the test's games as a server is
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_CLOUD", Path.Combine(Directory.CreateTempSubdirectory("fj-cloud").FullName, "cloud.json"));
        }

        static Parse.ParseObject Cloud(string table, string key, string id) =>
            Parse.ParseObject.GetQuery(table).WhereEqualTo(key, id).FindAsync().Result.SingleOrDefault();


        [Fact]
        public void SignInGivesEachLoginRewardOnceWithTheNameAndFriends()
        {
            using var game = new Game(signIn: true);
            game.ToMainMenu();
            // Google Play Games signs in by itself at the start: 300 + 200
            Assert.Equal("Local Player", GoogleManager.userName);
            Assert.Equal(500, CoinsManager.Coins);
            var login = game.Run("button \"Main Camera\" FacebookLogin", "wait 2");
            Assert.Contains("Toast (long): Successful Login", login);
            Assert.Equal("Local Player", FaceBookManager.userName);
            Assert.True(GameObject.Find("FacebookVrata").GetComponent<Image>().enabled);
            Assert.Equal(700, CoinsManager.Coins);
            // out and in again: no second reward
            game.Run("button \"Main Camera\" FacebookLogin", "wait 1");
            Assert.False(FB.IsLoggedIn);
            game.Run("button \"Main Camera\" FacebookLogin", "wait 2");
            Assert.True(FB.IsLoggedIn);
            Assert.Equal(700, CoinsManager.Coins);
            Assert.Contains("GET /me/friends", game.Run("button MainCanvas LoadScene eMainToMap", "wait 5"));
        }

        [Fact]
        public void ACancelledLoginChangesNothing()
        {
            using var game = new Game();
            game.ToMainMenu();
            Assert.Contains("FB: log-in cancelled", game.Run("button \"Main Camera\" FacebookLogin", "wait 2"));
            Assert.False(FB.IsLoggedIn);
            Assert.Null(FaceBookManager.userName);
            Assert.Equal(300, CoinsManager.Coins);
            Assert.Equal("(none)", game.Pref("autoLogin"));
            Assert.Equal("(none)", game.Pref("FacebookLoginReward"));
        }

        [Fact]
        public void InvitesAreSentAndKeptAndAnIncomingGiftGivesItsCoinsOnce()
        {
            using var game = Game.With(true);
            game.ToMainMenu();
            game.Run("button \"Main Camera\" FacebookLogin", "wait 2");
            // a friend's gift waits in the saved requests: its pop-up shows on the map
            Host.Run(() => RequestManager.activeObject.AddRequest(true, "facebook", "r1", "100002", RequestType.Gift, "", "Ana"));
            game.ToMap();
            int gift = CoinsManager.Coins - 700;
            Assert.InRange(gift, 5, 15);
            var screen = game.Screen();
            Assert.Contains("Canvas/disabledObjects23/Child1/Child0/Child0/Child0/Child0: " + gift, screen);
            Assert.Contains("Canvas/disabledObjects23/Child1/Child0/Child0/Child3: Ana sent you a gift!", screen);
            game.Run("button \"Main Camera\" CloseRequest", "wait 1");
            Assert.Empty(RequestManager.activeObject.IncomingRequestList);
            Assert.Equal(700 + gift, CoinsManager.Coins);

            game.Run("button \"Main Camera\" InviteFacebook");
            var invite = FB.SentRequests.Single();
            Assert.Equal(new[] { "100002", "100003" }, invite.To);
            Assert.Equal("100002#100003", game.Pref("invitedFriends"));
            // the invited friends are found playing: their reward once
            Host.Run(() => FaceBookManager.activeObject.GetFriends());
            game.Run("wait 3");
            Host.Run(() => FaceBookManager.activeObject.GetFriends());
            game.Run("wait 3");
            Assert.Equal(700 + gift + 2 * GlobalVariables.inviteFriendReward, CoinsManager.Coins);
        }

        [Fact]
        public void CloudSaveKeepsTheProgressOfTheSignedInPlayerButNotItsIgnoredKeys()
        {
            using (var game = new Game(signIn: true))
            {
                game.ToMap();
                Assert.NotNull(Cloud("UserInfo", "googleId", "100001"));
                // coins go to the fast table at once; the rest with the next scene change
                Host.Run(() => { CoinsManager.activeObject.AddCoins(40); PlayerPrefs.SetInt("sheepNumber", 7); PlayerPrefs.SetInt("count_ignore_", 3); });
                game.Run("button \"Main Camera\" OpenCharacterScreen", "wait 2");
                var user = Cloud("UserInfo", "googleId", "100001");
                Assert.Equal(7L, user["sheepNumber"]);
                Assert.False(user.ContainsKey("count_ignore_"));
            }
            // the same player on a new device: the progress comes back and the login reward is not given again
            SignOut();
            using (var other = new Game(signIn: true))
            {
                other.ToMap();
                Assert.Equal(540, CoinsManager.Coins);
                Assert.Equal("7", other.Pref("sheepNumber"));
            }
        }

        // A sign-in from the menu, with the managers up, shows at once what the cloud load brought from another device.
        [Fact]
        public void ACloudLoadFromTheMenuReachesTheManagersAtOnce()
        {
            using (var first = Game.With(true, ("coins_fast_", 1300)))
                first.ToMainMenu();
            SignOut();
            using var game = new Game();
            game.ToMainMenu();
            Assert.Equal(300, CoinsManager.Coins);
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_SIGNIN", null);
            game.Run("button \"Main Camera\" GoogleLogin", "wait 3");
            Assert.Equal(1500, CoinsManager.Coins);
        }

        // Gates opened on either device stay open once the sign-in merges the cloud's gates with the device's.
        [Fact]
        public async System.Threading.Tasks.Task ASignInKeepsTheGatesOpenedOnEitherDevice()
        {
            string gates;
            using (var first = new Game(signIn: true))
                gates = first.ToMainMenu().Pref("unlockedGates");
            SignOut();
            var user = Cloud("UserInfo", "googleId", "100001");
            user["unlockedGates"] = gates.Replace("Gate_9|Locked", "Gate_9|Open");
            await user.SaveAsync();
            using var game = Game.With(("unlockedGates", gates.Replace("Gate_11|Locked", "Gate_11|Open")));
            game.ToMainMenu();
            Environment.SetEnvironmentVariable("FANTASY_JOURNEY_SIGNIN", null);
            game.Run("button \"Main Camera\" GoogleLogin", "wait 3");
            Assert.Matches("^Gate_9\\|Open#Gate_11\\|Open#Gate_15\\|Locked#", game.Pref("unlockedGates"));
        }

        [Fact]
        public void WithNoAdTheGameGoesOnAndRemovedAdsStayRemoved()
        {
            string folder;
            using (var game = new Game())
            {
                folder = game.DataFolder;
                game.ToMainMenu();
                // a pack of more than 4000 coins, paid: the billing's answer
                game.Run("button MainCanvas ResolveCoins 5000");
                Assert.Equal(5300, CoinsManager.Coins);
                Assert.True(AdManager.removeAds);
            }
            using (var again = new Game(folder))
            {
                again.ToMainMenu();
                Assert.True(AdManager.removeAds);
                // the exit interstitial, with no ad, lets the game quit
                var quit = again.Run("button \"Main Camera\" Quit");
                Assert.DoesNotContain("Ad Exit", quit);
                Assert.True(Host.QuitRequested);
            }
        }

        [Fact]
        public void NotificationsAreScheduledWithTheirTextAndDelay()
        {
            using var game = new Game();
            game.ToMap();
            // the daily reward's notice, a day ahead, on the first start
            Assert.Contains("Notification " + GlobalVariables.dailyRewardNotificationID + " in 86400 s: Daily Reward", game.Output.ToString());
            // a life lost: the notice for when the lives are full again
            Host.Run(() => LifeManager.activeObject.ReduceLife(""));
            var full = System.Text.RegularExpressions.Regex.Match(game.Output.ToString(), "Notification " + GlobalVariables.lifeNotificationID + " in (\\d+) s: (.*)");
            Assert.True(full.Success);
            Assert.InRange(int.Parse(full.Groups[1].Value), 1790, 1800);
            Assert.Equal(LanguageManager.maximumlivesText, full.Groups[2].Value.Trim());
        }

        [Fact]
        public void TappingASheepOnTheMapCountsItForTheAchievement()
        {
            using var game = new Game(signIn: true);
            game.ToMap();
            var sheep = GameObject.Find("Sheep").transform.position;
            var tap = game.Run($"click {sheep.x} {sheep.y}");
            Assert.Equal(1, GoogleManager.activeObject.sheepNumber);
            Assert.Equal("1", game.Pref("sheepNumber"));
            Assert.Contains(GlobalVariables.googleSheepString, tap);
        }
    }
}
