/*
 * Keeps the player's achievement progress in step between PlayerPrefs and the active Unity Social
 * platform for a Game Center sign-in, and links the account to the game's back ends. Start
 * restores the counters and flags but does not sign in. Once a result reaches
 * ProcessAuthentication, a success stores the name and id, loads the account through ParseManager
 * or App42Manager, starts the friend-list coroutine and fetches achievements to reconcile them
 * with the local values. Update then polls for player and friend pictures that arrive late.
 * ReportProgress and ReportLeaderboard send data only while InUsage is true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCentarManager : MonoBehaviour
{
    /// <summary>
    /// Lowered while Start reads PlayerPrefs and raised at its end and on both outcomes of
    /// ProcessAuthentication. It is true after a failed sign-in too, so it does not mean a friend
    /// list exists.
    /// </summary>
    public bool friendsReady = true;
    /// <summary>
    /// Counters in the game's own units; ProcessLoadedAchievements converts them to and from the
    /// platform's percentages.
    /// </summary>
    public int sheepNumber;
    public int firstStars;
    public int adventurer;
    public int explorer;
    /// <summary>
    /// After Start, this class changes these flags only while they are false, so a reached
    /// milestone is never cleared by platform data.
    /// </summary>
    public bool defeatBoss1;
    public bool teleporter;
    public bool biznsOpen;
    public bool saveDog;
    public bool society;
    public bool treasure;
    /// <summary>
    /// Set only when the friend list loads successfully; until then Update skips all picture
    /// polling.
    /// </summary>
    private bool isGameScentarActive = false;
    /// <summary>
    /// Static so other code can read the player's name and id without the instance; LogOut empties
    /// both.
    /// </summary>
    public static string userID;
    public static string userName;
    public bool loginInProgres = false;

    public static GameCentarManager activeObject;

    /// <summary>
    /// Backs InUsage; set by a successful authentication and checked before any progress or score
    /// is sent.
    /// </summary>
    private bool inUsage = false;
    [HideInInspector]
    public Sprite userPicture;
    /// <summary>
    /// Raised by SetCheckFriendImage two seconds after a friend without a picture is seen, and
    /// consumed by the next Update.
    /// </summary>
    private bool checkFriends = false;
    private List<FriendsInfo> friends;
    private bool waitForPicture = false;


    // Use this for initialization
    private void Start()
    {
        name = GetType().ToString();
        // Only the first instance survives scene loads; a duplicate is destroyed and returns
        // before reading PlayerPrefs.
        if (activeObject == null)
        {
            DontDestroyOnLoad(gameObject);
            activeObject = this;
        }
        else if (activeObject != this)
        {
            Destroy(gameObject);
            return;
        }
        friendsReady = false;
        // GetInt returns 0 for a key never written, so a fresh install starts at zero with every
        // flag false. Flags are stored as ints, and any non-zero value reads as true.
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
        friendsReady = true;
        // Start makes the same App42Manager.DontLoad call as the failed-authentication branch.
        App42Manager.Instance.DontLoad("GameCentar");
    }
    /// <summary>
    /// On success the name and id are stored first, because App42Manager.LoadData receives userID.
    /// </summary>
    void ProcessAuthentication(bool success)
    {
        if (success)
        {

            userName = Social.Active.localUser.userName;
            userID = Social.Active.localUser.id;
            // OverrideParseGameCentar chooses the back end: ParseManager when false, otherwise
            // App42Manager keyed by "gameCentarId".
            if (!App42Manager.Instance.OverrideParseGameCentar)
            {
                ParseManager.activeObject.LoadWithGameCentar();
            }
            else
            {
                App42Manager.Instance.LoadData("gameCentarId", userID);
            }
            if (PlayerPrefs.HasKey("CancelGameCentar"))
            {
                PlayerPrefs.DeleteKey("CancelGameCentar");
            }
            InUsage = true;
            Debug.Log("Slikaaaaaaaaaaaaa");
            // If the platform has no picture yet, waitForPicture lets Update build it later, but
            // only after the friend list has loaded.
            if (Social.Active.localUser.image != null)
            {
                Debug.Log("imaaaaaaaaa Slikaaaaaaaaaaaaa");

                userPicture = Sprite.Create(Social.Active.localUser.image, new Rect(0, 0, Social.Active.localUser.image.width, Social.Active.localUser.image.height), Vector2.one * .5f);
            }
            else
            {
                Debug.Log("nemaaas Slikaaaaaaaaaaaaa");

                waitForPicture = true;
            }
            if (!App42Manager.Instance.OverrideParseGameCentar)
            {
                ParseManager.activeObject.LoadWithGameCentar();
            }
            else
            {
                App42Manager.Instance.LoadData("gameCentarId", userID);
            }
            friendsReady = true;
            // Returns at once; the coroutine waits for ParseManager before asking the platform for
            // friends.
            GetFriends();
            Debug.Log("Authenticated, checking achievements");

            // Request loaded achievements, and register a callback for processing them
            Social.Active.LoadAchievements(ProcessLoadedAchievements);
        }
        else
        {
            Debug.Log("Failed to authenticate");
            friendsReady = true;
            App42Manager.Instance.DontLoad("GameCentar");
        }
    }

    public void OpenAchivements()
    {
        Social.ShowAchievementsUI();
    }
    private void GetFriends()
    {

        StartCoroutine(GetUserFriends());
    }

    public bool InUsage { get { return inUsage; } private set { inUsage = value; } }

    /// <summary>
    /// Waits one frame, then yields every frame until ParseManager.gameCentarReady is true. If that
    /// flag never turns true, the friend request is never sent.
    /// </summary>
    IEnumerator GetUserFriends()
    {
        yield return null;
        while (!ParseManager.activeObject.gameCentarReady)
        {
            yield return null;
        }
        Social.Active.localUser.LoadFriends(success =>
        {
            Debug.Log(" [Play Games Plugin DLL] askfriends!! " + success);
            if (success)
            {
                isGameScentarActive = true;
                bool toCheckFriends = false;
                Debug.Log(" [Play Games Plugin DLL] Friends!! " + Social.Active.localUser.friends.Length);
                // A fresh list each time, one entry per platform friend. The sprite is left unset
                // when the picture has not downloaded yet.
                friends = new List<FriendsInfo>();
                foreach (var pers in Social.Active.localUser.friends)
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

                // Later picture updates go into ParseManager.activeObject.friendsList, not into
                // this list.
                ParseManager.activeObject.AddFriendsFromGameCentar(friends);
                if (toCheckFriends)
                {
                    // Invoke finds SetCheckFriendImage by its name string, so renaming that method
                    // silently stops the picture retries.
                    Invoke("SetCheckFriendImage", 2.0f);
                }

            }
        });
    }

    /// <summary>
    /// Reconciles each achievement in both directions: a higher platform value overwrites the local
    /// field, a higher local value is reported, and equal values do nothing. Ids matching none of
    /// the GlobalVariables strings are ignored.
    /// </summary>
    private void ProcessLoadedAchievements(IAchievement[] achs)
    {
        foreach (var ach in achs)
        {
            if (ach.id == GlobalVariables.gameCentarSheepString)
            {
                if (sheepNumber < (int)ach.percentCompleted)
                {
                    sheepNumber = (int)ach.percentCompleted;
                }
                else if (sheepNumber > (int)ach.percentCompleted)
                {
                    ReportProgress(ach.id, sheepNumber);
                }
            }
            if (ach.id == GlobalVariables.gameCentarStarsString)
            {
                // The cast binds to percentCompleted before the arithmetic. So 50 percent gives 50
                // * 3 / 10 = 15 stars, reported back as 15 * 10 / 3 = 50. Remainders drop: 55
                // percent gives 16, reported back as 53.
                if (firstStars < (int)ach.percentCompleted * 3 / 10)
                {
                    firstStars = (int)ach.percentCompleted * 3 / 10;
                }
                else if (firstStars > (int)ach.percentCompleted * 3 / 10)
                {
                    ReportProgress(ach.id, firstStars * 10 / 3);
                }
            }
            if (ach.id == GlobalVariables.gameCentarAdventurerString)
            {
                // One step is 10 percent: 70 gives 7, reported back as 70; 45 reads as 4.
                if (adventurer < (int)ach.percentCompleted / 10)
                {
                    adventurer = (int)ach.percentCompleted / 10;
                }
                else if (adventurer > (int)ach.percentCompleted / 10)
                {
                    ReportProgress(ach.id, adventurer * 10);
                }
            }
            if (ach.id == GlobalVariables.gameCentarExplorerString)
            {
                // One step is 20 percent: 60 gives 3, reported back as 60.
                if (explorer < (int)ach.percentCompleted / 20)
                {
                    explorer = (int)ach.percentCompleted / 20;
                }
                else if (explorer > (int)ach.percentCompleted / 20)
                {
                    ReportProgress(ach.id, explorer * 20);
                }
            }
            if (ach.id == GlobalVariables.gameCentarSaveDogString)
            {
                // A false flag copies the platform's completed state, and a true flag the platform
                // shows as incomplete is reported as 100 percent. The flags below repeat this
                // pattern.
                if (!saveDog)
                {
                    saveDog = ach.completed;
                }
                else if (saveDog && !ach.completed)
                {
                    ReportProgress(ach.id, 100);
                }
            }
            if (ach.id == GlobalVariables.gameCentarBusinessManString)
            {
                if (!biznsOpen)
                {
                    biznsOpen = ach.completed;
                }
                else if (biznsOpen && !ach.completed)
                {
                    ReportProgress(ach.id, 100);
                }
            }
            if (ach.id == GlobalVariables.gameCentarTreasureHunterString)
            {
                if (!treasure)
                {
                    treasure = ach.completed;
                }
                else if (treasure && !ach.completed)
                {
                    ReportProgress(ach.id, 100);
                }
            }
            if (ach.id == GlobalVariables.gameCentarSocietyString)
            {
                if (!society)
                {
                    society = ach.completed;
                }
                else if (society && !ach.completed)
                {
                    ReportProgress(ach.id, 100);
                }
            }
            if (ach.id == GlobalVariables.gameCentarTeleporterString)
            {
                if (!teleporter)
                {
                    teleporter = ach.completed;
                }
                else if (teleporter && !ach.completed)
                {
                    ReportProgress(ach.id, 100);
                }
            }
            if (ach.id == GlobalVariables.gameCentarBossString)
            {
                if (!defeatBoss1)
                {
                    defeatBoss1 = ach.completed;
                }
                else if (defeatBoss1 && !ach.completed)
                {
                    ReportProgress(ach.id, 100);
                }
            }
        }
    }

    /// <summary>
    /// Requires both InUsage and a still-authenticated user; the report's outcome is ignored.
    /// </summary>
    public void ReportLeaderboard(int val)
    {
        if (InUsage && Social.Active.localUser.authenticated)
        {
            Social.Active.ReportScore(val, GlobalVariables.gameCentarLeaderboardString,
                (bool success) =>
                {
                });
        }
    }

    private void Update()
    {
        if (isGameScentarActive)
        {
            if (waitForPicture && Social.Active.localUser.image != null)
            {
                userPicture = Sprite.Create(Social.Active.localUser.image, new Rect(0, 0, Social.Active.localUser.image.width, Social.Active.localUser.image.height), Vector2.one * .5f);
                waitForPicture = false;
                // An existing App42Manager.userSprite is kept, not replaced.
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
    /// Matches platform friends to friendsList entries by gameCenterID and fills missing sprites at
    /// 200 pixels per unit. While any matched friend still lacks a picture, another check follows
    /// two seconds later. Friends with no matching entry do not keep retries going.
    /// </summary>
    private void CheckFriendsPictures()
    {
        bool botCheck = false;
        foreach (var pers in Social.Active.localUser.friends)
        {
            for (int i = 0; i < ParseManager.activeObject.friendsList.Count; i++)
            {
                if (pers.id == ParseManager.activeObject.friendsList[i].gameCenterID)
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

    private void SetCheckFriendImage()
    {
        checkFriends = true;
    }

    /// <summary>
    /// Calls made before sign-in are dropped, not queued, and failures are only logged.
    /// </summary>
    internal void ReportProgress(string gameCentarString, int v)
    {
        if (InUsage)
        {
            Social.Active.ReportProgress(gameCentarString, v, (bool success) =>
            {
                if (!success)
                {
                    Debug.Log("ScoreEEEEEEEEEEEEEEE#######" + success);
                }
            });
        }
    }

    /// <summary>
    /// Only the static name and id are cleared; InUsage and the loaded values stay.
    /// </summary>
    internal void LogOut()
    {
        userID = userName = string.Empty;
    }
}
