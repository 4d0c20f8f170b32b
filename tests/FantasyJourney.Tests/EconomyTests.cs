/*
 * Checks the economy from the player's side: each test starts a Game, either blank or from a prefs
 * file written beforehand, presses buttons through game.Run and reads the results back from the
 * saved prefs and from the text dump of the screen. The screen helpers find the top bar's lives,
 * countdown and coins by their path in that dump; on the map and in a level the canvas is
 * "Canvas", in the main menu "MainCanvas". Saved times are written relative to DateTime.Now, so
 * the countdown checks accept a small range of seconds.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    // Lives, coins, in-app purchases, the daily reward and resources.
    public class EconomyTests
    {
        // A start with saved data written beforehand, as a player's earlier runs would have left it.
        static Game StartWith(params (string key, object value)[] prefs)
        {
            // Each game gets its own temporary folder, so saved data written here never reaches
            // another test.
            var folder = Directory.CreateTempSubdirectory("fj-test").FullName;
            var sb = new StringBuilder();
            foreach (var (key, value) in prefs)
                sb.Append(value is int ? "i" : "s").Append('\t').Append(key).Append('\t').Append(value).Append('\n');
            File.WriteAllText(Path.Combine(folder, "playerprefs.txt"), sb.ToString());
            // The game is started on that folder as its data folder, so the file stands for what
            // earlier runs saved.
            return new Game(folder);
        }

        // The saved time keys of LifeManager under a prefix ("" = when the lives are full again, "M" = when the game
        // was last left).
        static (string, object)[] Time(string prefix, DateTime t) => new (string, object)[]
        {
            ("year" + prefix + "_ignore_", t.Year), ("month" + prefix + "_ignore_", t.Month), ("day" + prefix + "_ignore_", t.Day),
            ("hours" + prefix + "_ignore_", t.Hour), ("minutes" + prefix + "_ignore_", t.Minute), ("seconds" + prefix + "_ignore_", t.Second),
        };


        /// <summary>
        /// Takes the first screen line with the matching path and keeps the text after ": "; First
        /// throws when the canvas has no such line, so a wrong canvas name fails the test at once.
        /// </summary>
        static string Lives(Game game, string canvas = "Canvas") =>
            game.Screen().Split('\n').First(l => l.StartsWith(canvas + "/TopInterface/Child0/Child0: ")).Split(": ")[1].Trim();

        /// <summary>
        /// The time until the next life, or "Full" when no life is missing, as the tests below read
        /// it.
        /// </summary>
        static string Countdown(Game game, string canvas = "Canvas") =>
            game.Screen().Split('\n').First(l => l.StartsWith(canvas + "/TopInterface/Child0/Child1: ")).Split(": ")[1].Trim();

        /// <summary>
        /// The coin count shown in the top bar beside the lives.
        /// </summary>
        static string Coins(Game game, string canvas = "Canvas") =>
            game.Screen().Split('\n').First(l => l.StartsWith(canvas + "/TopInterface/Child1/Child1: ")).Split(": ")[1].Trim();

        [Fact]
        public void GivingUpALevelTakesALifeAndTheTopBarCountsDown()
        {
            using var game = new Game();
            game.StartLevel(1);
            Assert.Equal("5", Lives(game));
            // Pausing and then going back gives the level up; five seconds are enough for the map
            // to load before the checks.
            game.Run("button \"Main Camera\" PauseButton", "button \"Main Camera\" BackButton", "wait 5");
            Assert.Equal("MapScene", Host.SceneName);
            Assert.Equal("4", Lives(game));
            Assert.Equal("4", game.Pref("LIVES_ignore_"));
            // A life takes thirty minutes to return and a few seconds have passed since it was
            // lost: the pattern accepts 29:50 to 29:59.
            Assert.Matches("^29:5[0-9]$", Countdown(game));
        }

        [Fact]
        public void ALifeComesBackEveryThirtyMinutesOfRealTime()
        {
            // Every saved time in this test is taken from this one instant, so both cases share
            // the same now.
            var now = DateTime.Now;
            // one life lost 31 minutes ago: full again a minute ago
            using (var game = StartWith(Time("", now.AddMinutes(-1)).Append(("LIVES_ignore_", 4)).ToArray()).ToMainMenu())
            {
                Assert.Equal("5", Lives(game, "MainCanvas"));
                Assert.Equal("Full", Countdown(game, "MainCanvas"));
            }
            // two lives lost 31 minutes ago, the game left at once: one is back, the next in 29 minutes
            using (var game = StartWith(Time("", now.AddMinutes(29)).Concat(Time("M", now.AddMinutes(-31)))
                .Append(("count_ignore_", 1800)).Append(("LIVES_ignore_", 3)).ToArray()).ToMainMenu())
            {
                // Left 31 minutes ago with the lives due in full 60 minutes from then, two lives
                // at thirty minutes each: one is back, the other due in 29 minutes.
                Assert.Equal("4", Lives(game, "MainCanvas"));
                // 28 is allowed as well, since seconds pass between writing the times and reading
                // the countdown.
                Assert.Matches("^2[89]:[0-9][0-9]$", Countdown(game, "MainCanvas"));
                // The regained life is saved, not only shown.
                Assert.Equal("4", game.Pref("LIVES_ignore_"));
            }
        }

        [Fact]
        public void BuyLifeCostsSeventyCoinsIsRefusedWithTooFewAndNoVideoIsTold()
        {
            // Three lives, full in 50 minutes, and 100 coins: enough for one life at 70 coins and
            // not for a second.
            using var game = StartWith(Time("", DateTime.Now.AddMinutes(50)).Append(("LIVES_ignore_", 3)).Append(("coins_fast_", 100)).ToArray()).ToMap();
            game.Run("button \"Main Camera\" BuyLife", "wait 1");
            Assert.Equal("4", Lives(game));
            // 100 - 70 = 30, shown and saved alike.
            Assert.Equal("30", Coins(game));
            Assert.Equal("30", game.Pref("coins_fast_"));

            // With 30 coins the second buy is refused: lives and saved coins stay as they were.
            game.Run("button \"Main Camera\" BuyLife", "wait 1");
            Assert.Equal("4", Lives(game));
            Assert.Equal("30", game.Pref("coins_fast_"));
            Assert.Contains("Canvas/inappHolder/Child1/Child0/Child0: Shop", game.Screen());   // the shop opens instead

            // With no video to show, the log says so and a menu tells the player, and no life is
            // given.
            var log = game.Run("button \"Main Camera\" WatchForLife", "wait 1");
            Assert.Contains("no video to show", log);
            var menu = GameObject.Find("Canvas").GetComponent<MenuManager>().disabledObjects[36];
            Assert.True(menu.activeSelf);
            Assert.Equal(LanguageManager.noVideoText, menu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal("4", Lives(game));
        }

        [Fact]
        public void CoinsStartAtThreeHundredAndTheOldKeyIsMigrated()
        {
            using (var game = new Game().ToMainMenu())
            {
                // A new player starts with 300 coins under coins_fast_.
                Assert.Equal("300", game.Pref("coins_fast_"));
                Assert.Equal("300", Coins(game, "MainCanvas"));
            }
            // A value under the old key "coins" is moved to coins_fast_ and the old key is
            // deleted, which Pref shows as "(none)".
            using (var game = StartWith(("coins", 1234)).ToMainMenu())
            {
                Assert.Equal("1234", game.Pref("coins_fast_"));
                Assert.Equal("(none)", game.Pref("coins"));
                Assert.Equal("1234", Coins(game, "MainCanvas"));
            }
        }

        [Fact]
        public void PurchasesAreCreditedOnlyWhenPaidWithTheRingBonusAndRemoveAdsPastFourThousand()
        {
            using var game = new Game().ToMap();
            // The buttons only ask: the log reports the pack not paid and the offer wall empty,
            // and nothing is credited.
            var log = game.Run("button Canvas BuyCoins 600", "button Canvas BuyCoins 1", "wait 2");
            Assert.Contains("Purchase smallcoinpack: not paid", log);
            Assert.Contains("Offer wall: no offers", log);
            Assert.Equal("300", Coins(game));

            // Completing the small pack stands for the store's paid callback: 300 + 600 = 900.
            Host.Run(() => OpenIABGoogleInappManager.activeObject.CompletePurchase("smallcoinpack"));
            game.Run("wait 2");
            Assert.Equal("900", Coins(game));
            Assert.Equal("900", game.Pref("coins_fast_"));
            Assert.Equal("(none)", game.Pref("RemoveAds"));

            // with the discount ring a pack gives 10 % more: 1800 + 180
            Host.Run(() => { PlayerScript.discountRing = true; OpenIABGoogleInappManager.activeObject.CompletePurchase("mediumcoinpack"); });
            game.Run("wait 2");
            // 900 + 1800 + 180 = 2880, and still no RemoveAds.
            Assert.Equal("2880", game.Pref("coins_fast_"));
            Assert.False(AdManager.removeAds);

            Host.Run(() => { PlayerScript.discountRing = false; OpenIABGoogleInappManager.activeObject.CompletePurchase("largecoinpack"); });
            game.Run("wait 2");
            // Without the ring the large pack adds 4200: 2880 + 4200 = 7080, and now RemoveAds is
            // saved as 1 and AdManager.removeAds is set.
            Assert.Equal("7080", Coins(game));
            Assert.Equal("1", game.Pref("RemoveAds"));
            Assert.True(AdManager.removeAds);
        }

        // The player's buttons reach neither the stand-ins' paid hooks nor the device's callbacks that ZenvirixCMS takes.
        [Fact]
        public void NoButtonMarksAPurchasePaid()
        {
            using var game = new Game().ToMap();
            var log = game.Run("button OpenIABGoogleInappManager CompletePurchase smallcoinpack", "button TapjoyManager CompleteOffer 500",
                "button ZenvirixCMS InAppPurchased largecoinpack", "wait 2");
            // Each of the three commands gets the same refusal; splitting on it gives one more
            // piece than there are refusals, hence Length - 1 = 3.
            Assert.Equal(3, log.Split("no button reaches it").Length - 1);
            // Nothing was credited: the coins are still the starting 300.
            Assert.Equal("300", game.Pref("coins_fast_"));
            Assert.Equal("(none)", game.Pref("RemoveAds"));
        }

        /// <summary>
        /// The day's start is saved as a tick count in text, so StartWith writes it under "s", and
        /// the step as an int.
        /// </summary>
        static (string, object)[] Daily(double secondsAgo, int step) => new (string, object)[]
        {
            ("dailyStart_ignore_", DateTime.Now.AddSeconds(-secondsAgo).Ticks.ToString()), ("dailyStep", step),
        };

        [Fact]
        public void DailyRewardGivesTheStepsCoinsAndTheSeventhTheShuffleRing()
        {
            // 86410 seconds is a day and ten seconds ago, so the reward is due; step 3 pays 55
            // coins (300 to 355) and moves on to step 4.
            using (var game = StartWith(Daily(86410, 3)).ToMap())
            {
                game.Run("button \"Main Camera\" CollectDaily", "wait 2");
                Assert.Equal("355", Coins(game));
                Assert.Equal("4", game.Pref("dailyStep"));
            }
            using (var game = StartWith(Daily(86410, 7)).ToMap())
            {
                // The seventh step pays no coins but gives and equips the shuffle ring, and the
                // steps go back to 1.
                game.Run("button \"Main Camera\" CollectDaily", "wait 2");
                Assert.Equal("300", Coins(game));
                Assert.Equal("1", game.Pref("ShuffleRing"));
                Assert.Contains("ShuffleRing", game.Pref("EquippedItems"));
                Assert.True(PlayerScript.extraShuffle);
                Assert.Equal("1", game.Pref("dailyStep"));
            }
            // a day missed: the steps start again
            using (var game = StartWith(Daily(2 * 86401 + 60, 5)).ToMap())
            {
                // After a missed day the reward is 30 coins and step 2 is saved, instead of going
                // on from step 5.
                game.Run("button \"Main Camera\" CollectDaily", "wait 2");
                Assert.Equal("330", Coins(game));
                Assert.Equal("2", game.Pref("dailyStep"));
            }
        }

        [Fact]
        public void ResourcesAddUpAndThePanelShowsThem()
        {
            using var game = new Game().ToMap();
            // Bread is added in two separate runs and the amounts add up: 3 + 4 = 7 under
            // breadNumber.
            Host.Run(() => { ResourcesManager.activeObject.AddResources("Bread", 3); ResourcesManager.activeObject.AddResources("Skull", 2); });
            Host.Run(() => ResourcesManager.activeObject.AddResources("Bread", 4));
            Assert.Equal("7", game.Pref("breadNumber"));
            Assert.Equal("2", game.Pref("skullNumber"));
            var screen = game.Run("button \"Main Camera\" OpenResources", "wait 1", "screen");
            Assert.Contains("Bread/Child0: 7", screen);
            Assert.Contains("Skull/Child0: 2", screen);
            // A resource never collected gets no count on the panel.
            Assert.DoesNotContain("Stone/Child0:", screen);
        }
    }
}
