/*
 * Drives the map scene's camera and input each frame. After a move it rebuilds two view rectangles
 * around whichever camera is active: the main map, the cave camera or the swimming (oblivion)
 * camera. Escape closes the topmost open popup or toggles pause, and a tap on a map object runs
 * the matching action. The object's name, split on '#' and '_', decides whether it is a level,
 * extra level, gate, cave, portal, enemy, teleport, chest, business, fixed event, hill or sheep.
 * Update sets shared flags such as levelOpen, gateScreen, teleportOpen, insideCave, insideOblivion
 * and selectedLevel, and ReturnCameraBack and the Escape handling clear them. MovedFunction keeps
 * the rectangles updating for two Update calls, and FocusOblivionCameraOnObject eases the swimming
 * camera toward a clamped target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MyNamespace;

public partial class MapSceneScript : MonoBehaviour 
{
	void Update()
	{
		// Rectangles are rebuilt only while moved is set. viewRectHide is the camera view scaled
		// by 1.2, and viewRectShow is scaled by 0.9 in width and 0.8 in height. Example:
		// orthographicSize 5 and aspect 1.6 give a hide rect starting 9.6 left and 6 below the
		// camera, 19.2 wide and 12 tall; the show rect starts 7.2 left and 4.5 below, 14.4 wide
		// and 8 tall.
		if(moved) 
		{
			// On the main map the rectangles follow this object's own Camera and position.
			if(!insideCave && !insideOblivion)
			{
				viewRectHide = new Rect(transform.position.x - this.GetComponent<Camera>().orthographicSize*this.GetComponent<Camera>().aspect*1.2f, transform.position.y - this.GetComponent<Camera>().orthographicSize*(1.2f), 
				                        (this.GetComponent<Camera>().aspect)*2.0f*(this.GetComponent<Camera>().orthographicSize)*1.2f, 
				                        (2.0f)*(this.GetComponent<Camera>().orthographicSize)*1.2f);

				viewRectShow = new Rect(transform.position.x - this.GetComponent<Camera>().orthographicSize*this.GetComponent<Camera>().aspect*(0.9f), transform.position.y - this.GetComponent<Camera>().orthographicSize*(0.9f), 
				                        (this.GetComponent<Camera>().aspect)*2.0f*(this.GetComponent<Camera>().orthographicSize)*(0.9f), (2.0f)*(this.GetComponent<Camera>().orthographicSize)*(0.8f));
			}
			else if(insideCave)
			{
				// Same scaling as above, built around caveCamera's position and orthographicSize.
				viewRectHide = new Rect(caveCamera.transform.position.x - caveCamera.orthographicSize*this.GetComponent<Camera>().aspect*1.2f, 
				                        caveCamera.transform.position.y - caveCamera.orthographicSize*(1.2f), (caveCamera.aspect)*2.0f*(caveCamera.orthographicSize)*1.2f, (2.0f)*(caveCamera.orthographicSize)*1.2f);
				viewRectShow = new Rect(caveCamera.transform.position.x - caveCamera.orthographicSize*caveCamera.aspect*(0.9f), 
				                        caveCamera.transform.position.y - caveCamera.orthographicSize*0.9f,
				                        (caveCamera.aspect)*2.0f*(caveCamera.orthographicSize)*0.9f, (2.0f)*(caveCamera.orthographicSize)*(0.8f));
			}
			else // swimming
			{
				// Same scaling, built around oblivionCamera for the swimming area.
				viewRectHide = new Rect(oblivionCamera.transform.position.x - oblivionCamera.orthographicSize*this.GetComponent<Camera>().aspect*1.2f, 
				                        oblivionCamera.transform.position.y - oblivionCamera.orthographicSize*(1.2f), (oblivionCamera.aspect)*2.0f*(oblivionCamera.orthographicSize)*1.2f, (2.0f)*(oblivionCamera.orthographicSize)*1.2f);
				viewRectShow = new Rect(oblivionCamera.transform.position.x - oblivionCamera.orthographicSize*oblivionCamera.aspect*(0.9f), 
				                        oblivionCamera.transform.position.y - oblivionCamera.orthographicSize*0.9f,
				                        (oblivionCamera.aspect)*2.0f*(oblivionCamera.orthographicSize)*0.9f, (2.0f)*(oblivionCamera.orthographicSize)*(0.8f));
			}
		}
		
		// These returns also skip the moved reset at the bottom, so while a tutorial or cave exit
		// is active the rectangles keep being rebuilt every frame.
		if(tutorialShowing) { return; }
		if(exitingCave) { return; }

		// Each Escape press closes only one layer, checked in this order: pause, in-app store,
		// level popup, gate popup, teleport popup, king of the hill, any other active menu. With
		// nothing open it calls PauseButton.
		if (Input.GetKeyUp(KeyCode.Escape))
		{

			if(paused) 
			{
				PauseButton();
			}
			else if(inAppOpen)
			{
				CloseInApp();
			}
			else if (levelOpen) 
			{
				// The camera is returned before the popup animator's IsOpen is cleared and the
				// bottom map menu is shown again.
				ReturnCameraBack();
				levelPopUp.Animator().SetBool("IsOpen",false);
				canvasRef.ShowMenuMapBottom(true);
			} 
			else if (gateScreen) 
			{
				gateScreen = false;
				ReturnCameraBack();
				// The gate popup is looked up by name, and any exception here is swallowed so the
				// bottom menu is still restored.
				try
				{
					GameObject.Find("PopUpGate").Animator().SetBool("IsOpen",false);
				}
				catch
				{
				}
				canvasRef.ShowMenuMapBottom(true);
			} 
			else if (teleportOpen) 
			{
				teleportOpen = false;
				ReturnCameraBack();
				GameObject.Find("PopUpPortal").Animator().SetBool("IsOpen", false);
				canvasRef.ShowMenuMapBottom(true);
			} 
			else if(kingOfHillOpen)
			{
				PlaySound("closeScrollSound");
				CloseKingOfHill();
			}
			else if(canvasRef.HasActiveMenu())
			{
				canvasRef.ShowMenuMapBottom(true);
			}

			else
			{
				PauseButton();
			}
		}
		// While zoomOutBool is set, map taps are ignored entirely.
		if (!zoomOutBool) //if we have level open, do not allow player to close it from the map
		{
			if(Input.GetMouseButtonDown(0)) 
			{ 
				// Only presses that are not over a UI element record the starting camera position
				// and the object under the pointer.
				if(!EventSystem.current.IsPointerOverGameObject()) 
				{
					firstClickCameraPosition = transform.position;
					clickedOn = RaycastFunct(Input.mousePosition); 
				}	
			} 
			else if(Input.GetMouseButtonUp(0)) 
			{ 
				// A tap counts only if the release hits the same object as the press, no level is
				// selected and no camera animation is playing.
				if(clickedOn != null)
				{
					GameObject newClickedOn = RaycastFunct(Input.mousePosition);
					
					if(newClickedOn != null && newClickedOn == clickedOn && selectedLevel == string.Empty && !GetComponent<Animation>().isPlaying) 
					{
						if(coroutine != null)
						{
							StopCoroutine(coroutine);
							// StopAllCoroutines also ends every other coroutine on this component,
							// including a cave focus started without being stored in coroutine.
							StopAllCoroutines();
						}

						// clickedOn is cleared so a later release without a new press cannot
						// repeat the action.
						clickedOn = null;
						if(newClickedOn.name.Contains("Level") == true) 
						{ 
							// If the camera moved more than 0.2 units between press and release,
							// the tap is treated as a drag and only the stored position is reset.
							if(Vector3.Distance(firstClickCameraPosition, transform.position) > 0.2f) 
							{
								firstClickCameraPosition = Vector3.zero;
							}
							else
							{
								//extra levels
								if(newClickedOn.name.Contains("Extra"))
								{
									GetComponent<Animation>().Play("CameraLevelOpen");

									if(clickContinueTutorial) 
									{
										if(newClickedOn.name == "Extra_Level_16#Gate")
										{
											clickContinueTutorial = true;
										}

										CloseTutorial();
									}

									string clickedLevel = newClickedOn.name;
									// Example with the literal below: "Extra_Level_16#Gate" splits
									// on '#' into "Extra_Level_16" and "Gate". Index 2 of the
									// first part split on '_' is "16", so the gate key is
									// "Gate_16".
									string[] splitLevelGate = clickedLevel.Split('#');
									string lvlNumber = splitLevelGate[0].Split(new char[]{'_'})[2];
									string unlockedGateString = lvlNumber;

									// A locked gate takes priority: the gate popup is shown and
									// the cave and portal branches are not checked.
									if(LevelsManager.activeObject.unlockedGates["Gate_"+unlockedGateString] == false)
									{
										gateScreen = true;
										
										if(coroutine != null)
										{
											StopCoroutine(coroutine);
										}	
										coroutine = StartCoroutine(FocusCameraOnObject(newClickedOn.transform.position));
										
										lvlNumber = lvlNumber.Replace("_","/");

										// The third popup argument selects the message. It is
										// "tutorial" while the tutorial continues and Level_10's
										// starsNumber is not 1, empty when the gate's own level
										// already has stars, and otherwise the level number with
										// slashes.
										if(clickContinueTutorial && LevelsManager.activeObject.levelsList["Level_10"].starsNumber != 1)
										{
											unlockedGateString = "tutorial";
										}
										else if(LevelsManager.activeObject.levelsList["Level_"+unlockedGateString].starsNumber > 0)
										{
											unlockedGateString = string.Empty;
										}
										else
										{
											unlockedGateString = unlockedGateString.Replace("_","/");
										}
										
										// gateToOpen keeps the number in a shared field after this
										// handler returns.
										gateToOpen = lvlNumber;
										
										if(SoundManager.SoundOn) { GameObject.Find("openScrollSound").GetComponent<AudioSource>().Play(); }

										canvasRef.ShowMenuGatePopUp(lvlNumber, splitLevelGate[1], unlockedGateString);

										isGate = true;
									}
									else if(newClickedOn.name.Contains("Cave"))
									{
										string caveLevel = string.Empty;
										// Remove(0,12) drops the first 12 characters of the part
										// before '#'. For a name like Extra_Level_3#Cave that
										// leaves "3", which names CaveInstanceHolder3, down3, up3
										// and the cave's levels.
										caveLevel = newClickedOn.name.Split(new char[]{'#'})[0].Remove(0,12);
										
										if(coroutine != null)
										{
											StopCoroutine(coroutine);
										}	
										
										coroutine = StartCoroutine(FocusCameraOnObject(newClickedOn.transform.position));
										
										if(SoundManager.SoundOn) { GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play(); }
										
										// CaveIsOpen runs 1.5 s later, while the map camera is
										// still focusing.
										Invoke("CaveIsOpen",1.5f);
										
										buttonZoom.SetActive(false);

										caveHolder.SetActive(true);

										ButtonQuest.SetActive(false);
										
										// insideCave switches the rectangle update to caveCamera
										// and makes ReturnCameraBack clear only selectedLevel.
										insideCave = true;
										
										CaveEvents.caveLevel = caveLevel;
										

										caveHolder.Animator().SetTrigger("CaveStuff");
										
										// The map camera's ScriptMove is disabled, and the cave
										// camera's ivicaDole and ivicaGore are set from the cave's
										// down and up objects.
										GameObject.Find("CaveInstanceHolder"+caveLevel).transform.localPosition = Vector3.zero;
										//naše pozadine
										
										
										transform.GetComponent<ScriptMove>().enabled = false;
										
										//hendvidlimo kameru
										GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down"+caveLevel).transform;
										GameObject.Find("CaveKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up"+caveLevel).transform;
										
										// The focus target defaults to Level_X_5, then walks
										// Level_X_1 to Level_X_19 and keeps the last unlocked one,
										// stopping at the first missing or locked key. Example:
										// levels 1–3 unlocked and 4 locked gives Level_X_3. If
										// Level_X_1 is missing or locked, the default Level_X_5
										// stays.
										var lastLevel = "Level_"+caveLevel+"_5";
										for(int i=1; i < 20; i++)
										{
											if(LevelsManager.activeObject.levelsList.ContainsKey("Level_"+caveLevel+"_"+i))
											{
												if(LevelsManager.activeObject.levelsList["Level_"+caveLevel+"_"+i].unlocked)
												{
													lastLevel = "Level_"+caveLevel+"_"+i;
												}
												else
												{
													break;
												}
											}
											else
											{
												break;
											}
											
										}
										
										// This coroutine is not stored in coroutine, so
										// StopCoroutine(coroutine) does not stop it.
										StartCoroutine(FocusCaveCameraOnObject(lastLevel));
									}
									else if(newClickedOn.name.Contains("Portal"))
									{
										//swimming 
										string caveLevel = string.Empty;
										// A portal is parsed the same way as a cave but opens the
										// swimming area through oblivionHolder and insideOblivion,
										// without picking a focus level.
										caveLevel = newClickedOn.name.Split(new char[]{'#'})[0].Remove(0,12);
										
										if(coroutine != null)
										{
											StopCoroutine(coroutine);
										}	
										
										coroutine = StartCoroutine(FocusCameraOnObject(newClickedOn.transform.position));
										
										if(SoundManager.SoundOn) { GameObject.Find("openCaveSound").GetComponent<AudioSource>().Play(); }
										
										Invoke("CaveIsOpen",1.5f);
										
										buttonZoom.SetActive(false);
										
										ButtonQuest.SetActive(false);
										
										insideOblivion = true;

										oblivionHolder.SetActive(true);
										
										CaveEvents.caveLevel = caveLevel;
										
										
										oblivionHolder.Animator().SetTrigger("CaveStuff");
										
										GameObject.Find("OblivionInstanceHolder"+caveLevel).transform.localPosition = Vector3.zero;
										//naše pozadine

										
										transform.GetComponent<ScriptMove>().enabled = false;
										
										//hendvidlimo kameru
										GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaDole = GameObject.Find("down"+caveLevel).transform;
										GameObject.Find("OblivionKameraH").GetComponent<ScriptMove>().ivicaGore = GameObject.Find("up"+caveLevel).transform;
									}
								}
								else if(newClickedOn.name.Contains("Enemy"))
								{
									// Enemies need at least one life; otherwise the buy-life menu
									// opens instead.
									if(LifeManager.lifeLeft > 0)
									{
										GetComponent<Animation>().Play("CameraLevelOpen");

										if(clickContinueTutorial) { CloseTutorial(); }

										if(coroutine != null)
										{
											StopCoroutine(coroutine);
										}
										coroutine = StartCoroutine(FocusCameraOnObject(newClickedOn.transform.position));

										firstClickCameraPosition = transform.position;

										selectedLevel = newClickedOn.name;

										// The background type comes from the object named by the
										// part after '#', not from the enemy itself.
										InGameManager.backgroundType = (int)GameObject.Find(newClickedOn.name.Split(new char[]{'#'})[1]).GetComponent<SingleLevelInfo>().levelType;

										if(SoundManager.SoundOn) { GameObject.Find("openLevelSound").GetComponent<AudioSource>().Play(); }

										levelOpen = true;

										canvasRef.ShowMenuWeekEvent();
										// The weekly popup is filled 0.1 s after it is shown.
										Invoke ("PopulateLevelInfoWeekly",0.1f);
									}
									else
									{
										if(SoundManager.SoundOn) { GameObject.Find("openResourcesSound").GetComponent<AudioSource>().Play(); }

										canvasRef.ShowMenuBuyLife(watchingVideo);
									}
								}
								//caveLevels
								else if(newClickedOn.name.Split(new char[]{'_'}).Length == 3)
								{
									if(LifeManager.lifeLeft > 0)
									{
										if(LevelsManager.activeObject.levelsList[newClickedOn.name].unlocked)
										{
											GetComponent<Animation>().Play("CameraLevelOpen");

											if(clickContinueTutorial) { CloseTutorial(); }

											// Inside a cave or the swimming area the map camera is
											// not refocused.
											if(!insideCave && !insideOblivion)
											{
												coroutine = StartCoroutine(FocusCameraOnObject(newClickedOn.transform.position));
											}

											selectedLevel = newClickedOn.name;

											InGameManager.backgroundType = (int)newClickedOn.GetComponent<SingleLevelInfo>().levelType;

											if(SoundManager.SoundOn) { GameObject.Find("openLevelSound").GetComponent<AudioSource>().Play(); }

											canvasRef.ShowMenuLevelPopUp();

											levelOpen = true;

											Invoke ("PopulateLevelInfo",0.1f);
										}
										else
										{
											// For a locked cave level, the gate is the first child
											// of Extra_Levels_Gates whose name contains the
											// level's second '_' part.
											gateScreen = true;

											string gateName = newClickedOn.name.Split(new char[]{'_'})[1];
											GameObject gatesHolder = GameObject.Find("Extra_Levels_Gates");
											for(int i = 0; i < gatesHolder.transform.childCount; i++)
											{
												if(gatesHolder.transform.GetChild(i).name.Contains(gateName))
												{
													gateName = gatesHolder.transform.GetChild(i).name;
													break;
												}
											}

											string[] splitGate = gateName.Split('#');
											// The split limit of 3 keeps any further underscores.
											// For example, "Extra_Level_16_2#Gate" gives gateLevel
											// "16_2", shown as "16/2".
											string gateLevel = splitGate[0].Split(new char[]{'_'}, 3)[2];
											string gateKey = gateLevel;

											// The popup appears only while that gate is still
											// locked.
											if(!LevelsManager.activeObject.unlockedGates["Gate_"+gateKey])
											{
												transform.GetComponent<Animation>().Play("CameraLevelOpen");

												if(coroutine != null)
												{
													StopCoroutine(coroutine);
												}
												coroutine = StartCoroutine(FocusCameraOnObject(newClickedOn.transform.position));

												gateLevel = gateLevel.Replace("_","/");

												if(LevelsManager.activeObject.levelsList["Level_"+gateKey].starsNumber > 0)
												{
													gateKey = string.Empty;
												}
												else
												{
													gateKey = gateKey.Replace("_","/");
												}

												gateToOpen = gateLevel;

												if(SoundManager.SoundOn) { GameObject.Find("openScrollSound").GetComponent<AudioSource>().Play(); }

												GameObject.Find("Canvas").GetComponent<MenuManager>().ShowMenuGatePopUp(gateLevel, splitGate[1], gateKey);

												isGate = true;
											}
										}
									}
									else
									{
										if(SoundManager.SoundOn) { GameObject.Find("openResourcesSound").GetComponent<AudioSource>().Play(); }

										canvasRef.ShowMenuBuyLife(watchingVideo);
									}
								}
								else
								{
									// The second '_' part must parse as an integer, or int.Parse
									// throws. A level equal to GlobalVariables.lockedLevel shows
									// the coming-soon screen before any life check.
									if(int.Parse(newClickedOn.name.Split(new char[]{'_'})[1]) == GlobalVariables.lockedLevel)
									{
										canvasRef.ShowComingSoon();
									}
									else if(LifeManager.lifeLeft > 0)
									{
										GetComponent<Animation>().Play("CameraLevelOpen");

										if(clickContinueTutorial) { CloseTutorial(); }

										if(coroutine != null)
										{
											StopCoroutine(coroutine);
										}
										coroutine = StartCoroutine(FocusCameraOnObject(newClickedOn.transform.position));
										
										firstClickCameraPosition = transform.position;
										
										selectedLevel = newClickedOn.name;
										
										InGameManager.backgroundType = (int)newClickedOn.GetComponent<SingleLevelInfo>().levelType;
										
										if(SoundManager.SoundOn) { GameObject.Find("openLevelSound").GetComponent<AudioSource>().Play(); }

										// The level currently set as the daily event gets the
										// daily popup instead of the normal level popup.
										if(daily != null && daily.objectName == newClickedOn.name)
										{
											canvasRef.ShowMenuDayEvent();
											Invoke ("PopulateLevelInfoDaily",0.1f);
										}
										else
										{
											canvasRef.ShowMenuLevelPopUp();
											Invoke ("PopulateLevelInfo",0.1f);
										}


										levelOpen = true;
									}
									else
									{
										canvasRef.ShowMenuBuyLife(watchingVideo);
									}
								}
							}
						}
						else if(newClickedOn.name.Contains("Teleport"))
						{
							teleportOpen = true;

							if (coroutine != null) 
							{
								StopCoroutine (coroutine);
							}	

							coroutine = StartCoroutine (FocusCameraOnObject (newClickedOn.transform.position));
							isGate = false;
							
							var clickedGameObjectStr = newClickedOn.name;
							// The second '_' part is the level number. The popup's second argument
							// becomes empty once that level has stars.
							var splitStr = clickedGameObjectStr.Split ('_');
							var lvlNumber = splitStr [1];
							gateToOpen = lvlNumber;
							if(LevelsManager.activeObject.levelsList["Level_"+lvlNumber].starsNumber > 0)
							{
								lvlNumber = string.Empty;
							}
						
							if(SoundManager.SoundOn) { GameObject.Find("openScrollSound").GetComponent<AudioSource>().Play(); }
							
							canvasRef.ShowMenuTeleportPopUp(splitStr[1], lvlNumber);
						}
						else if(newClickedOn.name.Contains("Chest"))
						{
							if(clickContinueTutorial) { CloseTutorial(); }
							// The part after '#' names the level the chest belongs to, for example
							// a chest ending in #16_2 maps to Level_16_2. ReturnSideRewardText
							// gives the reward's name, which is used as a string from here on.
							var levelKey = "Level_"+newClickedOn.name.Split(new char[]{'#'})[1];
							
							var spriteRenderer = LevelsManager.activeObject.ReturnSideRewardText(newClickedOn.name);
							// While the level has no stars, the chest only shows the reward's info
							// and the method returns without opening it or completing an event.
							if(LevelsManager.activeObject.levelsList[levelKey].starsNumber <= 0) //locked chest
							{
								var effectString = string.Empty;

								if(ArmoryScript.activeObject.items.ContainsKey(spriteRenderer))
								{
									var weaponText = ArmoryScript.activeObject.items[spriteRenderer];

									foreach(var effect in weaponText.itemEffects)
									{
										// Each effect line is the effect text with '#' replaced by
										// its value. TrimEnd removes the final newline.
										effectString += ItemScript.EffectText(effect.type).Replace("#",effect.value.ToString())+"\n";
									}
								}
								effectString= effectString.TrimEnd();

								canvasRef.ShowItemInfo(newClickedOn.name.Split(new char[]{'#'})[1].Replace("_","/"), newClickedOn.transform.GetChild(0).GetChild(0).SpriteRenderer().sprite, effectString);

								return;
							}

							// openedChest is remembered so ChestOpen can find the same object
							// later.
							openedChest = newClickedOn.name;
							// Coins other than CoinsRing, and the listed resources, open right
							// away. The collider is disabled, the visuals are swapped and child 0
							// is destroyed.
							if(spriteRenderer.Contains("Coins") && spriteRenderer != "CoinsRing") //zlato
							{
								canvasRef.ShowSideRewardCoins(spriteRenderer);
								GameObject go = GameObject.Find(openedChest);
								
								go.GetComponent<Collider>().enabled  = false;
								
								// A chest with one child shows the ImageHolder sprite. Otherwise
								// children 0–2 are hidden before child 0 is destroyed.
								if(go.transform.childCount == 1)
								{
									go.SpriteRenderer().sprite = go.GetComponent<ImageHolder>().image;
									go.SpriteRenderer().enabled = true;	
								}
								else
								{
									go.transform.GetChild(2).gameObject.SetActive(false);
									go.transform.GetChild(1).gameObject.SetActive(false);
									go.transform.GetChild(0).gameObject.SetActive(false);
								}
								
								// The first opened chest sets the treasure flag, saves it to
								// PlayerPrefs and reports 100 progress.
								if(!GoogleManager.activeObject.treasure)
								{
									GoogleManager.activeObject.treasure = true;
									
									//ach
									PlayerPrefs.SetInt("treasure",1);
									
									GoogleManager.activeObject.ReportProgress(GlobalVariables.googleTreasureHunterString,100);
								}
								
								Destroy(go.transform.GetChild(0).gameObject);
								
								LevelsManager.activeObject.OpenedChest(openedChest);
							}
							else if(
								spriteRenderer.Contains("Bread") || spriteRenderer.Contains("Stone") ||
								spriteRenderer.Contains("Fish") || spriteRenderer.Contains("Scroll") ||
								spriteRenderer.Contains("Wood") || spriteRenderer.Contains("Iron") ||
								spriteRenderer.Contains("Crystal") || spriteRenderer.Contains("Potion") ||
								spriteRenderer.Contains("Orb") || spriteRenderer.Contains("Skull"))
							{
								canvasRef.ShowSideRewardRes(spriteRenderer);
								GameObject go = GameObject.Find(openedChest);
								
								go.GetComponent<Collider>().enabled  = false;
								
								if(go.transform.childCount == 1)
								{
									go.SpriteRenderer().sprite = go.GetComponent<ImageHolder>().image;
									go.SpriteRenderer().enabled = true;
								}
								else
								{
									go.transform.GetChild(2).gameObject.SetActive(false);
									go.transform.GetChild(1).gameObject.SetActive(false);
									go.transform.GetChild(0).gameObject.SetActive(false);
								}
								
								
								Destroy(go.transform.GetChild(0).gameObject);
								
								LevelsManager.activeObject.OpenedChest(openedChest);
								
								if(!GoogleManager.activeObject.treasure)
								{
									GoogleManager.activeObject.treasure = true;
									
									//ach
									PlayerPrefs.SetInt("treasure",1);
									
									GoogleManager.activeObject.ReportProgress(GlobalVariables.googleTreasureHunterString,100);
								}
							} 
							else //item
							{
								// Item rewards only fill the TreasureChest popup here; the chest
								// object is handled later by ChestOpen.
								canvasRef.ShowMenuRewardCollect();

								GameObject.Find("TreasureChest").transform.GetChild(1).Text().text = LanguageManager.foundTheTreasureText;
								
								GameObject.Find("TreasureChest").transform.GetChild(2).GetChild(0).GetChild(0).FindChild("ButtonClaim").GetChild(0).Text().text = LanguageManager.equipText;


								
								if(!GoogleManager.activeObject.treasure)
								{
									GoogleManager.activeObject.treasure = true;
									
									//ach
									PlayerPrefs.SetInt("treasure",1);
									
									GoogleManager.activeObject.ReportProgress(GlobalVariables.googleTreasureHunterString,100);
								}
								
								if(ArmoryScript.activeObject.items.ContainsKey(spriteRenderer))
								{
									ItemScript weaponText = ArmoryScript.activeObject.items[spriteRenderer];

									if(!weaponText.unlocked)
									{
										var effectString = string.Empty;
										
										foreach(var effect in weaponText.itemEffects)
										{
											effectString += ItemScript.EffectText(effect.type).Replace("#",effect.value.ToString())+"\n";
										}
										
										effectString= effectString.TrimEnd();
								
										GameObject.Find("TreasureChest").transform.GetChild(2).GetChild(0).GetChild(0).FindChild("TextInfo").Text().text = effectString;
										
										// Example: with numberOfParts 3 and collectedParts 1, 3 >
										// 2 so the button shows "2/3". With collectedParts 2, 3 >
										// 3 fails and the equip text is shown.
										if(weaponText.numberOfParts > (weaponText.collectedParts + 1)) //not complete
										{
											GameObject.Find("TreasureChest").transform.GetChild(2).GetChild(0).GetChild(0).FindChild("ButtonClaim").GetChild(0).Text().text = LanguageManager.partsText.Replace("#",(weaponText.collectedParts + 1)+"/"+weaponText.numberOfParts);
										}
										else
										{
											GameObject.Find("TreasureChest").transform.GetChild(2).GetChild(0).GetChild(0).FindChild("ButtonClaim").GetChild(0).Text().text = LanguageManager.equipText;

										}
										
										GameObject.Find("TreasureChest").transform.GetChild(2).GetChild(0).GetChild(0).FindChild("PrizeIcon").Image().sprite = newClickedOn.transform.GetChild(0).GetChild(0).SpriteRenderer().sprite;
									}
									else
									{
										// An already unlocked item is shown as a claim with
										// coinsSprite.
										GameObject.Find("TreasureChest").transform.GetChild(2).GetChild(0).GetChild(0).FindChild("ButtonClaim").GetChild(0).Text().text = LanguageManager.claimText;
										GameObject.Find("TreasureChest").transform.GetChild(2).GetChild(0).GetChild(0).FindChild("PrizeIcon").Image().sprite = coinsSprite;
										
										GameObject.Find("TreasureChest").transform.GetChild(2).GetChild(0).GetChild(0).FindChild("TextInfo").Text().text = LanguageManager.foundTheTreasureText;
									}
								}
							}


							// A chest named with 16_2 while Weapon01 is still locked completes the
							// "Sword" event. Any other opened chest completes the event named
							// after its level.
							if(newClickedOn.name.Contains("16_2") && !ArmoryScript.activeObject.items["Weapon01"].unlocked)
							{
								EventManager.activeObject.CompleateEvent("Sword");
							}
							else
							{
								EventManager.activeObject.CompleateEvent("Level_"+newClickedOn.name.Split(new char[]{'#'})[1]);
							}
						}
						else if(newClickedOn.name.Contains("Business"))
						{
							var bs = newClickedOn.GetComponent<BusinessSingleScript>();
							// Locked businesses ignore the tap.
							if(bs.unlocked)
							{
								canvasRef.ShowBusinessPopUp(bs);
							}
						}
						else if(newClickedOn.name.Contains("Fixed"))
						{
							// fixedEvent is stored so FixedEventYes and FixedEventNo can find the
							// object after the popup answer.
							fixedEvent = newClickedOn.name;

							var fe = newClickedOn.GetComponent<FixedEvent>();

							// Steal events complete at once with false; others show a popup built
							// from the three returned strings.
							if(fe.stealEvent)
							{
								fe.Complete(false);
							}
							else
							{
								var textPopUp = fe.ReturnFixedQuestText(fe.gameObject.name);
								canvasRef.ShowFixedEventPopUp(textPopUp[0], textPopUp[1], textPopUp[2]);

							}
						}
						else if(newClickedOn.name.Contains("Hill")) //King of the hill
						{
							kingOfHillOpen = true;
							
							canvasRef.ShowKingOfTheHill(newClickedOn.name);

							// The hill name is stored for PopulateKingOfTheHill, which runs 0.1 s
							// later.
							hill = newClickedOn.name;
							Invoke("PopulateKingOfTheHill",0.1f);
						}
						else if(newClickedOn.layer == LayerMask.NameToLayer("Sheeps"))
						{
							sheepSound.Play();
							
							// The sheep counter stops at 100. Each tap below that increments it,
							// saves it and reports one step of progress.
							if(GoogleManager.activeObject.sheepNumber < 100)
							{
								GoogleManager.activeObject.sheepNumber ++;
								PlayerPrefs.SetInt("sheepNumber",GoogleManager.activeObject.sheepNumber);
								GoogleManager.activeObject.IncrementProgress(GlobalVariables.googleSheepString,1);
							}
						}
					}
				}
			} 
		}
		
		// moved is cleared each frame, but a pending setMoved turns it back on for one more frame.
		moved = false;
		if(setMoved) 
		{
			setMoved = false; 
			moved = true;
		}
	}

	/// <summary>
	/// Completes the stored fixed event with true and passes the returned key to SetQuests.
	/// fixedEvent must still name an existing object when this runs.
	/// </summary>
	public void FixedEventYes()
	{
		var questKey = GameObject.Find(fixedEvent).GetComponent<FixedEvent>().Complete(true);
		fixedEvent = string.Empty;
		SetQuests(questKey, false);


	}

	/// <summary>
	/// Same as FixedEventYes, but completes the event with false.
	/// </summary>
	public void FixedEventNo()
	{
		var questKey = GameObject.Find(fixedEvent).GetComponent<FixedEvent>().Complete(false);
		fixedEvent = string.Empty;
		SetQuests(questKey, false);
	}

	/// <summary>
	/// Finishes opening the chest named by openedChest; if that object no longer exists, only the
	/// bottom menu is restored.
	/// </summary>
	public void ChestOpen()
	{
		canvasRef.ShowMenuMapBottom(true);

		GameObject go = GameObject.Find(openedChest);

		if(go != null)
		{
			go.GetComponent<Collider>().enabled  = false;

			if(go.transform.childCount == 1)
			{
				go.SpriteRenderer().sprite = go.GetComponent<ImageHolder>().image;
				go.SpriteRenderer().enabled = true;
			}
			else
			{
				// Hiding the three children is wrapped in a try, so a chest with fewer children
				// still reaches the destroy and OpenedChest calls.
				try
				{
					go.transform.GetChild(2).gameObject.SetActive(false);
					go.transform.GetChild(1).gameObject.SetActive(false);
					go.transform.GetChild(0).gameObject.SetActive(false);
				}
				catch {

				}

			}

			Destroy(go.transform.GetChild(0).gameObject);
			
			LevelsManager.activeObject.OpenedChest(openedChest);
		}
	}

	/// <summary>
	/// Stops the current focus coroutine. On the main map it acts only when the camera is zoomed in
	/// (orthographicSize below 5): it plays the return animation and clears the selection and popup
	/// flags. Inside a cave or the swimming area only selectedLevel is cleared.
	/// </summary>
	public void ReturnCameraBack()
	{		
		if(coroutine != null)
		{
			StopCoroutine(coroutine);
		}	
		if(!insideCave && !insideOblivion)
		{
			if(this.GetComponent<Camera>().orthographicSize < 5.0f)
			{
				selectedLevel = string.Empty;
				
				
				GetComponent<Animation>().Play("CameraComingFromLevel");
				levelOpen = false;

				gateScreen = false;
				teleportOpen = false;

			}
		}
		else
		{
			selectedLevel = string.Empty;
		}
	}

	/// <summary>
	/// Setting both flags makes Update rebuild the view rectangles on the next two Update calls.
	/// </summary>
	public void MovedFunction()
	{
		moved = true;
		
		setMoved = true;
		
	}


	/// <summary>
	/// Waits 1.5 s, then keeps the target's y within ivicaDole + size and ivicaGore − size.
	/// Example: ivicaGore at 20, ivicaDole at 0 and size 5 allow y from 5 to 15, so a target at 18
	/// becomes 15. The lower bound is applied last, so it wins when the band is empty.
	/// </summary>
	IEnumerator FocusOblivionCameraOnObject(string targetStr)
	{
		
		yield return new WaitForSeconds(1.5f);
		
		Vector3 target = GameObject.Find(targetStr).transform.position;
		
		
		Transform cameraH = oblivionCamera.transform;
		float y = target.y;
		
		if(cameraH.gameObject.GetComponent<ScriptMove>().ivicaGore.position.y - cameraH.gameObject.GetComponent<Camera>().orthographicSize < y)
		{
			y = cameraH.gameObject.GetComponent<ScriptMove>().ivicaGore.position.y - cameraH.gameObject.GetComponent<Camera>().orthographicSize;
		}
		
		
		
		if(cameraH.gameObject.GetComponent<ScriptMove>().ivicaDole.position.y + cameraH.gameObject.GetComponent<Camera>().orthographicSize > y)
		{
			y = cameraH.gameObject.GetComponent<ScriptMove>().ivicaDole.position.y + cameraH.gameObject.GetComponent<Camera>().orthographicSize;
		}
		
		// Only y follows the target; x and z keep the camera's current values.
		target = new Vector3(cameraH.position.x, y, cameraH.position.z);
		
		
		// ScriptMove's forceways is cleared before the camera is moved here.
		cameraH.GetComponent<ScriptMove>().forceways = Vector2.zero;
		yield return null;
		
		// Each frame moves the camera 7·deltaTime of the remaining distance, about 11.7% at 60
		// fps. The loop stops within 0.15 units or once IsInside fails, and sets moved so the view
		// rectangles follow.
		while (Vector3.Distance(cameraH.position, target) > 0.15f) {			
			cameraH.position = Vector3.Lerp (cameraH.position, target, 7.0f*Time.deltaTime);	
			moved = true;
			
			if(!cameraH.GetComponent<ScriptMove>().IsInside(cameraH.position))
			{
				break;
				
			}
			
			yield return null;	
		}		
	}
}
