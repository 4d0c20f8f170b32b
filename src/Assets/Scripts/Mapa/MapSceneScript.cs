/*
 * Runs the map scene's gate-unlock flow: a gate has three collaboration slots stored in
 * PlayerPrefs under keys like "Gate_5Slot1", and PickFriendAtRandom, AddedFriend and HireMerc each
 * fill the first empty one with a friend id or "Merc". Filling the third slot marks the gate
 * unlocked, unlocks and saves the gate's first level, and sets up whatever extra object (gate,
 * cave or portal) sits at that gate. Cave and portal unlocks start FocusCameraOnObject to glide
 * the active camera toward the object. Timed follow-ups go through Invoke by method name, so those
 * method names must stay as they are.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using Facebook.Unity;
public partial class MapSceneScript : MonoBehaviour
{
	IEnumerator FocusCaveCameraOnObject(string targetStr)
	{

		// Waits 1.5 seconds before moving, then uses the target only if an object with that name
		// exists at that moment.
		yield return new WaitForSeconds(1.5f);

	if(GameObject.Find(targetStr) != null)
	{
		Vector3 target = GameObject.Find(targetStr).transform.position;

		Transform cameraH = caveCamera.transform;

		float y = target.y;

		// Clamps the target height so the camera's view stays between ivicaDole and ivicaGore. For
		// example, with ivicaGore at y 10, ivicaDole at y -10 and orthographic size 3, the allowed
		// range is -7 to 7, so a target at y 9 becomes 7.
		if(cameraH.gameObject.GetComponent<ScriptMove>().ivicaGore.position.y - cameraH.gameObject.GetComponent<Camera>().orthographicSize < y)
		{
			y = cameraH.gameObject.GetComponent<ScriptMove>().ivicaGore.position.y - cameraH.gameObject.GetComponent<Camera>().orthographicSize;
		}
			
		// The lower clamp runs second, so if the two bounds overlap the lower bound wins.
		if(cameraH.gameObject.GetComponent<ScriptMove>().ivicaDole.position.y + cameraH.gameObject.GetComponent<Camera>().orthographicSize > y)
		{
			y = cameraH.gameObject.GetComponent<ScriptMove>().ivicaDole.position.y + cameraH.gameObject.GetComponent<Camera>().orthographicSize;
		}

		// Only the height changes; the cave camera keeps its own x and z.
		target = new Vector3(cameraH.position.x, y, cameraH.position.z);

		// Clears ScriptMove's forceways before the glide, then waits one frame before moving.
		cameraH.GetComponent<ScriptMove>().forceways = Vector2.zero;

		yield return null;	
			// Each frame covers 7 * deltaTime of the remaining distance, about 0.12 at 60 fps, so
			// the motion slows as it nears the target. It stops within 0.15 units or when IsInside
			// rejects the new position, and unlike FocusCameraOnObject it never snaps onto the
			// exact target.
			while(Vector3.Distance(cameraH.position, target) > 0.15f )
			{
				cameraH.position = Vector3.Lerp(cameraH.position, target, 7 * Time.deltaTime);
				MapSceneScript.moved = true;
				if(!cameraH.GetComponent<ScriptMove>().IsInside(cameraH.position)){
					break;
				}
				yield return null;
			}
		}
	}

	IEnumerator FocusCameraOnObject(Vector3 target){
		// Defaults to this object's own transform as the camera and keeps its z so the view depth
		// does not change.
		Transform cameraH = transform;

		target = new Vector3(target.x, target.y, cameraH.position.z);

		// Inside a cave or oblivion view, that camera moves only vertically. If both flags are
		// set, the oblivion camera wins because it is checked last.
		if(insideCave)
		{
			cameraH = caveCamera.transform;
			target = new Vector3(cameraH.position.x, target.y, cameraH.position.z);
		}

		if(insideOblivion)
		{
			cameraH = oblivionCamera.transform;
			target = new Vector3(cameraH.position.x, target.y, cameraH.position.z);
		}

		cameraH.GetComponent<ScriptMove>().forceways = Vector2.zero;
		yield return null;
		
		// Same eased glide as the cave version, with a 0.15 unit tolerance and an early exit when
		// IsInside returns false.
		while(Vector3.Distance(cameraH.position, target) > 0.15f  )
		{
			cameraH.position = Vector3.Lerp(cameraH.position, target, 7 * Time.deltaTime);
			MapSceneScript.moved = true;
			if(!cameraH.GetComponent<ScriptMove>().IsInside(cameraH.position)){
			    break;
			}
			yield return null;
		}
		// Snaps onto the exact target once the loop ends, including after an IsInside break.
		cameraH.position = target;
	}

	/// <summary>
	/// Despite the name, this takes the first friend in list order whose objectID is not already in
	/// one of the gate's three slots. Only after a friend is found does it call AddedFriend and
	/// send the AskForHelp request.
	/// </summary>
	public void PickFriendAtRandom()
	{
		if(App42Manager.Instance.InUsage) 
		{
			if(App42Manager.Instance.FriendsList != null)
			{
				if(App42Manager.Instance.FriendsList.Count > 0)
				{
					string slot1 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot1");
					string slot2 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot2");
					string slot3 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot3");

					int index = 0;

					// index now points past the friend just taken. For example, with two friends
					// who both already fill slots, the loop reads index 1, reaches index 2 >=
					// Count, and sets noMoreFriends.
					string friend = App42Manager.Instance.FriendsList[index++].objectID;
					bool noMoreFriends = false;

					while(friend == slot1 || friend == slot2 || friend == slot3)
					{
						if(index >= App42Manager.Instance.FriendsList.Count)
						{
							noMoreFriends = true;
							break;
						}
						friend = App42Manager.Instance.FriendsList[index++].objectID;
					}
					if(!noMoreFriends)
					{
						AddedFriend(friend);
						App42Manager.Instance.AddCoinsToFriend(friend, gateToOpen, RequestType.AskForHelp);
						return;
					}
					else
					{
						// When no friend is usable and the player is logged in, control falls
						// through to the "no more friends" toast at the end. When not logged in, a
						// login is started instead.
						if(!FB.IsLoggedIn)
						{
							FacebookLogin();
							return;
						}
					}
				}
				else
				{
					if(!FB.IsLoggedIn)
					{
						FacebookLogin();
						return;
					}
				}
			}
			else
			{
				if(!FB.IsLoggedIn)
				{
					FacebookLogin();
					return;
				}
			}
		}
		else
		{
			// When App42Manager is not in use, the flow always starts a Facebook login and shows
			// no toast.
			FacebookLogin();
			return;
		}
		NotificationManager.activeObject.ShowToast(LanguageManager.noMoreFriendText,true);
	}

	/// <summary>
	/// Puts id into the first empty slot, checking Slot1 and then Slot2. A missing PlayerPrefs key
	/// reads as an empty string, so it counts as free. Slot3 is written without checking it, and
	/// that write is what unlocks the gate.
	/// </summary>
	public void AddedFriend(string id)
	{
		bool fullSlots = false;
		
		string slot1 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot1");
		string slot2 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot2");
		string slot3 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot3");
		
		if(slot1 != string.Empty)
		{
			if(slot2 != string.Empty)
			{
				slot3 = id;
				PlayerPrefs.SetString("Gate_" + gateToOpen + "Slot3", slot3);
				
				LevelsManager.activeObject.unlockedGates["Gate_" + gateToOpen] = true;
				
				canvasRef.ShowUnlocked();
				
				// Unlocks the gate's first level with zero stars, writes the changed struct copy
				// back into levelsList, and persists it.
				LevelInfo lInfo = LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"];
				lInfo.unlocked = true;
				lInfo.starsNumber = 0;
				LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"] = lInfo;
				LevelsManager.activeObject.SaveLevel(lInfo);
				
				GameObject level = GameObject.Find("Level_" + gateToOpen + "_1");
				if(level != null)
				{
					level.GetComponent<SingleLevelInfo>().enabled = true;
				}
				
				fullSlots = true;
			}
			else
			{
				slot2 = id;
				PlayerPrefs.SetString("Gate_" + gateToOpen + "Slot2", slot2);
			}
		}
		else
		{
			slot1 = id;
			PlayerPrefs.SetString("Gate_" + gateToOpen + "Slot1", slot1);
		}
		
		// Everything in this block runs only on the call that filled the third slot.
		if(fullSlots)
		{
		ReturnCameraBack();
		
		if(GameObject.Find("Level_" + gateToOpen + "_1") != null)
		{
			// SendMessage("Start") calls Start again on the level object's components so they pick
			// up the new unlocked state.
			GameObject.Find("Level_" + gateToOpen + "_1").SendMessage("Start");
		}
		
				MapSceneScript.moved = true;

		LevelsManager.activeObject.SaveGates();
		
		// Sets toEnable before EnableLevel is scheduled, so the delayed call has the level name
		// ready one second later.
		toEnable = "Level_" + gateToOpen + "_1";
		Invoke("EnableLevel", 1.0f);
		
		if ( isGate )
		{
			// Any exception thrown by the lookups below is caught and dropped, so the slot refresh
			// at the end still runs.
			try{
				if(GameObject.Find("Extra_Level_" + gateToOpen + "#Gate"))
				{
					GameObject.Find("Extra_Level_" + gateToOpen + "#Gate").SendMessage("UnlockedGate");
				}
				else if(GameObject.Find("Extra_Level_" + gateToOpen + "#Cave"))
				{
					GameObject.Find("Extra_Level_" + gateToOpen + "#Cave").SendMessage("UnlockedGate");
					// Stops any running focus coroutine first so two glides do not fight over the
					// camera.
					if(coroutine != null)
					{
						StopCoroutine(coroutine);
					}
					coroutine = StartCoroutine(FocusCameraOnObject(GameObject.Find("Extra_Level_" + gateToOpen + "#Cave").transform.position));
					if(SoundManager.SoundOn)
					{
						GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play();
					}
					Invoke("CaveIsOpen", 1.5f);
					buttonZoom.SetActive(false);
					ButtonQuest.SetActive(false);
					insideCave = true;
					caveHolder.SetActive(true);
					String caveCopyName = "Extra_Level_" + gateToOpen + "#Cave";
					String[] levelCaveParts = caveCopyName.Split('#');
					// Recovers the gate's number from the object name. For example,
					// "Extra_Level_5#Cave" splits on '#' to "Extra_Level_5", and part 2 after
					// splitting on '_' is "5".
					String extractedCaveLevel = levelCaveParts[0].Split('_')[2];
					String strCaveLevel = extractedCaveLevel.ToString();
					
					CaveEvents.caveLevel = strCaveLevel;
					
					caveHolder.Animator().SetTrigger("CaveStuff");
					
					GameObject.Find("CaveInstanceHolder" + strCaveLevel).transform.localPosition = Vector3.zero;
					// Disables the main camera's ScriptMove and points the cave camera's ivicaDole
					// and ivicaGore at that level's "down"/"up" markers.
					transform.GetComponent<ScriptMove>().enabled = false;
					
					GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + strCaveLevel).transform;
					GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + strCaveLevel).transform;
				}
				else if(GameObject.Find("Extra_Level_" + gateToOpen + "#Portal"))
				{
					GameObject.Find("Extra_Level_" + gateToOpen + "#Portal").SendMessage("UnlockedGate");
					if(coroutine != null)
					{
						StopCoroutine(coroutine);
					}
					coroutine = StartCoroutine(FocusCameraOnObject(GameObject.Find("Extra_Level_" + gateToOpen + "#Portal").transform.position));
					if(SoundManager.SoundOn)
					{
						GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play();
					}
					Invoke("CaveIsOpen", 1.5f);
					buttonZoom.SetActive(false);
					ButtonQuest.SetActive(false);
					// Mirrors the cave branch using the oblivion holder, camera and flag.
					oblivionHolder.SetActive(true);
					insideOblivion = true;
					
					String caveCopyName = "Extra_Level_" + gateToOpen + "#Portal";
					String[] levelCaveParts = caveCopyName.Split('#');
					String extractedCaveLevel = levelCaveParts[0].Split('_')[2];
					String strCaveLevel = extractedCaveLevel.ToString();
					
					CaveEvents.caveLevel = strCaveLevel;
					
					oblivionHolder.Animator().SetTrigger("CaveStuff");
					
					GameObject.Find("OblivionInstanceHolder" + strCaveLevel).transform.localPosition = Vector3.zero;
					transform.GetComponent<ScriptMove>().enabled = false;
					
					GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + strCaveLevel).transform;
					GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + strCaveLevel).transform;
				}
				else
				{
					GameObject.Find("Extra_Level_" + gateToOpen + "#Portal").SendMessage("UnlockedGate");
				}
			}catch{}
		}

		Invoke("ShowMapBottomDellay",0.4f);
		}
		canvasRef.RefreshCollaborationSlots(gateToOpen);
	}

	/// <summary>
	/// Charges GlobalVariables.hireMercenary coins and fills the next slot with "Merc", following
	/// the same slot order as AddedFriend. If ReduceCoins returns false, nothing is written,
	/// fullSlots stays false, and only the slot refresh at the end runs.
	/// </summary>
	public void HireMerc()
	{
		bool fullSlots = false;

		if(CoinsManager.activeObject.ReduceCoins(GlobalVariables.hireMercenary)) {
				
			string slot1 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot1");
			string slot2 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot2");
			string slot3 = PlayerPrefs.GetString("Gate_" + gateToOpen + "Slot3");
			
			if(slot1 != string.Empty)
			{
				if(slot2 != string.Empty)
				{
					slot3 = "Merc";
					PlayerPrefs.SetString("Gate_" + gateToOpen + "Slot3", slot3);
					
					LevelsManager.activeObject.unlockedGates["Gate_" + gateToOpen] = true;
					
					canvasRef.ShowUnlocked();
					
					LevelInfo lInfo = LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"];
					lInfo.unlocked = true;
					lInfo.starsNumber = 0;
					LevelsManager.activeObject.levelsList["Level_" + gateToOpen + "_1"] = lInfo;
					LevelsManager.activeObject.SaveLevel(lInfo);
					
					GameObject level = GameObject.Find("Level_" + gateToOpen + "_1");
					if(level != null)
					{
						level.GetComponent<SingleLevelInfo>().enabled = true;
					}
					
					fullSlots = true;
				}
				else
				{
					slot2 = "Merc";
					PlayerPrefs.SetString("Gate_" + gateToOpen + "Slot2", slot2);
				}
			}
			else
			{
				slot1 = "Merc";
				PlayerPrefs.SetString("Gate_" + gateToOpen + "Slot1", slot1);
			}
			
			// Logs the spend as a negative amount tagged with the gate's level.
			AnalyticsManager.ResourcesEvent(-GlobalVariables.hireMercenary, "HireMerc", "HireMerc:Level_" + gateToOpen);
		
		}
		
		// Unlock follow-up identical to AddedFriend's.
		if(fullSlots)
		{	
			ReturnCameraBack();
			
			if(GameObject.Find("Level_" + gateToOpen + "_1") != null)
			{
				GameObject.Find("Level_" + gateToOpen + "_1").SendMessage("Start");
			}
			
				MapSceneScript.moved = true;

			LevelsManager.activeObject.SaveGates();
			
			toEnable = "Level_" + gateToOpen + "_1";
			Invoke("EnableLevel", 1.0f);
			
			if ( isGate )
			{
				try{
					if(GameObject.Find("Extra_Level_" + gateToOpen + "#Gate"))
					{
						GameObject.Find("Extra_Level_" + gateToOpen + "#Gate").SendMessage("UnlockedGate");
					}
					else if(GameObject.Find("Extra_Level_" + gateToOpen + "#Cave"))
					{
						GameObject.Find("Extra_Level_" + gateToOpen + "#Cave").SendMessage("UnlockedGate");
						if(coroutine != null)
						{
							StopCoroutine(coroutine);
						}
						coroutine = StartCoroutine(FocusCameraOnObject(GameObject.Find("Extra_Level_" + gateToOpen + "#Cave").transform.position));
						if(SoundManager.SoundOn)
						{
							GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play();
						}
						Invoke("CaveIsOpen", 1.5f);
						buttonZoom.SetActive(false);
						ButtonQuest.SetActive(false);
						insideCave = true;
						caveHolder.SetActive(true);
						String caveCopyName = "Extra_Level_" + gateToOpen + "#Cave";
						String[] levelCaveParts = caveCopyName.Split('#');
						String extractedCaveLevel = levelCaveParts[0].Split('_')[2];
						String strCaveLevel = extractedCaveLevel.ToString();
						
						CaveEvents.caveLevel = strCaveLevel;
						
						caveHolder.Animator().SetTrigger("CaveStuff");
						
						GameObject.Find("CaveInstanceHolder" + strCaveLevel).transform.localPosition = Vector3.zero;
						transform.GetComponent<ScriptMove>().enabled = false;
						
						GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + strCaveLevel).transform;
						GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + strCaveLevel).transform;
					}
					else if(GameObject.Find("Extra_Level_" + gateToOpen + "#Portal"))
					{
						GameObject.Find("Extra_Level_" + gateToOpen + "#Portal").SendMessage("UnlockedGate");
						if(coroutine != null)
						{
							StopCoroutine(coroutine);
						}
						coroutine = StartCoroutine(FocusCameraOnObject(GameObject.Find("Extra_Level_" + gateToOpen + "#Portal").transform.position));
						if(SoundManager.SoundOn)
						{
							GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play();
						}
						Invoke("CaveIsOpen", 1.5f);
						buttonZoom.SetActive(false);
						ButtonQuest.SetActive(false);
						oblivionHolder.SetActive(true);
						insideOblivion = true;
						
						String caveCopyName = "Extra_Level_" + gateToOpen + "#Portal";
						String[] levelCaveParts = caveCopyName.Split('#');
						String extractedCaveLevel = levelCaveParts[0].Split('_')[2];
						String strCaveLevel = extractedCaveLevel.ToString();
						
						CaveEvents.caveLevel = strCaveLevel;
						
						oblivionHolder.Animator().SetTrigger("CaveStuff");
						
						GameObject.Find("OblivionInstanceHolder" + strCaveLevel).transform.localPosition = Vector3.zero;
						transform.GetComponent<ScriptMove>().enabled = false;
						
						GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down" + strCaveLevel).transform;
						GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up" + strCaveLevel).transform;
					}
					else
					{
						GameObject.Find("Extra_Level_" + gateToOpen + "#Portal").SendMessage("UnlockedGate");
					}
				}catch{}
			}

			Invoke("ShowMapBottomDellay",0.4f);
		}
		canvasRef.RefreshCollaborationSlots(gateToOpen);
	}

	void ShowMapBottomDellay()
	{
		// Runs 0.4 seconds after a gate unlock, through Invoke.
		canvasRef.ShowMenuMapBottom(false);
	}

	public void OpenGate(bool coinsToOpenTemp)
	{
		// Stores the flag in coinsToOpen so OpenGateDelayed, run 0.4 seconds later through Invoke,
		// can read it.
		coinsToOpen = coinsToOpenTemp;
		Invoke("OpenGateDelayed", 0.4f);
	}

	public void InviteFacebook()
	{
		// Sends an invite with an empty string argument when logged in; otherwise it only starts a
		// login, and the invite needs another tap.
		if(FB.IsLoggedIn)
		{
			FaceBookManager.activeObject.InviteNewFriends(string.Empty);
			
		}
		else
		{
			FaceBookManager.activeObject.Login();
		}
	}

}
