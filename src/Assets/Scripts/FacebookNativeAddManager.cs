/*
 * Holds text, icon and button references for a native ad panel, and offers actions to open the ad
 * choices page or load the interstitial scene.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#region

#endregion

public class FacebookNativeAddManager : MonoBehaviour
{
    [Header("Text:")] public Text title;
    [Header("Images:")] public Image iconImage;
    [Header("Buttons:")] public Text callToAction;
    public Button callToActionButton;

    public void OpenAdChoice()
    {
        Application.OpenURL("https://m.facebook.com/ads/ad_choices");
    }

    private Exception asd;

    private void Awake()
    {
        // Destroys the object as soon as it wakes, so Update never runs on it.
        Destroy(gameObject);
    }

    private void Update()
    {
    }

    void OnDestroy()
    {
    }


    public void NextScene()
    {
        Application.LoadLevel("InterstitialAdScene");
    }
}
