/*
 * Caps the frame rate at 60 and records this scene in MapSceneScript.previousScene. It then
 * instantiates whichever of four manager prefabs has no same-named object in the scene.
 */
using UnityEngine;

public class GameSceneScript : MonoBehaviour {


	void  Awake (){

		Application.targetFrameRate=60;
		MapSceneScript.previousScene=Application.loadedLevelName;

		if(GameObject.Find("LanguageManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("LanguageManager"));}
		if(GameObject.Find("CoinsManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("CoinsManager"));}
		if(GameObject.Find("ResourcesManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("ResourcesManager"));}
		if(GameObject.Find("LevelsManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("LevelsManager"));}
	}
}
