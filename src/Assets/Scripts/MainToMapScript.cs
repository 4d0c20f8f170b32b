/*
 * Saves prefs and unloads unused assets, then loads MainMenu once when otherWay is set, clearing
 * it, or MapScene otherwise.
 */
using UnityEngine;

public class MainToMapScript : MonoBehaviour {

		public static bool otherWay;
		void  Awake (){
				PlayerPrefs.Save();
				Resources.UnloadUnusedAssets();
				if(otherWay){
						otherWay=false;
						Application.LoadLevel("MainMenu");
				}else{
						Application.LoadLevel("MapScene");
				}
		}

}
