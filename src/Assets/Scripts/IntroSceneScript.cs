/*
 * Drives the intro scene. Awake moves the saved coin count to a new key, localizes the loading
 * label and lowers texture quality on low-memory devices, and Start fades the intro sound in.
 * Fifteen seconds after Awake, Update calls ContinueLoading, whose coroutine adds ExtraIntroScene
 * and two seconds later sets "load" on the logo and light animators. startedLoading and
 * hasManagers keep the loading and the additive load to one run each.
 */
using UnityEngine;
using System.Collections;

public class IntroSceneScript : MonoBehaviour {

	public void PlaySound(string sound){

		if(SoundManager.SoundOn){
			GameObject.Find(sound).GetComponent<AudioSource>().Play();
		}
		
	}
		AudioSource introSound;
		bool fadefinish=true;
		float startFade;
		 bool hasManagers=false;

		bool startedLoading=false;

		float timeStart;
		void  Awake (){
				
		// The old "coins" value is copied to "coins_fast_" and deleted only when it is larger. For
		// example, 500 against 300 stores 500, while an equal or smaller value leaves both keys as
		// they are.
		var CurrentFastCoins= PlayerPrefs.GetInt("coins");
		var currentFastCoins2=PlayerPrefs.GetInt("coins_fast_");
		if(CurrentFastCoins>currentFastCoins2){
			PlayerPrefs.SetInt("coins_fast_",CurrentFastCoins);
			PlayerPrefs.DeleteKey("coins");
			PlayerPrefs.Save();
		}
				GameObject.Find("LoadingText").GetComponent<UnityEngine.UI.Text>().text=LanguageManager.loadingText;
				// Below 650 MB of RAM, a master texture limit of 1 drops the top mip level, so
				// textures are used at half resolution.
				if(SystemInfo.systemMemorySize<650){QualitySettings.masterTextureLimit =1;}
				Application.targetFrameRate =60;
		timeStart=Time.time;
		}

		void  StartFade (){
				fadefinish=false;
		}
		void  Start (){
				if(SoundManager.SoundOn){
						introSound=GameObject.Find("introSound").GetComponent<AudioSource>();
						// The configured volume is kept as the fade target before the source is
						// muted and started.
						startFade=introSound.volume;
						introSound.volume=0;
						introSound.Play();
						// StartFade clears fadefinish after half a second so that Update begins
						// raising the volume. Only this branch sets introSound, and Update touches
						// it only after StartFade.
						Invoke("StartFade",.5f);
				}
				MapSceneScript.previousScene=Application.loadedLevelName;
		}
		void ContinueLoading(){
		
		
			if(!startedLoading){
				startedLoading=true;
				
				StartCoroutine("ContinueLoad");
			}
		
		
		
		
		}
		
		void  LoadManagers (){
		if(!hasManagers ) {
		hasManagers= true;
			
				Application.LoadLevelAdditiveAsync("ExtraIntroScene");
		        }
		}
		 
		void  FinishLoading (){
			Invoke("StartAnimation",2f);
		}
		
		/// <summary>
		/// Waits one frame, then loads ExtraIntroScene additively unless hasManagers is already
		/// set. StartAnimation is scheduled two seconds after that load completes.
		/// </summary>
		IEnumerator ContinueLoad (){
			yield return null;
		if(!hasManagers ) {
		hasManagers= true;
			
				yield return Application.LoadLevelAdditiveAsync("ExtraIntroScene");
		}
			Invoke("StartAnimation",2f);
		}

		void  StartAnimation (){

		GameObject.Find("Logo").GetComponent<Animator>().SetBool("load",true);
		GameObject.Find("LightEffectsHolderAnimEvent").GetComponent<Animator>().SetBool("load",true);

		}
		void  Update (){
				if(!fadefinish){
						// The volume rises 0.005 per frame until it passes startFade. A target of
						// 0.5 takes about 100 frames, roughly 1.7 seconds at 60 fps.
						introSound.volume+=0.005f;
						if(introSound.volume>startFade){fadefinish=true;}
				}
		// Loading starts 15 seconds after Awake unless ContinueLoading has already run.
		if(!startedLoading&&timeStart+15<Time.time){ContinueLoading();}
			if(Input.GetMouseButtonDown(0)){
			}
		}
}
