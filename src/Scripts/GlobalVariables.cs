/*
 * Holds game-wide tuning values and external service identifiers as static fields, read through
 * the class name without an instance. Most are readonly and fixed once the type is initialized.
 * hardBlockVignetting, disableTutorial and the coin pack price strings are plain static fields, so
 * any code may change them at runtime and every reader then sees the new value. The groups cover
 * timers, coin costs of actions, coin pack sizes and their display prices, rewards, level counts,
 * and leaderboard, achievement, ad and notification identifiers.
 */
using UnityEngine;

public class GlobalVariables
{
    /// <summary>
    /// Written as a product so both factors stay visible; it evaluates to 1800.
    /// </summary>
    public static readonly int defaultLifeCoolDown = 30 * 60;
    /// <summary>
    /// Unlike most members, these two flags are not readonly, so other code can flip them while the
    /// game runs.
    /// </summary>
    public static bool hardBlockVignetting = true;
    public static bool disableTutorial = false;


    /// <summary>
    /// Coin costs of in-game actions; the regular side quest price, 600, is twice the social one,
    /// 300.
    /// </summary>
    public static readonly int sideQuestRegularPrice = 600;
    public static readonly int sideQuestSocialPrice = 300;
    public static readonly int teleportPrice = 900;
    public static readonly int shufflePrice = 75;
    public static readonly int killPowerPrice = 230;
    public static readonly int makeSpecialPrice = 170;
    public static readonly int continueLevelPrice = 150;
    public static readonly int buyLifePrice = 70;
    public static readonly int expectedResourcesValue = 500;

    /// <summary>
    /// Coin amounts granted per pack, each paired by name with a price string below; the amounts
    /// grow at every step, from 600 up to 46500.
    /// </summary>
    public static readonly int smallCoinPack = 600;
    public static readonly int mediumCoinPack = 1800;
    public static readonly int largeCoinPack = 4200;
    public static readonly int megaCoinPack = 8500;
    public static readonly int gigaCoinPack = 23000;
    public static readonly int teraCoinPack = 46500;

    /// <summary>
    /// Display prices are kept as text with a trailing currency sign rather than as numbers, and
    /// they are not readonly, so other code can overwrite them.
    /// </summary>
    public static string smallCoinPackPrice = "1.99$";
    public static string mediumCoinPackPrice = "4.99$";
    public static string largeCoinPackPrice = "9.99$";
    public static string megaCoinPackPrice = "19.99$";
    public static string gigaCoinPackPrice = "49.99$";
    public static string teraCoinPackPrice = "99.99$";

    public static readonly int failGameReward = 5;
    public static readonly int winGameReward = 10;

    public static readonly int baseArmor = 500;

    /// <summary>
    /// Rewards for days one through seven, rising at each step from 30 to 150; the seven values sum
    /// to 555.
    /// </summary>
    public static readonly int daily1 = 30;
    public static readonly int daily2 = 40;
    public static readonly int daily3 = 55;
    public static readonly int daily4 = 70;
    public static readonly int daily5 = 90;
    public static readonly int daily6 = 120;
    public static readonly int daily7 = 150;

    public static readonly int secondsBetween = 86401;

    public static readonly int totalMainLevels = 192;
    public static readonly int AllStars = 1281;

    public static readonly int facebookLoginReward = 200;
    public static readonly int twitterLoginReward = 200;
    public static readonly int googleLoginReward = 200;

    public static readonly int shareOnFacebookReward = 10;
    public static readonly int postOnTwitterReward = 10;

    public static readonly int inviteFriendReward = 300;
    public static readonly int likePageReward = 300;

    public static readonly int hireMercenary = 100;

    /// <summary>
    /// lockedLevel, 190, lies two below totalMainLevels, 192.
    /// </summary>
    public static readonly int lockedLevel = 190;

    internal static readonly string flurryID = "YOUR_FLURRY_API_KEY";

    internal static readonly string googleSourceId = "YOUR_GOOGLE_PLAY_SOURCE_EVENT_ID";
    internal static readonly string googleSinkId = "YOUR_GOOGLE_PLAY_SINK_EVENT_ID";

    public static readonly string googleNo = string.Empty;

