/*
 * Rewrites a UI Text every frame with the time left until ends, using one of two localized
 * templates.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CountDownScript : MonoBehaviour {

	public DateTime ends;

	public bool endsin=true;

	private Text tekst;

	void Awake()
	{
		tekst = gameObject.Text();
	}

	void Update () 
	{
		if(endsin)
		{
			TimeSpan ts = ends - DateTime.Now;
			// Hours are total hours, so 26 h 5 m 3 s shows as "26:05:03".
			string godiste = string.Format("{2}:{0:00}:{1:00}", ts.Minutes, ts.Seconds, (int)ts.TotalHours);
			tekst.text = LanguageManager.endsInText.Replace("#", godiste);
				
		}
		else
		{
			TimeSpan ts = ends - DateTime.Now;
			
			// Seconds here are not zero-padded.
			tekst.text = LanguageManager.returnInText.Replace("#", ((int)ts.TotalHours).ToString()).Replace("$",ts.Minutes.ToString()+":"+ts.Seconds);
		}
	}
}
