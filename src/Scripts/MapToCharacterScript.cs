/*
 * Saves prefs, pushes data to App42 when in use and frees unused assets. It then loads MapScene if
 * otherWay was set, clearing it, otherwise CharacterScreen.
 */
using UnityEngine;

public class MapToCharacterScript : MonoBehaviour {
	
	public static bool otherWay;
	
	void Awake () {
		PlayerPrefs.Save ();
		Debug.Log (GetType ().ToString () + "  " + App42Manager.Instance.InUsage);
		if (App42Manager.Instance.InUsage)
		{
			Debug.Log (GetType ().ToString () + "UpdateDataToDataBase  ");
			App42Manager.Instance.UpdateDataToDataBase();
		}
		Resources.UnloadUnusedAssets ();
		if (otherWay) {
			otherWay = false;
			Application.LoadLevel("MapScene");
		} else {
			Application.LoadLevel ("CharacterScreen");
		}
	}
}
