/*
 * Keeps the player's coin balance in a static field, stored in PlayerPrefs under one key, and
 * exposes the latest instance through activeObject, which survives scene loads. Awake loads the
 * saved balance or seeds it, then credits any pending Google or Facebook rewards. ReloadObjects
 * re-reads the balance and credits pending rewards the same way. AddCoins and ReduceCoins change
 * the balance, save it at once and refresh the top interface, either immediately or through a
 * delayed coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinsManager : MonoBehaviour {

	public static CoinsManager activeObject;

	private bool isBuyer;

	/// <summary>
	/// The value 300 is used only when no balance has been saved yet; Awake then writes it as the
	/// first saved value.
	/// </summary>
	private static int coins = 300;

	public static int Coins
	{
		get{return coins;}
	}

	// Use this for initialization
	void Awake () {
		activeObject = this;
		name = GetType().ToString ();

		if (PlayerPrefs.HasKey ("coins_fast_")) {

			coins = PlayerPrefs.GetInt ("coins_fast_");
		} else {
			PlayerPrefs.SetInt ("coins_fast_", coins);
			PlayerPrefs.Save ();
		}

		DontDestroyOnLoad (gameObject);

		if (TopInterfaceScript.activeObject != null) {
			TopInterfaceScript.activeObject.SetCoins ();
		}

		if(PlayerPrefs.HasKey("coinsToAddGoogle_ignore_"))
		{

			Debug.Log("DODAO SAM NA google1");
			int coinsAdded = PlayerPrefs.GetInt("coinsToAddGoogle_ignore_");
			// Deleting the key before crediting means a later Awake or ReloadObjects will not
			// credit the same reward again.
			PlayerPrefs.DeleteKey("coinsToAddGoogle_ignore_");
			PlayerPrefs.Save();

			// Passing false delays the interface refresh by the coroutine's 0.8 second wait.
			AddCoins(coinsAdded, false, false);
			AnalyticsManager.ResourcesEvent(coinsAdded, "SocialReward", "Google");


		}

		if(PlayerPrefs.HasKey("coinsToAddFace_ignore_"))
		{
			Debug.Log("DODAO SAM NA FACE");
			int coinsAdded = PlayerPrefs.GetInt("coinsToAddFace_ignore_");
			PlayerPrefs.DeleteKey("coinsToAddFace_ignore_");
			PlayerPrefs.Save();

			AddCoins(coinsAdded, false, false);
			AnalyticsManager.ResourcesEvent(coinsAdded, "SocialReward", "Facebook");
		}

		if (PlayerPrefs.GetInt ("Buyer") != 0) {
			isBuyer = true;
		}
	}


	public void ReloadObjects()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so this relies on Awake having written
		// the key first.
		coins = PlayerPrefs.GetInt ("coins_fast_");





		if(PlayerPrefs.HasKey("coinsToAddGoogle_ignore_"))
		{
			Debug.Log("DODAO SAM NA google2");
			int coinsAdded = PlayerPrefs.GetInt("coinsToAddGoogle_ignore_");
			PlayerPrefs.DeleteKey("coinsToAddGoogle_ignore_");
			PlayerPrefs.Save();

			AddCoins(coinsAdded, false, false);
			AnalyticsManager.ResourcesEvent(coinsAdded, "SocialReward", "Google");

		}

		if(PlayerPrefs.HasKey("coinsToAddFace_ignore_"))
		{
			Debug.Log("DODAO SAM NA FACE");
			int coinsAdded = PlayerPrefs.GetInt("coinsToAddFace_ignore_");
			PlayerPrefs.DeleteKey("coinsToAddFace_ignore_");
			PlayerPrefs.Save();

			AddCoins(coinsAdded, false, false);
			AnalyticsManager.ResourcesEvent(coinsAdded, "SocialReward", "Facebook");
		}


		if (TopInterfaceScript.activeObject != null) {
			TopInterfaceScript.activeObject.SetCoins ();
		}
	}	



	public bool ReduceCoins(int x)
	{

		// With 300 coins, a cost of 300 leaves 0 and succeeds. A cost of 350 would leave -50, so
		// the balance stays unchanged and the method returns false.
		if (coins - x >= 0) {
			coins -= x;
			PlayerPrefs.SetInt("coins_fast_", coins);
			PlayerPrefs.Save ();

			TopInterfaceScript.activeObject.ChangeCoins ();

			return true;
		}


		return false;
	}
	/// <summary>
	/// extraCoin picks child 4 of the top interface instead of child 1 for the popup. The new
	/// balance is saved before any animation runs.
	/// </summary>
	public void AddCoins(int x, bool playAnimImmediately = false, bool extraCoin = false)
	{
		coins += x;
		if (!playAnimImmediately) {
			StartCoroutine(AddCoinsAnim(x, extraCoin));
		} else {
			if (!extraCoin) {
				TopInterfaceScript.activeObject.transform.GetChild (1).GetComponent<Animator> ().SetTrigger ("Fire");
				Extensions.Text (TopInterfaceScript.activeObject.transform.GetChild (1).GetChild (0).GetChild (1)).text = x.ToString ();
			} else {
				TopInterfaceScript.activeObject.transform.GetChild (4).GetComponent<Animator> ().SetTrigger ("Fire");
				Extensions.Text (TopInterfaceScript.activeObject.transform.GetChild (4).GetChild (0).GetChild (1)).text = x.ToString ();
			}
			TopInterfaceScript.activeObject.ChangeCoins ();
		}
		PlayerPrefs.SetInt("coins_fast_", coins);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Waits 0.8 seconds, then fires the chosen popup and writes x into its text. After another 0.3
	/// seconds it refreshes the counter. All of this is skipped if the interface is gone by then.
	/// </summary>
	IEnumerator AddCoinsAnim(int x, bool extraCoins = false)
	{
		yield return new WaitForSeconds (0.8f);
		if (TopInterfaceScript.activeObject != null) {
			if (!extraCoins) {
				TopInterfaceScript.activeObject.transform.GetChild (1).GetComponent<Animator> ().SetTrigger ("Fire");
				Extensions.Text (TopInterfaceScript.activeObject.transform.GetChild (1).GetChild (0).GetChild (1)).text = x.ToString ();
			} else {
				TopInterfaceScript.activeObject.transform.GetChild (4).GetComponent<Animator> ().SetTrigger ("Fire");
				Extensions.Text (TopInterfaceScript.activeObject.transform.GetChild (4).GetChild (0).GetChild (1)).text = x.ToString ();
			}
			yield return new WaitForSeconds (0.3f);
			TopInterfaceScript.activeObject.ChangeCoins ();
		}
	}



	/// <summary>
	/// Only the first call per session records anything. A stored amount of 0 would leave isBuyer
	/// false on the next Awake.
	/// </summary>
	internal void BoughtInApp(int amount)
	{
		if (!isBuyer) {
			isBuyer = true;
			PlayerPrefs.SetInt ("Buyer", amount);
		}
	}
}
