/*
 * Keeps incoming and sent requests (gifts, help asks, invites) in PlayerPrefs as records joined by
 * '#', each made of fields split by '|'. It also keeps a separate log of accepted gifts, stored as
 * "sender|ticks". Awake registers the instance as activeObject, keeps it across scene loads and
 * calls ReloadObjects. ReloadObjects rebuilds both lists from storage, drops gift-log entries
 * older than one day and drops sent requests older than two days. Each add or remove changes a
 * list in memory and then calls SaveLists, which rewrites the stored strings from
 * Request.ToString.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RequestManager : MonoBehaviour
{
    /// <summary>
    /// Both lists stay null until a stored key is found or a request is added, which is why every
    /// method null-checks them.
    /// </summary>
    private List<Request> sentRequestList, incomingRequestList;
    public List<Request> IncomingRequestList { get{ return incomingRequestList;} }
    /// <summary>
    /// Set in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static RequestManager activeObject;

    public static int giftLeft = 5;

    public static string removeId = string.Empty;

    private void Awake()
    {
        name = GetType().ToString();
        activeObject = this;
        DontDestroyOnLoad(gameObject);

        // Loading runs in Awake, so the lists exist before any Start method reads them.
        ReloadObjects();
    }

    public void ReloadObjects()
    {
        // Counts the entries kept so far, so '#' is written only between entries and never before
        // the first one.
        int c = 0;
        string newGifts = string.Empty;

        // An entry survives only while its tick timestamp plus one day is still in the future. For
        // example, a gift accepted Monday at 10:00 is kept until Tuesday at 10:00. The pruned
        // string is written back at once.
        if (PlayerPrefs.GetString("acceptedGifts") != string.Empty)
        {
            string[] gifts = PlayerPrefs.GetString("acceptedGifts").Split('#');
            for (int i = 0; i < gifts.Length; i++)
            {
                string[] split = gifts[i].Split('|');
                // The second field must be a tick count; a malformed entry makes Int64.Parse
                // throw.
                DateTime dt = new DateTime(Int64.Parse(split[1]));
                if (dt.AddDays(1) > System.DateTime.Now)
                {
                    if (c != 0)
                        newGifts += "#";
                    c++;
                    newGifts += gifts[i];
                }
            }
            PlayerPrefs.SetString("acceptedGifts", newGifts);
            PlayerPrefs.Save();
        }

        string[] savedRequest = null;

        // Record fields are: 0 the incoming flag (ignored here), 1 source, 2 requestID, 3 user id,
        // 4 type name, 5 extraData, 6 senderName.
        if (PlayerPrefs.HasKey("incomingRequests"))
            savedRequest = PlayerPrefs.GetString("incomingRequests").Split('#');

        if (savedRequest != null && savedRequest.Length > 0)
        {
            // Replaces any list already in memory, so reloading discards unsaved changes.
            incomingRequestList = new List<Request>();
            foreach (string tmp in savedRequest)
            {
                if (tmp != string.Empty)
                {
                    string[] oneLine = tmp.Split('|');
                    Request r = new Request();
                    r.incoming = true;
                    r.source = oneLine[1];
                    r.requestID = oneLine[2];
                    r.from = oneLine[3];
                    r.SetTypeOfRequest(oneLine[4]);
                    r.extraData = oneLine[5];
                    // senderName is optional, so records with only six fields still load.
                    if (oneLine.Length > 6)
                        r.senderName = oneLine[6];
                    if (incomingRequestList == null)
                        incomingRequestList = new List<Request>();
                    incomingRequestList.Add(r);
                }
            }
        }

        savedRequest = null;

        if (PlayerPrefs.HasKey("sentRequest"))
            savedRequest = PlayerPrefs.GetString("sentRequest").Split('#');

        if (savedRequest != null && savedRequest.Length > 0)
        {
            sentRequestList = new List<Request>();
            foreach (string tmp in savedRequest)
            {
                if (tmp != string.Empty)
                {
                    string[] oneLine = tmp.Split('|');
                    Request r = new Request();
                    r.incoming = false;
                    r.source = oneLine[1];
                    r.requestID = oneLine[2];
                    // For a sent request the user id field is the recipient.
                    r.to = oneLine[3];
                    r.SetTypeOfRequest(oneLine[4]);
                    r.extraData = oneLine[5];


                    if (sentRequestList == null)
                        sentRequestList = new List<Request>();

                    // extraData of a sent request must hold tick counts, or Int64.Parse throws.
                    // Requests older than two days are skipped in memory; storage keeps them until
                    // the next SaveLists.
                    DateTime dt = new DateTime(Int64.Parse(r.extraData));

                    if(dt.AddDays(2) > System.DateTime.Now)
                    sentRequestList.Add(r);
                }
            }
        }
    }

    /// <summary>
    /// Returns the first incoming request, in list order, that is either a gift allowed by
    /// CanAcceptGift or an ask for help; other types are passed over. It reads activeObject's list,
    /// which must be non-null, and does not remove the match.
    /// </summary>
    public Request GetIncomingGift()
    {
        foreach (Request r in activeObject.IncomingRequestList)
        {
            if (r.typeOfRequest == RequestType.Gift && CanAcceptGift(r))
            {
                Debug.Log("IncomingRequestList call");
                return r;
            }
            else if (r.typeOfRequest == RequestType.AskForHelp)
            {
                Debug.Log("IncomingRequestList call");
                return r;
            }
        }

        return null;
    }

    /// <summary>
    /// Appends "from|nowTicks" to the gift log, then rewrites the log keeping only entries less
    /// than a day old. The request itself stays in the incoming list.
    /// </summary>
    public void AcceptGift(Request req)
    {
        string[] gifts = PlayerPrefs.GetString("acceptedGifts").Split('#');
        string[] newGifts;

        // Splitting an empty string yields one empty element that could not be parsed as an entry,
        // so the empty log is handled apart.
        if (PlayerPrefs.GetString("acceptedGifts") == string.Empty)
        {
            gifts = null;
            newGifts = new string[1];
            newGifts[0] = req.from + "|" + System.DateTime.Now.Ticks;
        }
        else
        {
            newGifts = new string[gifts.Length + 1];
            for (int i = 0; i < gifts.Length; i++)
            {
                newGifts[i] = gifts[i];
            }
            newGifts[gifts.Length] = req.from + "|" + System.DateTime.Now.Ticks;
        }
        int c = 0;
        string finalacceptedGifts = string.Empty;
        for (int i = 0; i < newGifts.Length; i++)
        {
            string[] split = newGifts[i].Split('|');
            DateTime dt = new DateTime(Int64.Parse(split[1]));
            if (dt.AddDays(1) > System.DateTime.Now)
            {
                if (c != 0)
                    finalacceptedGifts += "#";
                c++;
                finalacceptedGifts += newGifts[i];
            }
        }
        PlayerPrefs.SetString("acceptedGifts", finalacceptedGifts);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Non-gift requests always pass. A gift is refused when the log has an entry from the same
    /// sender that is less than one day old.
    /// </summary>
    public bool CanAcceptGift(Request newReq)
    {
        if (newReq.typeOfRequest != RequestType.Gift)
            return true;

        string[] gifts = PlayerPrefs.GetString("acceptedGifts").Split('#');
        for (int i = 0; i < gifts.Length; i++)
        {
            string[] split = gifts[i].Split('|');
            if (split[0] == newReq.from)
            {
                DateTime dt = new DateTime(Int64.Parse(split[1]));
                if (dt.AddDays(1) > System.DateTime.Now)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Searches only the list that matches req.incoming and compares by requestID. It removes the
    /// first match and saves only when something was removed.
    /// </summary>
    public void RemoveRequest(Request req)
    {
        if (req.incoming)
        {
            if (incomingRequestList != null)
            {
                Request elem = null;
                for (int i = 0; i < incomingRequestList.Count; i++)
                {
                    Debug.Log("FoundIt REQUEST: " + req.requestID);
                    if (incomingRequestList[i].requestID == req.requestID)
                    {
                        elem = incomingRequestList[i];

                        Debug.Log("FoundIt REQUEST:");
                        break;
                    }
                }
                // Removal happens after the loop, so the list is not changed while it is being
                // indexed.
                if (elem != null)
                {
                    incomingRequestList.Remove(elem);
                    SaveLists();
                }
            }
        }
        else
        {
            if (sentRequestList != null)
            {
                for (int i = 0; i < sentRequestList.Count; i++)
                {
                    if (sentRequestList[i].requestID == req.requestID)
                    {
                        sentRequestList.RemoveAt(i);
                        SaveLists();
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Checks incoming before sent and stops at the first match. An ID present in both lists
    /// therefore loses only its incoming entry.
    /// </summary>
    public void RemoveRequest(string reqID)
    {
        if (incomingRequestList != null)
        {
            for (int i = 0; i < incomingRequestList.Count; i++)
            {
                if (incomingRequestList[i].requestID == reqID)
                {
                   
                    incomingRequestList.RemoveAt(i);
                    SaveLists();
                    return;
                }
            }
        }

        if (sentRequestList != null)
        {
            for (int i = 0; i < sentRequestList.Count; i++)
            {
                if (sentRequestList[i].requestID == reqID)
                {


                    sentRequestList.RemoveAt(i);
                    SaveLists();
                    return;
                }
            }
        }
    }


    /// <summary>
    /// There is no duplicate check, so adding the same request twice stores it twice. Both lists
    /// are saved after every add.
    /// </summary>
    public void AddRequest(Request req)
    {
        if (req.incoming)
        {
            if (incomingRequestList == null)
                incomingRequestList = new List<Request>();
            incomingRequestList.Add(req);
        }
        else
        {
            if (sentRequestList == null)
                sentRequestList = new List<Request>();
            sentRequestList.Add(req);
        }
        SaveLists();
    }

    /// <summary>
    /// who is stored as from for incoming requests and as to for sent ones. The constructor takes
    /// requestID before source, unlike this parameter list.
    /// </summary>
    public void AddRequest(bool incoming, string source, string requestID, string who, RequestType type, string extraData, string senderName)
    {
        Request req = new Request(incoming, requestID, source, who, type, extraData, senderName);
        if (req.incoming)
        {
            if (incomingRequestList == null)
                incomingRequestList = new List<Request>();
            incomingRequestList.Add(req);
        }
        else
        {
            if (sentRequestList == null)
                sentRequestList = new List<Request>();
            sentRequestList.Add(req);
        }
        SaveLists();
    }

    /// <summary>
    /// A null list leaves its stored key untouched, while an empty list writes an empty string. Two
    /// requests A and B are written as "A#B".
    /// </summary>
    public void SaveLists()
    {
        if (incomingRequestList != null)
        {
            string finalString = string.Empty;

            if (incomingRequestList.Count > 0)
            {
                for (int i = 0; i < incomingRequestList.Count; i++)
                {
                    finalString += incomingRequestList[i].ToString();
                    if (i + 1 < incomingRequestList.Count)
                        finalString += "#";
                }
            }
            PlayerPrefs.SetString("incomingRequests", finalString);
            PlayerPrefs.Save();
        }

        if (sentRequestList != null)
        {
            string finalString = string.Empty;
            if (sentRequestList.Count > 0)
            {
                for (int i = 0; i < sentRequestList.Count; i++)
                {
                    finalString += sentRequestList[i].ToString();
                    if (i + 1 < sentRequestList.Count)
                        finalString += "#";
                }
            }
            PlayerPrefs.SetString("sentRequest", finalString);
        }
        // One Save flushes both keys to disk.
        PlayerPrefs.Save();
    }
}

/// <summary>
/// One request record: from holds the sender of an incoming request, and to holds the recipient of
/// a sent one.
/// </summary>
public class Request
{
    public bool incoming;
    public string source;
    public string requestID;
    public string from;
    public string to;
    public RequestType typeOfRequest;
    public string extraData;
    public string senderName = string.Empty;

    public Request()
    {
        // Defaults every string to empty, so serialization never writes the text "null".
        this.senderName = this.extraData = this.source = this.requestID = this.from = this.to = string.Empty;
        this.typeOfRequest = RequestType.Gift;
        this.incoming = true;
    }

    public Request (bool incoming, string requestID, string source,string who, RequestType type, string extraData, string senderName)
    {
        this.incoming = incoming;
        this.source = source;
        this.requestID = requestID;
        if (incoming)
            this.from = who;
        else
            this.to = who;
        this.typeOfRequest = type;
        this.extraData = extraData;
        this.senderName = senderName;
    }

    /// <summary>
    /// These names match RequestType.ToString as written by ToString, so the four types round-trip;
    /// any other name becomes Gift.
    /// </summary>
    public void SetTypeOfRequest(string type)
    {
        switch (type)
        {
            case "Gift":
                this.typeOfRequest = RequestType.Gift;
                break;
            case "AskForHelp":
                this.typeOfRequest = RequestType.AskForHelp;
                break;
            case "Invite":
                this.typeOfRequest = RequestType.Invite;
                break;
            case "AcceptedAsk":
                this.typeOfRequest = RequestType.AcceptedAsk;
                break;
            default:
                this.typeOfRequest = RequestType.Gift;
                break;
        }
    }

    /// <summary>
    /// Numeric codes 1 to 4 map to the four types; any other value becomes Gift.
    /// </summary>
    public void SetTypeOfRequest(int type)
    {
        switch (type)
        {
            case 1:
                this.typeOfRequest = RequestType.Gift;
                break;
            case 2:
                this.typeOfRequest = RequestType.AskForHelp;
                break;
            case 3:
                this.typeOfRequest = RequestType.Invite;
                break;
            case 4:
                this.typeOfRequest = RequestType.AcceptedAsk;
                break;
            default:
                this.typeOfRequest = RequestType.Gift;
                break;
        }
    }

    /// <summary>
    /// Writes the seven fields in the order ReloadObjects reads them. For example, an incoming gift
    /// with source "fb", id "42", from "u1", extraData "x" and senderName "S" gives
    /// "True|fb|42|u1|Gift|x|S". Field values must not contain '|' or '#', or reloading splits them
    /// wrongly.
    /// </summary>
    public override string ToString()
    {
        string userID = to;
        if (incoming)
            userID = from;
        return this.incoming.ToString() + "|" + this.source + "|" + this.requestID + "|" + userID
               + "|" + this.typeOfRequest.ToString() + "|" + this.extraData + "|" + this.senderName;
    }
}
