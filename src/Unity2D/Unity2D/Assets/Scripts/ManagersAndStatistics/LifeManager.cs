/*
 * Keeps a regenerating life count for the player. Lives are spent through ReduceLife and refilled
 * one per cooldown period by the LifeCountDown coroutine, which shows them on the top interface as
 * a count and an mm:ss timer. One persistent instance, set up in Awake, loads lives from
 * PlayerPrefs. It restarts the countdown whenever lives are below the maximum: from Awake,
 * ReloadObjects, Update, or on regaining focus. A stored timestamp (day_ignore_ and its sibling
 * keys) marks when lives will be full again, and each lost or gained life moves it by one
 * cooldown. On pause or quit, serverNow and the remaining seconds are saved under the M keys, so
 * the next countdown can credit the time spent away.
 */
using System;
using System.Collections;
using System.Text;

using UnityEngine;

public class LifeManager: MonoBehaviour
{
	/// <summary>
	/// Set by the first instance's Awake; any later instance destroys itself.
	/// </summary>
	public static LifeManager activeObject;//instanca
	
	/// <summary>
	/// Set when LifeCountDown starts and cleared when it stops at full lives or on regaining focus;
	/// Update restarts the countdown only while this is false.
	/// </summary>
	[HideInInspector]
	public bool running;//da nije pokrenut vise puta Coroutine "LifeCountDown"
	
	/// <summary>
	/// Recomputed in Awake and ReloadObjects as 5 plus PlayerScript.extraLifeCapacity.
	/// </summary>
	public static	int maxLife = 5;//maksimalni zivoti
	/// <summary>
	/// Written to LIVES_ignore_ after every change; ReduceLife and AddLife keep it within
	/// 0..maxLife.
	/// </summary>
	public static int lifeLeft = 5;//zivoti sto je igrac trenutno ostao
	/// <summary>
	/// Cut by PlayerScript.lifeRegeneration percent in Awake and ReloadObjects; for example a
	/// default of 600 with 25 gives 600 - 150 = 450 seconds.
	/// </summary>
	private static int lifeCoolDown = GlobalVariables.defaultLifeCoolDown; //nakon koliko sekundi se nadoda jedan zivot
	
	/// <summary>
	/// Seconds left until the next life. Static initializers run in declaration order, so this
	/// takes lifeCoolDown's initial value; LifeCountDown resets it before counting.
	/// </summary>
	public static int startCount =lifeCoolDown;
	/// <summary>
	/// Clock used for all schedule math; saved to the M keys on pause and quit and compared against
	/// the stored full-lives time.
	/// </summary>
	private DateTime serverNow;
	/// <summary>
	/// Lets only one CountSecounds loop advance serverNow; cleared on regaining focus, after all
	/// coroutines have been stopped.
	/// </summary>
	public static bool once=false;

	/// <summary>
	/// Stays false until StartFirstFunk runs half a second after Awake or ReloadObjects, so focus
	/// and pause events fired during startup are ignored.
	/// </summary>
	private bool startFirst;
	private bool useServerTime;
	
