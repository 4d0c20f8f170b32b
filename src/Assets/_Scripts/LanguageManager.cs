/*
 * Holds every player-visible text of the game as public static strings. Each starts as an English
 * default and is overwritten from a language XML resource. One MonoBehaviour instance, kept alive
 * across scene loads, records itself in a static field in Awake, restores the saved language
 * suffix from PlayerPrefs and calls RefreshTexts. RefreshTexts loads the XML named by that suffix,
 * assigns its elements by position to the public string fields found through reflection, and for
 * the Arabic suffix reshapes every text with ArabicFixer. Because the texts are static they can be
 * read without the instance, and CreateQuestText turns a stored field name plus an argument into
 * the current-language text.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Linq;
using System.Reflection;
using ArabicSupport;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Every text field is static, so only one set of texts exists. A second instance's Awake would
/// replace activeObject and reload the same static fields.
/// </summary>
public class LanguageManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake to the most recently awakened instance. Its type is not string, so RefreshTexts
    /// skips it when assigning texts.
    /// </summary>
    public static LanguageManager activeObject;
    /// <summary>
    /// Suffix appended to "Language" to form the resource name, e.g. "_en" loads
    /// xmls/inGameText/Language_en. Awake replaces this default with the PlayerPrefs value when one
    /// is saved, and the value "_ar" also triggers Arabic reshaping. It is excluded by name from
    /// the XML assignment, so a loaded file cannot overwrite the language choice.
    /// </summary>
    public static string chosenLanguage = "_en";
    /// <summary>
    /// Holds several suffixes in the same underscore form as chosenLanguage, joined into one
    /// string. Like chosenLanguage it is excluded by name from the positional XML assignment, so it
    /// does not consume an XML element.
    /// </summary>
    public static string badLanguages = "_srb_rus_zh_jp_gre_ar_pol_tur";
    /// <summary>
    /// Filled in Awake by GetFields, which without binding flags returns public instance and static
    /// fields, so all the static texts below are included and this private field is not. If
    /// RefreshTexts ran before Awake, the null array would throw inside its try blocks, and the
    /// method would only log warnings.
    /// </summary>
    private FieldInfo[] fields;
    /// <summary>
    /// These English values are defaults: they stay in force when no XML loads, and fields beyond
    /// the last element of a short XML keep whatever they held. Each field gets the XML element at
    /// its position in the GetFields order, skipping chosenLanguage and badLanguages. Adding,
    /// removing or moving a string field here therefore shifts what every later field receives from
    /// every language file.
    /// </summary>
    public static string rateText = "Rate";
    public static string optionsText = "OptionS";
    public static string playText = "Play";
    public static string soundText = "Sound";
    public static string musicText = "Music";
    public static string languageText = "Language";
    public static string loginText = "Log-in";
    public static string backText = "Back";
    public static string mostPopularText = "Most Popular";
    public static string bestValueText = "Best Value";
    public static string shopText = "Shop";
    public static string doneText = "Done";
    /// <summary>
    /// The "#" marks a value to insert with string.Replace. Replacing it with "7" gives "Complete
    /// Level 7 first".
    /// </summary>
    public static string completeLevelText = "Complete Level # first";
    public static string openText = "Open";
    public static string fullHPText = "Full";
    public static string levelText = "Level";
    public static string teleportText = " Teleport";
    public static string yesText = "Yes";
    public static string noText = "No";
    public static string longRateText = "Do you Want to\nRATE this App";
    public static string laterText = "Later";
    public static string loadingText = "Loading. . .";
    public static string scoreText = "Score";
    public static string failText = "FAIL!!!";
    public static string youGotCoinsText = " You Got Coins";
    public static string wellDoneText = "Well Done";
    public static string openBoxesText = "Choose # Loot Boxes";
    public static string openLowsyBoxesText = "Choose # Boxes";
    public static string equipText = "Equip";
    public static string unequipText = "Unequip";
    public static string buyText = "Buy";
    public static string lockedText = "Locked";
    public static string partsText = "Parts";
    public static string equippedText = "Equipped";
    /// <summary>
    /// The 5 here and the 15 below are literal text, not "#" markers, so no Replace of a marker
    /// changes them.
    /// </summary>
    public static string movesEndGame = "OUT OF TURNS. Do you want To Continue playing, and get 5 more moves?";
    public static string secondsEndGame = "OUT OF Seconds. Do you want To Continue playing, and get 15 more seconds";
    public static string rocketEndGame = "Rocked Has killed You\nDo you want to Continue Playing";
    public static string loopEndGame = "Loop has killed you\nDo you want to Continue Playing";
    public static string scaleEndGame = "Scale is out of balance\nDo you want to Continue Playing";
    public static string bombEndGame = "Bomb Has killed You\nDo you want to Continue Playing";
    public static string maxLifeText = "Adds # life";
    /// <summary>
    /// Several texts are just "#", a bare marker, so the visible text is only the inserted value
    /// unless the language XML adds words around it.
    /// </summary>
    public static string lifeRegenText = "#";
    public static string resourceBoostText = "#";
    public static string coinBoostText = "#";
    public static string luckText = "#";
    public static string resourceBusinessText = "#";
    public static string baseDamageText = "# base damage";
    public static string armorText = "# armor";
    public static string fireText = "+# base fire damage";
    public static string fireResistanceText = "#";
    public static string waterText = "+# base water damage";
    public static string waterResistanceText = "#";
    public static string natureText = "+# nature damage";
    public static string natureResistanceText = "#";
    public static string lightText = "+# light damage";
    public static string lightResistanceText = "#";
    public static string earthText = "+# earth damage";
    public static string earthResistanceText = "#";
    public static string spiritText = "+# spirit damage";
    public static string spiritResistanceText = "#";
    public static string specialDamageText = "# special damage";
    public static string baseDamagePercentText = "x# to base damage  ";
    public static string firePercentDamagaText = "x# to fire damage";
    public static string waterPercentDamagaText = "x# to water damage";
    public static string naturePercentDamagaText = "x# to nature damage";
    public static string lightPercentDamagaText = "x# to light damage";
    public static string earthPercentDamagaText = "x# to earth damage";
    public static string spiritPercentDamagaText = "x# to spirit damage";
    public static string specialPercentDamageText = "x# to special damage";
    /// <summary>
    /// Templates with two markers use "#" for the first value and "$" for the second, so each needs
    /// two Replace calls. Replacing "#" with "5000" and "$" with "20" gives "Score 5000 points in
    /// 20 turns".
    /// </summary>
    public static string levelDescriptionScoreTurnsText = "Score # points in $ turns";
    public static string levelDescriptionScoreTimeText = "Score # points in $ seconds";
    public static string levelDescriptionCollectTurnsText = "Collect gems in # turns";
    public static string levelDescriptionCollectTimeText = "Collect gems in # seconds";
    public static string levelDescriptionSaveTurnsText = "Save # sheeps in $ turns";
    public static string levelDescriptionSaveTimeText = "Save # sheeps in $ seconds";
    public static string levelDescriptionJellyTurnsText = "Clear brushes in # turns";
    public static string levelDescriptionJellyTimeText = "Clear brushes in # seconds";
    public static string levelDescriptionRocketTurnsText = "Destroy # fireballs in $ turns";
    public static string levelDescriptionRocketTimeText = "Destroy # fireballs in $ seconds";
    public static string levelDescriptionDigTurnsText = "Dig # rows in $ turns";
    public static string levelDescriptionDigTimeText = "Dig # rows in $ seconds";
    public static string levelDescriptionBalanceTurnsText = "Collect elements and balance the scale in # turns";
    public static string levelDescriptionBalanceTimeText = "Collect elements and balance the scale in # seconds";
    /// <summary>
    /// The battle turn and time variants share the same default and differ only if the XML gives
    /// them different elements.
    /// </summary>
    public static string levelDescriptionBattleTurnsText = "Defeat # ";
    public static string levelDescriptionBattleTimeText = "Defeat # ";
    public static string swipeLRText = "Swap 2 elements Left-Right to match 3 of the same colour and earn points.";
    public static string swipe4Text = "Swap these elements to match 4 of the same colour and create a special element";
    public static string swipeLText = "Swap these elements to create an L or T shape and get a special element.";
    public static string swipe5Text = "SSwap these elements to match 5 of the same colour and create a special element";
    public static string combine2Text = "Combine 2 special elements to create a special effect.";
    public static string destroyJText = "Destroy elements to destroy leafs that are underneath them!";
    public static string swipeUDText = "Swap 2 elements Up-Down to match 3 of the same colour and earn points.";
    public static string matchSameCText = "Now match them with others of the same colour and see what happens";
    public static string matchSpecialText = "Now swap special element with another and destroy all of the same colour.";
    public static string GJKeepText = "Great Job! Keep playing and earn more points!";
    public static string GJComText = "Great Job! A combination of different specials gives a different effect, try to find the ultimate one!";
    public static string GJJellyText = "Great Job! Keep playing and destroy all of them to finish the level!";
    public static string collectStuffText = "Collect required elements to pass this level";
    public static string dailyRewardText = "Daily Reward";
    public static string shuffleTutorialText = "Click Here To Shuffle the board, first time for free";
    public static string killTutorialText = "Click Here To destroy one element the board, first time for free";
    public static string makeSpecialTutorialText = "Click Here To Make special element, first time for free";
    public static string battleTutorialText = "Match elements to take enemies health to 0 before he kills you.";
    public static string killOneTutorialText = "Now.... Destroy!!!!!";
    public static string clickfirstLevelText = "Click on First level";
    public static string getKeyText = "Match Next to the Key, to get an extra Loot box at end of level";
    public static string tryItText = "Now Try It!";
    public static string bringDownTutorialText = "Bring the sheeps all the way down to save them";
    public static string unlockGateTutorialText = "Click To Open Gate and start a quest for hidden treasure";
    public static string clickOnGateText = " Click On the Gate";
    public static string clickOnPlayText = "Click on Play Button";
    public static string get10StarsText = "Get 10 stars first to unlock this gate and start a quest for hidden treasure";
    public static string teleportTutorialText = "You can Use teleport for a small fee to jump about 20 levels ahead!!!";
    public static string watchText = "Watch";
    public static string outOfLivesText = "Out Of Lives";
    public static string getText = "Get";
    public static string watchAndGetText = "Watch Video and gat a Life";
    public static string buildText = "Build";
    public static string collectText = "Collect";
    public static string notReadyText = "Not Ready!";
    public static string businessFinishedText = "Work Compleate!";
    public static string okText = "Ok";
    public static string passLevelText = "Pass Level #";
    /// <summary>
    /// Replacing "$" with "50" and "#" with "coins" gives "You got 50 coins"; the order of the two
    /// markers is reversed compared to the level descriptions.
    /// </summary>
    public static string youGotText = "You got $ #";
    public static string fightText = "Fight";
    public static string endsInText = "Ends in #";
    public static string defeatEnemyAtLevelText = "Defat Enemy at Level #";
    public static string notificationText = "Notification settings";
    public static string notificationLongText = "Do you Want to recive notification when you life regenerate and simmilar updates?";
    public static string freeText = "Free!";
    /// <summary>
    /// "#" appears twice, so one Replace fills both places with the same value. Replacing "#" with
    /// "5" and "$" with "2" gives "...unlock the gate! 2/5".
    /// </summary>
    public static string sideQuestDailyText = "Play this level # days in a row to unlock the gate! $/#";
    /// <summary>
    /// Replacing "#" with "3" and "$" with "05" gives "Return in 3:05". Any zero padding must come
    /// from the inserted value, since the template adds none.
    /// </summary>
    public static string returnInText = "Return in #:$";
    public static string inviteText = "Invite";
    public static string inviteFriendsText = "Invite # friends";
    public static string helpUnlockLevelText = "Help me unlock gate #";
    public static string selectFriendsText = "Select Friends";
    public static string sendGiftText = "Send Gift";
    public static string askForHelpText = "Ask For Help";
    public static string acceptedText = " has accepted your request";
    public static string startedPlayingText = "# started playing Fantasy Match 3 ";
    public static string sendText = "Send";
    public static string regionOverthroneText = "You friend # is now in front of you in battle for hill $";
    public static string emptyText = "Empty";
    public static string mercText = "Merc";
    public static string hireMercenaryText = "Hire Mercenary";
    public static string addFriendText = "Add Friend";
    public static string userSentAGiftText = "# sent you a gift!";
    public static string andText = "&";

    public static string weaknesTutorialText = "This foe is weak against #, so try to use that to your advantage!";
    public static string resistanceTutorialText = "This foe is strong against #, so try to use that to avoid them!";
    ///////////////////////////////////////////////////////////////SIDE QUESTS///////////////////////////////////////////////
    public static string bagQuestText = "You find a bag that a merchant ahead dropped.";
    /// <summary>
    /// Side-quest texts come in groups sharing a prefix: the prompt, the left and right choices,
    /// and the result of each choice. They still take XML elements by position like every other
    /// field, so the order of the groups matters when loading.
    /// </summary>
    public static string bagLeftQuestText = "Return the bag to the merchant.";
    public static string bagRightQuestText = "Keep the bag and run away.";
    public static string bagLeftResultQuestText = "You return the bag to the merchant, as a reward merchant gives you 50 gold";
    public static string bagRightResultQuestText = "You hide behind a tree as merchant passes by. After you check the bag and gind 50 gold";
    public static string wellQuestText = "You see something in the well sparkling in the well.";
    public static string wellLeftQuestText = "Lean over and see what it is.";
    public static string wellRightQuestText = "Ignore the well.";
    public static string wellLeftResultQuestText = "You lean over and one brick crumbles, your hand slips and you fall in well , making you lose 2 lifes.";
    public static string wellRightResultQuestText = "You walk away from the well slowly but keep looking at it. As you walk you dont see a banana peel and you slip and fall into the well making you lose 2 lifes";
    public static string infectionQuestText = "Thanks for hellping me clearing those infections.";
    public static string infectionLeftQuestText = "Show me the money!!!";
    public static string infectionRightQuestText = "Its no problem good sir";
    public static string infectionLeftResultQuestText = "You greedy bastartd. Take it all. You get 50 coins";
    public static string infectionRightResultQuestText = "Still I have to reward you, take this gold. Get 50 coins";
    public static string fishQuestText = "Hello friend. I love fishing, all day i fish. Are you a fisherman? I bet you,I caught bigger fish then you.";
    public static string fishLeftQuestText = "What is Fish.";
    public static string fishRightQuestText = "Once I caught a whale and a bowl of petunias with a breadsitck, bottle and a cucumber.";
    public static string fishLeftResultQuestText = "You poor little man. Here take my fish so you can enjoy in it. You get 50 fish";
    public static string fishRightResultQuestText = "Wooow! You are an expert fisherman. You are much better then me, take this 50 fish.";
    public static string wagonQuestText = "Wagon broke down. You try to help the driver";
    public static string wagonLeftQuestText = "Try to lift the wheel.";
    public static string wagonRightQuestText = "Pull the awning(covers) up.";
    public static string wagonLeftResultQuestText = "You try to lift it but its too heavy and you drop it and it break. You give the diver 500 gold as recompensation for the damage.";
    public static string wagonRightResultQuestText = "You pull the covers and tear them up. You give the diver 500 gold as recompensation for the damage.";
    public static string riddleQuestText = "Hello, answer this question: If a hen-and-a-half could lay an egg-and-a-half in a day-and-a-half, how long would it take a monkey with a wooden leg to kick all the seeds out of a dill pickle? ";
    public static string riddleLeftQuestText = "3 and a half days of course .";
    public static string riddleRightQuestText = "He better finish it before I get back home!.";
    public static string riddleLeftResultQuestText = "Thats apsolutly correct take this gold";
    public static string riddleRightResultQuestText = "Ha-ha-ha. Good one, take this gold for making me laugh!";
    public static string shroomsQuestText = "You find magic mushrooms with all the diferent colors.";
    public static string shroomsLeftQuestText = "You take the blue mushroom?.";
    public static string shroomsRightQuestText = "You take the red mushroom?";
    public static string shroomsLeftResultQuestText = "Roming wizard comes accros and offers to buy that one of a kind mushroom for 80 scrolls";
    /// <summary>
    /// This result and the left one hold the same default text, as several other left and right
    /// result pairs below do. In those cases either choice reads the same unless the XML gives the
    /// two fields different values.
    /// </summary>
    public static string shroomsRightResultQuestText = "Roming wizard comes accros and offers to buy that one of a kind mushroom for 80 scrolls";
    public static string elfQuestText = "An Elf in the forest chalanges you to a archery contest. How do you try to beat him?";
    public static string elfLeftQuestText = "Play fair and see what happens.";
    public static string elfRightQuestText = "Try to cheat the elf somehow.";
    public static string elfLeftResultQuestText = "With a steady hand, little luck and no wind you win the contest.";
    public static string elfRightResultQuestText = "You fire and arrow after the elf but hes better. So while he isnt looking you take your arrow out and stick it into bulls-eye!";
    public static string rainQuestText = "You are caught in heavy rain. You come across an abandoned village.";
    public static string rainLeftQuestText = "Hide in one of the huts.";
    public static string rainRightQuestText = "Keep going onward.";
    public static string rainLeftResultQuestText = "You hide in hut but its haunted vile spirits curse you and you lose 2 life";
    public static string rainRightResultQuestText = "Achooo!!!! you caught a cold in that rain and wind -2 life";
    public static string criptQuestText = "You see a cript and you enter it. You see a shiny artifact across a dark room.";
    public static string criptLeftQuestText = "Return with a torch.";
    public static string criptRightQuestText = "Go for it.";
    public static string criptLeftResultQuestText = "You go outside get a torch enter cript light it and  Spider-Bats start flying torwards you in a swarm and you drop a bag of gold -50 coins and the cript collapses";
    public static string criptRightResultQuestText = "You stumble into a column everything comes tumbling down you barely escape but you dropped a bag of gold";
    public static string hairQuestText = "You see golden hair with golden perle hanging out of a highest tower window and somebody calling you for help.";
    public static string hairLeftQuestText = " Cut the hair";
    public static string hairRightQuestText = "Climb up the hair.";
    public static string hairLeftResultQuestText = "You cut the hair, take the golden beads and sell them for 50 gold.";
    public static string hairRightResultQuestText = "You climb up and help princess break through the baricaded door and when you get down she kisses your cheek and gives you 50 gold for your help.";
    public static string appleQuestText = "You come across a apple tree.";
    public static string appleLeftQuestText = "Pick the apple form low branches.";
    public static string appleRightQuestText = "Climb to the top to get the perfect shiny apple.";
    public static string appleLeftResultQuestText = "Apples are good and healthy and you regenerate your health to max";
    public static string appleRightResultQuestText = "Apples are good and healthy and you regenerate your health to max";
    public static string mineQuestText = "You see something that looks like crystal mine. You get to it and a man approaches you \"I have mined all the crystal from it, but i dont need it do you have stone so we can trade\".";
    public static string mineLeftQuestText = "Trade with man.";
    public static string mineRightQuestText = "Enter the mine yourself";
    public static string mineLeftResultQuestText = "You  give him 50 stone and few hours after a crystal drops from your bag and break, and you check and see that all crystals are fake";
    public static string mineRightResultQuestText = "You enter the mine but see the crystals are fake, when you get up you find that some of your stone is missing. That guy must have stolen it";
    public static string poolQuestText = "You come across a hidden pool, and see something on bottom.";
    public static string poolLeftQuestText = "Dive and check it out.";
    public static string poolRightQuestText = "Ignore the pool.";
    public static string poolLeftResultQuestText = "You dive and find 50 crystal";
    public static string poolRightResultQuestText = "You ignore and turn around to continue on your path but you slip on banana peel and fell into the pool and down there find 50 crystal";
    public static string voiceQuestText = "Dark shady voice between the stones asks you to free him.";
    public static string voiceLeftQuestText = "Break the magical barier and free the voice.";
    public static string voiceRightQuestText = "Dont help the voice.";
    public static string voiceLeftResultQuestText = "You Free The HIM and HE rewards you with 50 potions.";
    public static string voiceRightResultQuestText = "Clerics runs to you, and thanks you for not freeing him and gives you 50 potions";
    public static string trapQuestText = "You walk into a trap and find yourself stuck in a cage.";
    public static string trapLeftQuestText = "You use powerfull magic to free yourself";
    public static string trapRightQuestText = "Try to break the cage by force.";
    public static string trapLeftResultQuestText = "After using such high level magic you use 50 potions to  recover your stamina";
    public static string trapRightResultQuestText = "You rock the cage it rolls around and break but you find 50 of your potion vials borken";
    public static string sheepQuestText = "you see a sheep on top of tower. she says \"Beeh beh beeeh beh beeh, beeeeeeeeh!\".";
    public static string sheepLeftQuestText = "Beh beh beeeeeh";
    public static string sheepRightQuestText = "Beeh beeh";
    public static string sheepLeftResultQuestText = "\"Beeeeeeh beeeh beeeeeeeeh\" and sheep pushes with her nose bag of coins down to you";
    public static string sheepRightResultQuestText = "\"Beeeeeeh beeeh beeeeeeeeh\" and sheep pushes with her nose bag of coins down to you";
    public static string totemQuestText = "You find a magical totem to the elder Gods.";
    public static string totemLeftQuestText = "Preform cleansing ritual and put tribute under left banner.";
    public static string totemRightQuestText = "Preform warrior ritual and put tribute under right banner.";
    public static string totemLeftResultQuestText = "Goods are pleased with the ritual. They see you as a humble man and gives you 50 orbs";
    public static string totemRightResultQuestText = "Goods are pleased with the ritual. They see you as a might warrior and gives you 50 orbs";
    public static string ocultistQuestText = "Ocultist sees you on the road. He catches and asks you: \"Are you the one everybody speeks. Are you the might warrior that slain the dragon and is on a quest to defeat my Lord Buklah, our savior?\"";
    public static string ocultistLeftQuestText = "Say proudly: \"Yes i am him\".";
    public static string ocultistRightQuestText = "Wave your hand \"Im not the warrior your looking for...\"";
    public static string ocultistLeftResultQuestText = "Ocultist hits you with a club on the head -2 health";
    public static string ocultistRightResultQuestText = "\"Yes you are\", ocultist hits you with a club on the head -2 health";
    /// <summary>
    /// This sits between the side-quest groups but takes its XML element by position like all the
    /// others.
    /// </summary>
    public static string noMoreFriendText = "No Friends Left";
    ///////////////////////////////////////////////////////////SIDE QUESTS PART 2 FREE SHEEP////////////////////
    public static string pixieStealText = "You lay down to sleep, in the middle of night you see a sheep messing around your equipment. Startled she grabs your sword and fly away.";
    public static string strangePlaceMessageText = "Check out a strange place!";
    public static string stealMessageText = "Sheep Stole your Gear!! Ha--Ha!";
    public static string youGotExtraCoinsText = "And Extra Coins";
    public static string extraStarsText = "Now you can try and get 3 stars on previous Levels";
    public static string skipText = "Skip";
    public static string prologueText = "Prologue";
    public static string meanwhileText = "Meanwhile";
    public static string tutorialText = "Tutorial";
    public static string clickHereText = "Click Here";
    public static string freeCoinsText = "free coins";
    public static string logOutText = "logout";
    public static string unlockedText = "uncloked";
    public static string comboLevel1Text = "Nicee!";
    public static string comboLevel2Text = "Grrreat!";
    public static string comboLevel3Text = "Epic!";
    public static string comboLevel4Text = "Awesome!";
    public static string protectDaysText = "can you protect us of # days";
    public static string getGuardText = "get guards";
    public static string guardText = "guard";
    public static string bonusTimeText = "Bonus Time!";
    public static string shuffleText = "Shuffle!";
    public static string tapToContinueText = "Tap to continue!";
    public static string tellHimAboutSwordText = "Find The Sword!";
    public static string tipsText = "Tip!";
    public static string defeatedByEnemy = "Better equipment will help you defeat Enemy!";
    public static string daysToBeatEnemyText = "You have # hours to Beat this Enemy!";
    public static string daysToPassLevelText = "You have # hours to pass this Level!";
    public static string saveYourDogText = "Save Your Dog";
    public static string eventText = "Event";
    public static string findTheTreasureText = "Find the hidden treasure";
    public static string weeklyEventText = "Weekly Event";
    public static string dailyEventText = "Daily Event";
    public static string startText = "Start";
    public static string foundTheTreasureText = "You found the hidden treasure";
    public static string thankYouGoForwardText = "Thank You! Please Go On!";
    public static string shuffleRingText = "Shuffle Ring!";
    public static string extraShuffleText = "Free Shuffle";
    public static string saveTheKingdomText = "Save the Kingdom!!!";
    public static string newHighScoreText = "New High Score!";
    public static string sharehighScoreText = "Share!!!";
    public static string noMoreMovesText = "No More Moves";
    /// <summary>
    /// The marker follows the "x" directly, so inserting "2" gives "High Score x2".
    /// </summary>
    public static string highSocreRingText = "High Score x#";
    public static string extraMoveText = "+# Move";
    public static string claimText = "Claim";
    /// <summary>
    /// Replacing "#" with "3" and "$" with "star" gives "You need 3 star to open this gate for
    /// free!".
    /// </summary>
    public static string toOpenGateText = "You need # $ to open this gate for free!";
    public static string breadText = "bread";
    public static string stoneText = "stone";
    public static string fishText = "fish";
    public static string scrollText = "scroll";
    public static string woodText = "wood";
    public static string ironText = "iron";
    public static string crystalText = "crystal";
    public static string potionText = "potion";
    public static string orbText = "orb";
    public static string skullText = "skull";
    public static string starText = "star";
    public static string friendsText = "friends";
    public static string dailyText = "daily";
    public static string discountRingText = "+10% coins in shop";
    public static string saveDogFirstText = "Save your dog thats beneath the locks before you defeat the minions!";
    public static string newBussinesText = "You have got a new Business!";
    public static string teleportToText = "Teleport to Level #";
    public static string coinsText = "coins";
    public static string daily20Text = "Pass 20 Daily quests to receive this great reward";
    public static string weekly5Text = "Pass 5 Weekly quests to receive this great reward";
    public static string upgradeText = "Upgrade";
    /// <summary>
    /// This default does not survive RefreshTexts. After loading, and again after Arabic reshaping,
    /// RefreshTexts copies coinsAreReady into this field, so the shown value is coinsAreReady's
    /// text.
    /// </summary>
    public static string bussinesCollectText = "Your Business is ready to collect!";
    public static string extraSpecialText = "Creat one Free Special!";
    public static string pausedText = "Pause";
    public static string quitText = "Quit";
    public static string mainMenuText = "Main Menu";
    public static string backToMapText = "Back To Map";
    public static string restartText = "Restart";
    public static string questLogText = "Quest Log";
    public static string turnsText = "Turns";
    public static string secondsText = "Seconds";
    public static string scoreToReachText = "Score To Reach";
    public static string levelsDownText = "Levels Down";
    public static string fireBallsText = "fireBalls";
    public static string leavesToPickText = "Leaves to pick";
    public static string saveText = "Save";
    public static string gateText = "Gate";
    public static string portalText = "Portal";
    public static string caveText = "Cave";
    public static string kingOfTheRegionText = "King of the Region";
    public static string mostHighScoresText = "Most highscores";
    public static string redText = "Red";
    public static string blueText = "Blue";
    public static string greenText = "Green";
    public static string brownText = "Brown";
    public static string yellowText = "Yellow";
    public static string purpleText = "Purple";
    public static string weeeklyEventRewardText = "Weekly Event Reward";
    public static string dailyEventRewardText = "Daily Event Reward";
    public static string hireText = "Hire";
    public static string inviteNewText = "Invite a new friend to help you clear out this levels, and find the hidden treasure!";
    public static string shareText = "Share";
    public static string passedAFriendText = "I have passed you on level # in Fantasy match 3";
    public static string passedAllFriendsText = "You have surpass all your friends!!!!";
    public static string comingSoonText = "Coming Soon!";
    public static string comingSoonLongText = "More levels and rest of this epic story will be out in few days!!! And until then try to collect every star, and find all the treasures!!!";
    public static string onlyForMembers = "Member only! Others have to pay the ticket!!!";
    public static string removeAdsText = "Remov Ads!";
    public static string ticketText = "Ticket";
    public static string dailyEventReadyText = "Daily Event is ready!!!";
    public static string weeklyEventReadyText = "Please Hurry!!! A Enemy? is attacking a village!!!";
    public static string maximumlivesText = "You have maximum lives!";
    public static string noVideoText = "No videos avaiable!";
    /// <summary>
    /// The rocket, balance and dig tutorial texts share one default and only differ when the XML
    /// supplies distinct elements for them.
    /// </summary>
    public static string rocketTutorialText= "Stop the fireballs before they reach the top!";
    public static string balanceTutorialText ="Stop the fireballs before they reach the top!";
    public static string digTutorialText ="Stop the fireballs before they reach the top!";
    /// <summary>
    /// At the end of every RefreshTexts its current value is copied into bussinesCollectText, so
    /// this text is what both fields show.
    /// </summary>
    public static string coinsAreReady = "Thank you for saving me,i couldnt defeat him myself. Here is your weapon back!!";
    /// <summary>
    /// Same default as coinsAreReady, but a separate field with its own XML element, so it is not
    /// copied anywhere.
    /// </summary>
    public static string stealResultText = "Thank you for saving me,i couldnt defeat him myself. Here is your weapon back!!";

    void Awake()
    {
        // Records this instance as the static access point. A later instance's Awake replaces it.
        activeObject = this;
        // Must run before RefreshTexts, which walks this array. It lists public fields of any
        // type, and RefreshTexts keeps only the string ones.
        fields = this.GetType().GetFields();
        // Gives the GameObject a fixed name, whatever it was called in the scene.
        transform.name = "LanguageManager";
        // Keeps this object, and so the instance held in activeObject, alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
        // A saved choice under "choosenLanguage" overrides the "_en" default. Without the key, the
        // current static value stays.
        if (PlayerPrefs.HasKey("choosenLanguage"))
        {
            chosenLanguage = PlayerPrefs.GetString("choosenLanguage");
        }
        // Loads the texts for the chosen suffix at once, so from the end of Awake the static
        // fields hold the current language.
        RefreshTexts();
    }
    /// <summary>
    /// Maps a stored key to the text of the current language. Keys are field names, so a
    /// description saved under one language resolves to another language's text after a switch.
    /// Only two keys use extraData; every other matched key ignores it. An unlisted key, including
    /// an empty one, is returned unchanged, and a null key fails every comparison and comes back
    /// null.
    /// </summary>
    internal static string CreateQuestText(string eventDescription, string extraData)
    {
        // Each comparison is an exact, case-sensitive match against a field name, and the branch
        // returns that field's current value.
        if (eventDescription == "findTheTreasureText")
        {
            return findTheTreasureText;
        }
        else if (eventDescription == "bussinesCollectText")
        {
            // Returns bussinesCollectText, which RefreshTexts keeps equal to coinsAreReady, so
            // this key yields that text.
            return bussinesCollectText;
        }
        else if (eventDescription == "businessFinishedText")
        {
            return businessFinishedText;
        }
        else if (eventDescription == "newBussinesText")
        {
            return newBussinesText;
        }
        else if (eventDescription == "strangePlaceMessageText")
        {
            return strangePlaceMessageText;
        }
        else if (eventDescription == "stealMessageText")
        {
            return stealMessageText;
        }
        else if (eventDescription == "saveYourDogText")
        {
            return saveYourDogText;
        }
        else if (eventDescription == "passLevelText")
        {
            // ("passLevelText", "12") gives "Pass Level 12" with the English default. A null
            // extraData removes the "#" instead, since string.Replace treats a null replacement as
            // empty.
            return passLevelText.Replace("#", extraData);
        }
        else if (eventDescription == "defeatEnemyAtLevelText")
        {
            return defeatEnemyAtLevelText.Replace("#", extraData);
        }
        else if (eventDescription == "saveTheKingdomText")
        {
            return saveTheKingdomText;
        }
        else if (eventDescription == "tellHimAboutSwordText")
        {
            return tellHimAboutSwordText;
        }
        else
        {
            // Fallback returns the input itself, not a translation, so text that is not a listed
            // key is shown exactly as stored.
            return eventDescription;
        }
    }
    /// <summary>
    /// Can be called again after chosenLanguage changes to reload every text. It runs two guarded
    /// phases: positional XML assignment, then Arabic reshaping. A failure in either phase is
    /// caught and logged, and the steps after it still run, so the method does not throw from them.
    /// </summary>
    public void RefreshTexts()
    {
        try
        {
            // The resource path is built from the suffix, e.g. "_en" gives
            // "xmls/inGameText/Language_en". If no such resource exists, Resources.Load returns
            // null and the next line throws into the catch, leaving every text as it was.
            TextAsset xmlLanguage = (TextAsset)Resources.Load("xmls/inGameText/" + "Language" + chosenLanguage);
            // TextAsset.ToString returns the asset's text, which is parsed here as one XML
            // document whose root holds one child element per text.
            XElement loadedData = XElement.Parse(xmlLanguage.ToString());

            // Only direct children of the root count, in document order. Their element names are
            // not checked against the field names.
            IEnumerable<XElement> texts = loadedData.Elements();
            // Index into the XML children. It advances only when a field is filled, so the two
            // excluded string fields and the non-string fields use no element.
            int i = 0;
            for (int j = 0; j < this.fields.Length; j++)
            {
                // Non-string public fields such as activeObject are skipped, along with the two
                // strings excluded by name.
                if (this.fields[j].FieldType == typeof(string) && this.fields[j].Name != "chosenLanguage" && this.fields[j].Name != "badLanguages")
                {
                    // The instance argument of SetValue is ignored for static fields. If the XML
                    // has fewer children than there are string fields, ElementAt throws once i
                    // passes the end, and the remaining fields keep their previous values. Extra
                    // children beyond the last field are ignored.
                    this.fields[j].SetValue(this, texts.ElementAt(i++).Value);
                }
            }
        }
        catch (Exception e)
        {
            // Logs the exception message as a warning. Fields assigned before the failure keep the
            // loaded text, and the rest keep what they held.
            Debug.LogWarning("Doslo je do greske u parsiranju XML-a za jezike" + e.Message.ToString());
        }
        // Runs even when loading failed, so after this line bussinesCollectText equals
        // coinsAreReady, whatever the XML put into it.
        bussinesCollectText = coinsAreReady;
        try
        {
            //if we switch to arabic language we reverse text and flip it
            if (chosenLanguage == "_ar")
            {
                // Reshaping covers the same set of fields as loading, so it also reaches
                // bussinesCollectText, which already holds the unshaped coinsAreReady text.
                for (int j = 0; j < this.fields.Length; j++)
                {
                    if (this.fields[j].FieldType == typeof(string) && this.fields[j].Name != "chosenLanguage" && this.fields[j].Name != "badLanguages")
                    {
                        // Reads each field's current value and writes back the reshaped one.
                        this.fields[j].SetValue(this, FixText((string)this.fields[j].GetValue(this)));
                    }
                }
            }
        }
        catch
        {
            // A failure leaves the fields up to that point reshaped and the rest as loaded. The
            // exception detail is not logged here.
            Debug.LogWarning("Doslo je do greske pretvaranja tekstova u arapski");
        }
        // Copies coinsAreReady again after reshaping, so both fields end in the same final form:
        // reshaped for "_ar", plain otherwise.
        bussinesCollectText = coinsAreReady;

    }
    /// <summary>
    /// Wraps ArabicFixer.Fix with its two options fixed to false, so every text is converted the
    /// same way. RefreshTexts applies it to each string field when chosenLanguage is "_ar".
    /// </summary>
    private static string FixText(string text)
    {
        text = ArabicFixer.Fix(text, false, false);
        return text;
    }
    /// <summary>
    /// Reverses the order of the string's UTF-16 chars, e.g. "abc" becomes "cba". A null argument
    /// throws NullReferenceException at ToCharArray.
    /// </summary>
    public static string ReverseString(string s)
    {
        // Strings are immutable, so the chars are copied into a new array that can be reversed in
        // place and turned into a new string.
        char[] charArray = s.ToCharArray();
        Array.Reverse(charArray);
        return new string(charArray);
    }
}
