/*
 * Keeps the player's achievement progress in step with Google Play Games and links the signed-in
 * account to the game's back ends. Start activates PlayGamesPlatform, restores counters and flags
 * from PlayerPrefs, and signs in automatically unless a CancelGoogle marker is saved. A successful
 * LoginGoogle stores the name, id and picture, loads the account through ParseManager or
 * App42Manager, starts the friend coroutine and pulls achievements to raise the local values.
 * Update polls for late pictures, and the reporting methods send data only while the inUsage field
 * is true.
 */
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GoogleManager : MonoBehaviour
{
    /// <summary>
    /// Lowered in Start. Each branch of the sign-in callback, the catch block and the skipped-login
    /// path raise it again, so it marks that the attempt finished, not that friends loaded.
    /// </summary>
    public bool friendsReady = true;
    public int sheepNumber;
    public int firstStars;
    public int adventurer;
    public int explorer;
    public bool defeatBoss1;
    public bool teleporter;
    public bool biznsOpen;
    public bool saveDog;
    public bool society;
    public bool treasure;
    /// <summary>
    /// Set only when the friend list loads successfully; Update does nothing before then.
    /// </summary>
    private bool isGoogleActive = false;
    public static string userID;
    public static string userName;
    public bool loginInProgres = false;

    /// <summary>
    /// Each instance's Start overwrites this reference, so the latest one to start wins.
    /// </summary>
    public static GoogleManager activeObject;

    /// <summary>
    /// Set by a successful sign-in; ReportLeaderboard, ReportProgress and IncrementProgress check
    /// it first.
    /// </summary>
    private bool inUsage = false;
    [HideInInspector]
    public Sprite userPicture;
    private InvitationReceivedDelegate delegat1;
    private MatchDelegate delegat2;
    private bool checkFriends = false;
    private List<FriendsInfo> friends;
    private bool waitForPicture = false;


    // Use this for initialization
    private void Start()
    {
        name = GetType().ToString();
        activeObject = this;
        DontDestroyOnLoad(gameObject);
        // Select the Google Play Games platform as our social platform
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        friendsReady = false;
        adventurer = PlayerPrefs.GetInt("adventurer");
        explorer = PlayerPrefs.GetInt("explorer");
        firstStars = PlayerPrefs.GetInt("firstStars");
        sheepNumber = PlayerPrefs.GetInt("sheepNumber");
        defeatBoss1 = PlayerPrefs.GetInt("defeatBoss1") == 0 ? false : true;
        teleporter = PlayerPrefs.GetInt("teleporter") == 0 ? false : true;
        biznsOpen = PlayerPrefs.GetInt("biznsOpen") == 0 ? false : true;
        saveDog = PlayerPrefs.GetInt("saveDog") == 0 ? false : true;
        society = PlayerPrefs.GetInt("society") == 0 ? false : true;
        treasure = PlayerPrefs.GetInt("treasure") == 0 ? false : true;
        // CancelGoogle is written by every failed or aborted sign-in and deleted by a successful
        // one. After a failure, launches skip the automatic sign-in until a later LoginGoogle
        // succeeds.
        if (!PlayerPrefs.HasKey("CancelGoogle"))
        {   
            LoginGoogle();
        }
        else
        {
            friendsReady = true;
            App42Manager.Instance.DontLoad("Google");
        }
    }

    /// <summary>
    /// Adds v to the event with the given id, with no sign-in check.
    /// </summary>
    internal void NewEvent(string id, uint v)
    {
        PlayGamesPlatform.Instance.Events.IncrementEvent(id, v);
    }

    /// <summary>
    /// When signed out, this starts a sign-in instead of showing the list, so the player must call
    /// it again.
    /// </summary>
    public void OpenAchivements()
    {

        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowAchievementsUI();
        }
        else
        {
            LoginGoogle();
        }
    }
    /// <summary>
    /// When already signed in, this opens the leaderboard UI and returns without reloading any
    /// data.
    /// </summary>
    public void LoginGoogle()
    {
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
            return;
        }
        Debug.Log(" [Play Games Plugin DLL] LOGIN CALL!! ");
        try
        {
            PlayGamesPlatform.Instance.localUser.Authenticate((bool success) =>
            {
                Debug.Log(" [Play Games Plugin DLL] FINISH!!");
                if (success)
                {
                    // Success records autoLoginGoogle and removes CancelGoogle, re-enabling the
                    // automatic sign-in in Start.
                    PlayerPrefs.SetInt("autoLoginGoogle", 1);
                    if (PlayerPrefs.HasKey("CancelGoogle"))
                    {
                        PlayerPrefs.DeleteKey("CancelGoogle");
                    }
                    inUsage = true;
                    Debug.Log(" [Play Games Plugin DLL] SUCCESSFUL LOGIN!! ");
                    userName = PlayGamesPlatform.Instance.localUser.userName;
                    userID = PlayGamesPlatform.Instance.localUser.id;
                    Debug.Log("Slikaaaaaaaaaaaaa");
                    // If no picture has arrived yet, Update builds it later, once the friend list
                    // has loaded.
                    if (PlayGamesPlatform.Instance.localUser.image != null)
                    {
                        Debug.Log("imaaaaaaaaa Slikaaaaaaaaaaaaa");

                        userPicture = Sprite.Create(PlayGamesPlatform.Instance.localUser.image, new Rect(0, 0, PlayGamesPlatform.Instance.localUser.image.width, PlayGamesPlatform.Instance.localUser.image.height), Vector2.one * .5f);
                    }
                    else
                    {
                        Debug.Log("nemaaas Slikaaaaaaaaaaaaa");

                        waitForPicture = true;
                    }

                    Debug.Log(" [Play Games Plugin DLL] Oceee!! " + PlayGamesPlatform.Instance.localUser.id + "##" + PlayGamesPlatform.Instance.localUser.userName);
                    
                    // userID is assigned above because App42Manager.LoadData receives it under
                    // "googleId"; otherwise ParseManager loads the account.
                    if (!App42Manager.Instance.OverrideParseGoogle)
                    {
                        ParseManager.activeObject.LoadWithGoogle();
                    }
                    else
                    {
                        App42Manager.Instance.LoadData("googleId", userID);
                    }
                    friendsReady = true;
                    // Both finish later: GetFriends waits for ParseManager.googleReady, and
                    // CheckAchievements waits for the platform callback.
                    GetFriends();
                    CheckAchievements();
                }
                else
                {
                    friendsReady = true;
                    PlayerPrefs.SetInt("CancelGoogle", 1);
                    Debug.Log(" [Play Games Plugin DLL] Not LOGIN!!");
                    App42Manager.Instance.DontLoad("Google");
                }
            });
        }
        catch {
            Debug.Log(" [Play Games Plugin DLL] IOS ERROR!!");
            friendsReady = true;
            PlayerPrefs.SetInt("CancelGoogle", 1);
            App42Manager.Instance.DontLoad("Google");
        }

    }

    private void GetFriends()
    {
        
        StartCoroutine(GetUserFriends());
        
    }

    /// <summary>
    /// Yields one frame, then every frame until ParseManager.googleReady is true, before requesting
    /// friends.
    /// </summary>
    IEnumerator GetUserFriends()
    {
        Debug.Log(" [Play Games Plugin DLL] askfriends!! ");
        yield return null;
        while (!ParseManager.activeObject.googleReady)
        {
            yield return null;
        }
        Debug.Log(" [Play Games Plugin DLL] askfriends!! ");
        // On failure nothing is set, so isGoogleActive stays false and Update never polls.
        PlayGamesPlatform.Instance.LoadFriends(PlayGamesPlatform.Instance.localUser, success =>
        {
            Debug.Log(" [Play Games Plugin DLL] askfriends!! " + success);
            if (success)
            {
                isGoogleActive = true;
                bool toCheckFriends = false;
                Debug.Log(" [Play Games Plugin DLL] Friends!! " + PlayGamesPlatform.Instance.localUser.friends.Length);
                // One entry per friend; a missing picture leaves the sprite unset and schedules a
                // recheck.
                friends = new List<FriendsInfo>();
                foreach (var pers in PlayGamesPlatform.Instance.localUser.friends)
                {
                    FriendsInfo info;
                    info = new FriendsInfo();
                    info.name = pers.userName;
                    info.id = pers.id;
                    if (pers.image != null)
                    {
                        info.sprite = Sprite.Create(pers.image, new Rect(0, 0, pers.image.width, pers.image.height), Vector2.one * .5f);
                    }
                    else
                    {
                        toCheckFriends = true;
                    }
                    friends.Add(info);

                }

                ParseManager.activeObject.AddFriendsFromGoogle(friends);
                if (toCheckFriends)
                {
                    // Invoke finds SetCheckFriendImage by its name string, two seconds from now.
                    Invoke("SetCheckFriendImage", 2.0f);
                }
             
            }
        });
    }

    /// <summary>
    /// Needs both inUsage and a still-authenticated user; the result is ignored.
    /// </summary>
    public void ReportLeaderboard(int val)
    {
        if (inUsage && PlayGamesPlatform.Instance.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportScore(val, GlobalVariables.googleLeaderboardString,
                (bool success) =>
                {
                });
        }
    }

    public bool InUsage { get; internal set; }

    // Google Play Games has no wall to post on: the brag ("passed you on level #", the text Facebook posts) goes to
    // the Android activity with the friend's id, as the game's other native calls do (AndroidExtension).
    internal void BragOnFriendsWall(string friendID, string loadLevel)
    {
        // The argument is the friend id, a "|" separator, then the localized text with every "#"
        // replaced by loadLevel.
        AndroidExtension.CallMethod("BragToFriend", friendID + "|" + LanguageManager.passedAFriendText.Replace("#", loadLevel));
    }

    /// <summary>
    /// Turns a late player picture into a sprite and offers it to App42Manager only if that has
    /// none yet. Also runs a pending friend-picture check.
    /// </summary>
    private void Update()
    {
        if (isGoogleActive)
        {
            if (waitForPicture && PlayGamesPlatform.Instance.localUser.image != null)
            {
                userPicture = Sprite.Create(PlayGamesPlatform.Instance.localUser.image, new Rect(0, 0, PlayGamesPlatform.Instance.localUser.image.width, PlayGamesPlatform.Instance.localUser.image.height), Vector2.one * .5f);
                waitForPicture = false;
                if (App42Manager.Instance.userSprite == null)
                {
                    App42Manager.Instance.userSprite = userPicture;
                }
            }
            if (checkFriends)
            {
                checkFriends = false;
                CheckFriendsPictures();
            }
        }
    }

    /// <summary>
    /// Matches friends by googleID and fills missing sprites at 200 pixels per unit. While any
    /// matched friend still lacks a picture, another check is scheduled two seconds later.
    /// </summary>
    private void CheckFriendsPictures()
    {
        bool botCheck = false;
        foreach (var pers in PlayGamesPlatform.Instance.localUser.friends)
        {
            for (int i = 0; i < ParseManager.activeObject.friendsList.Count; i++)
            {
                if (pers.id == ParseManager.activeObject.friendsList[i].googleID)
                {
                    if (ParseManager.activeObject.friendsList[i].sprite == null && pers.image != null)
                    {
                        ParseManager.activeObject.friendsList[i].sprite = Sprite.Create(pers.image, new Rect(0, 0, pers.image.width, pers.image.height), Vector2.one * .5f, 200.0f);
                    }
                    if (pers.image == null)
                    {
                        botCheck = true;
                    }
                }
            }
        }
        if (botCheck)
        {
            Invoke("SetCheckFriendImage", 2.0f);
        }
    }

    /// <summary>
    /// Only raises the flag, so the check itself runs inside Update.
    /// </summary>
    private void SetCheckFriendImage()
    {
        checkFriends = true;
    }

    /// <summary>
    /// Sets a percentage. Calls made before sign-in are dropped, and failures are only logged.
    /// </summary>
    internal void ReportProgress(string googleString, int v)
    {
        if (inUsage)
        {
            PlayGamesPlatform.Instance.ReportProgress(googleString, v, (bool success) =>
            {
                if (!success)
                {
                    Debug.Log("ScoreEEEEEEEEEEEEEEE#######" + success);
                }
            });
        }
    }

    /// <summary>
    /// Adds v steps to an incremental achievement instead of setting a percentage, with the same
    /// guard and logging.
    /// </summary>
    internal void IncrementProgress(string googleString, int v)
    {
        if (inUsage)
        {
            PlayGamesPlatform.Instance.IncrementAchievement(googleString, v, (bool success) =>
            {
                if (!success)
                {
                    Debug.Log("ScoreEEEEEEEEEEEEEEE#######" + success);
                }
            });
        }
    }

    /// <summary>
    /// Runs once after sign-in and only raises local values: a counter takes a higher platform
    /// value, and a false flag copies completed. Nothing is reported back or saved to PlayerPrefs
    /// here.
    /// </summary>
    private void CheckAchievements()
    {
        PlayGamesPlatform.Instance.LoadAchievements(achs =>
         {
             foreach (var ach in achs)
             {
                 if (ach.id == GlobalVariables.googleSheepString)
                 {
                     if (sheepNumber < (int)ach.percentCompleted)
                     {
                         sheepNumber = (int)ach.percentCompleted;
                     }
                 }
                 if (ach.id == GlobalVariables.googleStarsString)
                 {
                     // The cast applies before the arithmetic: 50 percent gives 50 * 3 / 10 = 15
                     // stars.
                     if (firstStars < (int)ach.percentCompleted * 3 / 10)
                     {
                         firstStars = (int)ach.percentCompleted * 3 / 10;
                     }
                 }
                 if (ach.id == GlobalVariables.googleAdventurerString)
                 {
                     // One step is 10 percent, so 45 percent reads as 4.
                     if (adventurer < (int)ach.percentCompleted / 10)
                     {
                         adventurer = (int)ach.percentCompleted / 10;
                     }
                 }
                 if (ach.id == GlobalVariables.googleExplorerString)
                 {
                     // One step is 20 percent, so 60 percent reads as 3.
                     if (explorer < (int)ach.percentCompleted / 20)
                     {
                         explorer = (int)ach.percentCompleted / 20;
                     }
                 }
                 if (ach.id == GlobalVariables.googleSaveDogString)
                 {
                     if (!saveDog)
                     {
                         saveDog = ach.completed;
                     }
                 }
                 if (ach.id == GlobalVariables.googleBusinessManString)
                 {
                     if (!biznsOpen)
                     {
                         biznsOpen = ach.completed;
                     }
                 }
                 if (ach.id == GlobalVariables.googleTreasureHunterString)
                 {
                     if (!treasure)
                     {
                         treasure = ach.completed;
                     }
                 }
                 if (ach.id == GlobalVariables.googleSocietyString)
                 {
                     if (!society)
                     {
                         society = ach.completed;
                     }
                 }
                 if (ach.id == GlobalVariables.googleTeleporterString)
                 {
                     if (!teleporter)
                     {
                         teleporter = ach.completed;
                     }
                 }
                 if (ach.id == GlobalVariables.googleBossString)
                 {
                     if (!defeatBoss1)
                     {
                         defeatBoss1 = ach.completed;
                     }
                 }
             }
         });
    }
       

    /// <summary>
    /// Signs out of Play Games and empties the static name and id; inUsage is not changed here.
    /// </summary>
    internal void LogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
        userID = userName = string.Empty;
    }
}
