using UnityEngine;

// Stand-in for the analytics service: the game reports its events here and each one is written
// to the log; nothing is sent anywhere.
public class AnalyticsManager : MonoBehaviour
{
    private void Awake()
    {
        name = GetType().ToString();
        DontDestroyOnLoad(gameObject);
    }

    public static void CustomEvent(string eventName)
    {
        Send("CustomEvent " + eventName);
    }

    public static void CustomEvent(string eventName, bool value)
    {
        Send("CustomEvent " + eventName + " " + value);
    }

    // a negative amount is spent, a positive one gained
    public static void ResourcesEvent(int amount, string category, string itemId)
    {
        Send("ResourcesEvent " + amount + " " + category + " " + itemId);
    }

    public static void ProgressEvent(string name, int value)
    {
        Send("ProgressEvent " + name + " " + value);
    }

    public static void LevelStart(string level, int stars)
    {
        Send("LevelStart " + level + " stars " + stars);
    }

    public static void LevelPassed(string level, int score, bool powerUsed, int stars)
    {
        Send("LevelPassed " + level + " score " + score + " power used " + powerUsed + " stars " + stars);
    }

    public static void LevelFailed(string level, int stars)
    {
        Send("LevelFailed " + level + " stars " + stars);
    }

    private static void Send(string analyticsEvent)
    {
        Debug.Log("Analytics: " + analyticsEvent);
    }
}