	/// <summary>
	/// Saves the clock, remaining countdown seconds and lives, so the next LifeCountDown can add
	/// the lives earned while the game was closed.
	/// </summary>
	void OnApplicationQuit()
	{
			PlayerPrefs.SetInt ("dayM_ignore_", serverNow.Day);
			PlayerPrefs.SetInt ("yearM_ignore_", serverNow.Year);
			PlayerPrefs.SetInt ("hoursM_ignore_",serverNow.Hour);
			PlayerPrefs.SetInt ("minutesM_ignore_",serverNow.Minute);
			PlayerPrefs.SetInt ("monthM_ignore_", serverNow.Month);
			PlayerPrefs.SetInt ("secondsM_ignore_", serverNow.Second);	
			PlayerPrefs.SetInt ("count_ignore_", startCount);	
			PlayerPrefs.Save ();	
	
		PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);	
		PlayerPrefs.Save ();	
	}
	/// <summary>
	/// On regaining focus after startup, this rebuilds all timing state. Coroutines are stopped and
	/// their guards reset, the clock is re-read, and lives are reloaded. The countdown then
	/// restarts if lives are below the maximum, which consumes the saved pause time.
	/// </summary>
	void OnApplicationFocus(bool statys)
	{
			Debug.Log(this.GetType().ToString() + " ToLog OnApplicationFocus: "+statys);
		if (startFirst) {
				Debug.Log(this.GetType().ToString() + " ToLog startFirst: ");
			if (statys) {
					Debug.Log(this.GetType().ToString() + " ToLog statys: ");
				
				running = false;
				// This also stops CountSecounds, so once is cleared next to let DateTimeNow start
				// it again.
				StopAllCoroutines ();
				once = false;
				
				DateTimeNow ();
				
				// No saved count means a first run, so the player starts full.
				if (!PlayerPrefs.HasKey ("LIVES_ignore_")) {
					lifeLeft = maxLife;
					TopInterfaceScript.activeObject.SetLives (lifeLeft);
					PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
					PlayerPrefs.Save ();
				} else {
						Debug.Log(this.GetType().ToString() + " ToLog LIVES_ignore_: ");
					lifeLeft = PlayerPrefs.GetInt ("LIVES_ignore_");
					TopInterfaceScript.activeObject.SetLives (lifeLeft);
				}
				
				if (lifeLeft < maxLife) {
					
					if (lifeLeft < maxLife) {
							Debug.Log(this.GetType().ToString() + " ToLog lifeLeft: ");
						StartCoroutine ("LifeCountDown");
					}
					else {
							
						PlayerPrefs.DeleteKey ("yearM_ignore_");
						PlayerPrefs.DeleteKey ("year_ignore_");
						PlayerPrefs.Save ();
						TopInterfaceScript.activeObject.SetLifeCountDown (LanguageManager.fullHPText);
					}
				} else {
						
					PlayerPrefs.DeleteKey ("yearM_ignore_");
					PlayerPrefs.DeleteKey ("year_ignore_");
					PlayerPrefs.Save ();
					TopInterfaceScript.activeObject.SetLifeCountDown (LanguageManager.fullHPText);
				}
				
				// Clearing the stored full-lives year makes a later ReduceLife schedule from
				// serverNow instead of an old timestamp.
				if (lifeLeft >= maxLife) {
					PlayerPrefs.DeleteKey ("yearM_ignore_");
					PlayerPrefs.DeleteKey ("year_ignore_");
					PlayerPrefs.Save ();
				}
				
				TopInterfaceScript.activeObject.SetLives (lifeLeft);
			}
		}
	}
	/// <summary>
	/// When paused after startup, stores serverNow in the M keys together with startCount and
	/// lives, the same data OnApplicationQuit saves.
	/// </summary>
	void OnApplicationPause(bool status)
	{  
		Debug.Log(this.GetType().ToString() + " ToLog PAISE: "+status);

		if (status && Application.loadedLevelName!="GameScene") {
			MyNamespace.InGameManager.oncePerSession=false; //ito je u InGameManager ali ne poziva se uvijek tu kad se  pauzira
		}
		Debug.Log(this.GetType().ToString() + " startFirst "+startFirst);
		if (startFirst) { 
			
			Debug.Log(this.GetType().ToString() + " status "+status);

			if(status)//predak
			{
				PlayerPrefs.SetInt ("dayM_ignore_", serverNow.Day);
				PlayerPrefs.SetInt ("yearM_ignore_", serverNow.Year);
				Debug.Log(this.GetType().ToString() + " yearM_ignore_ "+serverNow.Year);
				PlayerPrefs.SetInt ("hoursM_ignore_",serverNow.Hour);
				PlayerPrefs.SetInt ("minutesM_ignore_",serverNow.Minute);
				PlayerPrefs.SetInt ("monthM_ignore_", serverNow.Month);
				PlayerPrefs.SetInt ("secondsM_ignore_", serverNow.Second);	
				PlayerPrefs.SetInt ("count_ignore_", startCount);		
				PlayerPrefs.Save ();	
			
				PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);	
				PlayerPrefs.Save ();	
				
			}
		}
	}
	
	
	/// <summary>
	/// Repeats Awake's setup without the singleton check, so changed extraLifeCapacity or
	/// lifeRegeneration values take effect; Update calls it on the P key.
	/// </summary>
	public void ReloadObjects()
	{	 
		Debug.Log(this.GetType().ToString() + "  ReloadObjects: ");
		lifeCoolDown =GlobalVariables.defaultLifeCoolDown;
		maxLife = 5 + PlayerScript.extraLifeCapacity;
		// The percentage is taken of the value just reset above, so the result matches Awake's.
		lifeCoolDown -= (int)(lifeCoolDown * PlayerScript.lifeRegeneration / 100f);
		
		DateTimeNow ();
		//check is this the first time that player started game
		if (!PlayerPrefs.HasKey ("LIVES_ignore_")) {
			lifeLeft = maxLife;
			
			PlayerPrefs.DeleteKey ("yearM_ignore_");
			PlayerPrefs.DeleteKey ("year_ignore_");
			PlayerPrefs.Save ();
			
			PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
			PlayerPrefs.Save ();
		} else {
			lifeLeft = PlayerPrefs.GetInt ("LIVES_ignore_");
			// A negative saved count is clamped to 0 and written back.
			if(lifeLeft <0)
			{	lifeLeft=0;
				PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
			}
		}
		// The TakeLife_ignore_ flag is removed and saved before ReduceLife runs, so each flag
		// costs exactly one life.
		if (PlayerPrefs.HasKey ("TakeLife_ignore_")) 
		{
			PlayerPrefs.DeleteKey("TakeLife_ignore_");
			PlayerPrefs.Save ();
			ReduceLife("prefsTake:Life");
			
		}
		if (lifeLeft < maxLife) {

			StartCoroutine ("LifeCountDown");
		} else {
			
			PlayerPrefs.DeleteKey ("yearM_ignore_");
			PlayerPrefs.DeleteKey ("year_ignore_");
			PlayerPrefs.Save ();
		}
		
		if (lifeLeft < 0) {
			lifeLeft = 0;
			PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
		}
		// Arms the focus and pause handlers only after this setup has settled.
		Invoke ("StartFirstFunk", 0.5f);
	}
	
	void Awake()
	{
		//singleton object
		if (activeObject == null)
		{
			// Keeps the manager and its coroutines alive across scene loads.
			DontDestroyOnLoad(gameObject);
			activeObject = this;
		}
		else if(activeObject != this)
		{
			// A duplicate stops here, before it touches lives or PlayerPrefs.
			Destroy(gameObject);
			return;
		}
		name = "LifeManager";
		maxLife = 5 + PlayerScript.extraLifeCapacity;
		 lifeCoolDown = GlobalVariables.defaultLifeCoolDown;
		lifeCoolDown -= (int)(GlobalVariables.defaultLifeCoolDown * PlayerScript.lifeRegeneration / 100f);
		
		DateTimeNow ();
		//check is this the first time that player started game
		if (!PlayerPrefs.HasKey ("LIVES_ignore_")) {
			lifeLeft = maxLife;
			
			PlayerPrefs.DeleteKey ("yearM_ignore_");
			PlayerPrefs.DeleteKey ("year_ignore_");
			PlayerPrefs.Save ();
			
			PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
			PlayerPrefs.Save ();
		} else {
			lifeLeft = PlayerPrefs.GetInt ("LIVES_ignore_");
			// A negative saved count is clamped to 0 and written back.
			if(lifeLeft <0)
			{	lifeLeft=0;
				PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
			}
		}
		if (PlayerPrefs.HasKey ("TakeLife_ignore_")) {
			PlayerPrefs.DeleteKey("TakeLife_ignore_");
			PlayerPrefs.Save ();
			ReduceLife("orefsTakjeLife");
			
		}
		if (lifeLeft < maxLife) {

			StartCoroutine ("LifeCountDown");
		} else {
			
			PlayerPrefs.DeleteKey ("yearM_ignore_");
			PlayerPrefs.DeleteKey ("year_ignore_");
			PlayerPrefs.Save ();
		}
		
		if (lifeLeft < 0) {
			lifeLeft = 0;
			PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
		}
	Invoke ("StartFirstFunk", 0.5f);
	}
	
	/// <summary>
	/// Both branches read the local clock. CountSecounds then advances serverNow, and if a loop is
	/// already running the new one exits at once, so the clock is re-read but not counted twice.
	/// </summary>
	private void DateTimeNow()
	{	
		if (useServerTime) {
			serverNow = System.DateTime.Now;
		} else{
			serverNow = System.DateTime.Now;
		}
		StartCoroutine ("CountSecounds");
	}
	private IEnumerator CountSecounds()
	{
		if (once == true) {
			yield break;
		}
		once = true;
		while (true) {
			yield return new WaitForSeconds(1);
			serverNow=serverNow.AddSeconds(1);
		}
	}
	
	/// <summary>
	/// Refreshes the timer label from startCount without waiting for the next tick; for example 125
	/// seconds shows as 02:05.
	/// </summary>
	public static void SetLifeCoolDown()
	{
		if (lifeLeft < maxLife) {
			StringBuilder sb1 = new StringBuilder ();
			
			int minu1 = startCount/ 60;
			int sec1=startCount % 60;
			if(minu1<10)
			{
				sb1.Append("0").Append(minu1);
			}else{
				sb1.Append(minu1);
			}
			if(sec1<10)
			{
				sb1.Append(":").Append("0").Append(sec1);
			}else{
				sb1.Append(":").Append(sec1);
			}
			TopInterfaceScript.activeObject.SetLifeCountDown (sb1.ToString());
		} else {
			TopInterfaceScript.activeObject.SetLifeCountDown (LanguageManager.fullHPText);
		}
	}
	/// <summary>
	/// First reconciles startCount and lifeLeft with the saved timestamps: the full-lives time,
	/// plus the pause record if one exists. It then ticks once per second, adding lives until
	/// maxLife is reached.
	/// </summary>
	private IEnumerator LifeCountDown()//u ovoj coroutini simuliramo svaki proteklu sencodnu i u skladu s tim mizmenjujemo vrijednost koja pokazuje koliko jo treba do novog zivota
	{
		if (running) {
			yield break;
		}
		running = true;
		// Used unchanged when no saved time adjusts it.
		startCount = lifeCoolDown;
		
		Debug.Log(this.GetType().ToString() + " ToLog LifeCountDown: ");
		int dan = PlayerPrefs.GetInt ("day_ignore_");
		int mesec = PlayerPrefs.GetInt ("month_ignore_");
		int godina = PlayerPrefs.GetInt ("year_ignore_");
		int sat=PlayerPrefs.GetInt ("hours_ignore_");
		int minut=PlayerPrefs.GetInt ("minutes_ignore_");
		int sekunde=PlayerPrefs.GetInt ("seconds_ignore_");
		// A year of 0 means no full-lives time is stored.
		if (godina != 0) {
			Debug.Log(this.GetType().ToString() + " ToLog odina!=0: ");
			DateTime diff = new DateTime (godina, mesec, dan, sat, minut, sekunde, 0);
			DateTime current = serverNow;	
			
			// Positive while the stored schedule says lives are not yet full.
			float razlika = (float)diff.Subtract (current).TotalSeconds;//razlika u vremenu
			if (razlika > 0) {
				Debug.Log(this.GetType().ToString() + " ToLog razlika!=0: ");

				// The M keys hold the clock saved at the last pause or quit.
				dan = PlayerPrefs.GetInt ("dayM_ignore_");
				mesec = PlayerPrefs.GetInt ("monthM_ignore_");
				godina = PlayerPrefs.GetInt ("yearM_ignore_");
				sat=PlayerPrefs.GetInt ("hoursM_ignore_");
				minut=PlayerPrefs.GetInt ("minutesM_ignore_");
				sekunde=PlayerPrefs.GetInt ("secondsM_ignore_");
				
				
				Debug.Log(this.GetType().ToString() + " ToLog godina!=0: "+godina);
				
				if (godina != 0) {
					Debug.Log(this.GetType().ToString() + " ToLog odina!=0: ");
					diff = new DateTime(godina,mesec,dan,sat,minut,sekunde,0);
					// From here, razlika is the number of seconds elapsed since that save.
					razlika = (float)current.Subtract(diff).TotalSeconds;
					
					// Whole cooldowns passed become lives, then the saved remaining seconds are
					// compared with the leftover. For example, cooldown 600, 1500 s away and 200 s
					// left: 2 lives, plus one more since 200 < 300, and startCount = 600 + (200 -
					// 300) = 500. With 400 s left instead: 2 lives, and the later subtraction of
					// the 300 s leftover gives 100.
					int dodaj = (int)(razlika / lifeCoolDown);
					startCount = PlayerPrefs.GetInt ("count_ignore_");
					if (startCount < razlika % lifeCoolDown)
					{
						dodaj++;
						startCount =lifeCoolDown + (startCount - (int)razlika % lifeCoolDown);
						razlika = 0;
					}
				
					Debug.Log(this.GetType().ToString() + " ToLog startCount!=0: "+startCount);
					
					
					Debug.Log(this.GetType().ToString() + " ToLog razlika!=0: "+razlika);

					lifeLeft = lifeLeft + dodaj;
					if (lifeLeft > maxLife) {
						lifeLeft = maxLife;
					}
					TopInterfaceScript.activeObject.SetLives (lifeLeft);
					razlika = razlika % lifeCoolDown;
				}
				else
				{
					// With no pause record, the timer becomes the time to full modulo one
					// cooldown; for example 1300 s with a 600 s cooldown gives 100. An exact
					// multiple leaves startCount at a full cooldown.
					int ostatak = (int)razlika % lifeCoolDown;
					if (ostatak > 0) {
						startCount = ostatak;
					}
					razlika=0;
				}
				
				// The pause record is consumed, so the same away time is not credited twice.
				PlayerPrefs.DeleteKey ("yearM_ignore_");
				PlayerPrefs.Save ();
				
			} else {
				
				
				// The full-lives time has already passed, so lives go to the maximum and both
				// stored times are cleared.
				lifeLeft = maxLife;
				
				TopInterfaceScript.activeObject.SetLives (lifeLeft);
				razlika = -razlika;
				
				TopInterfaceScript.activeObject.SetLifeCountDown (LanguageManager.fullHPText);
				running=false;
				PlayerPrefs.DeleteKey ("yearM_ignore_");
				PlayerPrefs.DeleteKey ("year_ignore_");
				PlayerPrefs.Save ();
				StopCoroutine ("LifeCountDown");
			}
			
			
			
			
			//guards against the maximum number of lives exceeded
			if (lifeLeft > maxLife) {
				lifeLeft = maxLife;
			}
			
			TopInterfaceScript.activeObject.SetLives (lifeLeft);
			
			if (lifeLeft == maxLife) {
				
				PlayerPrefs.DeleteKey ("yearM_ignore_");
				PlayerPrefs.DeleteKey ("year_ignore_");
				PlayerPrefs.Save ();
				
				TopInterfaceScript.activeObject.SetLifeCountDown (LanguageManager.fullHPText);
				running=false;
				StopCoroutine ("LifeCountDown");
			} else if (lifeLeft < maxLife) {
				startCount -= ((int)razlika % lifeCoolDown); //dopuni nepotpuni minut koji je napravljen izmedu dva logina kao npr dodano 20 zivota ostalo je 40 sekundi do novog zivota
			}
			// Saves the reconciled count before ticking begins.
			PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
			PlayerPrefs.Save ();
		} else {//ovo vrijedi samo za prvi put
			// With no stored time, records a full-lives time one cooldown before now; ReduceLife
			// and AddLife shift it from there.
			DateTime napuniSe = serverNow.AddSeconds(-lifeCoolDown);
			PlayerPrefs.SetInt ("day_ignore_", napuniSe.Day);
			PlayerPrefs.SetInt ("year_ignore_", napuniSe.Year);
			PlayerPrefs.SetInt ("hours_ignore_",napuniSe.Hour);
			PlayerPrefs.SetInt ("minutes_ignore_",napuniSe.Minute);
			PlayerPrefs.SetInt ("month_ignore_", napuniSe.Month);
			PlayerPrefs.SetInt ("seconds_ignore_", napuniSe.Second);
		}
		// Waits one frame before showing the first timer value.
		yield return null;
		
		StringBuilder sb = new StringBuilder ();
			
		int minutes = startCount/ 60;
		int seconds=startCount % 60;
		if(minutes<10)
		{
			sb.Append("0").Append(minutes);
		}else{
			sb.Append(minutes);
		}
		if(seconds<10)
		{
			sb.Append(":").Append("0").Append(seconds);
		}else{
			sb.Append(":").Append(seconds);
		}
		TopInterfaceScript.activeObject.SetLifeCountDown (sb.ToString());
		
		// Each tick lowers startCount, and a life is added once it passes below 0. With startCount
		// 3 the label shows 00:02, 00:01, 00:00, and the life arrives on the fourth tick.
		while (true) {
			yield return new WaitForSeconds(1.0f);
			
			startCount--;
			
			
			if (0 <= startCount) {
				//show life count down
				
				minutes = startCount/ 60;
				seconds=startCount % 60;
				sb = new StringBuilder ();
				
				if(minutes<10)
				{
					sb.Append("0").Append(minutes);
				}else{
					sb.Append(minutes);
				}
				if(seconds<10)
				{
					sb.Append(":").Append("0").Append(seconds);
				}else{
					sb.Append(":").Append(seconds);
				}
				
				TopInterfaceScript.activeObject.SetLives (lifeLeft);
				
				TopInterfaceScript.activeObject.SetLifeCountDown (sb.ToString());
			} else {
				//add one life
				lifeLeft++;
				if (lifeLeft > maxLife) {
					lifeLeft = maxLife;
				}				
				
				PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
				PlayerPrefs.Save ();
				
				TopInterfaceScript.activeObject.SetLives (lifeLeft);
				
				// At the maximum the full-lives time is cleared and the loop ends; otherwise a
				// fresh cooldown starts.
				if (lifeLeft >= maxLife) {
					startCount = lifeCoolDown;
					
					PlayerPrefs.DeleteKey ("yearM_ignore_");
					PlayerPrefs.DeleteKey ("year_ignore_");
					PlayerPrefs.Save ();
					
					TopInterfaceScript.activeObject.SetLifeCountDown (LanguageManager.fullHPText);
					
					break;
				} else {
					
					startCount =lifeCoolDown;
					
					
					minutes = startCount/ 60;
					seconds=startCount % 60;
					sb = new StringBuilder();
					
					if(minutes<10)
					{
						sb.Append("0").Append(minutes);
					}else{
						sb.Append(minutes);
					}
					if(seconds<10)
					{
						sb.Append(":").Append("0").Append(seconds);
					}else{
						sb.Append(":").Append(seconds);
					}
				
					TopInterfaceScript.activeObject.SetLifeCountDown (sb.ToString());
				}
			}
		}
		running=false;
	}
	
	/// <summary>
	/// Takes one life, clamped to 0..maxLife, and pushes the stored full-lives time one cooldown
	/// later, or sets it to one cooldown from serverNow when none is stored. For example, with a
	/// 600 s cooldown and no stored time at 12:00:00 it becomes 12:10:00, and a second loss makes
	/// it 12:20:00.
	/// </summary>
	public void ReduceLife(string ko)//funkcija se poziva kada kod igraca smanji broj zivota
	{
		if (lifeLeft > maxLife) {
			lifeLeft = maxLife;
		}
		
		if (lifeLeft > 0) {
			lifeLeft--; //smanjimo broj zivota
		}
		if (lifeLeft < 0) {
			lifeLeft = 0; 
		}
		
		
		PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
		PlayerPrefs.Save ();	
		
		
		TopInterfaceScript.activeObject.SetLives (lifeLeft); //postavimo broj zivota
		
		DateTime napuniSe = new DateTime(0);
		
		int danL = PlayerPrefs.GetInt ("day_ignore_");
		int mesecL = PlayerPrefs.GetInt ("month_ignore_");
		int godinaL = PlayerPrefs.GetInt ("year_ignore_");
		int satL=PlayerPrefs.GetInt ("hours_ignore_");
		int minutL=PlayerPrefs.GetInt ("minutes_ignore_");
		int sekundeL=PlayerPrefs.GetInt ("seconds_ignore_");
		
		if(godinaL !=0)
		{
			
			napuniSe = new DateTime (godinaL, mesecL, danL, satL, minutL, sekundeL, 0).AddSeconds (lifeCoolDown);
		}
		else
		{
			napuniSe = serverNow.AddSeconds (lifeCoolDown);
		}

		PlayerPrefs.SetInt ("day_ignore_", napuniSe.Day);
		PlayerPrefs.SetInt ("year_ignore_", napuniSe.Year);
		PlayerPrefs.SetInt ("hours_ignore_",napuniSe.Hour);
		PlayerPrefs.SetInt ("minutes_ignore_",napuniSe.Minute);
		PlayerPrefs.SetInt ("month_ignore_", napuniSe.Month);
		PlayerPrefs.SetInt ("seconds_ignore_", napuniSe.Second);
		PlayerPrefs.Save ();
		
		SetLifeCoolDown ();
		
		// The notification delay is the number of seconds from serverNow to that full-lives time.
		NotificationManager.activeObject.SendNotification (LanguageManager.maximumlivesText, (int)napuniSe.Subtract(serverNow).TotalSeconds, GlobalVariables.lifeNotificationID);

	}
	
	/// <summary>
	/// Returns true when lifeLeft is at or above maxLife.
	/// </summary>
	public bool IsFullHP()//metoda koja nam govori izgleda li igra je imao smanjen broj zivota
	{
		if (lifeLeft < maxLife) {
			return false; 
		}
		return true;
	}
	
	/// <summary>
	/// Restarts the countdown whenever lives are below the maximum and none is running, for example
	/// right after ReduceLife drops from full.
	/// </summary>
	void Update () 
	{
		
		
		if (!running && lifeLeft < maxLife) {
			StartCoroutine ("LifeCountDown");//pokrenemo odbrojavanje 
			
		}
		
		
			if (Input.GetKeyUp(KeyCode.P))
			{
				ReloadObjects();
			
			}
	}
	
	
	private void StartFirstFunk()
	{	
			startFirst=true;
	}
	
	/// <summary>
	/// Adds one life, capped at maxLife. At the maximum the countdown stops and the full-lives time
	/// is cleared; otherwise that time moves one cooldown earlier and the notification is
	/// rescheduled.
	/// </summary>
	public void AddLife()//metoda koja se koristi u drugim skriptama da se doda zivot
	{
		lifeLeft = lifeLeft + 1;
		if (lifeLeft > maxLife)
		{
			lifeLeft = maxLife; 
		}	
		if (lifeLeft == maxLife) {
			running=false;
			StopCoroutine ("LifeCountDown");
			TopInterfaceScript.activeObject.SetLifeCountDown (LanguageManager.fullHPText);
			
			PlayerPrefs.DeleteKey ("yearM_ignore_");
			PlayerPrefs.DeleteKey ("year_ignore_");
			PlayerPrefs.Save ();
		}
		PlayerPrefs.SetInt ("LIVES_ignore_", lifeLeft);
		PlayerPrefs.Save ();

		TopInterfaceScript.activeObject.SetLives (lifeLeft); 
		
		if (lifeLeft < maxLife) {
			
			DateTime procitaj = new DateTime(0);
			
			int danL = PlayerPrefs.GetInt ("day_ignore_");
			int mesecL = PlayerPrefs.GetInt ("month_ignore_");
			int godinaL = PlayerPrefs.GetInt ("year_ignore_");
			int satL=PlayerPrefs.GetInt ("hours_ignore_");
			int minutL=PlayerPrefs.GetInt ("minutes_ignore_");
			int sekundeL=PlayerPrefs.GetInt ("seconds_ignore_");
			
			if(godinaL !=0)
			{
				// Mirrors ReduceLife: one life gained means full lives one cooldown sooner.
				procitaj = new DateTime (godinaL, mesecL, danL, satL, minutL, sekundeL, 0).AddSeconds(-lifeCoolDown);
				
				
			}
			else
			{
				// With no stored time, the count starts from serverNow instead.
				procitaj = serverNow.AddSeconds(-lifeCoolDown);
				
			}
			
			
			PlayerPrefs.SetInt ("day_ignore_", procitaj.Day);
			PlayerPrefs.SetInt ("year_ignore_", procitaj.Year);
			PlayerPrefs.SetInt ("hours_ignore_", procitaj.Hour);
			PlayerPrefs.SetInt ("minutes_ignore_", procitaj.Minute);
			PlayerPrefs.SetInt ("month_ignore_", procitaj.Month);
			PlayerPrefs.SetInt ("seconds_ignore_", procitaj.Second);
			
			PlayerPrefs.Save ();
			
			NotificationManager.activeObject.SendNotification (LanguageManager.maximumlivesText, (int)procitaj.Subtract(serverNow).TotalSeconds, GlobalVariables.lifeNotificationID);
			
		}
	}

	private void SendNotification (string text, int secDuration)
	{
		
	}
}
