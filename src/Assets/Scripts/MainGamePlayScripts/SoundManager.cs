/*
 * Keeps the sound and music switches in two static flags that last across scenes, read from
 * PlayerPrefs when the object wakes. ReloadObjects re-reads both flags, then asks every other
 * manager that has an active instance to reload its own saved state. InitializeOptionSoundSettings
 * binds the Options toggles. Each flip updates its flag, writes PlayerPrefs and saves at once; the
 * music switch also starts or stops the music source.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
	public static SoundManager activeObject;

	private static bool soundOn = true;
	private static bool musicOn = true;

	public static bool SoundOn
	{
		get { return soundOn; }
	}

	public static bool MusicOn
	{
		get { return musicOn; }
	}

	void Awake()
	{
		activeObject = this;
		name = GetType().ToString();
		DontDestroyOnLoad(gameObject);
		ReloadObjects();
	}

	// the switches are saved as "SoundOn"/"MusicOn" (1 on, 0 off); both are on until the player turns them off;
	// after a cloud load (ParseManager) the managers that are up re-read what it wrote
	public void ReloadObjects()
	{
		// A missing key reads as on; a stored 1 is on, and any other stored value, such as 0 or 2,
		// is off.
		soundOn = !PlayerPrefs.HasKey("SoundOn") || PlayerPrefs.GetInt("SoundOn") == 1;
		musicOn = !PlayerPrefs.HasKey("MusicOn") || PlayerPrefs.GetInt("MusicOn") == 1;

		if (CoinsManager.activeObject != null) CoinsManager.activeObject.ReloadObjects();
		if (LevelsManager.activeObject != null) LevelsManager.activeObject.ReloadObjects();
		if (ResourcesManager.activeObject != null) ResourcesManager.activeObject.ReloadObjects();
		if (LifeManager.activeObject != null) LifeManager.activeObject.ReloadObjects();
		if (DailyReward.activeObject != null) DailyReward.activeObject.ReloadObjects();
		if (EventManager.activeObject != null) EventManager.activeObject.ReloadObjects();
		if (RequestManager.activeObject != null) RequestManager.activeObject.ReloadObjects();
		if (ArmoryScript.activeObject != null) ArmoryScript.activeObject.ReloadObjects();
	}

	// the Options panel's two toggles show the switches and flip them
	public void InitializeOptionSoundSettings()
	{
		Toggle soundToggle = GameObject.Find("SoundToggle").GetComponent<Toggle>();
		Toggle musicToggle = GameObject.Find("MusicToggle").GetComponent<Toggle>();

		// Setting isOn before the listeners are added keeps this first sync from writing to
		// PlayerPrefs.
		soundToggle.isOn = soundOn;
		musicToggle.isOn = musicOn;

		soundToggle.onValueChanged.AddListener(SetSound);
		musicToggle.onValueChanged.AddListener(SetMusic);
	}

	void SetSound(bool on)
	{
		soundOn = on;
		PlayerPrefs.SetInt("SoundOn", on ? 1 : 0);
		PlayerPrefs.Save();
	}

	void SetMusic(bool on)
	{
		musicOn = on;
		PlayerPrefs.SetInt("MusicOn", on ? 1 : 0);
		PlayerPrefs.Save();

		AudioSource music = GameObject.Find("musicToPass").GetComponent<AudioSource>();
		if (on)
		{
			// Turning music off stops the source outright, so turning it back on restarts the
			// track from its beginning.
			music.Play();
		}
		else
		{
			music.Stop();
		}
	}
}
