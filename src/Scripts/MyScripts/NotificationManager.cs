using UnityEngine;

// Stand-in for the device's local notifications and toasts: each one is written to the log with
// its text and delay; the device shows nothing.
public class NotificationManager : MonoBehaviour
{
    public static NotificationManager activeObject;

    private void Awake()
    {
        activeObject = this;
        name = GetType().ToString();
        DontDestroyOnLoad(gameObject);
    }

    // a notification with the same id replaces the one scheduled before it
    public void SendNotification(string text, int delaySeconds, int id)
    {
        Debug.Log("Notification " + id + " in " + delaySeconds + " s: " + text);
    }

    public void ShowToast(string text, bool longDuration)
    {
        Debug.Log("Toast (" + (longDuration ? "long" : "short") + "): " + text);
    }
}
