using System.Collections.Generic;
using UnityEngine;

// The game's front to its cloud save (App42 in the shipped game). ParseManager already does that
// work against Parse, so every call here is handed on to ParseManager; there is no second backend.
public class App42Manager : MonoBehaviour
{
    public static App42Manager Instance;

    // set when App42 should load the player instead of Parse; the Parse path is the one this game has
    public bool OverrideParseFacebook;
    public bool OverrideParseGoogle;
    public bool OverrideParseGameCentar;

    public bool InUsage
    {
        get { return ParseManager.activeObject != null && ParseManager.activeObject.parseActive; }
        set { ParseManager.activeObject.parseActive = value; }
    }

    public string userName
    {
        get { return ParseManager.activeObject.userName; }
        set { ParseManager.activeObject.userName = value; }
    }

    public Sprite userSprite
    {
        get { return ParseManager.activeObject.userSprite; }
        set { ParseManager.activeObject.userSprite = value; }
    }

    public List<GameUser> FriendsList
    {
        get { return ParseManager.activeObject != null ? ParseManager.activeObject.FriendsList : null; }
    }

    private void Awake()
    {
        Instance = this;
        name = GetType().ToString();
        DontDestroyOnLoad(gameObject);
    }

    public void DontLoad(string who)
    {
        ParseManager.activeObject.DontLoad(who);
    }

    // idColumn names the user table's id column of the platform that has just signed in
    public void LoadData(string idColumn, string userId)
    {
        Debug.Log(GetType().ToString() + " LoadData " + idColumn + " " + userId);
        if (idColumn == "faceBookID")
        {
            ParseManager.activeObject.LoadWithFacebook();
        }
        else if (idColumn == "googleId")
        {
            ParseManager.activeObject.LoadWithGoogle();
        }
        else if (idColumn == "gameCentarId")
        {
            ParseManager.activeObject.LoadWithGameCentar();
        }
    }

    public void SetValue(string key, object value)
    {
        ParseManager.activeObject.SetValue(key, value);
    }

    public void DeleteValue(string key)
    {
        ParseManager.activeObject.DeleteValue(key);
    }

    public void SaveDataToDatabase()
    {
        ParseManager.activeObject.UploadValues();
    }

    public void UpdateDataToDataBase()
    {
        ParseManager.activeObject.UploadValues();
    }

    public void SendGift(string id)
    {
        ParseManager.activeObject.SendGift(id);
    }

    public void AddCoinsToFriend(string id, string gateID, RequestType type)
    {
        ParseManager.activeObject.AddCoinsToFriend(id, gateID, type);
    }
}
