/*
 * Keeps one GoogleAdMobManager alive across scene loads and gives other scripts a static handle
 * for the level, pause and nothing-to-do ad calls.
 */
using System;
using UnityEngine;


public class GoogleAdMobManager : MonoBehaviour {

    public static GoogleAdMobManager activeObject;

    void Awake(){
		
		
		// A duplicate is destroyed before it is renamed or calls LoadInterstitial.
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
		name = GetType().ToString();
        
        LoadInterstitial();
	}

	void LoadInterstitial () {

        
    }
    
	private void ClosedAdLevel(object sender, EventArgs e)
	{
	}
	
	private void ClosedAdPause(object sender, EventArgs e)
	{	

	}

    private void ClosedAdNoLives(object sender, EventArgs e)
    {
    }

    public void ShowLevelAd(){

        
    }
    public void ShowNothingToDoAd()
    {

	}
    public void ShowPauseAd()
    {

	}
}
