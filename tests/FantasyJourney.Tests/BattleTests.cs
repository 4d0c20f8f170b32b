using System.Linq;
using MyNamespace;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static FantasyJourney.Tests.MissionTests;

namespace FantasyJourney.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// This is the HP shown as text under battleInfo's child number holder; the test reads 2 as
        /// the player and 3 as the enemy.
        /// </summary>
        static int Hp(int holder) => int.Parse(Board.battleInfo.transform.GetChild(holder).GetChild(2).GetComponent<Text>().text);

        // The enemy's HP bar in HP: the fill is set at once when a hit lands and slides up after a heal.
        static int Bar() => Mathf.RoundToInt(Board.battleInfo.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount * 360);

        static int Count(GemTypeEnum type) => Board.mainMatrix.Cast<GemScript>().Count(g => g != null && g.typeOfGem.GemType == type);

        // Where the projectile came down, the gem there is of the given type.
        static void LandedOn(GameObject projectile, GemTypeEnum type)
        {
            var p = projectile.transform.position;
            // The gem is indexed by the truncated position, so the assert below checks that its
            // world position equals its column and row.
            var gem = Board.mainMatrix[(int)p.x, (int)p.y];
            Assert.Equal(new Vector2(p.x, p.y), (Vector2)gem.transform.position);
            Assert.Equal(type, gem.typeOfGem.GemType);
        }

        // Level 19's troll chief ("15:Heal20$15:Freeze$15:Stone$") replayed for its second star (360 HP), so the fight
        // lasts long enough for each ability: every turn a line of three, then the enemy's turn watched as it plays.
        [Fact]
        public void OnItsTurnsTheEnemyHealsFreezesAndThrowsStonesInsteadOfStriking()
        {
            using var game = new Game().ToMainMenu();
            Host.Run(() =>
            {
                // Stars on levels 1 to 19 plus MoreStarsLevel_19 give the replay with 360 HP
                // asserted below.
                for (int i = 1; i <= 19; i++) PlayerPrefs.SetInt("levelData_StarsLevel_" + i, 1);
                PlayerPrefs.SetInt("levelData_MoreStarsLevel_19", 1);
                PlayerPrefs.SetInt("tutorijalNivoLevel_19", 1);
                // LevelsManager has to reload so that it sees the prefs set after the main menu
                // loaded.
                LevelsManager.activeObject.ReloadObjects();
            });
            game.StartLevel(19);
            game.Run("wait 1");
            Assert.Equal(360, Hp(3));
            int heals = 0, freezes = 0, stones = 0;
            // The loop stops after 12 turns, when the enemy dies, or once each ability has been
            // seen.
            for (int turn = 0; turn < 12 && Hp(3) > 0 && (heals == 0 || freezes == 0 || stones == 0); turn++)
            {
                Paint(RedLine(0, 0));
                int frozen = Count(GemTypeEnum.Frozen), stone = Count(GemTypeEnum.Stone), playerHp = Hp(2);
                var a = Board.mainMatrix[2, 0].transform.position;
                var b = Board.mainMatrix[3, 0].transform.position;
                game.Run($"drag {a.x} {a.y} {b.x} {b.y}");
                // the lowest the enemy's HP went in the turn, and how far it rose after
                int low = Bar(), rise = 0;
                // The turn is watched for 240 frames, four seconds at Host's 60 frames a second.
                // The rise is measured from the lowest point, so the hit's dip comes before the
                // heal's climb.
                for (int i = 0; i < 240; i++)
                {
                    game.Run("frames 1");
                    low = Mathf.Min(low, Bar());
                    rise = Bar() - low;
                }
                Assert.True(InGameManager.allowMove);
                bool healed = rise > 0, froze = Count(GemTypeEnum.Frozen) > frozen, threw = Count(GemTypeEnum.Stone) > stone;
                // Heal20: a fifth of its 360 HP back
                if (healed) { heals++; Assert.Equal(72, rise); }
                // By now the bar has settled on the shown HP.
                Assert.Equal(Bar(), Hp(3));
                if (froze) { freezes++; LandedOn(Board.throwIce, GemTypeEnum.Frozen); }
                if (threw) { stones++; LandedOn(Board.throwStone, GemTypeEnum.Stone); }
                // one action a turn: an ability takes the place of the strike
                if (healed || froze || threw) Assert.Equal(playerHp, Hp(2));
                else Assert.True(Hp(2) < playerHp);
            }
            Assert.True(heals > 0 && freezes > 0 && stones > 0, $"heals {heals}, freezes {freezes}, stones {stones}");
        }
    }
}
