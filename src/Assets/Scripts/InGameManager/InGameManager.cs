using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ArabicSupport;
using System.Linq;
using UnityEngine.EventSystems;
using MyNamespace;
using System;

namespace MyNamespace
{
	public partial class InGameManager : MonoBehaviour {

		// Update is called once per frame
		// Main update method for game
		// Waits for input on tiles, moves them and triggers different game events when needed
		void Update () {
			
			//cancel game with "ESC" button
			if(Input.GetKeyUp(KeyCode.Escape) && !endOfGame)
			{
				PauseButton();
			}
			
			
			//if moving animation is active dont wait for input
			if(animatingMovement)
				return;
			
			//dont wait for input if game is animating matches or falling tiles
			if(jumping != 0)
				return;
			
			// The in-app popup blocks all board input.
			if(inappOpen)
				return;
			
			if(!waitForNext && Input.GetMouseButtonDown(0))
			{
				firstClick = true;
			}
			
			//show a move hint when the player has been idle
			if(allowMove && !endOfGame)
			{		
				if(_idle == 0)
				{
					_idle = Time.time;	
				}
				else if(_idle + 3 < Time.time)
				{	
					CheckForRandomMove();
					// Infinity makes the 3-second test above always false (infinity + 3 is never
					// below Time.time), so after the first hint, only the 4-second branch repeats
					// it. Example: idle from t=10, first hint after t=13, then one every 4 s until
					// the next press sets _idle to 0.
					_idle = float.PositiveInfinity;
					idleStart = Time.time;
				}
				else if(_idle == float.PositiveInfinity && idleStart + 4 < Time.time)
				{
					CheckForRandomMove();
					_idle = float.PositiveInfinity;
					idleStart = Time.time;
				}
			}
			
			//check if certain actions has been activated
			if(Input.GetMouseButtonDown(0))
			{
				//find clicked on object
				
				//one tile clicked
				if(!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
				{
					clickedOn = RaycastFunct(Input.mousePosition);

					
					if(clickedOn != null)
					{
						
						if(clickedOn.name == "Loptica(Clone)")
						{
							clickedOn.SendMessage("MouseDownClick");
						}


						// 1 starts the press animation. The release branch passes 2 to end it.
						AnimateButton(clickedOn, 1);
					}
				}
				
				//reset idling counter
				_idle = 0;
				
				//stop button animation if it has been woken up
				if(_animatedOne != Vector2.one * -1)
				{
					// (-1,-1) means no hint gem is queued. Gems marked for destroy are not told to
					// stop.
					if(mainMatrix[(int)_animatedOne.x, (int)_animatedOne.y] != null && !mainMatrix[(int)_animatedOne.x, (int)_animatedOne.y].markedForDestroy)
					{
						mainMatrix[(int)_animatedOne.x, (int)_animatedOne.y].StopAnimTip();	
					}
					//"remove" object from queue
					_animatedOne = Vector2.one * -1;
				}
				if(_animatedSecond != Vector2.one * -1)
				{
					if(mainMatrix[(int)_animatedSecond.x, (int)_animatedSecond.y] != null && !mainMatrix[(int)_animatedSecond.x, (int)_animatedSecond.y].markedForDestroy)
					{
						mainMatrix[(int)_animatedSecond.x, (int)_animatedSecond.y].StopAnimTip();	
					}
					//"remove" object from queue
					_animatedSecond = Vector2.one * -1;
				}

			}
			
			
			
			else if(Input.GetMouseButtonUp(0))
			{
				//stop button animation
				if(clickedOn != null)
				{
					AnimateButton(clickedOn, 2);
				}
				
				//find topmost object
				GameObject _object = RaycastFunct(Input.mousePosition);
				
				
				//find topmost object
				if(_object != null)
				{
				 	if(_object.name == "Loptica(Clone)")
					{
						if(clickedOn != null && clickedOn.name == "Loptica(Clone)")
						{
							clickedOn.SendMessage("MouseUpClick");
							
							// The hammer fires only when the press and the release land on the
							// same gem while the power is armed. Dead, DeadMoveThrough and
							// DropDown gems are skipped.
							if(killSwitch && clickedOn == _object)
							{	
								if(clickedOn.GetComponent<GemScript>().typeOfGem.GemType != GemTypeEnum.Dead 
									&& clickedOn.GetComponent<GemScript>().typeOfGem.GemType != GemTypeEnum.DeadMoveThrough
									&& clickedOn.GetComponent<GemScript>().typeOfGem.GemType != GemTypeEnum.DropDown)
								{
									StartCoroutine(KillOneStuff(clickedOn));
									
									//record power use for other analytics
									powerUsed = true;
									
									// The price is charged here, on release over the target gem.
									// Coins were only compared when the power was armed at the
									// KillOneButton. The tutorial charges 0.
									CoinsManager.activeObject.ReduceCoins(hammerTutorial == true ? 0 : GlobalVariables.killPowerPrice);

									// Vector3.back * 9 places the effect 9 units lower on z than
									// the gem.
									killOneAnimHolder.transform.position = clickedOn.transform.position + Vector3.back * 9;
									killOneAnimHolder.GetComponent<Animator>().SetTrigger("Trigger");
									
									
									if(hammerTutorial)
									{
										// After the free tutorial use, the button label shows the
										// real price again.
										HolderKill.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.killPowerPrice.ToString();
										hammerTutorial = false;
									}
									else
									{
										AnalyticsManager.ResourcesEvent(-GlobalVariables.killPowerPrice, "Power", "Power: Sword");
									}
								}
							}
						}
					}
					else
					{
						if(clickedOn != null && clickedOn.name == "Loptica(Clone)")
						{
							clickedOn.SendMessage("MouseUpClick");
						}
					}
				}
				
				if(clickedOn != null && clickedOn.name == "Loptica(Clone)")
				{
					clickedOn.SendMessage("MouseUpClick");
				}
				
				//if click is on the same object where the mouse button was pressed, do action on it
				if(_object == clickedOn)
				{
					// Power buttons work outside tutorials, or during the tutorial for that power.
					if(!tutorialActive || (shuffleTutorial || hammerTutorial || makeTutorial))
					{
					if(_object != null)
					{
						//check power up "SHUFFLE"
						if(_object.name == "ShuffleButton")
						{
							// Shuffle is limited to once per move by shuffleInThisMove and is
							// unavailable while the hammer is armed.
							if((!shuffleInThisMove && !endOfGame) && !killSwitch && !shuffling && allowMove)
							{
								//if user has enough money, substract money, play sound and shuffle the board again
								if(CoinsManager.activeObject.ReduceCoins(shuffleTutorial || freeShuffle ? 0 : GlobalVariables.shufflePrice))
								{
									
									oneMove = false;
									
									if(!shuffling && allowMove && jumping == 0)
									{
										StartCoroutine("ShuffleBoard");
									}
									shuffleInThisMove = true;
									
									HolderShuffle.transform.GetChild(0).GetComponent<SpriteRenderer>().color = unActivePowerColor;
									shufflePowerText.SetActive(false);
									
									// The collider is disabled so the button cannot be pressed
									// again.
									HolderShuffle.transform.GetChild(0).GetComponent<Collider>().enabled = false;
									
									powerUsed = true;
									if(shuffleTutorial)
									{
										HolderShuffle.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
										HolderShuffle.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.shufflePrice.ToString();
										shuffleTutorial = false;
									}
									else if(freeShuffle)
									{
										HolderShuffle.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
										HolderShuffle.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.shufflePrice.ToString();
										freeShuffle = false;
									}
									else
									{
										AnalyticsManager.ResourcesEvent(-GlobalVariables.shufflePrice, "Power", "Power: Shuffle");
									}
								}
								//activate inapp popup
								else
								{
									if(SoundManager.SoundOn)
										soundClick.Play();
									OpenInApp();
								}
							}
						}
						
						//check power up "KILLONE"
						if(_object.name == "KillOneButton")
						{
							//check if user has enough money for power up
							if(!shuffling && allowMove && !killSwitch && !endOfGame)
							{
								// This only checks the balance and arms the power. Nothing is
								// deducted until a gem is hit.
								if(CoinsManager.Coins >= (hammerTutorial == true ? 0 : GlobalVariables.killPowerPrice))
								{

									killOneAnimHolder.transform.localPosition = new Vector3(-0.017f, 0.708f, -8.12f);
									killOneAnimHolder.SetActive(true);
									if(hammerTutorial)
									{
										HolderKill.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
										HolderKill.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.killPowerPrice.ToString();
									}
									
									//activate power, play sound
									if(SoundManager.SoundOn)
										soundPowerTargerChoose.GetComponent<AudioSource>().Play();
									killSwitch = true;
									//set graphics ot highlighted
									HolderKill.transform.GetChild(0).GetComponent<SpriteRenderer>().color = unActivePowerColor;
									killPowerText.SetActive(false);
								}
								//activate popup inapp
								else
								{
									if(SoundManager.SoundOn)
										soundClick.Play();
									
									clickedOn = null;
									OpenInApp();
								}
							}
							//if power up has been activated, deactivate it
							else if(killSwitch)
							{
								killOneAnimHolder.SetActive(false);
								killSwitch = false;
								//set graphics to unhighlighted
								HolderKill.transform.GetChild(0).GetComponent<SpriteRenderer>().color = activePowerColor;
								killPowerText.SetActive(true);
							}
						}
						//check power up "MAKE"
						if(_object.name == "MakeButton")
						{
							if(!shuffling && allowMove && !endOfGame && !killSwitch)
							{
								//if there is no current special piece on the table do that action
								bool foundSpecial = false;
								// The matrix is indexed [column, row]. The power is refused while
								// any live special piece exists, so at most one is made at a time.
								for (int i = 0; i < numberOfRows; i++)
								{
									for (int j = 0; j < numberOfColumns; j++)
									{
										if(mainMatrix[j, i] != null && !mainMatrix[j, i].markedForDestroy)
										{
											if(mainMatrix[j, i].typeOfGem.IsSpecial())
											{
												foundSpecial = true;
												break;
											}
										}
									}
									if(foundSpecial)
										break;
								}
								
								if(!foundSpecial)
								{
									//reduce money, play sound
									if(CoinsManager.activeObject.ReduceCoins(makeTutorial || freeSpecial ? 0 : GlobalVariables.makeSpecialPrice))
									{
										
										powerUsed = true;
										if(makeTutorial)
										{
											HolderMake.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
											HolderMake.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.makeSpecialPrice.ToString();
											makeTutorial = false;
										}
										if(freeSpecial)
										{
											HolderMake.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().enabled = true;
											HolderMake.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.makeSpecialPrice.ToString();
											freeSpecial = false;
										}
										else
										{
											AnalyticsManager.ResourcesEvent(-GlobalVariables.makeSpecialPrice, "Power", "Power: Spceial");
										}
										
										oneMove = false;
										
										if(SoundManager.SoundOn)
											soundPowerMake.GetComponent<AudioSource>().Play();
										
										bool made = false;
										int tryX, tryY;
										tryX = UnityEngine.Random.Range(0, numberOfColumns);
										tryY = UnityEngine.Random.Range(0, numberOfRows);
										
										// The walk starts at a random cell and wraps with modulo,
										// so every cell is tried once. tryY also returns to its
										// start after each full inner pass. Example: 8 columns,
										// start 6, visits 6,7,0,1,…,5.
										for (int i = 0; i < numberOfColumns; i++) {
											for (int j = 0; j < numberOfRows; j++) {
												if(mainMatrix[tryX, tryY] != null && !mainMatrix[tryX, tryY].markedForDestroy && mainMatrix[tryX, tryY].typeOfGem.CanBeTurnedIntoSpecial())
												{
													mainMatrix[tryX, tryY].switchToSpecial2();
													made = true;
													break;
												}

												tryY = (tryY+1) % numberOfRows;
											}
											if(made)
											{
												break;
											}
											tryX = (tryX+1) % numberOfColumns;
										}
										
										//change graphics and object state
										HolderMake.transform.GetChild(0).GetComponent<SpriteRenderer>().color = unActivePowerColor;
										HolderMake.transform.GetChild(0).GetComponent<Collider>().enabled = false;

										makePowerText.SetActive(false);
									}
									//open popup inapp
									else
									{
										if(SoundManager.SoundOn)
											soundClick.Play();
										OpenInApp();
									}
								}
							}
						}
					}
				}
				}
			}
			else if(Input.GetMouseButton(0))
			{
				
				if(clickedOn != null && clickedOn.name == "Loptica(Clone)")
				{
					
					//Find the object in focus
					GameObject _object2 = RaycastFunct(Input.mousePosition);
					
					//check if you found an object (clicked on object aka starting object is for sure an object)
					if(_object2 != null)
					{
						if(_object2.name == "Loptica(Clone)")
						{
							//Mouse down on gem
							if(_object2.name == clickedOn.name && _object2 != clickedOn && !killSwitch)
							{
								_object2.SendMessage("MouseEnterClick");
								
							}
						}
						else
						{
							// Dragging off the gems, or onto empty space, cancels the press.
							clickedOn.SendMessage("MouseUpClick");
						}
					}
					else
					{
						clickedOn.SendMessage("MouseUpClick");
					}
					
				}
			}
			
			//if there are no swaps made and no specials in current move
			if(!oneMove && !skipOnce)
			{
				//make the swap if there is enough gems for that
				if(movingGems.Count == 0 && checkHoles)
				{
					if(killBomb)
					{
						
						killBomb = false;
					}
					else if(tableFillWithoutMove < 20)
					{
						FillTable();
					}
					else
					{
						killedByLoop = true;
						AnimateEndFail();
					}
				}
			}
			//check for chain reaction if no one is moving but some gems have been removed in current move
			if(movingGems.Count == 0 && checkChains)
			{
				
				// Each stage runs only when no gem is moving. Fill, chain search and chain
				// activation follow each other across frames. The move check and standstill logic
				// run only once all three flags are clear.
				FindChain();
			}
			
			//animate dying gems and then fill holes if some holes have been left
			if(movingGems.Count == 0 && activateChain)
			{
				skipOnce = false;
				ActivateChain(objectToCheck1, objectToCheck2);
			}
			
			if(movingGems.Count == 0 && !activateChain && !checkHoles && !checkChains && checkForMoves)
			{
					CheckForAvaiableMoves();
			}
			
			//when the table is in standstill
			if(movingGems.Count == 0 && !activateChain && !checkHoles && !checkChains && !checkForMoves)
			{
				//check if there is time bomb present
				if(activeBombs != 0)
				{
					//free the table if it is locked by time bomb
					if(!killBomb)
					{
						// The same frame-counting scheme as the moving-gem check. Here the board
						// stands still with time bombs active, and CheckMovingGems runs on every
						// frame after 500 unchanged frames.
						if(previousBomb == 0)
						{
							previousBomb = activeBombs;
							_reapeatB = 0;
						}
						if(previousBomb == activeBombs)
						{
							_reapeatB++;
						}
						else
						{
							_reapeatB = 0;
							previousBomb = activeBombs;
						}
						if(_reapeatB == 90)
						{
							killBomb = false;
						}
						
						if(_reapeatB > 500)
						{
							CheckMovingGems();
						}
					}
				}
				else
				{
				
				//check for wins or loses
				if(!endOfGame)
				{
					if(!paused)
					{
					
						//if level is a tutorial end game after tutorial has been finished
						if(tutorialOnThisLevel && movesRemaining == 0)
						{
							CheckWin ();
						}
					
						//check points 
						else if(CheckWin() && score >= levelScoreCap && (LevelTypeContains(GameTypes.PointsTurns) || LevelTypeContains(GameTypes.PointsTime)) && !tutorialOnThisLevel)
						{

						}
						//quest bring items down
						else if(CheckWin() && bringDownNumber <= 0 && (LevelTypeContains(GameTypes.BringDownTurns) || LevelTypeContains(GameTypes.BringDownTime)) && !restarting)
						{
							CheckWin ();
						}
						else if(movesRemaining == 0 && IsTurnMission())
						{
							//turn back on checing if there is available move and move table down
							if(IsDigMission() && CheckFirstRow() && !restarting)
							{
								// Captured before the decrement so the branches below can tell
								// which 0.2 mark this step crossed. Example: digLevel 5,
								// currentDigLevel 4→3 gives 0.2→0.4, so the 0.4 branch plays. The
								// else-if chain plays at most one animation per step.
								oldDigValue = (float)(digLevel - currentDigLevel)/(float)digLevel;

								currentDigLevel--;
								digInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = (float)(digLevel - currentDigLevel)/(float)digLevel;
								digInfo.transform.GetChild(1).GetComponent<Text>().text = (digLevel - currentDigLevel) + "/" + digLevel;
								
								levelDigHolder.transform.GetChild(0).GetChild(1).GetComponent<Animation>().Play();
								// The bar's height scales from 0.3 at no progress to 1.5 when
								// every dig level is done.
								levelDigHolder.transform.GetChild(0).GetChild(1).GetChild(0).localScale = new Vector3(1, 0.3f + ((float)(digLevel - currentDigLevel)/(float)digLevel)*1.2f, 1);

								float fillAm = (float)(digLevel - currentDigLevel)/(float)digLevel;
								
								if(fillAm >= 1 && oldDigValue < 1)
								{
									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}
								else if(fillAm >= 0.8f && oldDigValue < 0.8f)
								{
									
									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}
								else if(fillAm >= 0.6f && oldDigValue < 0.6f)
								{
									
									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}
								else if(fillAm >= 0.4f && oldDigValue < 0.4f)
								{
									
									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}
								else if(fillAm >= 0.2f && oldDigValue < 0.2f)
								{
									
									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}


								// Clearing the last dig level wins. Otherwise the board scrolls
								// and input stays locked while the movement animates.
								if(currentDigLevel == 0)
								{
									CheckWin();
								}
								else
								{
									MoveTableUp();
									allowMove = false;
									animatingMovement = true;
								}
							}
							else
							{
								//fail level after falling down
								AnimateEndFail();		
							}
						}
						//fail level because there are no moves left
						else if(!CheckBalance())
						{
							scaleLevelFail = true;
							AnimateEndFail();
						}
						else
						{
							
							if(IsDigMission() && CheckFirstRow() && !restarting)
							{
								oldDigValue = (float)(digLevel - currentDigLevel)/(float)digLevel;

								currentDigLevel--;
								digInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = (float)(digLevel - currentDigLevel)/(float)digLevel;
								digInfo.transform.GetChild(1).GetComponent<Text>().text = (digLevel - currentDigLevel) + "/" + digLevel;
								
								levelDigHolder.transform.GetChild(0).GetChild(1).GetComponent<Animation>().Play();
								levelDigHolder.transform.GetChild(0).GetChild(1).GetChild(0).localScale = new Vector3(1, 0.3f + ((float)(digLevel - currentDigLevel)/(float)digLevel)*1.2f, 1);

								float fillAm = (float)(digLevel - currentDigLevel)/(float)digLevel;
								
								if(fillAm >= 1 && oldDigValue < 1)
								{
									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}
								else if(fillAm >= 0.8f && oldDigValue < 0.8f)
								{

									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}
								else if(fillAm >= 0.6f && oldDigValue < 0.6f)
								{

									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}
								else if(fillAm >= 0.4f && oldDigValue < 0.4f)
								{

									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}
								else if(fillAm >= 0.2f && oldDigValue < 0.2f)
								{

									levelDigHolder.transform.GetChild(0).GetChild(2).GetComponent<Animation>().Play("GotGoldPart");
								}

								
								if(currentDigLevel == 0)
								{
									CheckWin();
								}
								else
								{
									MoveTableUp();
									allowMove = false;
									animatingMovement = true;
								}
							}
							
							//after effects of rocket have been applied this will activate NO MOVE AVAILABLE if no moves found
							if(EndOfMoveRocket != null && !rocketEndMove && !animatingMovement)
							{
								EndOfMoveRocket(null, null);
							}
							//make it only happen once per move
							if(!rocketEndMove)
							{
								//if table is locked as pink slime make 1 turn and then recheck for slimes
								//rearange halved pieces if they exist
								if(LevelTypeContains(GameTypes.JellyTime) || LevelTypeContains(GameTypes.JellyTurns))
								{
									AnimateJellyMatrix();
								}
								// Set before branching so this block runs only once per move.
								rocketEndMove = true;
								//if there was a move made with rockets do movement retroactively
								if(rocketRate != 0)
								{
									// Rocket follow-up runs after 0.3 s. Move and chain checks are
									// switched off meanwhile.
									Invoke("SpawnRocketHelp", 0.3f);
									
									checkForMoves = false;
									checkChains = false;
								}
								//allow next move
								else
								{
									//if its pvp stage
									if(IsBattleLevel(false))
									{
										//stay locked while attack message is displayed
										if(damageInTurn == 0)
										{
											if(!endOfGame)
												allowMove = true;
										}
									}
									else
									{
										if(!endOfGame)
											allowMove = true;
									}
								}
							}
							else
							{
								//if its pvp stage
								if(IsBattleLevel(false))
								{
									//stay locked while attack message is displayed
									if(damageInTurn == 0)
									{
										if(!endOfGame)
											allowMove = true;
									}
								}
								else
								{
									if(!endOfGame)
										allowMove = true;
								}
							}
							
							// attackOnce limits the enemy attack to one per standstill.
							// KillOneStuff clears it.
							if(IsBattleLevel(false) && !attackOnce)
							{
								attackOnce = true;
								AttackEnemy();
							}
						}
						
						//show combo praise for the points gained in this turn
						if(!endOfGame)
						{
							// Thresholds are strict and checked from highest down, so only one
							// praise shows per turn.
							if(pointsInTurn > 3500)
							{
								if(SoundManager.SoundOn)
									soundMarvellous.PlayOneShot(soundMarvellous.clip);
								comboSpriteRenderer.SetActive(true);
								Extensions.Text(comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4)).text = LanguageManager.comboLevel4Text;
							}
							else if(pointsInTurn > 1500)
							{
								Debug.Log("AAAAAA");
								if(SoundManager.SoundOn)
									soundTerrific.PlayOneShot(soundTerrific.clip);
								comboSpriteRenderer.SetActive(true);
								Extensions.Text(comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4)).text = LanguageManager.comboLevel3Text;
							}
							else if(pointsInTurn > 700)
							{
								Debug.Log("AAAAAA");
								if(SoundManager.SoundOn)
									soundExcellent.PlayOneShot(soundExcellent.clip);
								comboSpriteRenderer.SetActive(true);
								Extensions.Text(comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4)).text = LanguageManager.comboLevel2Text;
							}
							else if(pointsInTurn > 350)
							{
								Debug.Log("AAAAAA");
								if(SoundManager.SoundOn)
									soundSweet.PlayOneShot(soundSweet.clip);
								comboSpriteRenderer.SetActive(true);
								Extensions.Text(comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4)).text = LanguageManager.comboLevel1Text;
							}
						}
					}
					
					//reset combo multiplier if table is at standstill again
					comboMultiplier = 1;
				}
				
				
				//check if there are missing pink slime gems during active jelly level
				if(foundContagious || IsDigMission())
				{
					// Rescanned at every standstill once a Contagious gem was seen, or on dig
					// missions. A new one is infected at most once, guarded by infectOnlyOne.
					foundContagious = false;
					for (int i = 0; i < numberOfColumns; i++) {
						for (int j = 0; j < numberOfRows; j++) {
							if(mainMatrix[i, j] != null && !mainMatrix[i, j].markedForDestroy && mainMatrix[i, j].typeOfGem.GemType == GemTypeEnum.Contagious)
							{
								foundContagious = true;
								break;
							}
						}
					}
				}
				//if there are not pink slime gems but there is missing one, spawn one
				if(!destroyedContagious && foundContagious && !infectOnlyOne)
				{
					infectOnlyOne = true;
					InfectNewGem();
				}
				// Points are cleared after the praise check, so each turn is judged on its own.
				pointsInTurn = 0;
				}
			}
			//detect gems that are stuck in movement
			if(movingGems.Count != 0)
			{
				if(!shuffling)
				{
					// Zero means no count has been recorded yet. While gems move, the same
					// non-zero count for 90 frames in a row triggers CheckMovingGems once. Any
					// change in the count restarts the tally.
					if(previousLoptice == 0)
					{
						previousLoptice = movingGems.Count;
						_reapeat = 0;
					}
					if(previousLoptice == movingGems.Count)
					{
						_reapeat++;
					}
					else
					{
						_reapeat = 0;
						previousLoptice = movingGems.Count;
					}
					if(_reapeat == 90)
					{
						CheckMovingGems();
					}
				}
			}
			else
			{
				
				// Resets both tallies to zero whenever nothing is moving.
				_reapeat = previousLoptice = movingGems.Count;
			}
		}
		
		/// <summary>
		/// Applies a hammer hit 0.31 s after the animation trigger.
		/// </summary>
		IEnumerator KillOneStuff(GameObject kill)
		{
			
			yield return new WaitForSeconds(0.31f);
			// A local copy, so a change to the clickedOn field during the wait does not affect
			// this hit.
			GameObject clickedOn = kill;
			
			if(clickedOn != null && clickedOn.GetComponent<GemScript>() != null)
			{
				// Stone2 and Stone3 drop to Stone so the hit breaks it in one go. Frozen kinds
				// become Regular and are then removed like normal gems.
				if(clickedOn.GetComponent<GemScript>().typeOfGem.GemType == GemTypeEnum.Stone2 || clickedOn.GetComponent<GemScript>().typeOfGem.GemType == GemTypeEnum.Stone3)
				{
					clickedOn.GetComponent<GemScript>().typeOfGem.GemType = GemTypeEnum.Stone;
				}
				if(clickedOn.GetComponent<GemScript>().typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb || clickedOn.GetComponent<GemScript>().typeOfGem.GemType == GemTypeEnum.Frozen)
				{
					clickedOn.GetComponent<GemScript>().typeOfGem.GemType = GemTypeEnum.Regular;
				}
				
				
				if(clickedOn.GetComponent<GemScript>().typeOfGem.GemType == GemTypeEnum.Contagious)
				{
					clickedOn.GetComponent<GemScript>().moving = true;
					movingGems.Add(clickedOn.GetComponent<GemScript>());
					clickedOn.GetComponent<GemScript>().chainSuccessful = true;
					clickedOn.GetComponent<GemScript>().alreadyChecked = true;
					clickedOn.GetComponent<GemScript>().numberInChain = 1;
				}
				else if(clickedOn.GetComponent<GemScript>().typeOfGem.GemType == GemTypeEnum.Stone)
				{
					clickedOn.GetComponent<GemScript>().BreakStone();
				}
				
				
				if(clickedOn.GetComponent<GemScript>().typeOfGem.GemType == GemTypeEnum.SaveThings)
				{
					clickedOn.GetComponent<GemScript>().BreakItemProtectionFull();
				}
				else
				{
					clickedOn.GetComponent<GemScript>().moving = true;
					movingGems.Add(clickedOn.GetComponent<GemScript>());
					clickedOn.GetComponent<GemScript>().chainSuccessful = true;
					clickedOn.GetComponent<GemScript>().alreadyChecked = true;
					clickedOn.GetComponent<GemScript>().numberInChain = 1;
				}
				

				if(LevelTypeContains(GameTypes.JellyTurns) || LevelTypeContains(GameTypes.JellyTime))
				{
					// Two calls, so the jelly under the cell is hit twice.
					BreakJelly(clickedOn.GetComponent<GemScript>().placeInMatrix);
					BreakJelly(clickedOn.GetComponent<GemScript>().placeInMatrix);
				}
			}
			
			// The power state resets here whatever the target was.
			allowMove = false;
			killSwitch = false;
			oneMove = false;
			notEnemyAttack = true;
			attackOnce = false;
			
			if(SoundManager.SoundOn)
				soundPowerTargerFire.GetComponent<AudioSource>().Play ();

			HolderKill.transform.GetChild(0).GetComponent<SpriteRenderer>().color = activePowerColor;
			HolderKill.transform.GetChild(0).GetComponent<Collider>().enabled = true;
			killPowerText.SetActive(true);
			if(SoundManager.SoundOn)
				soundPowerTargerChoose.GetComponent<AudioSource>().Stop();
			
			
			
			// Set last, so Update's fill step picks up the hole on a later frame.
			checkHoles = true;
		}
	}
}
