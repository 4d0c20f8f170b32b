/*
 * Keeps a single ad-manager object alive across scene loads. It starts interstitial loading when
 * that object wakes, and it lets callers switch to the ad view scene.
 */
#region

using System;
using UnityEngine;

#endregion

public class FacebookAddManager : MonoBehaviour
{
    bool isLoadedExit = false;
    bool isLoadedPause = false;
    bool isLoadedLevel = false;
    bool isLoadedNoLives = false;
    string statusLabel;
    public static FacebookAddManager activeObject;

    #region public methods

    // Use this for initialization
    void Awake()
    {
        // The first instance survives scene changes and becomes the shared activeObject; any later
        // copy destroys its own object and returns, so loading never starts twice.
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

        // Sets the object's name to its class name, FacebookAddManager.
        name = GetType().ToString();

        // A failure while loading is only logged, so Awake still finishes normally.
        try
        {
            LoadInterstitial();
        }
        catch (Exception e)
        {
            Debug.Log("Cant start! check if its editor " + e.Message);
        }
    }

    public void LoadInterstitial()
    {
    }

    public void ShowInterstitialLevel(NoAdsDelegate noAds)
    {
    }

    public void ShowInterstitialPause(NoAdsDelegate noAds)
    {
    }

    public void ShowInterstitialNothingToDo(NoAdsDelegate noAds)
    {
    }

    public void ShowExitInterstitial()
    {
    }

    void OnDestroy()
    {
    }

    public void NextScene()
    {
        Application.LoadLevel("AdViewScene");
    }

    #endregion
}