    /// <summary>
    /// One leaderboard identifier followed by ten achievement identifiers, eleven fields in all.
    /// </summary>
    public static readonly string googleLeaderboardString = "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";
    public static readonly string googleBossString = "YOUR_GOOGLE_PLAY_BOSS_ACHIEVEMENT_ID";
    public static readonly string googleSheepString = "YOUR_GOOGLE_PLAY_SHEEP_ACHIEVEMENT_ID";
    public static readonly string googleStarsString = "YOUR_GOOGLE_PLAY_STARS_ACHIEVEMENT_ID";
    public static readonly string googleTeleporterString = "YOUR_GOOGLE_PLAY_TELEPORTER_ACHIEVEMENT_ID";
    public static readonly string googleAdventurerString = "YOUR_GOOGLE_PLAY_ADVENTURER_ACHIEVEMENT_ID";
    public static readonly string googleExplorerString = "YOUR_GOOGLE_PLAY_EXPLORER_ACHIEVEMENT_ID";
    public static readonly string googleSaveDogString = "YOUR_GOOGLE_PLAY_SAVE_DOG_ACHIEVEMENT_ID";
    public static readonly string googleBusinessManString = "YOUR_GOOGLE_PLAY_BUSINESS_MAN_ACHIEVEMENT_ID";
    public static readonly string googleTreasureHunterString = "YOUR_GOOGLE_PLAY_TREASURE_HUNTER_ACHIEVEMENT_ID";
    public static readonly string googleSocietyString = "YOUR_GOOGLE_PLAY_SOCIETY_ACHIEVEMENT_ID";

    /// <summary>
    /// Identifiers for the second leaderboard and achievement service, one per matching google
    /// field above, so the two eleven-entry lists line up by name.
    /// </summary>
    public static readonly string gameCentarLeaderboardString = "fantasyjourneymoststars";
    public static readonly string gameCentarBossString = "bossfight";
    public static readonly string gameCentarSheepString = "sheep";
    public static readonly string gameCentarStarsString = "perfectscore";
    public static readonly string gameCentarTeleporterString = "teleporter";
    public static readonly string gameCentarAdventurerString = "adventurer";
    public static readonly string gameCentarExplorerString = "Explorer";
    public static readonly string gameCentarSaveDogString = "bestfriend";
    public static readonly string gameCentarBusinessManString = "business";
    public static readonly string gameCentarTreasureHunterString = "treasurehunter";
    public static readonly string gameCentarSocietyString = "socialmember";

    public static readonly string socialTypeSideQuest = "LoginSocialInvite";

    public static readonly string enemyName = "Gary";

    public static readonly string rateLink = "https://play.google.com/store/apps/details?id=com.Fantasy.Journey";

    public static readonly string forFacePictureUrl = "https://lh3.googleusercontent.com/L0Pj-hkjbBy1fESZtb1pleRR0jKKzVZKAnOmdCnqEr1bDRn2o4uNxCIewSsGhwaZW3q1=w300-rw";


    public static readonly string unityAdsAndroidId = "YOUR_UNITY_ADS_ANDROID_GAME_ID";
    public static readonly string unityAdsIosId = "YOUR_UNITY_ADS_IOS_GAME_ID";

    public static readonly string facebookAdIdStart = "YOUR_FACEBOOK_PLACEMENT_ID_START";
    public static readonly string facebookAdIdLevel = "YOUR_FACEBOOK_PLACEMENT_ID_LEVEL";
    public static readonly string facebookAdIdPause = "YOUR_FACEBOOK_PLACEMENT_ID_PAUSE";
    public static readonly string facebookAdIdNative = "YOUR_FACEBOOK_PLACEMENT_ID_NATIVE";
    public static readonly string facebookAdIdBack = "YOUR_FACEBOOK_PLACEMENT_ID_BACK";
    public static readonly string facebookAdIdAppExit = "YOUR_FACEBOOK_PLACEMENT_ID_APP_EXIT";
    public static readonly string facebookAdIdNoLives = "YOUR_FACEBOOK_PLACEMENT_ID_NO_LIVES";

    public static readonly string googleAdIdLevel = "YOUR_ADMOB_AD_UNIT_ID_LEVEL";
    public static readonly string googleAdIdPause = "YOUR_ADMOB_AD_UNIT_ID_PAUSE";
    public static readonly string googleAdIdBack = "YOUR_ADMOB_AD_UNIT_ID_BACK";
    public static readonly string googleAdIdNoLives = "YOUR_ADMOB_AD_UNIT_ID_NO_LIVES";

    /// <summary>
    /// Five distinct notification IDs: four consecutive values from 13586 to 13589, plus 13590.
    /// </summary>
    public static readonly int  lifeNotificationID = 13589;
    public static readonly int dailyNotificationID = 13588;
    public static readonly int weeklyNotificationID = 13587;
    public static readonly int biznisNotificationID = 13586;
    public static readonly int dailyRewardNotificationID = 13590;


}
