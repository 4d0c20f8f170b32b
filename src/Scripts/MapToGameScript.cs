/*
 * Saves prefs and frees assets. With otherWay set it syncs App42, clears the flag and loads
 * MapScene; otherwise it loads GameScene.
 */
using UnityEngine;

public class MapToGameScript : MonoBehaviour {
	
	/* PUBLIC */
	public static bool otherWay;				

	/* FUNCTIONONS */	
	void Awake() {
		PlayerPrefs.Save();
		Resources.UnloadUnusedAssets();			
		if (otherWay) {
			if (App42Manager.Instance.InUsage) {
				App42Manager.Instance.UpdateDataToDataBase();
			}
			otherWay = false;
			Application.LoadLevel("MapScene");			
		} else {
			Application.LoadLevel("GameScene");									
		}			
	}
}
