/*
 * Wraps the Facebook SDK in one scene object that persists across scene loads. It initializes the
 * SDK and logs in automatically once a previous login has set the autoLogin preference. It then
 * fetches the user's profile and picture and has ParseManager or App42Manager load saved data.
 * Friend lists, app requests (gifts, help asks, accepted asks, invites) and feed shares go through
 * FB.API, FB.AppRequest and FB.FeedShare, and their callbacks update RequestManager, CoinsManager,
 * LevelsManager and PlayerPrefs. Invited friend IDs are stored as '#'-joined strings in
 * PlayerPrefs. When those friends later show up in the friend list, they earn a reward or count
 * toward unlocking a gate.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

#endregion

/// <summary>
/// Awake overwrites activeObject and marks the object DontDestroyOnLoad, so the most recently
/// awakened instance is the one reached through the static field.
/// </summary>
public class FaceBookManager : MonoBehaviour
{
    public delegate void FBInfoDelegate(Dictionary<string, object> rezultati, bool uspeh);

    public delegate void FBPictureDelegate(Texture2D slika, bool uspeh);

    public delegate void StringDelegate(string result, bool uspeh);

    public delegate void BoolDelegate(bool result);

    /// <summary>
    /// Taken from the current access token after login, or in OnInitComplete when a session already
    /// exists. InfoCallback passes it to App42Manager.LoadData as the faceBookID value.
    /// </summary>
    public static string userID;
    public static string userName;
    public static string firstName;
    /// <summary>
    /// Blocks reentry into Login and LogOut. It is set in Login and cleared at the end of
    /// LoginCallback, whatever the login outcome.
    /// </summary>
    [HideInInspector] public bool loginInProgres = false;
    public static string userPictureUrl;
    [HideInInspector] public Sprite userPicture;

    public static FaceBookManager activeObject;

    /// <summary>
    /// Rebuilt from scratch on every successful friends query, then passed to ParseManager.
    /// </summary>
    private List<FriendsInfo> friends;

    /// <summary>
    /// Set to false when a login starts, in OnInitComplete and in LogOut. It returns to true when a
    /// login fails or FriendsCallback finishes, even after an error.
    /// </summary>
    public bool friendsReady = true;
    /// <summary>
    /// Holds the first name from the most recent NameCallback. RequestCoroutine copies it into each
    /// request, and AcceptRequest uses it as the message prefix.
    /// </summary>
    private string username;

    /// <summary>
    /// Handshake flag: RequestCoroutine sets it before each name lookup and spins until
    /// NameCallback clears it.
    /// </summary>
    private bool wait = true;
    /// <summary>
    /// IDs invited but not yet rewarded. Stays null until something is loaded or invited, and every
    /// user of it checks for null.
    /// </summary>
    private List<string> invitedFriends;
    /// <summary>
    /// Gate identifier from the last InviteNewFriends call. SaveInvitedFriendsForUnlock attaches it
    /// to each invited ID.
    /// </summary>
    private string extraInviteData;
    /// <summary>
    /// Level passed to the last AskForHelp, kept so helpCallback can attach it to the outgoing
    /// request records.
    /// </summary>
    private string remeberLVL;
    /// <summary>
    /// Recipients of successful gifts in this session, held only in memory, so the next SendGift
    /// dialog hides them.
    /// </summary>
    private List<string> excludeGiftIDs;

    // Use this for initialization
    private void Awake()
    {
        // Names the GameObject after its class.
        name = GetType().ToString();
        activeObject = this;
        DontDestroyOnLoad(gameObject);
        try
        {
            // If FB.Init throws, App42Manager is told not to load Facebook data, and
            // OnInitComplete never runs.
            FB.Init(OnInitComplete, OnHideUnity);
        }
        catch
        {
            App42Manager.Instance.DontLoad("Facebook");
        }


        // Rebuilds invitedFriends from the string written by SaveInvitedFriends; for example
        // "111#222" becomes ["111","222"]. An empty or absent preference leaves the list null.
        if (!string.Empty.Equals(PlayerPrefs.GetString("invitedFriends")))
            if (PlayerPrefs.HasKey("invitedFriends"))
            {
                var txtSplit = PlayerPrefs.GetString("invitedFriends").Split('#');
                invitedFriends = new List<string>();
                foreach (var inv in txtSplit)
                {
                    invitedFriends.Add(inv);
                }
            }
    }

    public bool IsUserLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    private void OnInitComplete()
    {
        // autoLogin is written only by a successful LoginCallback, so a player who never logged in
        // is not prompted at startup.
        if (!PlayerPrefs.HasKey("autoLogin"))
        {
            App42Manager.Instance.DontLoad("Facebook");
            return;
        }

        if (!FB.IsLoggedIn)
        {
            Login();
        }
        else
        {
            // When a login is already running, its own callback fetches the profile. Otherwise the
            // existing token is reused directly.
            if (loginInProgres == false)
            {
                friendsReady = false;
                userID = AccessToken.CurrentAccessToken.UserId;
                GetInfo();
            }
        }
    }

    private void CloseFacebookCanvas()
    {
        var menuManager = FindObjectOfType<MenuManager>();
        if (menuManager != null) menuManager.CloseFacebook();
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    /// <summary>
    /// Requests only the user_friends read permission, and the result arrives in LoginCallback.
    /// When a session already exists, it just clears the flag and closes the Facebook canvas.
    /// </summary>
    public void Login()
    {
        if (loginInProgres) return;
        friendsReady = false;
        loginInProgres = true;
        if (!FB.IsLoggedIn)
        {
            var abc = "user_friends" + ",publish_actions";
            FB.LogInWithReadPermissions(new List<string> {"user_friends"}, LoginCallback);
        }
        else
        {
            loginInProgres = false;
            CloseFacebookCanvas();
        }
    }

    /// <summary>
    /// Ignored while a login is pending. After FB.LogOut, the Parse and App42 backends are switched
    /// off only when Google Play Games is not authenticated. In MainMenu, the FacebookVrata image
    /// is hidden again.
    /// </summary>
    public void LogOut()
    {
        Debug.Log("loginInProgres " + loginInProgres);
        if (loginInProgres) return;
        friendsReady = false;
        loginInProgres = false;
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
            if (!PlayGamesPlatform.Instance.IsAuthenticated())
            {
                ParseManager.activeObject.parseActive = false;
                App42Manager.Instance.InUsage = false;
            }
            if (Application.loadedLevelName == "MainMenu")
                GameObject.Find("FacebookVrata").Image().enabled = false;
        }
    }

    private void LoginCallbackP(ILoginResult result)
    {
    }

    /// <summary>
    /// An error and a not-logged-in result (such as a cancelled dialog) are handled the same way:
    /// friendsReady is restored, App42 skips Facebook, and the canvas closes.
    /// </summary>
    private void LoginCallback(ILoginResult result)
    {
        if (result.Error != null)
        {
            friendsReady = true;
            App42Manager.Instance.DontLoad("Facebook");
            CloseFacebookCanvas();
        }
        else if (!FB.IsLoggedIn)
        {
            friendsReady = true;
            App42Manager.Instance.DontLoad("Facebook");
            CloseFacebookCanvas();
        }
        else if (FB.IsLoggedIn)
        {
            // Written only on the first successful login ever, so the reward flag is never reset
            // by later logins.
            if (!PlayerPrefs.HasKey("FacebookLoginReward"))
            {
                PlayerPrefs.SetInt("FacebookLoginReward", 1); //za nagrada
            }
            // From now on OnInitComplete logs in automatically at startup.
            PlayerPrefs.SetInt("autoLogin", 1);


            FB.ActivateApp();

            PlayerPrefs.Save();
            userID = AccessToken.CurrentAccessToken.UserId;
            GetInfo();
            CloseFacebookCanvas();

            // The success toast is suppressed in IntroScene, where automatic login happens.
            if (Application.loadedLevelName != "IntroScene")
                NotificationManager.activeObject.ShowToast("Successful Login", true);
        }
        // Runs for every outcome, so Login can be called again.
        loginInProgres = false;
    }

    private void GetInfo()
    {
        // Requests id, first name, full name and a 64x64 square picture in one Graph call, handled
        // by InfoCallback.
        FB.API("me?fields=id,first_name,name,picture.type(square).width(64).height(64)", HttpMethod.GET,
            InfoCallback);
    }


    /// <summary>
    /// Data loading through ParseManager or App42Manager runs even if the Graph call failed, using
    /// the userID already taken from the token. Profile fields and the picture are set only on
    /// success.
    /// </summary>
    private void InfoCallback(IGraphResult result)
    {
        Debug.Log("GetUserFriends  callback");
        if (result.Error == null)
        {
            var dict = result.ResultDictionary as Dictionary<string, object>;
            userName = dict["name"].ToString();
            firstName = dict["first_name"].ToString();
            App42Manager.Instance.userName = firstName;
            // The picture URL is nested as picture.data.url in the response dictionary.
            userPictureUrl = ((Dictionary<string, object>) ((Dictionary<string, object>) dict["picture"])["data"])["url"]
                .ToString();
            StartCoroutine(GetUserPicture());
        }
        if (!App42Manager.Instance.OverrideParseFacebook)
            ParseManager.activeObject.LoadWithFacebook();
        else
            App42Manager.Instance.LoadData("faceBookID", userID);
        if (Application.loadedLevelName == "MainMenu")
            GameObject.Find("FacebookVrata").Image().enabled = true;
    }

    /// <summary>
    /// Downloads the profile picture and turns the whole texture into a sprite with a centred
    /// pivot. The sprite is created only when the download reports no error.
    /// </summary>
    private IEnumerator GetUserPicture()
    {
        var www = new WWW(userPictureUrl);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            App42Manager.Instance.userSprite = Sprite.Create(www.texture,
                new Rect(0f, 0f, www.texture.width, www.texture.height), Vector2.one*0.5f);
        }
    }


    public void GetFriends()
    {
        StartCoroutine(GetUserFriends());
    }

    /// <summary>
    /// Waits one frame and then two seconds before querying friends; FriendsCallback handles the
    /// result.
    /// </summary>
    private IEnumerator GetUserFriends()
    {
        yield return null;
        yield return new WaitForSeconds(2f);
        FB.API("/me/friends?fields=id,name,first_name,picture.type(square).width(64).height(64)", HttpMethod.GET,
            FriendsCallback);
    }

    /// <summary>
    /// Joins IDs with '#' and no leading or trailing separator, e.g. ["111","222"] becomes
    /// "111#222". An empty list writes an empty string, which Awake treats as no list.
    /// </summary>
    private void SaveInvitedFriends()
    {
        if (invitedFriends == null)
            return;
        var all = string.Empty;
        for (var i = 0; i < invitedFriends.Count; i++)
        {
            if (i != 0)
                all += "#";
            all += invitedFriends[i];
        }
        PlayerPrefs.SetString("invitedFriends", all);
    }

    /// <summary>
    /// invitedFriendsForUnlock holds entries of the form "friendID|gate". Each entry matching the
    /// friend adds one to Gate_&lt;gate&gt;Invited. Once that count reaches the gate's price, the
    /// gate and its first level are unlocked. Matching entries are then dropped. Example: pref
    /// "111|3#222|4", friend 111, price 2, counter 0 gives count 1 &lt; 2, so the counter is saved
    /// as 1 and the pref becomes "222|4". Exceptions from lookups are swallowed.
    /// </summary>
    private void CheckFriendInviteUnlock(string friendIDToCheck)
    {
        var txtSplit = PlayerPrefs.GetString("invitedFriendsForUnlock").Split('#');
        var toRemove = new List<int>();
        var index = 0;
        // Splitting an empty preference yields [""], so this skips the loop when nothing is
        // stored.
        if (txtSplit[0] != string.Empty || txtSplit.Length != 1)
            foreach (var str in txtSplit)
            {
                if (str.Split('|')[0] == friendIDToCheck)
                {
                    toRemove.Add(index);
                    // GetInt returns 0 for an absent key, so the first invite counts as 1.
                    var unlockedInvited = PlayerPrefs.GetInt("Gate_" + str.Split('|')[1] + "Invited") + 1;
                    try
                    {
                        if (LevelsManager.activeObject.gatePrices["Gate_" + str.Split('|')[1]].price <= unlockedInvited)
                        {
                            // On unlock, the invite counter is not written back. The level is
                            // marked unlocked with zero stars and saved through LevelsManager.
                            LevelsManager.activeObject.unlockedGates["Gate_" + str.Split('|')[1]] = true;
                            LevelsManager.activeObject.SaveGates();
                            var newLevel =
                                LevelsManager.activeObject.levelsList["Level_" + str.Split('|')[1] + "_1"];
                            newLevel.unlocked = true;
                            newLevel.starsNumber = 0;
                            LevelsManager.activeObject.levelsList["Level_" + str.Split('|')[1] + "_1"] = newLevel;
                            LevelsManager.activeObject.SaveLevel(newLevel);
                        }
                        else
                            PlayerPrefs.SetInt("Gate_" + str.Split('|')[1] + "Invited", unlockedInvited);
                    }
                    catch
                    {
                    }
                }
                index++;
            }
        // Rejoins only the entries not marked for removal, keeping their order.
        var remaining = string.Empty;
        for (var i = 0; i < txtSplit.Length; i++)
        {
            if (toRemove.Contains(i))
                continue;
            if (remaining != string.Empty)
                remaining += "#";
            remaining += txtSplit[i];
        }
        PlayerPrefs.SetString("invitedFriendsForUnlock", remaining);
        SaveInvitedFriends();
    }

    /// <summary>
    /// Appends every ID currently in invitedFriends, tagged with extraInviteData, to the existing
    /// string. Example: existing "111|3", list ["222","333"], extra "4" gives "111|3#222|4#333|4".
    /// The plain invite list is saved as well.
    /// </summary>
    private void SaveInvitedFriendsForUnlock()
    {
        if (invitedFriends == null)
            return;
        var all = PlayerPrefs.GetString("invitedFriendsForUnlock");
        for (var i = 0; i < invitedFriends.Count; i++)
        {
            if (i != 0)
                all += "#";
            if (all != string.Empty && i == 0)
                all += "#";
            all += invitedFriends[i] + "|" + extraInviteData;
        }
        PlayerPrefs.SetString("invitedFriendsForUnlock", all);
        SaveInvitedFriends();
    }

    /// <summary>
    /// Each friend still in invitedFriends is removed, saved and rewarded once with coins and an
    /// analytics event. Every friend is also checked against the gate unlock list, which rewrites
    /// that preference once per friend.
    /// </summary>
    private void FriendsCallback(IGraphResult result)
    {
        Debug.Log("GetUserFriends  callback");
        if (result.Error == null)
        {
            var dict = result.ResultDictionary as Dictionary<string, object>;
            // This local shadows the field; the field is reassigned just below.
            var friends = (List<object>) dict["data"];
            this.friends = new List<FriendsInfo>();
            foreach (var friend in friends)
            {
                var tmpFriend = new FriendsInfo();
                tmpFriend.id = ((Dictionary<string, object>) friend)["id"].ToString();
                tmpFriend.pictureUrl =
                    ((Dictionary<string, object>)
                        ((Dictionary<string, object>) ((Dictionary<string, object>) friend)["picture"])["data"])["url"]
                        .ToString();
                tmpFriend.name = ((Dictionary<string, object>) friend)["first_name"].ToString();
                if (invitedFriends != null)
                    if (invitedFriends.Contains(tmpFriend.id))
                    {
                        invitedFriends.Remove(tmpFriend.id);
                        SaveInvitedFriends();
                        CoinsManager.activeObject.AddCoins(GlobalVariables.inviteFriendReward, false, false);
                        AnalyticsManager.ResourcesEvent(GlobalVariables.inviteFriendReward, "SocialReward",
                            "InviteFriend:Facebook");
                    }
                CheckFriendInviteUnlock(tmpFriend.id);
                this.friends.Add(tmpFriend);
            }
            ParseManager.activeObject.AddFriendsFromFacebook(this.friends);
        }
        friendsReady = true;
    }

    #region HELP

    /// <summary>
    /// Only AskForHelp requests are answered. The reply is an ASKFOR request sent back to req.to
    /// with the original request ID as object ID. Its data "&lt;extra&gt;#AcceptedAsk" is what
    /// RequestCoroutine on the receiving side parses as AcceptedAsk.
    /// </summary>
    public void AcceptRequest(Request req)
    {
        if (req.typeOfRequest == RequestType.AskForHelp)
            FB.AppRequest(username + LanguageManager.acceptedText, OGActionType.ASKFOR, req.requestID,
                new List<string> {req.to}, req.extraData + "#AcceptedAsk", LanguageManager.selectFriendsText,
                helpCallback);
    }


    //gift and ask help
    private void requestCallback(IGraphResult result)
    {
        // Parsing is handed to a coroutine because each request waits on its own name lookup.
        if (result.Error == null)
        {
            var dict = result.ResultDictionary as Dictionary<string, object>;
            StartCoroutine(RequestCoroutine(dict));
        }
    }

    /// <summary>
    /// If the response has no first_name, username keeps its previous value. wait is cleared either
    /// way, so RequestCoroutine continues.
    /// </summary>
    private void NameCallback(IGraphResult result)
    {
        var dict = result.ResultDictionary as Dictionary<string, object>;
        if (dict != null && dict.ContainsKey("first_name"))
            username = dict["first_name"].ToString();
        wait = false;
    }


    /// <summary>
    /// Each Graph request ID has the form "&lt;requestID&gt;_&lt;senderID&gt;". A message without
    /// '#' is a gift whose whole text is extraData. Otherwise it is "&lt;extra&gt;#&lt;type&gt;";
    /// for example "5#AskForHelp" gives extraData "5" and type AskForHelp. AcceptedAsk requests
    /// raise OpenFriendGate_&lt;extra&gt;, may unlock the gate, and are deleted instead of stored.
    /// </summary>
    private IEnumerator RequestCoroutine(Dictionary<string, object> rez)
    {
        yield return new WaitForSeconds(2f);
        var newstuff = (List<object>) rez["data"];
        foreach (var req in newstuff)
        {
            var newReq = new Request();
            newReq.incoming = true;
            newReq.source = "facebook";
            var ids = ((Dictionary<string, object>) req)["id"].ToString().Split('_');
            newReq.requestID = ids[0];
            newReq.from = ids[1];
            var data = ((Dictionary<string, object>) req)["message"].ToString();
            var skip = false;
            if (!data.Contains("#"))
            {
                newReq.typeOfRequest = RequestType.Gift;
                newReq.extraData = data;
            }
            else
            {
                var dataSplit = data.Split('#');
                newReq.extraData = dataSplit[0];
                if (dataSplit[1] == "Gift") newReq.typeOfRequest = RequestType.Gift;
                else if (dataSplit[1] == "AskForHelp") newReq.typeOfRequest = RequestType.AskForHelp;
                else if (dataSplit[1] == "Invite") newReq.typeOfRequest = RequestType.Invite;
                else if (dataSplit[1] == "AcceptedAsk")
                {
                    newReq.typeOfRequest = RequestType.AcceptedAsk;
                    skip = true;
                    var tmp = PlayerPrefs.GetInt("OpenFriendGate_" + newReq.extraData);
                    PlayerPrefs.SetInt("OpenFriendGate_" + newReq.extraData, tmp + 1);
                    // The gate opens once accepted asks reach its price; e.g. price 3 needs the
                    // third acceptance.
                    if (tmp + 1 >= LevelsManager.activeObject.gatePrices["Gate_" + newReq.extraData].price)
                        LevelsManager.activeObject.unlockedGates["Gate_" + newReq.extraData] = true;
                    DeleteRequest(newReq.requestID, newReq.from);
                }
            }
            // Set before the API call so the loop below blocks until NameCallback answers.
            // Requests are therefore processed one at a time.
            wait = true;
            FB.API(ids[1] + "?fields=first_name", HttpMethod.GET, NameCallback);
            // A second gift from a sender who already has a gift in the incoming list is skipped.
            if (RequestManager.activeObject.IncomingRequestList != null)
                if (newReq.typeOfRequest == RequestType.Gift)
                    foreach (var item in RequestManager.activeObject.IncomingRequestList)
                    {
                        if (item.from == ids[1])
                            if (item.typeOfRequest == RequestType.Gift)
                                skip = true;
                    }
            while (wait)
            {
                yield return null;
            }
            newReq.senderName = username;
            // Non-skipped requests are stored only when RequestManager.CanAcceptGift allows them.
            if (!skip)
            {
                if (RequestManager.activeObject.CanAcceptGift(newReq))
                {
                    RequestManager.activeObject.AddRequest(newReq);
                }
            }
            skip = false;
        }
    }

    /// <summary>
    /// The '#' in the invite text is replaced by the player's name. The dialog is limited to
    /// friends who don't use the app, with at most 10 recipients. extraData is kept for
    /// InviteCallbackData.
    /// </summary>
    public void InviteNewFriends(string extraData = "")
    {
        extraInviteData = extraData;
        var str = LanguageManager.startedPlayingText.Replace("#", App42Manager.Instance.userName);
        var obj = new List<object>();
        obj.Add("app_non_users");
        FB.AppRequest(str, null, obj, null, 10, string.Empty, LanguageManager.selectFriendsText, InviteCallbackData);
    }

    /// <summary>
    /// The recipients arrive as one comma-separated "to" string. Each ID is appended to
    /// invitedFriends, and SaveInvitedFriendsForUnlock then writes both preferences.
    /// </summary>
    private void InviteCallbackData(IAppRequestResult result)
    {
        if (!result.Cancelled)
        {
            if (result.Error == null)
            {
                var data = result.ResultDictionary as Dictionary<string, object>;
                Debug.Log(result.RawResult.ToString());
                var rez = data["to"].ToString().Split(',');
                foreach (var str in rez)
                {
                    if (str != null)
                        if (str != string.Empty)
                            if (invitedFriends == null)
                                invitedFriends = new List<string>();
                    invitedFriends.Add(str);
                }
                SaveInvitedFriendsForUnlock();
            }
        }
    }

    /// <summary>
    /// Here "to" is read as a list, and only the plain invite preference is saved, not the unlock
    /// list.
    /// </summary>
    private void InviteCallback(IAppInviteResult result)
    {
        if (!result.Cancelled)
        {
            var data = result.ResultDictionary as Dictionary<string, object>;
            foreach (var str in (List<object>) data["to"])
            {
                if (invitedFriends == null)
                    invitedFriends = new List<string>();
                invitedFriends.Add(str.ToString());
            }
            SaveInvitedFriends();
        }
    }

    /// <summary>
    /// Rebuilds the combined "&lt;requestID&gt;_&lt;senderID&gt;" Graph ID that RequestCoroutine
    /// split apart.
    /// </summary>
    private void DeleteRequest(string id, string from)
    {
        var str = id + "_" + from;
        FB.API(str, HttpMethod.DELETE, deleteCallback);
    }

    private void deleteCallback(IGraphResult result)
    {
        if (result.Error == null)
        {
        }
    }

    /// <summary>
    /// Fetches pending app requests; requestCallback and RequestCoroutine turn them into Request
    /// objects.
    /// </summary>
    private void GetRequests()
    {
        FB.API("/me/apprequests", HttpMethod.GET, requestCallback);
    }

    #endregion

    /// <summary>
    /// The '#' in the help text is replaced by the level. The data "&lt;lvl&gt;#AskForHelp" matches
    /// the parsing in RequestCoroutine. At most 10 friends can be selected.
    /// </summary>
    public void AskForHelp(string lvl)
    {
        remeberLVL = lvl;
        FB.AppRequest(LanguageManager.helpUnlockLevelText.Replace("#", lvl), OGActionType.ASKFOR, null, null, null, 10,
            lvl + "#AskForHelp", LanguageManager.selectFriendsText, helpCallback);
    }

    /// <summary>
    /// Allows up to 5 recipients and hides anyone gifted earlier this session. The data "gift" has
    /// no '#', so receivers parse it as a Gift.
    /// </summary>
    public void SendGift()
    {
        string[] listOfExcludedIDs = null;
        if (excludeGiftIDs != null)
        {
            listOfExcludedIDs = new string[excludeGiftIDs.Count];
            listOfExcludedIDs = excludeGiftIDs.ToArray();
        }
        FB.AppRequest(
            LanguageManager.sendGiftText,
            OGActionType.SEND,
            null,
            null, listOfExcludedIDs,
            5, "gift", LanguageManager.selectFriendsText,
            SendGiftsCallback);
    }

    /// <summary>
    /// "to" is a plain string for one recipient or a list for several. Each recipient is recorded
    /// as an outgoing gift under the shared request ID and added to excludeGiftIDs.
    /// </summary>
    private void SendGiftsCallback(IAppRequestResult result)
    {
        if (result.Error == null && !result.Cancelled)
        {
            var data = result.ResultDictionary as Dictionary<string, object>;
            var requestID = data["request"].ToString();
            if (data["to"].GetType() == typeof(string))
            {
                var ToSend = data["to"].ToString();
                RequestManager.activeObject.AddRequest(false, "facebook", requestID, ToSend, RequestType.Gift,
                    string.Empty, string.Empty);
                if (excludeGiftIDs == null)
                    excludeGiftIDs = new List<string>();
                excludeGiftIDs.Add(ToSend);
            }
            else
            {
                foreach (var s in (List<object>) data["to"])
                {
                    RequestManager.activeObject.AddRequest(false, "facebook", requestID, s.ToString(),
                        RequestType.Gift, string.Empty, string.Empty);
                    if (excludeGiftIDs == null)
                        excludeGiftIDs = new List<string>();
                    excludeGiftIDs.Add(s.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Same shape as SendGiftsCallback, but it records AskForHelp with remeberLVL. AcceptRequest
    /// also routes its replies here.
    /// </summary>
    private void helpCallback(IAppRequestResult result)
    {
        if (result.Error == null && !result.Cancelled)
        {
            var data = result.ResultDictionary as Dictionary<string, object>;
            var requestID = data["request"].ToString();
            if (data["to"].GetType() == typeof(string))
            {
                var ToSend = data["to"].ToString();
                RequestManager.activeObject.AddRequest(false, "facebook", requestID, ToSend, RequestType.AskForHelp,
                    remeberLVL, string.Empty);
            }
            else
            {
                foreach (var s in (List<object>) data["to"])
                {
                    RequestManager.activeObject.AddRequest(false, "facebook", requestID, s.ToString(),
                        RequestType.AskForHelp, remeberLVL, string.Empty);
                }
            }
        }
    }

    //--------------------------share
    public void shareCllback(ILoginResult rez)
    {
        if (rez.Cancelled)
        {
            Debug.Log("Ajde2");
        }
        else
        {
            Debug.Log("Ajde3");
        }
    }

    /// <summary>
    /// When not logged in, it only starts a login with no callback and posts nothing. Otherwise,
    /// loadLevel.Remove(0, 6) drops the first six characters, so "Level_3_2" is shown as "3_2".
    /// LogCallback handles the result.
    /// </summary>
    public void ShareHighScore(string loadLevel, int score)
    {
        if (!FB.IsLoggedIn)
        {
            FB.LogInWithReadPermissions(new List<string> {"user_friends"});
        }
        else
        {
            var urlForHighScoreArg = GlobalVariables.rateLink;
            urlForHighScoreArg = GlobalVariables.rateLink;
            Debug.Log("Post Share");

            var tmpLink = "https://www.facebook.com/Fantasy-Journey-1519755268323921";

            FB.FeedShare(string.Empty, new Uri(tmpLink), "Fantasy highscore", "I Got New HighScore",
                "I got new score of " + score + " on level " + loadLevel.Remove(0, 6) + " on Fantasy Match 3",
                new Uri(GlobalVariables.forFacePictureUrl), string.Empty,
                LogCallback);
        }
    }

    /// <summary>
    /// Coins and the analytics event are granted only when the share has no error and was not
    /// cancelled. BragOnFriendsWall uses this callback too, so a brag earns the same reward.
    /// </summary>
    public void LogCallback(IShareResult rez)
    {
        Debug.Log("Post rez");
        if (rez.Error == null)
        {
            if (!rez.Cancelled)
            {
                Debug.Log("rez share: ");
                CoinsManager.activeObject.AddCoins(GlobalVariables.shareOnFacebookReward, false, false);
                AnalyticsManager.ResourcesEvent(GlobalVariables.shareOnFacebookReward, "SocialReward",
                    "Share:Facebook");
            }
            else
            {
                Debug.Log("rez Cancelled: ");
            }
        }
        else
        {
            Debug.Log("rez error: " + rez.Error);
        }
    }

    /// <summary>
    /// Posts a feed story addressed to facebookID, with the '#' in the passed-a-friend text
    /// replaced by the level. The result goes to LogCallback.
    /// </summary>
    internal void BragOnFriendsWall(string facebookID, string loadLevel)
    {
        var tmpLink = "http://www.game-studio.example/#!fantasy-journey/pm71u";
        FacebookDelegate<IShareResult> myDelegate = LogCallback;
        FB.FeedShare(
            facebookID,
            new Uri(tmpLink),
            "Fantasy Journey",
            "Fantasy Journey",
            LanguageManager.passedAFriendText.Replace("#", loadLevel), new Uri(GlobalVariables.forFacePictureUrl),
            string.Empty, myDelegate);
    }

    private void ShareCallback(IShareResult result)
    {
        if (result.Error == null && !result.Cancelled)
        {
        }
    }
}
