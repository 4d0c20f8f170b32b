using UnityEngine;
using Xunit;

namespace FantasyJourney.Tests
{
    public class CharacterTests
    {
        // From the map's inventory button to the character screen, its ring cards opened.
        static Game ToRings(Game game)
        {
            game.Run("button \"Main Camera\" OpenCharacterScreen", "wait 2");
            Assert.Equal("CharacterScreen", Host.SceneName);
            // The ring cards are filled only by this button, after the scene has loaded.
            game.Run("button \"Main Camera\" PopulateInvertoryRings", "wait 1");
            return game;
        }

        [Fact]
        public void BuyingARingTakesItsPriceEquipsItAndItStaysEquippedAfterARestart()
        {
            // The folder outlives the first game, so the second start reads the same saved data as
            // a restart would.
            string folder;
            using (var game = new Game())
            {
                folder = game.DataFolder;
                game.ToMap();
                // winning level 3 shows the coins ring for sale (1000 coins); the player has 300 + 800
                Host.Run(() => { ArmoryScript.activeObject.CheckForUnHideItem("Level_3"); CoinsManager.activeObject.AddCoins(800); });
                // 300 + 800 = 1100 coins against a price of 1000, which leaves 100.
                ToRings(game);
                Assert.Contains("Rings/Card3/Price: 1000", game.Screen());
                game.Run("button \"Main Camera\" ItemClick CoinsRing");
                Assert.Equal(100, CoinsManager.Coins);
                Assert.Contains("Rings/Card3/Button/Text: Equipped", game.Screen());
                // The prefs command prints "key = value". EquippedItems is a '#'-joined list: the
                // weapon and armour keep their defaults and the ring is added last.
                Assert.Equal("Weapon00#Armor00#CoinsRing", game.Run("prefs EquippedItems").Trim().Split(" = ")[1]);
                Assert.Equal(10f, PlayerScript.extraCoins);
                game.Run("button \"Main Camera\" ReturnToMap", "wait 3");
                Assert.Equal("MapScene", Host.SceneName);
            }
            // Only saved data carries over to the second start, so the equip and its 10 extra
            // coins must come back from it.
            using (var again = new Game(folder))
            {
                again.ToMainMenu();
                Assert.Equal(10f, PlayerScript.extraCoins);
                Assert.True(ArmoryScript.activeObject.items["CoinsRing"].equipped);
            }
        }

        // Each effect PlayerScript applies has an item for sale: the life ring, bought and worn, makes room for a sixth life;
        // taken off, no more.
        [Fact]
        public void TheLifeRingBoughtOnTheScreenGivesASixthLife()
        {
            using var game = new Game();
            game.ToMap();
            Host.Run(() => { ArmoryScript.activeObject.CheckForUnHideItem("Level_7"); CoinsManager.activeObject.AddCoins(1770); });
            ToRings(game);
            // Lives are full at 5 here, so BuyLife reaches 6 only because the worn ring raised the
            // cap.
            game.Run("button \"Main Camera\" ItemClick LifeRing", "button \"Main Camera\" ReturnToMap", "wait 3", "button \"Main Camera\" BuyLife", "wait 1");
            Assert.Equal("6", game.Pref("LIVES_ignore_"));
            // a worn ring clicked again is taken off, and its room with it
            ToRings(game).Run("button \"Main Camera\" ItemClick LifeRing");
            // Taking the ring off clears its capacity and removes it from the saved list.
            Assert.Equal(0, PlayerScript.extraLifeCapacity);
            Assert.DoesNotContain("LifeRing", game.Pref("EquippedItems"));
        }

        [Fact]
        public void AnItemDearerThanTheCoinsOpensTheShopAndTakesNothing()
        {
            using var game = new Game();
            game.ToMap();
            Host.Run(() => ArmoryScript.activeObject.CheckForUnHideItem("Level_3"));
            ToRings(game);
            game.Run("button \"Main Camera\" ItemClick CoinsRing");
            // With a price of 1000 against 300 coins, nothing is taken and the ring stays locked.
            Assert.Equal(300, CoinsManager.Coins);
            Assert.False(ArmoryScript.activeObject.items["CoinsRing"].unlocked);
            Assert.Contains("Canvas/inappHolder/Child1/Child0/Child0: Shop", game.Screen());
        }
    }
}
