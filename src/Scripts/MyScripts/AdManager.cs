using UnityEngine;

// Stand-in for the ad networks: there is never an ad to show, so every request is logged and the
// game's own "no ad" path runs at once (the exit interstitial quits, the life video answers "no video").
public class AdManager : MonoBehaviour
{
    public static AdManager activeObject;

    public static bool removeAds;

    // interstitials are shown only once the player has reached level 19 (pause) and 39 (level end)
    private bool levelAds;
    private bool pauseAds;

    private void Awake()
    {
        activeObject = this;
        name = GetType().ToString();
        DontDestroyOnLoad(gameObject);
        ReloadObjects();
    }

    private void ReloadObjects()
    {
        removeAds = PlayerPrefs.GetInt("RemoveAds") == 1;
        levelAds = PlayerPrefs.GetInt("LevelAds") == 1;
        pauseAds = PlayerPrefs.GetInt("PauseAds") == 1;
    }

    public void EnableLevelAds()
    {
        levelAds = true;
        PlayerPrefs.SetInt("LevelAds", 1);
        PlayerPrefs.Save();
    }

    public void EnablePauseAds()
    {
        pauseAds = true;
        PlayerPrefs.SetInt("PauseAds", 1);
        PlayerPrefs.Save();
    }

    // nothing asks for the "nothing to do" ad yet; the unlock is kept all the same
    public void EnableNothingToDoAds()
    {
        PlayerPrefs.SetInt("NothingToDoAds", 1);
        PlayerPrefs.Save();
    }

    public void ShowLevelAd()
    {
        ShowInterstitial("Level", levelAds, null);
    }

    public void ShowPauseAd()
    {
        ShowInterstitial("Pause", pauseAds, null);
    }

    public void ShowExitInterstitial()
    {
        ShowInterstitial("Exit", true, Application.Quit);
    }

    // the map's "watch a video for a life": with no video the map camera's script is told so
    public void PlayVideoForLife()
    {
        Debug.Log("Ad VideoForLife: no video to show");
        Camera.main.gameObject.SendMessage("NoVideo", SendMessageOptions.DontRequireReceiver);
    }

    private void ShowInterstitial(string placement, bool enabled, NoAdsDelegate noAds)
    {
        if (!removeAds && enabled)
        {
            Debug.Log("Ad " + placement + ": no ad to show");
        }
        if (noAds != null)
        {
            noAds();
        }
    }
}
