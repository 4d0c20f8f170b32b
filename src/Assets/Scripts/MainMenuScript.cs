/*
 * Runs the main menu. Awake opens a one-time language picker, creates missing manager prefabs,
 * starts menu music that survives scene loads, and localizes the UI. The public methods are button
 * handlers for logins, achievements, sharing, language choice, options and the coin shop.
 * Localized strings are read from LanguageManager's static fields and written into Text
 * components, either through inspector fields or through fixed child-index paths, so reordering
 * prefab children changes what those paths reach. Escape closes the options first, then the shop,
 * and otherwise calls Quit.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {
		bool landscape=false;
		
		/// <summary>
		/// OpenOptions sets this flag and CloseOptions clears it. Update reads it to decide what
		/// Escape closes first.
		/// </summary>
		bool optionsOn=false;

		public UnityEngine.UI.Text optionsText;
		public UnityEngine.UI.Text rateText;
		public UnityEngine.UI.Text soundText;
		public UnityEngine.UI.Text musicText;
		public UnityEngine.UI.Text languageText;
		public UnityEngine.UI.Text loginText;
		public UnityEngine.UI.Text backText;
		public UnityEngine.UI.Text mostPopularText;
		public UnityEngine.UI.Text bestValueText;
		public UnityEngine.UI.Text shopText;
		public UnityEngine.UI.Text back2Text;
		public UnityEngine.UI.Text freeCoins;
		public UnityEngine.UI.Text loadingText;
	public UnityEngine.UI.Text firstLanguageText;
	public UnityEngine.UI.Text firstOkText;
		public UnityEngine.UI.Text hpText;
	/// <summary>
	/// Root of the shop panel. OpenInApp activates it and fills its labels through fixed child
	/// indices.
	/// </summary>
	public GameObject inappHolder;
	public GameObject firstLanguage;

	/// <summary>
	/// Quit hands exiting over to AdManager's exit interstitial and does not call Application.Quit
	/// here.
	/// </summary>
	public void Quit()
	{
		AdManager.activeObject.ShowExitInterstitial();
	}
	/// <summary>
	/// Works as a toggle: a logged-in user is logged out, and anyone else starts a login.
	/// </summary>
	public void FacebookLogin()
	{
				Debug.Log("Login");
		if(Facebook.Unity.FB.IsLoggedIn)
		{
			Debug.Log("LogOut");
			FaceBookManager.activeObject.LogOut();
		}
		else
		{
					Debug.Log("Login");
			FaceBookManager.activeObject.Login();
		}

	}
		public void CallNot2(){
				// Calls the static sendNotification of an Android Java class with three strings
				// and the number 5. AndroidJavaObject works only in an Android player.
				var androidJavaObject = new AndroidJavaObject("com.zenvirix.notifications.Notifier", new object[0]);
				
				androidJavaObject.CallStatic("sendNotification", new object[]
				                             { 
						"Test Name",
						"Test Title",
						"Test Label",
										              
						5
				});
		}
	public void GoogleLogin()
	{
		GoogleManager.activeObject.LoginGoogle();
	}


	public void OpenAchivements()
	{
		GoogleManager.activeObject.OpenAchivements();
	}
			public void OpenAchivementsGameCentar(){
					GameCentarManager.activeObject.OpenAchivements();
			}
				public void twitter(){
		
	string twitterUrl = "http://twitter.com/intent/tweet";
			
			
			string lang = "en";
			
			
			string shareText = "aaaaa";
		
			
			// Finally open a URL with a built query string. 
			// WWW.EscapeURL is used to make sure that our custom URL can include any special characters	
			Application.OpenURL(twitterUrl + "?text=" + WWW.EscapeURL(shareText) + "&lang=" + WWW.EscapeURL(lang));
		}

				public void SendGift()
				{
		
						FaceBookManager.activeObject.InviteNewFriends(string.Empty);
				}
	/// <summary>
	/// Spawns one Request prefab per incoming request under ParentRequest, stacked one local unit
	/// apart upward (i = 0, 1, 2 gives y = 0, 1, 2). Each is labelled "sender# type".
	/// </summary>
	public void ShowRequests()
	{
	int i=0;
		foreach( Request req in RequestManager.activeObject.IncomingRequestList)
		{
			GameObject request=(GameObject)Instantiate(Resources.Load("Request"));
			request.transform.parent=GameObject.Find("ParentRequest").transform;
			request.transform.localPosition=Vector3.up*i;
		i++;
			request.transform.GetChild(0).GetComponent<TextMesh>().text=req.senderName+"# "+req.typeOfRequest.ToString() ;
		}
	}

	/// <summary>
	/// Opens the first-run language picker and localizes its title (child 0/0/0) and its OK label
	/// (child 0/18/0) by fixed index.
	/// </summary>
	void ShowStartLanguages(){
		firstLanguage.SetActive(true);
		firstLanguage.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=LanguageManager.languageText;
		firstLanguage.transform.GetChild(0).GetChild(18).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=LanguageManager.okText;
	}

		void  Awake (){
		// The FirstLanguages key is written before the picker opens, so the picker appears only on
		// the first launch, even if the player leaves without choosing.
		if (!PlayerPrefs.HasKey ("FirstLanguages")) {
			PlayerPrefs.SetInt("FirstLanguages",1);
			ShowStartLanguages();
		}

				// forSkip asks for a jump straight to eMainToMap and is cleared first so the next
				// menu load stays put. The method does not return here, so the rest of Awake still
				// runs.
				if(MapSceneScript.forSkip){
						MapSceneScript.forSkip=false;
						Application.LoadLevel("eMainToMap");
				}
				Application.targetFrameRate =60;
				MapSceneScript.previousScene=Application.loadedLevelName;
		// Each manager is created from Resources only when no object with its name exists, so a
		// manager already in the scene is not duplicated.
		if(GameObject.Find("CoinsManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("CoinsManager"));}
		if(GameObject.Find("ResourcesManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("ResourcesManager"));}

		if(GameObject.Find("SoundManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("SoundManager"));}
		// In the MainMenu scene only, the first Options click runs FirstSetSound. It removes its
		// own listener, so the sound settings are initialized once per menu load.
		if(Application.loadedLevelName=="MainMenu"){GameObject.Find("OptionsButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(FirstSetSound);}
		if(GameObject.Find("LanguageManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("LanguageManager"));}
		if(GameObject.Find("LevelsManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("LevelsManager"));}
		if(GameObject.Find("LifeManager")==null){GameObject _obj=(GameObject)Instantiate(Resources.Load("LifeManager"));}
		// The music object is renamed to drop Unity's "(Clone)" suffix so this Find check matches
		// it later, and DontDestroyOnLoad keeps it across scene loads. It starts playing only
		// here, when created, and only with music on.
		if(GameObject.Find("musicToPass")==null){
			GameObject musicToPass=(GameObject)Instantiate(Resources.Load("musicToPass"));
			musicToPass.name="musicToPass";
			DontDestroyOnLoad(musicToPass);
			if(SoundManager.MusicOn){GameObject.Find("musicToPass").GetComponent<AudioSource>().Play();}
		}
		if(SoundManager.SoundOn){GameObject.Find("openSound").GetComponent<AudioSource>().Play();}
		
		// The icon and texts are set after the managers above are created, since RefreshTexts
		// reads LifeManager.activeObject.
		SetLanguageIcon();
		RefreshTexts();
		if(Facebook.Unity.FB.IsLoggedIn){
						GameObject.Find("FacebookVrata").GetComponent<UnityEngine.UI.Image>().enabled=true;
				}

				GameObject.Find("GameCentar").SetActive(false);
		}

		 void  FirstSetSound(){

		GameObject.Find("OptionsButton").GetComponent<UnityEngine.UI.Button>().onClick.RemoveListener(FirstSetSound);
		SoundManager.activeObject.InitializeOptionSoundSettings();
		}


	/// <summary>
	/// Copies the sprite from the scene object named after LanguageManager.chosenLanguage onto
	/// LanguageIcon, so each language needs an object of that name in the scene.
	/// </summary>
	void SetLanguageIcon(){
		UnityEngine.UI.Image LanguageIcon=GameObject.Find("LanguageIcon").GetComponent<UnityEngine.UI.Image>();
		UnityEngine.UI.Image currentLanguageIcon=GameObject.Find(LanguageManager.chosenLanguage).GetComponent<UnityEngine.UI.Image>();
		LanguageIcon.sprite=currentLanguageIcon.sprite;
	}


		public void SetLanguage(string lan){
	// While the first-run picker is open, the previous choice is scaled back to 1 and the new one
	// to 1.3. This must happen before chosenLanguage is overwritten, and picking the same language
	// again leaves it at 1.3.
	if(firstLanguage.activeSelf){
		firstLanguage.transform.GetChild(0).FindChild(LanguageManager.chosenLanguage).localScale=Vector3.one;
		firstLanguage.transform.GetChild(0).FindChild(lan).localScale=Vector3.one*1.3f;
	}

		LanguageManager.chosenLanguage=lan;
		// The choice is stored under "choosenLanguage" and saved immediately. The manager's
		// refresh runs before this menu copies LanguageManager's strings into its own Text fields.
		PlayerPrefs.SetString("choosenLanguage",lan);
		PlayerPrefs.Save();
		LanguageManager.activeObject.RefreshTexts();
		RefreshTexts();
		SetLanguageIcon();
	}
	public void CloseFirstLanguage(){
		firstLanguage.GetComponent<Animator>().SetTrigger("close");
	}
		/// <summary>
		/// OpenOptions only sets the flag. CloseOptions also sends MainCanvas a PlayAnimation
		/// message with "goToIntro".
		/// </summary>
		public void OpenOptions(){
		optionsOn=true;
		}
		public void CloseOptions(){
				GameObject.Find("MainCanvas").SendMessage("PlayAnimation","goToIntro");
		optionsOn=false;
		}
		/// <summary>
		/// Only sets the animator's IsOpen to false. inappHolder itself is not deactivated here.
		/// </summary>
		public void CloseInApp(){
		inappHolder.GetComponent<Animator>().SetBool("IsOpen",false);
		}
		/// <summary>
		/// The panel is activated and its labels localized before IsOpen starts the opening
		/// animation. Every lookup is a fixed child-index path under child 1/0.
		/// </summary>
		public void OpenInApp(){
		inappHolder.SetActive(true);

		inappHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=LanguageManager.shopText;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(6).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=LanguageManager.freeCoinsText;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=LanguageManager.backText;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=LanguageManager.mostPopularText;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=LanguageManager.bestValueText;

		inappHolder.GetComponent<Animator>().SetBool("IsOpen",true);
				// With discountRing set, the discount badge is shown and each pack amount is
				// displayed 10% higher; for example, a pack of 1000 reads "1100". Without it, only
				// the badge is hidden and the amount labels are not written here.
				if(!PlayerScript.discountRing){
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(false);
				}else{
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(true);
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text=(GlobalVariables.smallCoinPack*1.1f).ToString();
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(1).GetComponent<UnityEngine.UI.Text>().text=(GlobalVariables.mediumCoinPack*1.1f).ToString();
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(1).GetComponent<UnityEngine.UI.Text>().text=(GlobalVariables.largeCoinPack*1.1f).ToString();
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(3).GetChild(1).GetComponent<UnityEngine.UI.Text>().text=(GlobalVariables.megaCoinPack*1.1f).ToString();
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(1).GetComponent<UnityEngine.UI.Text>().text=(GlobalVariables.gigaCoinPack*1.1f).ToString();
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(5).GetChild(1).GetComponent<UnityEngine.UI.Text>().text=(GlobalVariables.teraCoinPack*1.1f).ToString();
				}
				// The remove-ads badge on pack slot 1 is hidden once ads are removed. Otherwise it
				// is shown with the localized remove-ads text.
				if(AdManager.removeAds){
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(false);
				}else{
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(true);
						inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=LanguageManager.removeAdsText;
				}
		// Prices are copied as preformatted strings from GlobalVariables whether or not the
		// discount applies.
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=GlobalVariables.smallCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=GlobalVariables.mediumCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(3).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=GlobalVariables.largeCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(3).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=GlobalVariables.megaCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(3).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=GlobalVariables.gigaCoinPackPrice;
		inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(5).GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text=GlobalVariables.teraCoinPackPrice;
		}

		public void PlaySound(string sound){

		if(SoundManager.SoundOn){
			GameObject.Find(sound).GetComponent<AudioSource>().Play();
		}
		}
		/// <summary>
		/// Escape, which is also the Android back button, closes the options if they are open,
		/// otherwise an active shop panel, and only with neither open does it reach Quit.
		/// </summary>
		void  Update (){
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(optionsOn){
				CloseOptions();
			}else if(inappHolder.activeSelf){
				CloseInApp();
			}else{
				Quit();
			}
		}
		}

		/// <summary>
		/// Copies the localized strings into the serialized Text fields, and both back labels share
		/// backText. hpText is overwritten only when health is full; otherwise its current text is
		/// kept.
		/// </summary>
		void  RefreshTexts (){
		optionsText.text=LanguageManager.optionsText;
		rateText.text=LanguageManager.rateText;
		soundText.text=LanguageManager.soundText;
		musicText.text=LanguageManager.musicText;
		languageText.text=LanguageManager.languageText;
		backText.text=LanguageManager.backText;
		mostPopularText.text=LanguageManager.mostPopularText;
		bestValueText.text=LanguageManager.bestValueText;
		shopText.text=LanguageManager.shopText;
		back2Text.text=LanguageManager.backText;
			freeCoins.text=LanguageManager.freeCoinsText;
			loadingText.text=LanguageManager.loadingText;

		firstLanguageText.text=LanguageManager.languageText;
		firstOkText.text=LanguageManager.okText;
			if(LifeManager.activeObject.IsFullHP()){
				hpText.text=LanguageManager.fullHPText;
			}
		}
		
		
}
