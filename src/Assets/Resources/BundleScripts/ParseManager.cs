/*
 * Keeps a player's saved progress in step between the device's PlayerPrefs store and three Parse
 * classes: one UserInfo row per player, plus LevelDataTable and FastTable rows whose "key" field
 * holds that row's object id. FacebookLoad, GoogleLoad and GameCentarLoad look the player up by
 * platform id, then adopt a server row, create one, or flag a found row for merging. WaitAndSetUp
 * waits for that callback, reconciles fields, loads the extra tables and sets parseActive. The
 * busy flag lets one such flow run at a time and holds back SetValue, UploadValues and Save
 * meanwhile. Friend lookups fill friendsList, and requests are appended to a recipient's
 * incomingRequests string.
 */
using System;
using UnityEngine;
using Parse;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using Facebook.Unity;
using GooglePlayGames;


/// <summary>
/// Scene-persistent singleton that owns the Parse objects for the signed-in player. Every server
/// call is started here and finishes in a ContinueWith continuation with no scheduler given, so it
/// runs on the default task scheduler; results come back through flags that coroutines poll once
/// per frame.
/// </summary>
public class ParseManager : MonoBehaviour
{
    public Sprite userSprite;
    /// <summary>
    /// True once WaitAndSetUp or PrepearMerge has finished. UploadValues and Save do nothing while
    /// it is false, and BoughtInApp attaches the buyer id only when it is true; LogOut, or a setup
    /// that ends with no UserInfo row, clears it.
    /// </summary>
    [HideInInspector]
    public bool parseActive;
    /// <summary>
    /// Display name sent with requests and push texts. For a Facebook row created here it is the
    /// first name, while the row's name field gets the full name.
    /// </summary>
    [HideInInspector]
    public string userName;
    /// <summary>
    /// Object id of the current UserInfo row, kept in a static field and written into requests and
    /// purchase rows. For a row created in this class it is read right after construction, before
    /// the first SaveAsync has run.
    /// </summary>
    private static string objectID;
    /// <summary>
    /// The player's UserInfo row; null means no account is loaded. Each login callback either
    /// adopts a server row into it or creates a new one, or, when it is already set, keeps it and
    /// stamps the new platform id onto it.
    /// </summary>
    private ParseObject userInfo;
    /// <summary>
    /// FastTable row keyed by the UserInfo id. It holds the _fast_ values that SetValue writes
    /// straight through, such as coins_fast_, and is loaded or created by GetExtraTables.
    /// </summary>
    private ParseObject fastTable;
    /// <summary>
    /// LevelDataTable row keyed by the UserInfo id, holding levelData_ values. GetExtraTables loads
    /// it, or builds a new one from local values when the server has none.
    /// </summary>
    private ParseObject levelDataTable;

    /// <summary>
    /// Friends found on the server through all three platforms, deduplicated by UserInfo object id.
    /// New entries start with stars and friendLastLevel at -1 until their level row is read.
    /// </summary>
    [HideInInspector]
    public List<GameUser> friendsList;

    /// <summary>
    /// Set in Awake; other scripts reach the manager through it.
    /// </summary>
    public static ParseManager activeObject;

    /// <summary>
    /// Per-platform readiness flags. Each login callback sets its own flag to true before it
    /// finishes, and DontLoad sets one without loading; WaitAndSetUp cancels its timeout and
    /// reloads SoundManager only when all three are true.
    /// </summary>
    [HideInInspector]
    public bool
        faceReady,
        googleReady,
        gameCentarReady;

    public List<GameUser> FriendsList
    {
        get { return friendsList; }
    }

    /// <summary>
    /// Server UserInfo row found for a platform id while another row was already loaded.
    /// WaitAndSetUp hands it to PrepearMerge when its id differs, and PrepearMerge clears it.
    /// </summary>
    private ParseObject helper;
    /// <summary>
    /// Set by a login callback together with helper; WaitAndSetUp resets it while deciding whether
    /// a merge is needed.
    /// </summary>
    private bool merge;

    /// <summary>
    /// Set by a login query's continuation and polled by WaitAndSetUp. Each Load method clears it
    /// before starting its coroutine, so a second login waits for its own lookup.
    /// </summary>
    private bool finished;

    /// <summary>
    /// True when a login adopted an existing server row. WaitAndSetUp then reconciles that row with
    /// PlayerPrefs; when false it pushes local values with GetAndUploadAllInfo instead.
    /// </summary>
    private bool hasServerInfo;

    /// <summary>
    /// Single-flow lock. The Load coroutines wait for it to clear and then take it. It is released
    /// when WaitAndSetUp stops for lack of a row, at the end of GetExtraTables, PrepearMerge and
    /// MergeAccounts, and in Save's level-table continuation.
    /// </summary>
    private bool busy;
    public bool Busy { get { return busy; } }

    /// <summary>
    /// Login rewards pending for a platform whose lookup found no row. WaitAndSetUp copies each
    /// non-zero amount into PlayerPrefs under a key of the same name and then zeroes it; the
    /// _ignore_ in those names keeps them out of the PlayerPrefs scans that upload local keys.
    /// </summary>
    int coinsToAddFace_ignore_, coinsToAddGoogle_ignore_, coinsToAddGameCentar_ignore_;

    /// <summary>
    /// Pending UserInfo changes from SetValue, keyed by field name so repeated writes keep only the
    /// last value; UploadValues applies and clears them.
    /// </summary>
    Dictionary<string,object> valuesToUpload;
    /// <summary>
    /// Same buffer for levelData_ keys, applied to levelDataTable.
    /// </summary>
    Dictionary<string,object> levelValuesToUpload;

    /// <summary>
    /// State for one SendRequest at a time: n is the request to deliver, help the recipient's row
    /// once found, and waitForIt stays true until the lookup continuation ends. A new SendRequest
    /// call replaces all three.
    /// </summary>
    private Request n;
    private ParseObject help;
    private bool waitForIt;
    /// <summary>
    /// Save adds one after each of its first two chained saves; check waits until it equals exactly
    /// 2.
    /// </summary>
    private int latFin;

