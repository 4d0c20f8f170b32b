/*
 * Bridges Unity game code and a native Android activity. Public methods look up
 * UnityPlayer.currentActivity through JNI and call a named Java method on it, while private
 * single-string handlers parse replies and update static flags such as cmsReady and bannerReady.
 * Replies carrying several values pack them into one '#'-separated string. The instance is held in
 * a static field that Awake sets and Instance otherwise fills lazily, and the object can outlive
 * scene loads. The parsing handlers store a status line in statusText, and most pass it to Logger,
 * which forwards it to Debug.Log.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// Unity adds an Input component to the GameObject when this script is added, and the interaction
/// toggles below call the Input class.
/// </summary>
[RequireComponent(typeof(Input))]
public class ZenvirixCMS : MonoBehaviour
{

    /// <summary>
    /// Returns the cached instance, and only scans the loaded scene objects when the static field
    /// is still null. It still returns null if no ZenvirixCMS exists yet.
    /// </summary>
    public static ZenvirixCMS Instance
    {
        get
        {
            // Awake normally fills the field first, so the scene scan only runs when Instance is
            // read before any Awake has run.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ZenvirixCMS)) as ZenvirixCMS;
            }
            return instance;
        }
    }

    /// <summary>
    /// When true, Awake keeps this GameObject alive across scene loads, so the static instance
    /// stays valid after a scene change.
    /// </summary>
    public bool transferObjectsBetweenScenes = true;

    private string statusText;
    private string optionID;
    private string fieldID;
    private static ZenvirixCMS instance = null;
    /// <summary>
    /// Both flags are static, so they outlive any one instance. Only the reply handlers set them.
    /// </summary>
    public static bool cmsReady;
    public static bool bannerReady;

    public GameObject logText;
    AndroidJavaClass androidClass;
    void Awake()
    {
        // Renaming the object to its type name gives it a fixed name that name-based messaging can
        // target, whatever the object was called in the scene.
        gameObject.name = GetType().Name;
        if (transferObjectsBetweenScenes)
        {
            DontDestroyOnLoad(gameObject);
        }
        // A later Awake on another copy replaces this reference. No earlier copy is destroyed.
        instance = this;
    }
    void Start()
    {
    }
    void Logger(string text)
    {
        Debug.Log(text);
    } 
    
    /// <summary>
    /// Only the exact strings "true" and "false" change cmsReady. Any other reply leaves the flag
    /// and statusText unchanged, and nothing is logged here.
    /// </summary>
    void onCMSReady(string msg)
    {
        switch (msg)
        {
            case "true":
                cmsReady = true;
                statusText = "CMS je inicijalizovan :)";
                break;
            case "false":
                statusText = "Doslo je do greske, CMS jos uvek nije inicijalizovan!";
                cmsReady = false;
                break;
        }
        
    }
    public void TurnOffUserInteraction()
    {
        Logger("TurnOffUserInteraction");
        Input.TurnOffUserInteraction();
    }
    public void TurnOnUserInteraction()
    {
        Logger("TurnOnUserInteraction");
        Input.TurnOnUserInteraction();
    }
    /// <summary>
    /// Expects at least three '#'-separated parts in the order option, field, value. For example,
    /// "opt#dailyReward#5" gives optionId "opt", fieldId "dailyReward" and value "5". Parts after
    /// the third are ignored, and fewer than three throws IndexOutOfRangeException.
    /// </summary>
    void ValueFromServer(string msg)
    {
        string[] retVal = msg.Split('#');
        string optionId = retVal[0];
        string fieldId = retVal[1];
        string value = retVal[2];
        statusText = "Procitana vrednost za option:" + optionId + " i field:" + fieldId + " sa servera je: " + value;
        switch (fieldId)
        {
            case "dailyReward":
                break;
            case "facebookPostReward":
                break;
        }

        Logger(statusText);
    }
    /// <summary>
    /// A "Ready" reply sets bannerReady, but an "Unavailable" reply does not clear it. Any other
    /// text logs the previous statusText again.
    /// </summary>
    void BannerAlert(string message)
    {
        switch (message)
        {
            case "Ready":
                statusText = "Banner ready!";
                bannerReady = true;
                break;
            case "Unavailable":
                statusText = "Banner unavailable!";
                break;
        }
        Logger(statusText);
    }
    /// <summary>
    /// Any amount other than the empty string, including null, adds exactly one life whatever
    /// number it holds. The amount itself only appears in the log text.
    /// </summary>
    void RewardFinished(string amount)
    {
        string reward = string.Empty;
        if (amount != string.Empty)
        {
            reward = "Nagrade : " + amount;
            LifeManager.activeObject.AddLife();
        }
        statusText = "Reward finnished " + reward;
        Logger(statusText);
    }
    /// <summary>
    /// Parses a "status#name" reply, where the status is "Ready" or "NotReady". For example,
    /// "Ready#Exit" reports Exit as available. An unknown status logs the previous statusText, and
    /// a message without '#' throws IndexOutOfRangeException.
    /// </summary>
    void isActionLoadedResult(string fullMessage)
    {
        string[] msgParams = fullMessage.Split('#');
        string param1 = msgParams[0];
        string param2 = msgParams[1];
        switch (param1)
        {
            case "Ready":
                statusText = "Action sa imenom: " + param2 + " je dostupan";
                break;
            case "NotReady":
                statusText = "Action sa imenom: " + param2 + " nije dostupan";
                break;
        }
        Logger(statusText);
    }
    void CurrentTime(string date)
    {
        // The reply must match exactly: two-digit day, month, four-digit year, then a 24-hour
        // time, separated by dots, a space and colons. Any other shape throws FormatException,
        // which is not caught here. Without InvariantCulture the parse would depend on the device
        // culture.
        DateTime todayDate = DateTime.ParseExact(date, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);

        // ToString() formats the parsed time with the current culture, so the logged text can
        // differ from the received string.
        statusText = "Trenutno vreme na serveru je: " + todayDate.ToString();

        Logger(statusText);
    }

    /// <summary>
    /// Every native call below follows the same pattern. It gets the current activity from
    /// UnityPlayer, calls a Java method by name with string arguments, and disposes both JNI
    /// wrappers through using blocks.
    /// </summary>
    public void ShowBanner(string actionName)
    {
        statusText = "Kliknut je ShowBanner";
        Logger(statusText);
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("showBanner", actionName);
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!" + actionName);
        }
    }
    public void HideBanner()
    {
        statusText = "Kliknut je HideBanner";
        Logger(statusText);
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("hideBanner");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!hidebanner");
        }
    }
    public void GetCurrentTimeFromServer()
    {
        statusText = "Kliknuto je GetCurrentTimeFromServer";
        Logger(statusText);
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("getCurrentTimeFromServer");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!gettime");
        }
    }
	/// <summary>
	/// Passes the action name unchanged to the Java startAction method.
	/// </summary>
	public void StartCMSAction(string actionName)
	{
		statusText = "Kliknut je StartCMSAction za " + actionName;
		Logger(statusText);
		try
		{
			using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
				{
                   cache.Call("startAction", actionName);
				}
			}
		}
		catch
        {
            Logger("Error Contacting Android!" + actionName);
            // If the native call fails, an "Exit" action still closes the application through
            // Unity.
            if (actionName == "Exit")
            {
                Application.Quit();
            }
		}
	}
	public void IsActionLoaded(string actionName)
	{
		// actionName.ToString() runs before the try block, so a null actionName throws
		// NullReferenceException to the caller instead of being logged.
		statusText = "Kliknut je isActionLoaded za ID " + actionName.ToString();
		Logger(statusText);
		try
		{
			using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
				{
                    cache.Call("isActionLoaded", actionName.ToString());
				}
			}
		}
		catch
		{
            Logger("Error Contacting Android!" + actionName);
		}
	}
	public void GetValueFromServer(string optionName, string valueName)
	{
		// A null optionName or valueName throws NullReferenceException here, outside the try
		// block.
		statusText = "Kliknut je GetValueFromServer sa optionName-om: : " + optionName.ToString() + " valueName-om: " + valueName.ToString();
		Logger(statusText);
		try
		{
			using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				using(AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
				{
                    // This Java method is named getValue and takes names. The obsolete overloads
                    // below call getValueFromServer with numeric IDs instead.
                    cache.Call("getValue", optionName, valueName);
				}
			}
		}
		catch
		{
            Logger("Error Contacting Android!" + optionName);
		}
	}
	public void RemoveADs()
	{
	}
    /// <summary>
    /// Forwards the raw price message to the in-app manager's active object. A null activeObject
    /// throws NullReferenceException here.
    /// </summary>
    public void PriceInApp(string message)
    {
        iOSInappManager.activeObject.GetPrices(message); 
    }
    /// <summary>
    /// Forwards the raw purchase message unchanged to the in-app manager's active object.
    /// </summary>
    public void InAppPurchased(string message)
    {
        iOSInappManager.activeObject.PurchaseSucceeded(message);
    }

    [Obsolete]
    void VideoADAlert(string message)
    {
        switch (message)
        {
            case "Ready":
                statusText = "VIDEO IS READY";
                break;
            case "NotReady":
                statusText = "VIDEO IS NOT READY";
                statusText = "Video nije dostupan";
                break;
            case "Started":
                statusText = "VIDEO AD STARTED";
                break;
            case "Ended":
                statusText = "VIDEO AD ENDED";
                break;
            case "Reward":
                statusText = "Dobio si nagradu od XXX coin-a";
                break;
        }
        Logger(statusText);
    }
    [Obsolete]
    void InterstitialStatus(string fullMessage)
    {
        // Uses the same "status#id" layout as isActionLoadedResult and has the same requirement
        // for a '#' in the message.
        string[] msgParams = fullMessage.Split('#');
        string param1 = msgParams[0];
        string param2 = msgParams[1];
        switch (param1)
        {
            case "Ready":
                statusText = "Interstitial sa ID-jem: " + param2 + " je dostupan";
                break;
            case "NotReady":
                statusText = "Interstitial sa ID-jem: " + param2 + " nije dostupan";
                break;
        }
        Logger(statusText);
    }
    [Obsolete]
    void ReturnedValueFromServer(string msg)
    {
        string[] retVal = msg.Split('#');
        string value = retVal[0];
        string optionId = retVal[1];
        string fieldId = retVal[2];

        switch (optionId)
        {
            case "10":
                switch (fieldId)
                {
                    case "83":
                        statusText = "Procitana vrednost 1 sa servera je: " + value + " , za optionID: " + optionId + " , za fieldID: " + fieldId;
                        break;
                    case "102":
                        statusText = "Procitana vrednost 2 sa servera je: " + value + " , za optionID: " + optionId + " , za fieldID: " + fieldId;
                        break;
                }
                break;
            case "12":
                switch (fieldId)
                {
                    case "100":
                        statusText = "" + value + " , optionID: " + optionId + " , fieldID: " + fieldId;
                        break;
                }
                break;
        }
    }
    /// <summary>
    /// The ID argument is not passed on. The Java showBanner method is called with no arguments,
    /// unlike the string overload.
    /// </summary>
    [Obsolete]
    public void ShowBanner(int ID)
    {
        statusText = "Kliknut je ShowBanner";
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("showBanner");
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }
    /// <summary>
    /// Stores the ID as text for the parameterless GetValueFromServer, which reads it later.
    /// </summary>
    [Obsolete]
    public void SetOptionID(int option_ID)
    {
        optionID = option_ID.ToString();
    }
    [Obsolete]
    public void SetFieldID(int field_ID)
    {
        fieldID = field_ID.ToString();
    }
    [Obsolete]
    public void ShowVideoAd(int ID)
    {
    }
    [Obsolete]
    public void IsVideoReady(int ID)
    {
        statusText = "Kliknut je isVideoReady za ID " + ID.ToString();
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("isVideoReady", ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }
    [Obsolete]
    public void IsInterstitialReady(int ID)
    {
        statusText = "Kliknut je IsInterstitialReady za ID " + ID.ToString();
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("IsInterstitialReady", ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }
    [Obsolete]
    public void GetValueFromServerWithValues(int option_ID, int field_ID)
    {
        statusText = "Kliknut je GetValueFromServer sa optionID-jem: " + option_ID.ToString() + " , i fieldID-jem: " + field_ID.ToString();
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("getValueFromServer", option_ID.ToString(), field_ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }
    [Obsolete]
    public void GetValueFromServer()
    {
        statusText = "Kliknut je GetValueFromServer sa optionID-jem: " + optionID.ToString() + " , i fieldID-jem: " + fieldID.ToString();
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("getValueFromServer", optionID.ToString(), fieldID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }
    [Obsolete]
    public void ShowZenvirixCMSInterstial(int ID)
    {
        statusText = "Kliknut je ShowInterstial/VideoAd sa ID-jem: " + ID.ToString();
        try
        {
            using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject cache = player.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    cache.Call("ShowZenvirixCMSInterstitial", ID.ToString());
                }
            }
        }
        catch
        {
            Logger("Error Contacting Android!");
        }
    }
}