    /// <summary>
    /// Names the GameObject after the class, publishes this instance as activeObject, where a later
    /// instance would replace it, and keeps the object across scene loads so running coroutines and
    /// pending buffers carry on.
    /// </summary>
    void Awake()
    {
        name = GetType().ToString();
        activeObject = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// GameCentar login entry point: clears finished and gameCentarReady so WaitAndSetUp and the
    /// all-ready check wait on this lookup, then starts the coroutine.
    /// </summary>
    public void LoadWithGameCentar()
    {
        finished = false;
        gameCentarReady = false;
        StartCoroutine(GameCentarLoad());
    }

    /// <summary>
    /// When the app is paused, buffered changes are pushed. UploadValues itself returns early while
    /// inactive or busy, and any exception is swallowed so pausing is not interrupted.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            try
            {
                UploadValues();
            }
            catch{

            }
        }
    }

    /// <summary>
    /// Sends a request of the given type to another player's UserInfo object id through
    /// SendRequest, with gateID travelling as the request data.
    /// </summary>
    public void AddCoinsToFriend(string id,string gateID,RequestType type)
    {
        SendRequest(id,gateID,type);
    }

    /// <summary>
    /// Marks a platform ready without loading it, so the all-ready check in WaitAndSetUp can still
    /// pass when the player skips that platform. Only the exact strings Google, Facebook and
    /// GameCentar have an effect.
    /// </summary>
    public void DontLoad(string who)
    {
        if (who == "Google")
        {
            googleReady = true;
        }
        if (who == "Facebook")
        {
            faceReady = true;
        }
        if (who == "GameCentar")
        {
            gameCentarReady = true;
        }
    }

    /// <summary>
    /// Starts the GameCentar friend lookup; results are added to friendsList in place.
    /// </summary>
    internal void AddFriendsFromGameCentar(List<FriendsInfo> friends)
    {
        StartCoroutine(FriendsCoroutineGameCentar(friends));
    }

    /// <summary>
    /// Works in two passes. First it runs one UserInfo query per friend by gameCentarId, each
    /// awaited before the next, adding a GameUser when no entry with that object id exists yet.
    /// Then, for every entry in friendsList, including ones found through other platforms, it reads
    /// that friend's LevelDataTable row and fills the star total, last level and per-level info.
    /// </summary>
    IEnumerator FriendsCoroutineGameCentar(List<FriendsInfo> friends)
    {
        foreach (var item in friends)
        {
            string sandsas = item.id;
            ParseQuery<ParseObject> query = ParseObject.GetQuery("UserInfo")
                    .WhereEqualTo("gameCentarId", sandsas);
            // Set as the continuation's last step in every branch, so an empty or failed query
            // still releases the wait below.
            bool finish = false;
            query.FindAsync().ContinueWith(t =>
                {
                    if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                    {
                        var result = t.Result;
                        if (result != null && result.Count() > 0 && result.ElementAt(0) != null)
                        {
                            ParseObject userInfo = result.ElementAt(0);
                            if (userInfo != null)
                            {
                                GameUser gu = new GameUser();
                                gu.levelsInfo = new Dictionary<string, ScoreAndStars>();
                                gu.gameCenterUser = true;
                                gu.gameCenterID = sandsas;
                                gu.name = item.name;

                                gu.gameCenterID = item.id;
                                gu.sprite = item.sprite;
                                gu.objectID = userInfo.ObjectId;

                                gu.friendLastLevel = -1;
                                gu.stars = -1;

                                // Deduplicates by object id, so a friend already found through
                                // another platform keeps the existing entry.
                                if (friendsList.Where(p => p.objectID == gu.objectID).Count() == 0)
                                {
                                    friendsList.Add(gu);
                                }
                            }
                        }
                    }

                    finish = true;
                });


            // Yields one frame at a time until the continuation has run, so the queries go out
            // strictly one after another.
            while (!finish)
            {
                yield return null;
            }
        }

        // Loops over the whole list, not only the friends just added, so every entry's level data
        // is read again on each call.
        for (int index = 0; index < friendsList.Count; index++)
        {
            GameUser gu = friendsList[index];
            string key = gu.objectID;
            ParseQuery<ParseObject> levelQuery = ParseObject.GetQuery("LevelDataTable")
                    .WhereEqualTo("key", key);
            bool finish2 = false;
            levelQuery.FindAsync().ContinueWith(tt =>
                {
                    if (tt.IsCompleted && !tt.IsFaulted && !tt.IsCanceled)
                    {
                        var levelResult = tt.Result;
                        if (levelResult.Count() > 0 && levelResult.ElementAt(0) != null)
                        {
                            ParseObject fastTable = levelResult.ElementAt(0);
                            if (fastTable != null)
                            {
                                int stars = 0;
                                // Replaces any earlier per-level info for this friend, so a repeat
                                // call does not hit duplicate keys in the Add below.
                                gu.levelsInfo = new Dictionary<string, ScoreAndStars>();
                                int lastLevel = 0;

                                // Walks levels 1 to GlobalVariables.lockedLevel, summing stars and
                                // remembering the last starred level; a missing stars key counts
                                // as 0. The first zero ends the walk unless i - 1 is one of the
                                // listed values, in which case a zero entry is stored and the walk
                                // goes on. Example: stars on 1 to 5 and none on 6 gives i - 1 = 5,
                                // below 20, so it stops with 1 to 5 stored and lastLevel 5. With 1
                                // to 40 starred and 41 empty, i - 1 is 40, so 41 is stored with 0
                                // stars and 42 is checked.
                                for (int i = 1; i <= GlobalVariables.lockedLevel; i++)
                                {
                                    int st = fastTable.ContainsKey("levelData_StarsLevel_" + i) ? fastTable.Get<int>("levelData_StarsLevel_" + i) : 0;
                                    if (st > 0)
                                    {
                                        stars += st;
                                        lastLevel = i;
                                    }

                                    // A level without stars gets score 0 without reading its score
                                    // key.
                                    int scor;
                                    if (st > 0)
                                    {
                                        scor = fastTable.Get<int>("levelData_HighScoreLevel_" + i);
                                    }
                                    else
                                    {
                                        scor = 0;
                                    }

                                    if (st == 0)
                                    {
                                        if (i - 1 < 20)
                                        {
                                            break;
                                        }
                                        else if ((i - 1 == 40) || (i - 1 == 60) || (i - 1 == 79) || (i - 1 == 98) 
                                            || (i - 1 == 117) || (i - 1 == 135) || (i - 1 == 155) || (i - 1 == 172))
                                        {
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                    ScoreAndStars sas = new ScoreAndStars();
                                    sas.stars = st;
                                    sas.score = scor;

                                    if (gu.levelsInfo == null)
                                    {
                                        gu.levelsInfo = new Dictionary<string, ScoreAndStars>();
                                    }
                                    // Keys use the stars field name, for example
                                    // levelData_StarsLevel_3, so callers look a level up by the
                                    // same name the table uses.
                                    gu.levelsInfo.Add("levelData_StarsLevel_" + i, sas);
                                }
                                // gu is the list's own GameUser object, so these assignments
                                // update the entry in friendsList directly.
                                gu.friendLastLevel = lastLevel;
                                gu.stars = stars;
                            }
                        }
                    }

                    finish2 = true;
                });

            while (!finish2)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Google counterpart of LoadWithGameCentar: resets finished and googleReady before starting
    /// GoogleLoad.
    /// </summary>
    public void LoadWithGoogle()
    {
        finished = false;
        googleReady = false;
        StartCoroutine(GoogleLoad());
    }

    /// <summary>
    /// Waits a frame and then until no other flow holds busy, takes busy, and queries UserInfo by
    /// the Google user id. The continuation settles userInfo one of three ways: adopt the found
    /// row, create a new row, or, when a row is already loaded, keep it and mark the found one for
    /// merging. WaitAndSetUp is started at once and waits on finished, which the continuation sets
    /// last.
    /// </summary>
    IEnumerator GoogleLoad()
    {
        yield return null;

        // Only one login or setup flow runs at a time; busy is released later by WaitAndSetUp,
        // GetExtraTables, PrepearMerge or MergeAccounts, not by this coroutine.
        while (busy)
        {
            yield return null;
        }

        busy = true;
        Debug.Log("PARSE : LOAD WITH GOOGLE START");

        ParseQuery<ParseObject> query = ParseObject.GetQuery("UserInfo")
                .WhereEqualTo("googleId", GoogleManager.userID);

        // A query with no match ends faulted with ObjectNotFound; the faulted branch checks that
        // code and then does the same work as the null-result branch further down.
        query.FirstAsync().ContinueWith(t =>
            {
                Debug.Log("PARSE : LOAD WITH GOOGLE CONTINE");
                Debug.Log("ASSS");
                // A cancelled lookup leaves userInfo as it was; only the ready flag changes, and
                // the closing lines still set finished.
                if (t.IsCanceled)
                {
                    googleReady = true;

                    Debug.Log("ASSS3");
                }
                else if (t.IsFaulted)
                {
                    googleReady = true;

                    Debug.Log("ASSS2 " + t.Exception.Message);

                    // Only an ObjectNotFound fault counts as a new player, judged from the first
                    // inner exception; any other fault leaves userInfo unchanged.
                    if (t.Exception.InnerExceptions[0] is ParseException && ((ParseException)t.Exception.InnerExceptions[0]).Code == ParseException.ErrorCode.ObjectNotFound)
                    {
                        Debug.Log("asdasda");


                        if (CoinsManager.activeObject != null)
                        {
                            // The reward is parked in the field and written to PlayerPrefs by
                            // WaitAndSetUp once the lookup has finished.
                            coinsToAddGoogle_ignore_ = GlobalVariables.googleLoginReward;
                        }
                        else
                        {
                            coinsToAddGoogle_ignore_ = GlobalVariables.googleLoginReward;
                        }

                        // A row from another platform is already loaded: the Google id is added to
                        // it and saved, so later Google logins find this same row, and helper is
                        // cleared so no merge happens.
                        if (userInfo != null)
                        {
                            helper = null;
                            userInfo["googleId"] = GoogleManager.userID;
                            googleReady = true;
                            userInfo.SaveAsync();

                            googleReady = true;
                        }
                        else
                        {
                            Debug.Log("userName GoogleManager.userName");
                            // No row anywhere: a new UserInfo is built locally and saved.
                            // hasServerInfo stays false, so WaitAndSetUp later copies the
                            // remaining local values onto it through GetAndUploadAllInfo.
                            userInfo = new ParseObject("UserInfo");
                            objectID = userInfo.ObjectId;
                            userInfo["googleId"] = GoogleManager.userID;
                            userInfo["name"] = GoogleManager.userName;
                            userName = GoogleManager.userName;
                            Debug.Log("userName GoogleManager.userName");
                            userInfo.SaveAsync();
                        }
                    }
                }
                else if (t.IsCompleted)
                {
                    Debug.Log("ASSS1");
                    ParseObject r = t.Result;
                    Debug.Log("ASSS2");
                    Debug.Log("AeeeeSSS1");
                    if (r != null)
                    {
                        Debug.Log("aaaaaa");
                        // A row exists for this Google id while another row is already loaded: the
                        // found row goes to helper and merge is set. WaitAndSetUp merges only when
                        // the two object ids differ.
                        if (userInfo != null)
                        {
                            Debug.Log("xxxxxxxx");
                            helper = r;
                            Debug.Log("start merge google");

                            userInfo["googleId"] = GoogleManager.userID;
                            googleReady = true;
                            merge = true;

                        }
                        else
                        {

                            Debug.Log("ppppppp");
                            // No row was loaded yet: the server row becomes the player's row, and
                            // hasServerInfo makes WaitAndSetUp reconcile it with PlayerPrefs. The
                            // name set below is a change on the row that goes out with its next
                            // save.
                            userInfo = r;

                            objectID = userInfo.ObjectId;
                            hasServerInfo = true;

                            userInfo["name"] = GoogleManager.userName;
                            userName = GoogleManager.userName;
                            Debug.Log("userName GoogleManager.userName");
                        }
                    }
                    else
                    {
                        Debug.Log("asdasda");
                        if (CoinsManager.activeObject != null)
                        {
                            coinsToAddGoogle_ignore_ = GlobalVariables.googleLoginReward;
                        }
                        else
                        {
                            coinsToAddGoogle_ignore_ = GlobalVariables.googleLoginReward;
                        }

                        if (userInfo != null)
                        {
                            helper = null;
                            userInfo["googleId"] = GoogleManager.userID;
                            googleReady = true;
                            userInfo.SaveAsync();

                            googleReady = true;
                        }
                        else
                        {
                            Debug.Log("userName GoogleManager.userName");
                            userInfo = new ParseObject("UserInfo");
                            objectID = userInfo.ObjectId;
                            userInfo["googleId"] = GoogleManager.userID;
                            userInfo["name"] = GoogleManager.userName;
                            userName = GoogleManager.userName;
                            Debug.Log("userName GoogleManager.userName");
                            userInfo.SaveAsync();
                        }
                        Debug.Log("userName GoogleManager.userName");
                    }


                }

                // Reached after every branch above; finished is set last so WaitAndSetUp moves on
                // only once userInfo, helper and merge are settled.
                googleReady = true;
                Debug.Log("finish true");

                finished = true;
            });
        // Started by name right away; it spins on finished, so it does nothing until the
        // continuation has run.
        StartCoroutine("WaitAndSetUp");

        // Logged before the query's continuation has run.
        Debug.Log("PARSE : LOAD WITH GOOGLE FINISH");
    }

    /// <summary>
    /// Same flow as GoogleLoad, keyed on gameCentarId for both the lookup and the stamped field. A
    /// cancelled or faulted lookup first sets gameCentarReady to false, but the continuation's
    /// closing lines set it to true in every case.
    /// </summary>
    IEnumerator GameCentarLoad()
    {
        yield return null;

        while (busy)
        {
            yield return null;
        }
        busy = true;
        Debug.Log("PARSE : LOAD WITH GAME CENTAR START");

        ParseQuery<ParseObject> query = ParseObject.GetQuery("UserInfo")
                .WhereEqualTo("gameCentarId", GameCentarManager.userID);

        query.FirstAsync().ContinueWith(t =>
            {
                Debug.Log("PARSE : LOAD WITH GAME CENTAR CONTINUE");
                Debug.Log("ASSS");
                if (t.IsCanceled)
                {
                    gameCentarReady = false;

                    Debug.Log("ASSS3");
                }
                else if (t.IsFaulted)
                {
                    gameCentarReady = false;

                    Debug.Log("ASSS2");

                    if (t.Exception.InnerExceptions[0] is ParseException && ((ParseException)t.Exception.InnerExceptions[0]).Code == ParseException.ErrorCode.ObjectNotFound)
                    {
                        Debug.Log("asdasda");


                        if (CoinsManager.activeObject != null)
                        {
                            coinsToAddGameCentar_ignore_ = GlobalVariables.googleLoginReward;
                        }
                        else
                        {
                            coinsToAddGameCentar_ignore_ = GlobalVariables.googleLoginReward;
                        }

                        // Keeps the already loaded row and records the GameCentar id on it, so
                        // both logins resolve to one account.
                        if (userInfo != null)
                        {
                            helper = null;
                            userInfo["gameCentarId"] = GameCentarManager.userID;
                            gameCentarReady = true;
                            userInfo.SaveAsync();
                        }
                        else
                        {
                            Debug.Log("userName GameCentarManager.userName");
                            // No row anywhere: a new UserInfo is built with the GameCentar id and
                            // name and saved.
                            userInfo = new ParseObject("UserInfo");
                            objectID = userInfo.ObjectId;
                            userInfo["gameCentarId"] = GameCentarManager.userID;
                            userInfo["name"] = GameCentarManager.userName;
                            userName = GameCentarManager.userName;
                            Debug.Log("userName GameCentarManager.userName");
                            userInfo.SaveAsync();
                        }
                    }
                }
                else if (t.IsCompleted)
                {
                    Debug.Log("ASSS1");
                    ParseObject r = t.Result;
                    Debug.Log("ASSS2");
                    Debug.Log("AeeeeSSS1");
                    if (r != null)
                    {
                        Debug.Log("aaaaaa");
                        // Found row plus an already loaded row: flagged for merging instead of
                        // replacing userInfo.
                        if (userInfo != null)
                        {
                            Debug.Log("xxxxxxxx");
                            helper = r;
                            Debug.Log("start merge gamecentar");

                            userInfo["gameCentarId"] = GameCentarManager.userID;
                            gameCentarReady = true;

                            merge = true;

                        }
                        else
                        {

                            Debug.Log("ppppppp");
                            // No row loaded yet: the server row is adopted and will be reconciled
                            // with PlayerPrefs.
                            userInfo = r;

                            objectID = userInfo.ObjectId;
                            hasServerInfo = true;

                            userInfo["name"] = GameCentarManager.userName;
                            userName = GameCentarManager.userName;
                            Debug.Log("userName GameCentarManager.userName");
                        }
                    }
                    else
                    {
                        Debug.Log("asdasda");
                        if (CoinsManager.activeObject != null)
                        {
                            coinsToAddGameCentar_ignore_ = GlobalVariables.googleLoginReward;
                        }
                        else
                        {
                            coinsToAddGameCentar_ignore_ = GlobalVariables.googleLoginReward;
                        }

                        if (userInfo != null)
                        {
                            helper = null;
                            userInfo["gameCentarId"] = GameCentarManager.userID;
                            gameCentarReady = true;
                            userInfo.SaveAsync();
                        }
                        else
                        {
                            Debug.Log("userName GameCentarManager.userName");
                            userInfo = new ParseObject("UserInfo");
                            objectID = userInfo.ObjectId;
                            userInfo["gameCentarId"] = GameCentarManager.userID;
                            userInfo["name"] = GameCentarManager.userName;
                            userName = GameCentarManager.userName;
                            Debug.Log("userName GameCentarManager.userName");
                            userInfo.SaveAsync();
                        }
                        Debug.Log("userName GameCentarManager.userName");
                    }


                }

                gameCentarReady = true;
                Debug.Log("finish true");

                finished = true;
            });

        Debug.Log("PARSE : LOAD WITH GAME CENTAR FINISH");
        StartCoroutine("WaitAndSetUp");

    }

    /// <summary>
    /// Folds another account into the current one. parseObject is the other UserInfo row, levels
    /// and fast its LevelDataTable and FastTable rows; each is compared field by field with
    /// userInfo, levelDataTable and fastTable. A field missing locally is copied, numbers are
    /// copied when the other side is larger so the maximum wins, and strings go through
    /// CompareStrings. Each pass collects names first and writes afterwards, and sits in its own
    /// empty try/catch, so a failure, such as a null table when PrepearMerge found none, skips only
    /// that pass.
    /// </summary>
    private void MergeAccounts(ParseObject parseObject, ParseObject levels, ParseObject fast)
    {

        // Maps each field name to copy to a type tag that picks the Get<T> used when writing; left
        // null when nothing differs, which also skips the save.
        Dictionary<string, string> fromLocal = null;
        try
        {
            foreach (var item in parseObject)
            {
                // objectId is skipped so the other row's id is not written into this one.
                if (item.Key != "objectId" && item.Value != null)
                {
                    if (!userInfo.ContainsKey(item.Key))
                    {
                        // Only string, int, long, float and double values take part; fields of
                        // other types are left out of the merge.
                        if (item.Value.GetType() == typeof(string))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "string");
                        }
                        else if (item.Value.GetType() == typeof(int) || item.Value.GetType() == typeof(long))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "int");
                        }
                        else if (item.Value.GetType() == typeof(float) || item.Value.GetType() == typeof(double))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "float");
                        }
                    }
                    else
                    {
                        if (item.Value.GetType() == typeof(string))
                        {
                            if (item.Value != userInfo.Get<string>(item.Key))
                            {
                                // The current account's value goes in as val1 and the other
                                // account's as val2, so CompareStrings decides which side's
                                // entries survive.
                                var str = CompareStrings(item.Key, userInfo.Get<string>(item.Key), item.Value.ToString());
                                if (item.Value == str)
                                {
                                    if (fromLocal == null)
                                    {
                                        fromLocal = new Dictionary<string, string>();
                                    }
                                    fromLocal.Add(item.Key, "string");
                                }
                            }
                        }
                        else if (item.Value.GetType() == typeof(int) || item.Value.GetType() == typeof(long))
                        {
                            // Example: a field holding 7 here and 9 on the other row gives 7 < 9,
                            // so 9 is copied; 9 here and 7 there keeps 9.
                            if (userInfo.Get<int>(item.Key) < int.Parse(item.Value.ToString()))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                fromLocal.Add(item.Key, "int");
                            }
                        }
                        else if (item.Value.GetType() == typeof(float) || item.Value.GetType() == typeof(double) || item.Value.GetType() == typeof(float))
                        {
                            if (userInfo.Get<float>(item.Key) < float.Parse(item.Value.ToString()))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                fromLocal.Add(item.Key, "float");
                            }
                        }
                    }
                }
            }
        }
        catch
        {
        }
        try
        {
            if (fromLocal != null)
            {
                // Values are read again from the other row by their tag, so int and long fields
                // are written as int, and float and double as float.
                foreach (var pair in fromLocal)
                {
                    string type = pair.Value;
                    if (type == "string")
                    {
                        userInfo[pair.Key] = parseObject.Get<string>(pair.Key);
                    }
                    else if (type == "int")
                    {
                        userInfo[pair.Key] = parseObject.Get<int>(pair.Key);
                    }
                    else if (type == "float")
                    {
                        userInfo[pair.Key] = parseObject.Get<float>(pair.Key);
                    }
                }
                // One save after all copies; skipped when nothing was marked.
                userInfo.SaveAsync();
            }
        }
        catch
        {
        }

        // The other row's three platform-id fields are then overwritten with this account's
        // objectID and saved, so lookups by its old Facebook, Google or GameCentar ids no longer
        // return it.
        parseObject["faceBookID"] = objectID;
        parseObject["googleId"] = objectID;
        parseObject["gameCentarId"] = objectID;
        parseObject.SaveAsync();


        //LEVELS
        fromLocal = null;
        // Same pass for the other account's level row against levelDataTable, saved only when
        // something was marked.
        try
        {
            foreach (var item in levels)
            {
                if (item.Value != null)
                {
                    if (!levelDataTable.ContainsKey(item.Key))
                    {
                        if (item.Value.GetType() == typeof(string))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "string");
                        }
                        else if (item.Value.GetType() == typeof(int) || item.Value.GetType() == typeof(long))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "int");
                        }
                        else if (item.Value.GetType() == typeof(float) || item.Value.GetType() == typeof(double))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "float");
                        }
                    }
                    else
                    {
                        if (item.Value.GetType() == typeof(string))
                        {
                            if (item.Value != levelDataTable.Get<string>(item.Key))
                            {
                                var str = CompareStrings(item.Key, levelDataTable.Get<string>(item.Key), item.Value.ToString());
                                if (item.Value == str)
                                {
                                    if (fromLocal == null)
                                    {
                                        fromLocal = new Dictionary<string, string>();
                                    }
                                    fromLocal.Add(item.Key, "string");
                                }
                            }
                        }
                        else if (item.Value.GetType() == typeof(int) || item.Value.GetType() == typeof(long))
                        {
                            if (levelDataTable.Get<int>(item.Key) < int.Parse(item.Value.ToString()))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                fromLocal.Add(item.Key, "int");
                            }
                        }
                        else if (item.Value.GetType() == typeof(float) || item.Value.GetType() == typeof(double) || item.Value.GetType() == typeof(float))
                        {
                            if (levelDataTable.Get<float>(item.Key) < float.Parse(item.Value.ToString()))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                fromLocal.Add(item.Key, "float");
                            }
                        }
                    }
                }
            }
        }
        catch
        {
        }
        try
        {
            if (fromLocal != null)
            {
                foreach (var pair in fromLocal)
                {
                    string type = pair.Value;
                    if (type == "string")
                    {
                        levelDataTable[pair.Key] = levels.Get<string>(pair.Key);
                    }
                    else if (type == "int")
                    {
                        levelDataTable[pair.Key] = levels.Get<int>(pair.Key);
                    }
                    else if (type == "float")
                    {
                        levelDataTable[pair.Key] = levels.Get<float>(pair.Key);
                    }
                }
                levelDataTable.SaveAsync();
            }
        }
        catch
        {
        }



        // FAST 
        fromLocal = null;
        // Same pass for the other account's fast row against fastTable.
        try
        {
            foreach (var item in fast)
            {
                if (item.Value != null)
                {
                    if (!fastTable.ContainsKey(item.Key))
                    {
                        if (item.Value.GetType() == typeof(string))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "string");
                        }
                        else if (item.Value.GetType() == typeof(int) || item.Value.GetType() == typeof(long))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "int");
                        }
                        else if (item.Value.GetType() == typeof(float) || item.Value.GetType() == typeof(double))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(item.Key, "float");
                        }
                    }
                    else
                    {
                        if (item.Value.GetType() == typeof(string))
                        {
                            if (item.Value != fastTable.Get<string>(item.Key))
                            {
                                var str = CompareStrings(item.Key, fastTable.Get<string>(item.Key), item.Value.ToString());
                                if (item.Value == str)
                                {
                                    if (fromLocal == null)
                                    {
                                        fromLocal = new Dictionary<string, string>();
                                    }
                                    fromLocal.Add(item.Key, "string");
                                }
                            }
                        }
                        else if (item.Value.GetType() == typeof(int) || item.Value.GetType() == typeof(long))
                        {
                            if (fastTable.Get<int>(item.Key) < int.Parse(item.Value.ToString()))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                fromLocal.Add(item.Key, "int");
                            }
                        }
                        else if (item.Value.GetType() == typeof(float) || item.Value.GetType() == typeof(double) || item.Value.GetType() == typeof(float))
                        {
                            if (fastTable.Get<float>(item.Key) < float.Parse(item.Value.ToString()))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                fromLocal.Add(item.Key, "float");
                            }
                        }
                    }
                }
            }
        }
        catch
        {
        }
        try
        {
            if (fromLocal != null)
            {
                foreach (var pair in fromLocal)
                {
                    string type = pair.Value;
                    if (type == "string")
                    {
                        fastTable[pair.Key] = fast.Get<string>(pair.Key);
                    }
                    else if (type == "int")
                    {
                        fastTable[pair.Key] = fast.Get<int>(pair.Key);
                    }
                    else if (type == "float")
                    {
                        fastTable[pair.Key] = fast.Get<float>(pair.Key);
                    }
                }
                fastTable.SaveAsync();
            }
        }
        catch
        {
        }

        try
        {
            // Refreshes the shown coin count after fast values may have changed; a missing UI
            // object is tolerated.
            if (TopInterfaceScript.activeObject != null)
            {
                TopInterfaceScript.activeObject.ChangeCoins();
            }
        }
        catch
        {
        }



        try
        {
            if (googleReady && faceReady && gameCentarReady)
            {
                Debug.Log("PARSE: END OF WAIT AND LOAD");

                Debug.Log("finish stuff real");
            }
            // SoundManager reloads whatever the ready flags are; the check above only logs.
            SoundManager.activeObject.ReloadObjects();
        }
        catch
        {
        }

        Debug.Log("finish stuff");
        // Persists local preferences and releases busy, ending the merge flow that WaitAndSetUp
        // handed to PrepearMerge.
        PlayerPrefs.Save();
        busy = false;
    }


    /// <summary>
    /// Writes one InappTable row per purchase, without checking the save result. The buyer's
    /// objectID is attached only while parseActive, and extraData only when it is not empty.
    /// </summary>
    internal void BoughtInApp(string platform, string seller, int amount, string price, string orderId, string extraData = "")
    {
        ParseObject table = new ParseObject("InappTable");
        if (parseActive)
        {
            table["userId"] = objectID;
        }
        table["platform"] = platform;
        table["seller"] = seller;
        table["amount"] = amount;
        table["price"] = price;
        table["orderId"] = orderId;
        if (extraData != string.Empty)
        {
            table["extraData"] = extraData;
        }
        table.SaveAsync();
    }


    /// <summary>
    /// Sends a Parse push with the given alert text to a single channel; SendRequest passes the
    /// recipient's UserInfo id as that channel. The send is not awaited, and only exceptions thrown
    /// while building or starting it are caught.
    /// </summary>
    public void SendPush(string chanel, string text)
    {
        Debug.Log("PUSH!!!!!!!!!!!!!!!!");
        try
        {
            var push = new ParsePush()
                {
                    Channels = new List<string> { 	// Notice that Channels is an IEnumerable
                    	chanel
                    },
                    Alert = text
                };
            push.SendAsync();
        }
        catch
        {
            
        }

    }


    /// <summary>
    /// Facebook entry point: resets finished and faceReady before starting FacebookLoad.
    /// </summary>
    public void LoadWithFacebook()
    {
        finished = false;

        faceReady = false;
        StartCoroutine(FacebookLoad());
    }
    /// <summary>
    /// Same three-way outcome as GoogleLoad, keyed on faceBookID. New rows store the full Facebook
    /// name in the name field but the first name in userName, an adopted row keeps its stored name,
    /// and the faulted branch is wrapped so an unexpected exception shape only logs.
    /// </summary>
    IEnumerator FacebookLoad()
    {
        yield return null;

        while (busy)
        {
            yield return null;
        }
        busy = true;
        Debug.Log("PARSE : LOAD WITH FACEBOOK START");

        ParseQuery<ParseObject> query = ParseObject.GetQuery("UserInfo")
                .WhereEqualTo("faceBookID", FaceBookManager.userID);

        query.FirstAsync().ContinueWith(t =>
            {
                Debug.Log("PARSE : LOAD WITH FACEBOOK CONTINUE");
                if (t.IsCanceled)
                {
                    faceReady = true;

                    Debug.Log("PARSE : LOAD WITH FACEBOOK ERROR");
                }
                else if (t.IsFaulted)
                {
                    faceReady = true;
                    Debug.Log("PARSE : LOAD WITH FACEBOOK IsFaulted: " + gameCentarReady + ":" + googleReady);

                    try
                    {

                        // ObjectNotFound means no row for this Facebook id, handled like the
                        // null-result branch below.
                        if (t.Exception.InnerExceptions[0] is ParseException && ((ParseException)t.Exception.InnerExceptions[0]).Code == ParseException.ErrorCode.ObjectNotFound)
                        {
                            Debug.Log("asdasda");


                            if (CoinsManager.activeObject != null)
                            {
                                coinsToAddFace_ignore_ = GlobalVariables.facebookLoginReward;
                            }
                            else
                            {
                                coinsToAddFace_ignore_ = GlobalVariables.facebookLoginReward;
                            }

                            if (userInfo != null)
                            {
                                Debug.Log("PARSE : LOAD WITH FACEBOOK  NULL");
                                helper = null;
                                userInfo["faceBookID"] = FaceBookManager.userID;
                                faceReady = true;
                                userInfo.SaveAsync();
                            }
                            else
                            {
                                userInfo = new ParseObject("UserInfo");
                                objectID = userInfo.ObjectId;
                                userInfo["faceBookID"] = FaceBookManager.userID;
                                userInfo["name"] = FaceBookManager.userName;
                                userName = FaceBookManager.firstName;
                                userInfo.SaveAsync();
                            }

                        }
                        else
                        { 
                            // Only logs; other faults leave userInfo as it was.
                            if (googleReady && gameCentarReady)
                            {
                                Debug.Log("googleReady && gameCentarReady)");
                            }
                        }
                    }
                    catch
                    {
                        Debug.Log("tarck && gameCentarReady)");
                    }
                }
                else if (t.IsCompleted)
                {
                    Debug.Log("PARSE : LOAD WITH FACEBOOK COMPLOEATED");
                    ParseObject r = t.Result;
                    if (r != null)
                    {
                        Debug.Log("PARSE : LOAD WITH FACEBOOK NOT NULL");
                        // Found row while another row is loaded: queued for merging, and the
                        // Facebook id is stamped on the loaded row.
                        if (userInfo != null)
                        {
                            Debug.Log("PARSE : LOAD WITH FACEBOOK NOT NULL MERGE ");
                            helper = r;
                            Debug.Log("start merge face");


                            merge = true;

                            userInfo["faceBookID"] = FaceBookManager.userID;
                            faceReady = true;
                        }
                        else
                        {
                            Debug.Log("PARSE : LOAD WITH FACEBOOK HAS INFO " + r.ToString());
                            // No row loaded yet: the server row is adopted as it is, and
                            // hasServerInfo marks it for reconciliation.
                            userInfo = r;
                            Debug.Log("PARSE : LOAD WITH FACEBOOK HAS INFO " + userInfo.ToString());
                            objectID = userInfo.ObjectId;
                            hasServerInfo = true;
                        }
                    }
                    else
                    {
                        if (CoinsManager.activeObject != null)
                        {
                            coinsToAddFace_ignore_ = GlobalVariables.facebookLoginReward;
                        }
                        else
                        {
                            coinsToAddFace_ignore_ = GlobalVariables.facebookLoginReward;
                        }

                        if (userInfo != null)
                        {
                            Debug.Log("PARSE : LOAD WITH FACEBOOK  NULL");
                            helper = null;
                            userInfo["faceBookID"] = FaceBookManager.userID;
                            faceReady = true;
                            userInfo.SaveAsync();
                        }
                        else
                        {
                            // No row anywhere: a new UserInfo is built with the Facebook id and
                            // full name and saved.
                            userInfo = new ParseObject("UserInfo");
                            objectID = userInfo.ObjectId;
                            userInfo["faceBookID"] = FaceBookManager.userID;
                            userInfo["name"] = FaceBookManager.userName;
                            userName = FaceBookManager.firstName;
                            userInfo.SaveAsync();
                        }

                    }
                }

                // Set after every branch, so WaitAndSetUp proceeds.
                finished = true;
                faceReady = true;

                Debug.Log("PARSE : LOAD WITH FACEBOOK FINISH");
            });
        StartCoroutine("WaitAndSetUp");
    }

    /// <summary>
    /// Runs after each login lookup. It waits for finished, moves pending rewards into PlayerPrefs
    /// and stops early when there is no row, handing off to PrepearMerge when a different row must
    /// be merged. Otherwise it reconciles an adopted row with PlayerPrefs field by field, loads
    /// FastTable and LevelDataTable through GetExtraTables, uploads local values for a row that did
    /// not come from the server, starts the friend lookup and finally sets parseActive.
    /// </summary>
    IEnumerator WaitAndSetUp()
    {
        while (!finished)
        {
            yield return null;
        }
        // Starts a 10-second timer whose handler only logs and cancels itself; the all-ready check
        // near the end cancels it first when every platform is ready.
        Invoke("ContinueCantWait", 10);

        Debug.Log("Set Story!!! start");
        if (coinsToAddGoogle_ignore_ != 0)
        {
            PlayerPrefs.SetInt("coinsToAddGoogle_ignore_", coinsToAddGoogle_ignore_);
            coinsToAddGoogle_ignore_ = 0;
        }
        if (coinsToAddGameCentar_ignore_ != 0)
        {
            PlayerPrefs.SetInt("coinsToAddGameCentar_ignore_", coinsToAddGameCentar_ignore_);
            coinsToAddGameCentar_ignore_ = 0;
        }
        if (coinsToAddFace_ignore_ != 0)
        {
            PlayerPrefs.SetInt("coinsToAddFace_ignore_", coinsToAddFace_ignore_);
            coinsToAddFace_ignore_ = 0;
            // Coins are reloaded only for the Facebook reward, outside IntroScene, and only when a
            // row exists.
            if (Application.loadedLevelName != "IntroScene" && userInfo != null)
            {
                CoinsManager.activeObject.ReloadObjects();
            }

        }

        // No row after the lookup, for example a cancelled lookup or a fault other than
        // ObjectNotFound on a first login: stay inactive and release busy so another login can
        // run.
        if (userInfo == null)
        {
            Debug.Log("nema OVDe nista");
            parseActive = false;
            busy = false;
            yield break;
        }


        if (merge)
        {
            merge = false;
            // A merge runs only when the found row is a different row; the same id means the
            // platform was already linked, and setup continues normally. PrepearMerge releases
            // busy and sets parseActive itself, so the merge path skips the reconciliation and
            // GetExtraTables below.
            if (helper != null)
            {
                if (helper.ObjectId != userInfo.ObjectId)
                {
                    StartCoroutine(PrepearMerge());
                    yield break;
                }
            }

            Debug.Log("finish stuff merge");
        }


        if (hasServerInfo)
        {
            Debug.Log("hasServerInfo");
            // A different account's id stored on the device means the local progress belongs to
            // another account: all PlayerPrefs are wiped before reconciling, so the server values
            // are taken as they are.
            if (PlayerPrefs.HasKey("objectId"))
            {
                if (PlayerPrefs.GetString("objectId") != userInfo.ObjectId)
                {
                    PlayerPrefs.DeleteAll();
                }
            }
        }
        // Stored on every setup, so the next login can detect an account switch.
        PlayerPrefs.SetString("objectId", userInfo.ObjectId);

        if (hasServerInfo)
        {
            Debug.Log("Set Story!!! no");
            Dictionary<string, string> fromLocal = null;
            // Reconciles each server field with PlayerPrefs. Fields where the local value wins are
            // collected in fromLocal and uploaded afterwards; numbers keep the larger value on
            // both sides, and strings go through CompareStrings with the server value as val1.
            foreach (var variable in userInfo)
            {
                // A null server value is filled from a non-empty local string, else from a
                // non-zero local int; the string test comes first, so a key holding both is
                // uploaded as a string.
                if (variable.Value == null)
                {
                    if (PlayerPrefs.HasKey(variable.Key))
                    {
                        if (PlayerPrefs.GetString(variable.Key) != string.Empty)
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(variable.Key, "string");
                        }
                        else if (PlayerPrefs.GetInt(variable.Key) != 0)
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(variable.Key, "int");
                        }
                    }
                }
                else if (variable.Value.GetType() == typeof(string))
                {
                    if (variable.Value.ToString() != string.Empty)
                    {
                        if (PlayerPrefs.GetString(variable.Key) != string.Empty)
                        {
                            // Example: server sideReward a#b and local b#c merge to a#b#c; that
                            // result is stored locally and, because it differs from the server
                            // value, uploaded as well.
                            string rz = CompareStrings(variable.Key, variable.Value.ToString(), PlayerPrefs.GetString(variable.Key));
                            PlayerPrefs.SetString(variable.Key, rz);
                            if (rz != variable.Value.ToString())
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                fromLocal.Add(variable.Key, "string");
                            }
                        }
                        else
                        {
                            PlayerPrefs.SetString(variable.Key, variable.Value.ToString());
                        }
                    }
                    else if (PlayerPrefs.GetString(variable.Key) != string.Empty)
                    {
                        if (fromLocal == null)
                        {
                            fromLocal = new Dictionary<string, string>();
                        }
                        fromLocal.Add(variable.Key, "string");
                    }
                }
                else if (variable.Value.GetType() == typeof(int) || variable.Value.GetType() == typeof(long))
                {
                    if (PlayerPrefs.HasKey(variable.Key))
                    {
                        // Example: server 120, local 150 gives 120 < 150, so 150 is uploaded;
                        // server 200, local 150 overwrites local with 200. Equal values take the
                        // server branch, which changes nothing.
                        if (int.Parse(variable.Value.ToString()) < PlayerPrefs.GetInt(variable.Key))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(variable.Key, "int");
                        }
                        else
                        {
                            PlayerPrefs.SetInt(variable.Key, int.Parse(variable.Value.ToString()));
                        }
                    }
                    else
                    {

                        // No local key yet: the server value is copied down.
                        PlayerPrefs.SetInt(variable.Key, int.Parse(variable.Value.ToString()));
                    }
                }
                else if (variable.Value.GetType() == typeof(float) || variable.Value.GetType() == typeof(double))
                {
                    // Floats also keep the larger value; an equal value is written down from the
                    // server side.
                    if (float.Parse(variable.Value.ToString()) >= PlayerPrefs.GetFloat(variable.Key))
                    {
                        PlayerPrefs.SetFloat(variable.Key, float.Parse(variable.Value.ToString()));
                    }
                    else
                    {
                        if (fromLocal == null)
                        {
                            fromLocal = new Dictionary<string, string>();
                        }
                        fromLocal.Add(variable.Key, "float");
                    }
                }
            }
            Debug.Log("varb##");
            // PlayerPrefs.Everything is read as a '#'-separated list of key|type entries. Keys the
            // server row lacks are queued with their listed type; level, _ignore_ and _fast_ keys
            // are left out, since they belong to other tables or stay local.
            string[] bckUp = PlayerPrefs.Everything.Split('#');
            if (PlayerPrefs.Everything != string.Empty)
            {
                foreach (string varib in bckUp)
                {
                    if (varib != string.Empty)
                    {
                        if (!varib.Contains("levelData_") && !varib.Contains("_ignore_") && !varib.Contains("_fast_"))
                        {
                            string[] split = varib.Split('|');
                            if (!userInfo.ContainsKey(split[0]))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                // Skips a key already queued by the loop above, and catches an
                                // entry with no '|' part, which is only logged.
                                try
                                {
                                    if (!fromLocal.ContainsKey(split[0]))
                                    {
                                        fromLocal.Add(split[0], split[1]);
                                    }
                                }
                                catch
                                {
                                    Debug.Log("EROR: " + varib);
                                }
                            }
                        }
                    }
                }
            }

            Debug.Log("#  #");
            if (fromLocal != null)
            {
                foreach (var pair in fromLocal)
                {
                    Debug.Log("#" + pair.Key + "#" + pair.Value + "#");
                    string type = pair.Value;
                    // Types other than string, int and float are skipped.
                    if (type == "string")
                    {
                        userInfo[pair.Key] = PlayerPrefs.GetString(pair.Key);
                    }
                    else if (type == "int")
                    {
                        userInfo[pair.Key] = PlayerPrefs.GetInt(pair.Key);
                    }
                    else if (type == "float")
                    {
                        userInfo[pair.Key] = PlayerPrefs.GetFloat(pair.Key);
                    }
                }
                // One save for all local-winning fields; the continuation only logs the outcome.
                userInfo.SaveAsync().ContinueWith(t =>
                    {
                        Debug.Log("lakse da nadjem#" + t.IsCanceled + "#" + t.IsFaulted + "#" + t.IsCanceled);
                    });
            }
            Debug.Log("finish stuff");
            PlayerPrefs.Save();
        }
        else
        {
            // No adopted row: a short pause before loading the extra tables.
            yield return new WaitForSeconds(1f);
        }


        // Runs to completion first; it needs userInfo.ObjectId to find or key the extra tables,
        // and it releases busy when done.
        yield return StartCoroutine(GetExtraTables());

        if (!hasServerInfo)
        {
            // A row that did not come from the server gets every eligible local value copied onto
            // it here.
            GetAndUploadAllInfo();
        }
        yield return new WaitForSeconds(0.5f);
        Debug.Log("PARSE: END OF WAIT AND SETUP");
        // Timer cancel and SoundManager reload happen only when every platform is ready; otherwise
        // the 10-second timer runs out on its own.
        if (googleReady && faceReady && gameCentarReady)
        {
            CancelInvoke("ContinueCantWait");
            Debug.Log("PARSE: END OF WAIT AND LOAD");

            SoundManager.activeObject.ReloadObjects();
            Debug.Log("finish stuff real");
        }
        // The friend lookup starts only for a logged-in Facebook session; parseActive is set last,
        // which unlocks UploadValues and Save.
        CheckFriends();
        parseActive = true;
    }

    /// <summary>
    /// Timeout handler set by WaitAndSetUp; it only logs and stops itself.
    /// </summary>
    void ContinueCantWait()
    {
        Debug.Log("Cant Wait Continue. Taking too long");
        CancelInvoke("ContinueCantWait");
    }

    void CheckFriends()
    {
        if (FB.IsLoggedIn)
        {
            FaceBookManager.activeObject.GetFriends();
        }
    }

    /// <summary>
    /// Loads the other account's FastTable and LevelDataTable rows by helper's object id, one query
    /// after the other, then calls MergeAccounts. A table that is missing or fails to load stays
    /// null. Afterwards it marks the manager active, releases busy and clears helper.
    /// </summary>
    IEnumerator PrepearMerge()
    {
        ParseObject one = null, two = null;
        // These locals shadow the fields of the same name, so setting finished here does not touch
        // the flag WaitAndSetUp polls.
        bool finished = false, error = false;
        ParseQuery<ParseObject> query = ParseObject.GetQuery("FastTable").WhereEqualTo("key", helper.ObjectId);
        query.FindAsync().ContinueWith(t =>
            {
                Debug.Log("finish fast");
                if (t.IsCanceled)
                {
                    Debug.Log("finish IsCanceled");
                    finished = true;
                    error = true;
                }
                else if (t.IsFaulted)
                {
                    Debug.Log("finish IsFaulted");
                    finished = true;
                    error = true;
                }
                else if (t.IsCompleted)
                {
                    Debug.Log("finish IsCompleted");
                    // error starts true in this branch and is cleared only when a first row is
                    // found.
                    error = true;
                    var result = t.Result;
                    if (result.Count() > 0)
                    {
                        Debug.Log("finish rez");
                        if (result.ElementAt(0) != null)
                        {
                            error = false;
                            two = result.ElementAt(0);
                        }
                    }

                    finished = true;
                }
            });
        while (!finished)
        {
            yield return null;
        }

        // LEVELS
        finished = false;
        query = ParseObject.GetQuery("LevelDataTable").WhereEqualTo("key", helper.ObjectId);
        query.FindAsync().ContinueWith(t =>
            {
                Debug.Log("finish fast");
                if (t.IsCanceled)
                {
                    Debug.Log("finish IsCanceled");
                    finished = true;
                    error = true;
                }
                else if (t.IsFaulted)
                {
                    Debug.Log("finish IsFaulted");
                    finished = true;
                    error = true;
                }
                else if (t.IsCompleted)
                {
                    Debug.Log("finish IsCompleted");
                    error = true;
                    var result = t.Result;
                    if (result.Count() > 0)
                    {
                        Debug.Log("finish rez");
                        if (result.ElementAt(0) != null)
                        {
                            error = false;
                            one = result.ElementAt(0);
                        }
                    }

                    finished = true;
                }
            });
        while (!finished)
        {
            yield return null;
        }
        // one is the level row and two the fast row, matching MergeAccounts' levels and fast
        // parameters.
        MergeAccounts(helper, one, two);
        parseActive = true;
        busy = false;
        helper = null;
    }


    /// <summary>
    /// Loads the current player's FastTable and LevelDataTable rows by userInfo's object id and
    /// reconciles them with PlayerPrefs. It holds busy for the whole run and releases it at the
    /// end. A missing FastTable row is created at once; a missing LevelDataTable row is built from
    /// every local levelData_ key.
    /// </summary>
    IEnumerator GetExtraTables()
    {
        yield return null;
        Debug.Log("finish startet");
        bool finished = false, error = false;

        // Held through both table loads so SetValue buffering, uploads and saves wait; released at
        // the end.
        busy = true;
        ParseQuery<ParseObject> query = ParseObject.GetQuery("FastTable").WhereEqualTo("key", userInfo.ObjectId);
        query.FindAsync().ContinueWith(t =>
            {
                Debug.Log("finish fast");
                if (t.IsCanceled)
                {
                    Debug.Log("finish IsCanceled");
                    finished = true;
                    error = true;
                }
                else if (t.IsFaulted)
                {
                    Debug.Log("finish IsFaulted");
                    finished = true;
                    error = true;
                }
                else if (t.IsCompleted)
                {
                    Debug.Log("finish IsCompleted");
                    error = true;
                    var result = t.Result;
                    if (result.Count() > 0)
                    {
                        Debug.Log("finish rez");
                        if (result.ElementAt(0) != null)
                        {
                            error = false;
                            fastTable = result.ElementAt(0);
                        }
                    }
                    else
                    {
                        // No fast row on the server: a new one keyed by the player's id is created
                        // and saved below with the local coins.
                        error = false;
                        Debug.Log("finish new");
                        fastTable = new ParseObject("FastTable");
                        fastTable["key"] = userInfo.ObjectId;
                    }

                    finished = true;
                }
            });
        while (!finished)
        {
            yield return null;
        }
        // A failed fast query leaves fastTable untouched and skips the coin sync.
        if (!error)
        {
            // coins_fast_ keeps the larger of the local and server values on both sides. Example:
            // server 300, local 250 sets local to 300; server 200, local 250 writes 250 to the
            // server row.
            int coins = PlayerPrefs.GetInt("coins_fast_");
            if (fastTable.ContainsKey("coins_fast_"))
            {
                if (fastTable.Get<int>("coins_fast_") > coins)
                {
                    PlayerPrefs.SetInt("coins_fast_", fastTable.Get<int>("coins_fast_"));
                }
                else
                {
                    fastTable["coins_fast_"] = coins;
                }
            }
            else
            {
                fastTable["coins_fast_"] = coins;
            }
            // addCoinsFast holds coins queued on the row outside this class; they are added once
            // and the field is zeroed in the same save. Example: coins_fast_ 250 and addCoinsFast
            // 50 give 300 in both places and addCoinsFast 0.
            if (fastTable.ContainsKey("addCoinsFast"))
            {
                int coinsnew = fastTable.Get<int>("addCoinsFast");
                fastTable["addCoinsFast"] = 0;
                fastTable["coins_fast_"] = fastTable.Get<int>("coins_fast_") + coinsnew;
                PlayerPrefs.SetInt("coins_fast_", fastTable.Get<int>("coins_fast_"));
            }

            fastTable.SaveAsync().ContinueWith(t =>
                {
                    if (t.IsCanceled)
                    {
                        Debug.Log("save table IsCanceled");
                    }
                    else if (t.IsFaulted)
                    {
                        Debug.Log("save table IsFaulted");
                        Debug.Log("save table error:"+t.Exception.ToString());
                    }
                    else if (t.IsCompleted)
                    {
                        Debug.Log("save table IsCompleted");
                    }
                        
                });
        }

        // LEVELS
        finished = false;
        // error is reused; the level callback sets it in every branch, so from here on it reflects
        // only the level query.
        yield return null;
        query = ParseObject.GetQuery("LevelDataTable").WhereEqualTo("key", userInfo.ObjectId);
        query.FindAsync().ContinueWith(t =>
            {
                Debug.Log("finish fast");
                if (t.IsCanceled)
                {
                    Debug.Log("finish IsCanceled");
                    finished = true;
                    error = true;
                }
                else if (t.IsFaulted)
                {
                    Debug.Log("finish IsFaulted");
                    finished = true;
                    error = true;
                }
                else if (t.IsCompleted)
                {
                    Debug.Log("finish IsCompleted");
                    error = true;
                    var result = t.Result;
                    if (result.Count() > 0)
                    {
                        Debug.Log("finish rez");
                        if (result.ElementAt(0) != null)
                        {
                            error = false;
                            levelDataTable = result.ElementAt(0);
                        }
                    }
                    else
                    {
                        error = false;
                        Debug.Log("finish new");
                        // Set to null rather than a new object, which routes to the branch below
                        // that builds the table from local level values.
                        levelDataTable = null;
                    }

                    finished = true;
                }
            });
        while (!finished)
        {
            yield return null;
        }
        // Same reconciliation as for UserInfo in WaitAndSetUp, without the float case: larger
        // numbers win, strings go through CompareStrings, and local-winning fields are queued in
        // fromLocal.
        if (levelDataTable != null)
        {
            Dictionary<string, string> fromLocal = null;
            foreach (var variable in levelDataTable)
            {
                if (variable.Value == null)
                {
                    if (PlayerPrefs.HasKey(variable.Key))
                    {
                        if (PlayerPrefs.GetString(variable.Key) != string.Empty)
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(variable.Key, "string");
                        }
                        else if (PlayerPrefs.GetInt(variable.Key) != 0)
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(variable.Key, "int");
                        }
                    }
                }
                else if (variable.Value.GetType() == typeof(string))
                {
                    if (variable.Value.ToString() != string.Empty)
                    {
                        if (PlayerPrefs.GetString(variable.Key) != string.Empty)
                        {
                            string rz = CompareStrings(variable.Key, variable.Value.ToString(), PlayerPrefs.GetString(variable.Key));
                            PlayerPrefs.SetString(variable.Key, rz);
                            if (rz != variable.Value.ToString())
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                fromLocal.Add(variable.Key, "string");
                            }
                        }
                        else
                        {
                            PlayerPrefs.SetString(variable.Key, variable.Value.ToString());
                        }
                    }
                    else if (PlayerPrefs.GetString(variable.Key) != string.Empty)
                    {
                        if (fromLocal == null)
                        {
                            fromLocal = new Dictionary<string, string>();
                        }
                        fromLocal.Add(variable.Key, "string");
                    }
                }
                else if (variable.Value.GetType() == typeof(int) || variable.Value.GetType() == typeof(long))
                {
                    if (PlayerPrefs.HasKey(variable.Key))
                    {
                        if (int.Parse(variable.Value.ToString()) < PlayerPrefs.GetInt(variable.Key))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(variable.Key, "int");
                        }
                        else
                        {
                            PlayerPrefs.SetInt(variable.Key, int.Parse(variable.Value.ToString()));
                        }
                    }
                    else
                    {

                        PlayerPrefs.SetInt(variable.Key, int.Parse(variable.Value.ToString()));
                    }
                }
            }
            // Queues local levelData_ keys the server row lacks; Add throws on a key already
            // queued, and the catch only logs it.
            string[] bckUp = PlayerPrefs.Everything.Split('#');
            if (PlayerPrefs.Everything != string.Empty)
            {
                foreach (string varib in bckUp)
                {
                    if (varib != string.Empty)
                    {
                        if (varib.Contains("levelData_") && !varib.Contains("_fast_"))
                        {
                            string[] split = varib.Split('|');
                            if (!levelDataTable.ContainsKey(split[0]))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }
                                try
                                {
                                    fromLocal.Add(split[0], split[1]);
                                }
                                catch
                                {
                                    if (split.Length == 2)
                                    {
                                        Debug.Log(split[0] + "," + split[1]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (fromLocal != null)
            {
                foreach (var pair in fromLocal)
                {
                    // Only keys still present locally are written to the row.
                    if (PlayerPrefs.HasKey(pair.Key))
                    {
                        string type = pair.Value;
                        if (type == "string")
                        {
                            levelDataTable[pair.Key] = PlayerPrefs.GetString(pair.Key);
                        }
                        else if (type == "int")
                        {
                            levelDataTable[pair.Key] = PlayerPrefs.GetInt(pair.Key);
                        }
                        else if (type == "float")
                        {
                            levelDataTable[pair.Key] = PlayerPrefs.GetFloat(pair.Key);
                        }
                    }
                }
                levelDataTable.SaveAsync();
            }
        }
        else
        {
            // No server level row: a new one keyed by the player's id is filled here from every
            // local levelData_ key and saved below.
            levelDataTable = new ParseObject("LevelDataTable");
            levelDataTable["key"] = userInfo.ObjectId;
            Dictionary<string, string> fromLocal = null;
            string[] bckUp = PlayerPrefs.Everything.Split('#');
            if (PlayerPrefs.Everything != string.Empty)
            {
                foreach (string varib in bckUp)
                {
                    if (varib != string.Empty)
                    {
                        if (varib.Contains("levelData_"))
                        {
                            string[] split = varib.Split('|');
                            if (!userInfo.ContainsKey(split[0]))
                            {
                                if (fromLocal == null)
                                {
                                    fromLocal = new Dictionary<string, string>();
                                }

                                fromLocal.Add(split[0], split[1]);
                            }
                        }
                    }
                }
            }
            if (fromLocal != null)
            {
                foreach (var pair in fromLocal)
                {
                    string type = pair.Value;
                    if (type == "string")
                    {
                        levelDataTable[pair.Key] = PlayerPrefs.GetString(pair.Key);
                    }
                    else if (type == "int")
                    {
                        levelDataTable[pair.Key] = PlayerPrefs.GetInt(pair.Key);
                    }
                    else if (type == "float")
                    {
                        levelDataTable[pair.Key] = PlayerPrefs.GetFloat(pair.Key);
                    }
                }
            }
        }
        // Every level row saved from here carries Platform = ANDROID.
        levelDataTable["Platform"] = "ANDROID";
        // A failed level query skips this save, so the values just copied wait for the next Save.
        if (!error)
        {
            levelDataTable.SaveAsync().ContinueWith(t =>
                {
                    if (t.IsCanceled)
                    {
                        Debug.Log("save table IsCanceled");
                    }
                    else if (t.IsFaulted)
                    {
                        Debug.Log("save table IsFaulted");
                        Debug.Log("save table error:"+t.Exception.ToString());
                    }
                    else if (t.IsCompleted)
                    {
                        Debug.Log("save table IsCompleted");
                    }

                });
        }

        Debug.Log("finish gotovo ininfito");
        busy = false;
    }

    /// <summary>
    /// Drops the loaded row and turns uploads off; levelDataTable, fastTable, objectID, friendsList
    /// and the pending buffers keep their contents.
    /// </summary>
    public void LogOut()
    {
        parseActive = false;
        userInfo = null;
    }

    #region Info Manipulacion

    /// <summary>
    /// Merges two values of one string field; val1 is the side that wins ties, the server row in
    /// the reconciliation passes and the current account in MergeAccounts. An empty side yields the
    /// other, keys with known list formats are merged entry by entry, choosenLanguage takes val2,
    /// and any other key keeps val1. If parsing fails, the catch applies the empty-side rules and
    /// otherwise returns val1.
    /// </summary>
    string CompareStrings(string key, string val1, string val2)
    {
        string rt = string.Empty;
        try
        {
            rt = val1;
            if (val2 == string.Empty)
            {

            }
            else if (val1 == string.Empty)
            {
                rt =  val2;
            }
            else if (key == "EquippedItems")
            {
                // EquippedItems is a '#' list holding one WeaponN and one ArmorN entry among other
                // entries. The higher number of each is kept and the other entries of both sides
                // are joined. Example: Weapon2#Armor1#Item7 and Weapon3#Armor1#Item8 give w 3, a 1
                // and rt #Item7#Item8, so the result is Weapon3#Armor1#Item7#Item8. When only val2
                // has a Weapon or Armor entry, int.Parse of the empty value from val1 throws and
                // the catch returns val1.
                rt = string.Empty;
                string[] actEquip = val1.Split('#');
                string[] wErEquip = val2.Split('#');
                string w = string.Empty;
                string a = string.Empty;
                for (int i = 0; i < actEquip.Length; i++)
                {
                    if (actEquip[i].Contains("Weapon"))
                    {
                        w = actEquip[i].Replace("Weapon", string.Empty);
                    }
                    else if (actEquip[i].Contains("Armor"))
                    {
                        a = actEquip[i].Replace("Armor", string.Empty);
                    }
                    else if (actEquip[i] != string.Empty)
                    {
                        rt += "#";
                        rt += actEquip[i];

                    }
                }

                for (int i = 0; i < wErEquip.Length; i++)
                {
                    if (wErEquip[i].Contains("Weapon"))
                    {
                        string ws = wErEquip[i].Replace("Weapon", string.Empty);
                        if (int.Parse(ws) > int.Parse(w))
                        {
                            w = ws;
                        }
                    }
                    else if (wErEquip[i].Contains("Armor"))
                    {
                        string ws = wErEquip[i].Replace("Armor", string.Empty);
                        if (int.Parse(ws) > int.Parse(a))
                        {
                            a = ws;
                        }
                    }
                    else if (wErEquip[i] != string.Empty && !rt.Contains(wErEquip[i]))
                    {
                        rt += "#";
                        rt += wErEquip[i];
                    }
                }

                rt = "Weapon" + w + "#" + "Armor" + a + rt;
            }
            else if (key == "unlockedGates")
            {

                // Entries are name|state pairs compared by position. A val1 entry containing Open
                // stays open; otherwise the state at the same position in val2 is taken. Example:
                // G1|Locked#G2|Open with G1|Open#G2|Locked gives G1|Open#G2|Open. If val2 has
                // fewer entries, the index fails and the catch returns val1.
                rt = "";
                string[] actEquip = val1.Split('#');
                string[] wErEquip = val2.Split('#');

                for (int i = 0; i < actEquip.Length; i++)
                {
                    string[] splitVal = actEquip[i].Split('|');
                    string[] splitVal2 = wErEquip[i].Split('|');
                    if (actEquip[i].Contains("Open"))
                    {
                        rt = rt + splitVal[0] + "|Open#";
                    }
                    else
                    {
                        rt = rt + splitVal[0] + "|" + splitVal2[1] + "#";
                    }

                }

                // Drops the trailing '#'.
                rt = rt.Remove(rt.Length - 1);
            }
            else if (key == "unlockedTeleports")
            {
                // unlockedTeleports uses the same position-wise rule as unlockedGates.
                rt = "";
                string[] actEquip = val1.Split('#');
                string[] wErEquip = val2.Split('#');

                for (int i = 0; i < actEquip.Length; i++)
                {
                    string[] splitVal = actEquip[i].Split('|');
                    string[] splitVal2 = wErEquip[i].Split('|');
                    if (actEquip[i].Contains("Open"))
                    {
                        rt = rt + splitVal[0] + "|Open#";
                    }
                    else
                    {
                        rt = rt + splitVal[0] + "|" + splitVal2[1] + "#";
                    }

                }

                rt = rt.Remove(rt.Length - 1);
            }
            else if (key == "sideReward")
            {
                // Union of two '#' lists: val1's non-empty entries in order, then each val2 entry
                // not already found in the result. Example: a#b and b#c give a#b#c.
                string[] actEquip = val1.Split('#');
                string[] wErEquip = val2.Split('#');

                rt = string.Empty;


                Debug.Log(actEquip.Length + "###");
                for (int i = 0; i < actEquip.Length; i++)
                {
                    if (actEquip[i] != string.Empty)
                    {
                        rt += actEquip[i];
                        if (i < actEquip.Length - 1)
                        {
                            rt += "#";
                        }
                    }
                }

                for (int i = 0; i < wErEquip.Length; i++)
                {
                    if (wErEquip[i] != string.Empty && !rt.Contains(wErEquip[i]))
                    {
                        if (i <= wErEquip.Length - 1 && rt != string.Empty)
                        {
                            rt += "#";
                        }
                        rt += wErEquip[i];
                    }
                }
            }
            else if (key == "passedSideReward")
            {
                // Same union rule as sideReward.
                string[] actEquip = val1.Split('#');
                string[] wErEquip = val2.Split('#');

                rt = string.Empty;


                Debug.Log(actEquip.Length + "###");
                for (int i = 0; i < actEquip.Length; i++)
                {
                    if (actEquip[i] != string.Empty)
                    {
                        rt += actEquip[i];
                        if (i < actEquip.Length - 1)
                        {
                            rt += "#";
                        }
                    }
                }

                for (int i = 0; i < wErEquip.Length; i++)
                {
                    if (wErEquip[i] != string.Empty && !rt.Contains(wErEquip[i]))
                    {
                        if (i <= wErEquip.Length - 1 && rt != string.Empty)
                        {
                            rt += "#";
                        }
                        rt += wErEquip[i];
                    }
                }
            }
            else if (key == "compleadedEvents")
            {
                // Same union rule as sideReward.
                string[] actEquip = val1.Split('#');
                string[] wErEquip = val2.Split('#');

                rt = string.Empty;


                Debug.Log(actEquip.Length + "###");
                for (int i = 0; i < actEquip.Length; i++)
                {
                    if (actEquip[i] != string.Empty)
                    {
                        rt += actEquip[i];
                        if (i < actEquip.Length - 1)
                        {
                            rt += "#";
                        }
                    }
                }

                for (int i = 0; i < wErEquip.Length; i++)
                {
                    if (wErEquip[i] != string.Empty && !rt.Contains(wErEquip[i]))
                    {
                        if (i <= wErEquip.Length - 1 && rt != string.Empty)
                        {
                            rt += "#";
                        }
                        rt += wErEquip[i];
                    }
                }
            }
            else if (key == "choosenLanguage")
            {
                // The language choice always follows val2: the local value in reconciliation, the
                // other account in MergeAccounts.
                return val2;
            }
        }
        catch
        {
            if (val2 == string.Empty)
            {
                return val1;
            }
            else if (val1 == string.Empty)
            {
                return val2;
            }
            else
            {
                return val1;
            }
        }


        // Keys without a special rule reach here still holding val1.
        return rt;
    }

    /// <summary>
    /// Entry point for game code to record a value. A key containing _fast_ goes straight into
    /// fastTable and is saved unless busy; one containing levelData_ is buffered for
    /// levelDataTable; anything else is buffered for userInfo. The _fast_ test comes first, so a
    /// key with both markers takes the fast route. While busy, the buffered routes drop the value.
    /// </summary>
    public void SetValue(string key, object value)
    {
        if (key.Contains("_fast_"))
        {
            Debug.Log("Key: " + key);
            // Written into the row even while busy, so the next save of fastTable still carries
            // it.
            fastTable[key] = value;

            if (!busy)
            {
                fastTable.SaveAsync().ContinueWith(t =>
                    {
                        if (t.IsCanceled)
                        {
                            Debug.Log(" table IsCanceled save");
                        }
                        else if (t.IsFaulted)
                        {
                            Debug.Log(" table IsFaulted save");
                            Debug.Log(" table save error:"+t.Exception.ToString());
                        }
                        else if (t.IsCompleted)
                        {
                            Debug.Log(" table IsCompleted save");
                        }

                    });
            }
            

            // Calls Unity's own PlayerPrefs.Save by its full name, writing those preferences to
            // disk.
            UnityEngine.PlayerPrefs.Save();
        }
        else if (key.Contains("levelData_"))
        {
            if (!busy)
            {
                if (levelValuesToUpload == null)
                {
                    levelValuesToUpload = new Dictionary<string, object>();
                }
                // A later value for the same key replaces the earlier one, so only the last write
                // is uploaded.
                if (levelValuesToUpload.ContainsKey(key))
                {
                    levelValuesToUpload[key] = value;
                }
                else
                {
                    levelValuesToUpload.Add(key, value);
                }
            }
        }
        else
        {
            if (!busy)
            {
                if (valuesToUpload == null)
                {
                    valuesToUpload = new Dictionary<string, object>();
                }
                if (key == "Story")
                {
                    Debug.Log("Story2 " + activeObject.Busy + "#" + activeObject.parseActive);
                }
                if (valuesToUpload.ContainsKey(key))
                {
                    valuesToUpload[key] = value;
                }
                else
                {

                    valuesToUpload.Add(key, value);
                    if (key == "Story")
                    {
                        Debug.Log("Story3 " + valuesToUpload[key]);
                    }
                }
                if (key == "Story")
                {
                    Debug.Log("Story4 " + valuesToUpload[key]);
                }
            }
        }
    }

    /// <summary>
    /// Applies buffered changes to the rows and saves. It does nothing while inactive or busy,
    /// leaving the buffers for a later call. In both buffers an empty string removes the field from
    /// the row, a null value is skipped, and anything else is assigned; each buffer is cleared once
    /// applied.
    /// </summary>
    public void UploadValues()
    {
        if (!parseActive)
        {
            return;
        }
        if (busy)
        {
            return;
        }
        if (userInfo != null)
        {
            if (valuesToUpload != null)
            {
                foreach (var pair in valuesToUpload)
                {
                    if (pair.Value != null)
                    {
                        if (pair.Value.GetType() == typeof(string))
                        {
                            if ((string)pair.Value == string.Empty)
                            {
                                userInfo.Remove(pair.Key);
                            }
                            else
                            {
                                userInfo[pair.Key] = pair.Value;
                            }
                        }
                        else
                        {

                            userInfo[pair.Key] = pair.Value;

                        }
                    }
                }
                valuesToUpload.Clear();
            }
        }
        // Level values wait in their buffer until levelDataTable exists.
        if (levelDataTable != null)
        {
            if (levelValuesToUpload != null)
            {
                foreach (var pair in levelValuesToUpload)
                {
                    if (pair.Value != null)
                    {
                        if (pair.Value.GetType() == typeof(string))
                        {
                            if ((string)pair.Value == string.Empty)
                            {
                                levelDataTable.Remove(pair.Key);
                            }
                            else
                            {
                                levelDataTable[pair.Key] = pair.Value;
                            }
                        }
                        else
                        {

                            levelDataTable[pair.Key] = pair.Value;

                        }
                    }
                }
                levelValuesToUpload.Clear();
            }
        }


        // Save repeats the parseActive and busy checks and does nothing without a row.
        Save();
    }

    /// <summary>
    /// Saves the three rows in sequence: UserInfo, then from its continuation the level row, then
    /// from that continuation the fast row. busy is taken before the first save and released when
    /// the level save finishes, whatever its outcome; the fast save's result is not checked.
    /// </summary>
    public void Save()
    {
        if (!parseActive)
        {
            return;
        }
        if (busy)
        {
            return;
        }
        if (userInfo != null)
        {
            try
            {
                // Logging only; a missing Story field throws and is caught here.
                try
                {
                    Debug.Log("Story " + userInfo.Get<int>("Story"));
                }
                catch
                {
                    Debug.Log("Story nema ");
                }
                busy = true;
                Debug.Log("Save IsDataAvailable: " + userInfo.IsDataAvailable);
                userInfo.SaveAsync().ContinueWith(t =>
                    {
                        if (t.IsCanceled)
                        {
                            Debug.Log("Save Respones IsCanceled");
                        }
                        else if (t.IsFaulted)
                        {
                            Debug.Log("Save Respones IsFaulted " + t.Exception.InnerExceptions.Count);
                            foreach (var e in t.Exception.InnerExceptions)
                            {
                                ParseException fe = e as ParseException;
                                Debug.Log("Error message1 " + t.Exception.Message);
                                Debug.Log("Error message " + e.Message);
                                Debug.Log("Error code: " + (fe != null ? fe.Code.ToString() : e.GetType().Name));
                                Debug.Log("Save Respones IsFaulted " + e.Message + "\n  " + e.HelpLink + "#########" + e.StackTrace);
                            }
                            // Logs every field of the row after a failed save.
                            foreach (var item in userInfo)
                            {
                                Debug.Log("Error find what  " + item.Key + "#" + item.Value);
                            }
                        }
                        else if (t.IsCompleted)
                        {
                            Debug.Log("Save Respones IsCompleted");
                        }

                        latFin++;
                        levelDataTable.SaveAsync().ContinueWith(t2 =>
                            {
                                busy = false;
                                if (t2.IsFaulted)
                                {
                                    Debug.Log("Save Respones IsFaulted " + t2.Exception.InnerExceptions.Count);
                                    foreach (var e in t2.Exception.InnerExceptions)
                                    {
                                        Debug.Log("Error message " + e.Message);
                                        Debug.Log("Save Respones IsFaulted " + e.Message + "\n  " + e.HelpLink + "#########" + e.StackTrace);
                                    }
                                }
                                else if (t2.IsCanceled)
                                {
                                    Debug.Log("LEvel Save Respones IsCanceled");
                                }
                                else if (t2.IsCompleted)
                                {
                                    Debug.Log("LEvel Save Respones IsCompleted");
                                }
                                latFin++;
                                fastTable.SaveAsync();
                            });
                    });
            }
            catch (ParseException)
            {
                Debug.LogError("notsave");
            }
        }

    }

    /// <summary>
    /// Removes a field from the loaded row in memory; the removal reaches the server with the row's
    /// next save. Ignored while busy or with no row.
    /// </summary>
    public void DeleteValue(string key)
    {
        if (busy)
        {
            return;
        }

        if (userInfo != null)
        {
            userInfo.Remove(key);
        }
    }

    /// <summary>
    /// Runs after SendRequest's lookup. Once waitForIt clears and a recipient row was found, n is
    /// appended to that row's incomingRequests and saved: an empty field becomes the request text,
    /// and a field already holding requests gets '#' and the new one added.
    /// </summary>
    IEnumerator WaitForeEndRequest()
    {

        while (waitForIt)
        {
            yield return null;
        }

        if (help != null)
        {
            string val = string.Empty;
            if (help.ContainsKey("incomingRequests"))
            {
                val = help.Get<string>("incomingRequests");
            }
            if (val == string.Empty)
            {
                help["incomingRequests"] = n.ToString();
            }
            else
            {
                help["incomingRequests"] = val + "#" + n.ToString();
            }

            help.SaveAsync();
            // Cleared after use so a later call starts with no recipient.
            help = null;
            Debug.Log("ggggggggggggggggggggggggggggggggggggggggggg");
        }
    }
    /// <summary>
    /// Sends one request: records it with RequestManager, builds the Request to deliver in n, looks
    /// the recipient up by object id, pushes an alert to the recipient's id channel when found, and
    /// leaves the append to WaitForeEndRequest. waitForIt is set before the query so that coroutine
    /// waits for the continuation.
    /// </summary>
    public void SendRequest(string to, string data, RequestType tt)
    {
        RequestManager.activeObject.AddRequest(false, "parse", "1", to, tt, data, string.Empty);

        // Carries this player's objectID and userName as the sender.
        n = new Request(true, "1", "parse", objectID, tt, data, userName);
        waitForIt = true;
        ParseQuery<ParseObject> query = ParseObject.GetQuery("UserInfo")
                .WhereEqualTo("objectId", to);

        query.FindAsync().ContinueWith(t =>
            {
                
                if (t.IsCanceled)
                {
                    
                }
                else if (t.IsFaulted)
                {

                }
                else if (t.IsCompleted)
                {
                    var result = t.Result;
                    if (result.Count() > 0)
                    {
                        if (result.ElementAt(0) != null)
                        {

                            help = result.ElementAt(0);

                            if (help != null)
                            {
                                // AskForHelp gets its own wording; other types use the enum name,
                                // for example Gift.
                                if (tt == RequestType.AskForHelp)
                                {
                                    SendPush(to, userName + " Sent you a Ask For Help");
                                }
                                else
                                {
                                    SendPush(to, userName + " Sent you a " + tt);
                                }
                            }
                        }
                    }
                }
                waitForIt = false;
            });
        StartCoroutine("WaitForeEndRequest");
    }

    public void SendRequests(string[] to, string data, RequestType tt)
    {
        StartCoroutine(SendRequestsCoroutine(to, data, tt));
    }

    /// <summary>
    /// Sends one request to each id in turn, each lookup awaited before the next. Unlike
    /// SendRequest, the append and save happen inside the continuation and no push is sent.
    /// </summary>
    public IEnumerator SendRequestsCoroutine(string[] to, string data, RequestType tt)
    {
        yield return null;
        foreach (var toSingle in to)
        {
            
            RequestManager.activeObject.AddRequest(false, "parse", "1", toSingle, tt, data, string.Empty);


            bool finish = false;

            ParseQuery<ParseObject> query = ParseObject.GetQuery("UserInfo")
                                                          .WhereEqualTo("objectId", toSingle);
            query.FindAsync().ContinueWith(t =>
                {
                    if (t.IsCanceled)
                    {
                        finish = true;
                    }
                    else if (t.IsFaulted)
                    {
                        finish = true;
                    }
                    else if (t.IsCompleted)
                    {
                        var result = t.Result;
                        if (result.Count() > 0)
                        {
                            if (result.ElementAt(0) != null)
                            {
                                ParseObject info = result.ElementAt(0);
                                if (info != null)
                                {
                                    Request c = new Request(true, "1", "parse", objectID, tt, data, userName);
                                    string val = string.Empty;
                                    // An absent field is first set to empty so the read below
                                    // succeeds; the '#' separator is added only when requests are
                                    // already stored.
                                    if (!info.ContainsKey("incomingRequests"))
                                    {
                                        info["incomingRequests"] = string.Empty;
                                    }
                                    if (info.Get<string>("incomingRequests") != string.Empty)
                                    {
                                        val = "#";
                                    }
                                    info["incomingRequests"] = info.Get<string>("incomingRequests") + val + c.ToString();

                                    info.SaveAsync();
                                }
                            }
                        }
                        finish = true;
                    }
                });
            while (!finish)
            {
                yield return null;
            }

        }
    }

    /// <summary>
    /// Yields until latFin equals 2, the count Save reaches after its first two saves finish.
    /// </summary>
    IEnumerator check()
    {
        while (latFin != 2)
        {
            yield return null;
        }
    }
    #endregion


    #region FirstTimeLogInManipulation

    /// <summary>
    /// First-time upload for a row that did not come from the server. It creates a row when none
    /// exists, tagged with whichever platform is signed in, checked in the order Facebook, Google
    /// Play Games, Social. Every local key the row lacks, except level, _ignore_ and _fast_ keys,
    /// is copied with its listed type, and UploadValues then applies pending buffers and saves
    /// under its own checks.
    /// </summary>
    void GetAndUploadAllInfo()
    {
        if (userInfo == null)
        {
            userInfo = new ParseObject("UserInfo");
            if (FB.IsLoggedIn)
            {
                userInfo["faceBookID"] = FaceBookManager.userID;
                userInfo["name"] = FaceBookManager.userName;
                userName = FaceBookManager.firstName;
            }
            else if (GooglePlayGames.PlayGamesPlatform.Instance.localUser.authenticated)
            {
                userInfo["googleId"] = GoogleManager.userID;
                userInfo["name"] =  GoogleManager.userName;
                userName = GoogleManager.userName;
            }
            else if (UnityEngine.Social.Active.localUser.authenticated)
            {
                userInfo["gameCentarId"] = GameCentarManager.userID;
                userInfo["name"] =  GameCentarManager.userName;
                userName = GameCentarManager.userName;
            }
        }
        Dictionary<string, string> fromLocal = null;
        string[] bckUp = PlayerPrefs.Everything.Split('#');
        if (PlayerPrefs.Everything != string.Empty)
        {
            foreach (string varib in bckUp)
            {
                if (varib != string.Empty)
                {
                    if (!varib.Contains("levelData_") && !varib.Contains("_ignore_") && !varib.Contains("_fast_"))
                    {
                        string[] split = varib.Split('|');
                        if (!userInfo.ContainsKey(split[0]))
                        {
                            if (fromLocal == null)
                            {
                                fromLocal = new Dictionary<string, string>();
                            }
                            fromLocal.Add(split[0], split[1]);
                        }
                    }
                }
            }
        }
        if (fromLocal != null)
        {
            foreach (var pair in fromLocal)
            {
                string type = pair.Value;
                if (type == "string")
                {
                    userInfo[pair.Key] = PlayerPrefs.GetString(pair.Key);
                }
                else if (type == "int")
                {
                    userInfo[pair.Key] = PlayerPrefs.GetInt(pair.Key);
                }
                else if (type == "float")
                {
                    userInfo[pair.Key] = PlayerPrefs.GetFloat(pair.Key);
                }
            }
        }
        UploadValues();
    }

    /// <summary>
    /// Starts the Facebook friend lookup.
    /// </summary>
    public void AddFriendsFromFacebook(List<FriendsInfo> friends)
    {
        StartCoroutine(FriendsCoroutineFacebook(friends));
    }

    /// <summary>
    /// Same two passes as the GameCentar lookup, matching faceBookID, and then starts GetTextures
    /// to download profile pictures. The level pass differs: a level with no stars key is stored
    /// with -1 stars and the walk continues, while only an explicit 0 ends it under the same rules.
    /// </summary>
    IEnumerator FriendsCoroutineFacebook(List<FriendsInfo> friends)
    {
        foreach (var item in friends)
        {
            string sandsas = item.id;
            ParseQuery<ParseObject> query = ParseObject.GetQuery("UserInfo")
                .WhereEqualTo("faceBookID", sandsas);
            bool finish = false;
            query.FindAsync().ContinueWith(t =>
                {
                    if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                    {
                        Debug.Log("AddFriendsFromFacebook compleatReq");

                        var result = t.Result;
                        if (result.Count() > 0 && result.ElementAt(0) != null)
                        {
                            ParseObject userInfo = result.ElementAt(0);
                            if (userInfo != null)
                            {
                                GameUser gu = new GameUser();
                                gu.facebookUser = true;
                                gu.name = item.name;

                                gu.facebookID = item.id;
                                gu.pictureURL = item.pictureUrl;
                                gu.objectID = userInfo.ObjectId;

                                // levelsInfo stays null until the level pass reads this friend's
                                // row.
                                gu.levelsInfo = null;

                                gu.friendLastLevel = -1;
                                gu.stars = -1;

                                if (friendsList.Where(p => p.objectID == gu.objectID).Count() == 0)
                                {
                                    friendsList.Add(gu);
                                }
                            }
                        }
                    }

                    finish = true;
                });

            while (!finish)
            {
                yield return null;
            }
        }

        for (int index = 0; index < friendsList.Count; index++)
        {
            GameUser gu = friendsList[index];
            string key = gu.objectID;
            ParseQuery<ParseObject> levelQuery = ParseObject.GetQuery("LevelDataTable")
                .WhereEqualTo("key", key);
            bool finish2 = false;
            levelQuery.FindAsync().ContinueWith(tt =>
                {
                    if (tt.IsCompleted && !tt.IsFaulted && !tt.IsCanceled)
                    {
                        var levelResult = tt.Result;
                        if (levelResult.Count() > 0 && levelResult.ElementAt(0) != null)
                        {
                            ParseObject fastTable = levelResult.ElementAt(0);
                            if (fastTable != null)
                            {
                                int stars = 0;
                                gu.levelsInfo = new Dictionary<string, ScoreAndStars>();
                                int lastLevel = 0;

                                for (int i = 1; i <= GlobalVariables.lockedLevel; i++)
                                {
                                    // ScoreAndStars is a value type here, so sas is filled field
                                    // by field and copied into the dictionary.
                                    ScoreAndStars sas;
                                    sas.stars = -1;
                                    sas.score = 0;
                                    if (fastTable.ContainsKey("levelData_StarsLevel_" + i))
                                    {
                                        sas.stars = fastTable.Get<int>("levelData_StarsLevel_" + i);
                                    }
                                    else
                                    {
                                        sas.stars = -1;
                                        sas.score = 0;
                                    }
                                    // Example: levels 1 to 3 with 2, 3 and 1 stars and no stars
                                    // key for level 4 contribute 6 stars and set lastLevel to 3;
                                    // level 4 is stored as -1 and the walk carries on to level 5.
                                    if (sas.stars > 0)
                                    {
                                        stars += sas.stars;
                                        lastLevel = i;
                                        if (fastTable.ContainsKey("levelData_HighScoreLevel_" + i))
                                        {
                                            sas.score = fastTable.Get<int>("levelData_HighScoreLevel_" + i);
                                        }
                                        else
                                        {
                                            sas.score = 0;
                                        }
                                    } 
                                    else if (sas.stars == 0)
                                    {
                                        sas.score = 0;
                                        if (i - 1 < 20)
                                        {
                                            break;
                                        }
                                        else if ((i - 1 == 40) || (i - 1 == 60) || (i - 1 == 79) || (i - 1 == 98) 
                                            || (i - 1 == 117) || (i - 1 == 135) || (i - 1 == 155) || (i - 1 == 172))
                                        {
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                    if (gu.levelsInfo == null)
                                    {
                                        gu.levelsInfo = new Dictionary<string, ScoreAndStars>();
                                    }
                                    gu.levelsInfo.Add("levelData_StarsLevel_" + i, sas);
                                }
                                gu.friendLastLevel = lastLevel;
                                gu.stars = stars;
                            }
                        }
                    }

                    finish2 = true;
                });

            while (!finish2)
            {
                yield return null;
            }
        }
        // Picture downloads start only after every friend's level data has been read.
        StartCoroutine(GetTextures());
    }

    /// <summary>
    /// Downloads each Facebook friend's picture one at a time and wraps it in a sprite. A failed
    /// download leaves that friend's picture and sprite as they were.
    /// </summary>
    private IEnumerator GetTextures()
    {
        yield return null;
        for (int i = 0; i < friendsList.Count; i++)
        {
            if (friendsList[i].facebookUser)
            {
                WWW www = new WWW(friendsList[i].pictureURL);
                yield return www;
                if (www.isDone && string.IsNullOrEmpty(www.error))
                {
                    friendsList[i].picture = www.texture;
                    // The rect spans the full texture, and Vector2.one * 0.5f puts the pivot at
                    // its centre.
                    friendsList[i].sprite = Sprite.Create(friendsList[i].picture, new Rect(0, 0, (float)friendsList[i].picture.width, (float)friendsList[i].picture.height), Vector2.one * 0.5f);
                }
            }
        }
    }

    public void AddFriendsFromGoogle(List<FriendsInfo> friends)
    {
        StartCoroutine(FriendsCoroutineGoogle(friends));
    }

    /// <summary>
    /// Same two passes as the GameCentar lookup, matching googleId.
    /// </summary>
    IEnumerator FriendsCoroutineGoogle(List<FriendsInfo> friends)
    {
        foreach (var item in friends)
        {
            string sandsas = item.id;
            ParseQuery<ParseObject> query = ParseObject.GetQuery("UserInfo")
                .WhereEqualTo("googleId", sandsas);
            bool finish = false;
            query.FindAsync().ContinueWith(t =>
                {
                    if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled)
                    {
                        var result = t.Result;
                        if (result != null && result.Count() > 0 && result.ElementAt(0) != null)
                        {
                            ParseObject userInfo = result.ElementAt(0);
                            if (userInfo != null)
                            {
                                GameUser gu = new GameUser();
                                gu.levelsInfo = new Dictionary<string, ScoreAndStars>();
                                gu.googleUser = true;
                                gu.googleID = sandsas;
                                gu.name = item.name;

                                gu.facebookID = item.id;
                                gu.sprite = item.sprite;
                                gu.objectID = userInfo.ObjectId;

                                gu.friendLastLevel = -1;
                                gu.stars = -1;

                                if (friendsList.Where(p => p.objectID == gu.objectID).Count() == 0)
                                {
                                    friendsList.Add(gu);
                                }
                            }
                        }
                    }

                    finish = true;
                });

            while (!finish)
            {
                yield return null;
            }
        }

        for (int index = 0; index < friendsList.Count; index++)
        {
            GameUser gu = friendsList[index];
            string key = gu.objectID;
            ParseQuery<ParseObject> levelQuery = ParseObject.GetQuery("LevelDataTable")
                .WhereEqualTo("key", key);
            bool finish2 = false;
            levelQuery.FindAsync().ContinueWith(tt =>
                {
                    if (tt.IsCompleted && !tt.IsFaulted && !tt.IsCanceled)
                    {
                        var levelResult = tt.Result;
                        if (levelResult.Count() > 0 && levelResult.ElementAt(0) != null)
                        {
                            ParseObject fastTable = levelResult.ElementAt(0);
                            if (fastTable != null)
                            {
                                int stars = 0;
                                gu.levelsInfo = new Dictionary<string, ScoreAndStars>();
                                int lastLevel = 0;

                                for (int i = 1; i <= GlobalVariables.lockedLevel; i++)
                                {
                                    int st = fastTable.ContainsKey("levelData_StarsLevel_" + i) ? fastTable.Get<int>("levelData_StarsLevel_" + i) : 0;
                                    if (st > 0)
                                    {
                                        stars += st;
                                        lastLevel = i;
                                    }

                                    int scor;
                                    if (st > 0)
                                    {
                                        scor = fastTable.Get<int>("levelData_HighScoreLevel_" + i);
                                    }
                                    else
                                    {
                                        scor = 0;
                                    }

                                    if (st == 0)
                                    {
                                        if (i - 1 < 20)
                                        {
                                            break;
                                        }
                                        else if ((i - 1 == 40) || (i - 1 == 60) || (i - 1 == 79) || (i - 1 == 98) 
                                            || (i - 1 == 117) || (i - 1 == 135) || (i - 1 == 155) || (i - 1 == 172))
                                        {
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                    ScoreAndStars sas = new ScoreAndStars();
                                    sas.stars = st;
                                    sas.score = scor;

                                    if (gu.levelsInfo == null)
                                    {
                                        gu.levelsInfo = new Dictionary<string, ScoreAndStars>();
                                    }
                                    gu.levelsInfo.Add("levelData_StarsLevel_" + i, sas);
                                }
                                gu.friendLastLevel = lastLevel;
                                gu.stars = stars;
                            }
                        }
                    }

                    finish2 = true;
                });

            while (!finish2)
            {
                yield return null;
            }
        }
    }


    /// <summary>
    /// Adds the id to RequestManager.removeId, '#'-separated, counts down giftLeft and sends a Gift
    /// request whose data is the current local time in ticks. Example: an empty removeId becomes A,
    /// and a later call turns it into A#B.
    /// </summary>
    public void SendGift (string id)
    {
        if (RequestManager.removeId != string.Empty)
        {
            RequestManager.removeId += "#";
        }
        RequestManager.removeId += id;
        RequestManager.giftLeft--;
        UnityEngine.Debug.Log("aaaaaaaaaasssssssssssssssssssssssssssssssssssssssss");
        SendRequest (id, DateTime.Now.Ticks.ToString (), RequestType.Gift);
    }
    #endregion
}
