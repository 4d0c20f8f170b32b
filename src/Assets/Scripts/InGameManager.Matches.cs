/*
 * Finds and clears matches on the gem grid for InGameManager: FindChain scans mainMatrix for
 * straight lines of three or more, merges crossing horizontal and vertical lines into L or T
 * shapes, turns chosen gems into special gems, and queues every other matched gem for removal.
 * DestroyBomb clears the eight cells around a bomb, and DestroySuper clears every gem of one
 * random colour. A gem is removed by setting its moving, chainSuccessful and alreadyChecked flags
 * and adding it to movingGems, and points go through AddPoints. alreadyChecked is the shared claim
 * marker that stops a gem from being taken twice within a pass. Setting checkHoles afterwards
 * tells the rest of the manager that cells have emptied.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace MyNamespace
{
	public partial class InGameManager : MonoBehaviour 
	{
		/// <summary>
		/// Returns -42 as the "no shared cell" sentinel, otherwise the index in x of the first cell
		/// that also appears in y. For a horizontal 3 and a vertical 3 meeting at a corner the
		/// result is 0, 1 or 2. For a horizontal 4 crossed by a vertical 3 it is 1000 plus that
		/// index.
		/// </summary>
		int CheckLOrT(List<Vector2> x, List<Vector2> y)
		{
			//checks if chains have common element, if they have some shared gem, for example T or L it will return index of that element 
			//on first (x), so that we can creat special gem; the index is raised by 1000 when both chains together have more than 6 gems
			if(CreateSpecials())
			{
				// When CreateSpecials() is true, every pair reports no crossing, so FindChain
				// skips all L/T handling. Phase two of FindChain checks the same call, so no
				// special gem is made by that pass at all.
				return -42;
			}

			int offset = 0;
			// Both lists need at least 3 gems, so a result below 1000 can only come from two
			// chains of exactly 3 (3+3=6). Any larger pair, such as 4+3=7, gets the offset.
			if(x.Count>=3 && y.Count>=3 && x.Count + y.Count > 6)
			{
				offset = 1000 ;
			}

			if(x.Count>=3 && y.Count>=3)
			{
				// The first hit in x order wins. FindChain only pairs a horizontal list with a
				// vertical one, and two such lines share at most one cell.
				for(int i=0;i<x.Count;i++)
				{
					for(int j=0;j<y.Count;j++)
					{
						if(x[i]==y[j])
						{
							return i+offset;
						}
					}
				}
			}
			// Also reached when either list has fewer than 3 gems or no position is shared.
			return -42;
		}

		//finds gems in mainMatrix, which form horizontal or vertical chain
		//two for loops, loops through whole mainMatrix, finds chain with that position as start, after that
		//saves array to arrayOfChains, sorts by count and starts destroying them 
		void FindChain()
		{
			// A pass requested during a restart does nothing and leaves moveEnd and checkChains
			// untouched.
			if(restarting)
			{
				return;
			}
			// These flags are cleared before the scan, so they stay cleared even when no chain is
			// found.
			moveEnd = false;
			bool foundChain = false;
			checkChains=false;
			// chainC is never reset between chains, so each AddPoints call gets a running total. A
			// 3-chain scored first passes 3, and a 4-chain scored after it passes 7.
			int chainC = 0;//broje se elementi svih sancova
			GemScript tempGemScript;

			List<List<Vector2>> arrayOfChains = new List<List<Vector2>>();
			// When the chosen cell already holds a special, these flags hand the "create the
			// special here" role on to the next gem in the same list.
			bool specialS = false;
			bool specialS2 = false;
			for(int j=0;j<numberOfColumns;j++)
			{
				//get the type of gem where we start
				//add that gem to list of that chain
				//call FindChainRecursive to the right and then to the left
				//call FindChainRecursive to the top and then to the bottom
				//compare size of both lists and we will keep the bigger one
				//that returns us the longest chain starting from that gem
				for(int i=0;i<numberOfRows;i++)
				{
					// The scan itself never sets alreadyChecked, so every gem of one line starts
					// its own search. The same line can therefore be added several times; phase
					// two drops those copies.
					if( mainMatrix[j,i] != null && !mainMatrix[j,i].markedForDestroy && !mainMatrix[j,i].alreadyChecked  )
					{
						specialS = false;
						specialS2 = false;
						Gem tip = mainMatrix[j,i].typeOfGem;
						//get the gem and his type

						List<Vector2> tempList1 = new List<Vector2>();
						tempList1.Add(new Vector2(j,i));
						// The start offsets fix the axis: tempList1 grows along x (a row),
						// tempList2 along y (a column). The fourth argument is the step direction,
						// +1 or -1.
						FindChainRecursive(j+1,i,0,1,true,tip,0,tempList1);
						FindChainRecursive(j-1,i,0,-1,true,tip,0,tempList1);
						//first we build the list to the right, from start + 1 to the end of the main table, break when we find 
						//different color
						//then we build list to the left, from start -1

						List<Vector2> tempList2 = new List<Vector2>();
						tempList2.Add(new Vector2(j,i));
						FindChainRecursive(j,i+1,0,1,false,tip,0,tempList2);
						FindChainRecursive(j,i-1,0,-1,false,tip,0,tempList2);
						
						//after that we calculate longest from that gem and save it to arrayOfChains
						if( tempList1.Count > tempList2.Count )
						{
							if( tempList1.Count >= 3 )
							{
								foundChain = true;
								arrayOfChains.Add(tempList1);
							}

						}
						else
						{
							if( tempList2.Count >= 3 )
							{
								foundChain=true;
								arrayOfChains.Add(tempList2);
							}
						}
					}
				}
			}
			// Everything below runs only if at least one line of 3 or more was found.
			if(foundChain)
			{
				//ispravlja element koji je najveci chain-gem na prvu poziciju
				int maxIndex=0;
				// Selection sort by descending length, for example counts [3,5,4] become [5,4,3].
				// Longer chains are then handled first and claim shared gems before shorter ones.
				for(int i=0; i< arrayOfChains.Count -1;i++)
				{
					maxIndex =i;
					for(int j=i+1;j<arrayOfChains.Count;j++)
					{
						if(arrayOfChains[j].Count > arrayOfChains[maxIndex].Count)
						{
							maxIndex = j;
						}
					}
					List<Vector2> temp = arrayOfChains[i];
					arrayOfChains[i] = arrayOfChains[maxIndex];
					arrayOfChains[maxIndex] = temp;
				}
				//posle ovog for loopa u nizu ce se naci najveci niz elemenata
				for(int seCounter = 0;seCounter < arrayOfChains.Count;seCounter++)
				{
					specialS = false;
					specialS2 = false;
					// Phase one pairs each horizontal chain with each vertical chain. A horizontal
					// list has equal y in all entries, so comparing entries 0 and 1 is enough to
					// tell the orientation.
					List<Vector2> tempList1 = arrayOfChains[seCounter];
					bool created3 = false;
					if( tempList1[0].y==tempList1[1].y)
					{
						for(int i=0;i<arrayOfChains.Count;i++)
						{
							specialS = false;
							specialS2 = false;
							List<Vector2> tempList2 = arrayOfChains[i];
							if(tempList2[0].y != tempList2[1].y)
							{
								
								// A result of 1000 or more means a shape of more than 6 list
								// entries. Any other non-sentinel value means two chains of
								// exactly 3, which become a bomb.
								int sameIndex = CheckLOrT(tempList1,tempList2);

								// A large L or T, for example a horizontal 5 crossed by a vertical
								// 3, makes one special gem at the shared cell via switchToSpecial.
								if(sameIndex >= 1000)//T or L shape
								{
									// iter numbers the gems of both lists in the order they are
									// queued, and that number is stored in numberInChain.
									int iter = 0;
									GemScript tempGemScriptt;

									for(int j = 0;j<tempList1.Count ; j++)
									{
										if(mainMatrix[(int)tempList1[j].x,(int) tempList1[j].y] != null)
										{
											if(!mainMatrix[(int)tempList1[j].x,(int)tempList1[j].y].markedForDestroy)
											{
												tempGemScriptt = mainMatrix[(int)tempList1[j].x,(int) tempList1[j].y];

												// The shared cell, or any later gem once specialS
												// has passed the role on, is a candidate for the
												// special.
												if(j == sameIndex-1000 || specialS)
												{
													// created3 limits the shape to one new special.
													// After it is set, later gems fall through to normal
													// removal.
													if(!created3)
														{
														// A plain gem at the shared cell is converted in
														// place. If it is already special and not protected,
														// it is queued for removal instead and specialS
														// moves the role to the next gem in tempList1.
														if(!tempGemScriptt.typeOfGem.IsSpecial() && !tempGemScriptt.typeOfGem.IsSpecialMinor())
														{
															tempGemScriptt.switchToSpecial();
															created3 = true;
															specialS = false;
														}
														else if (!tempGemScriptt.typeOfGem.IsSpecial() || !tempGemScriptt.dontDestroyThisTurn)
														{
															specialS = true;
															tempGemScriptt.moving = true;
															tempGemScriptt.numberInChain = iter++;
															tempGemScriptt.chainSuccessful = true;
															tempGemScriptt.alreadyChecked = true;
															movingGems.Add(tempGemScriptt);
													
														}

														// The shared cell is in both lists, so its value and
														// count are added twice. A 4+3 T sums 7 entries
														// although it covers 6 cells.
														int pointsTTT =0;
														foreach(Vector2 tempVector2 in tempList1)
														{
															if(mainMatrix[(int)tempVector2.x,(int)tempVector2.y] != null)
															{
																if(!mainMatrix[(int)tempVector2.x,(int)tempVector2.y].markedForDestroy)
																{
																	pointsTTT+=mainMatrix[(int)tempVector2.x,(int)tempVector2.y].pointValue;
																	chainC++;
																}
															}
														}
														foreach(Vector2 tempVector2 in tempList2)
														{
															if(mainMatrix[(int)tempVector2.x,(int)tempVector2.y] != null)
															{
																if(!mainMatrix[(int)tempVector2.x,(int)tempVector2.y].markedForDestroy)
																{
																	pointsTTT+=mainMatrix[(int)tempVector2.x,(int)tempVector2.y].pointValue;
																	chainC++;
																}		
															}
														}
														AddPoints(tempGemScriptt.placeInMatrix,  pointsTTT ,tempGemScriptt.typeOfGem.GemColor  ,true,true,chainC); 
														// The continue skips the normal removal below, so a
														// freshly converted gem stays on the board.
														continue;
													}
												}
												// The rest of the horizontal chain is queued unless
												// a gem was already claimed or is flagged
												// dontDestroyThisTurn.
												if(!tempGemScriptt.alreadyChecked){
													if(!tempGemScriptt.dontDestroyThisTurn)
													{
														tempGemScriptt.moving = true;
														tempGemScriptt.numberInChain = iter++;
														tempGemScriptt.chainSuccessful = true;
														tempGemScriptt.alreadyChecked = true;
														movingGems.Add(tempGemScriptt);
													}
												}					
											}
										}
									}
									for(int j = 0;j<tempList2.Count ; j++)
									{
										
										if(mainMatrix[(int)tempList2[j].x,(int) tempList2[j].y] != null)
										{
											if(!mainMatrix[(int)tempList2[j].x,(int)tempList2[j].y].markedForDestroy)
											{
												tempGemScriptt = mainMatrix[(int)tempList2[j].x,(int) tempList2[j].y];
												// The vertical chain is queued except for the shared
												// cell, which is matched by position against
												// tempList1. This branch does not test
												// dontDestroyThisTurn.
												if(!tempGemScriptt.alreadyChecked && tempList2[j]!= tempList1[sameIndex-1000])
												{
													tempGemScriptt.moving = true;
													tempGemScriptt.numberInChain = iter++;
													tempGemScriptt.chainSuccessful = true;
													tempGemScriptt.alreadyChecked = true;
													movingGems.Add(tempGemScriptt);
												}
											}
										}
									}
									//izbaciti nizove jer su uspesno matchovali L ili T oblik
									arrayOfChains.Remove(tempList1);
									// Both chains are removed, and seCounter is set to -1 so the
									// loop increment restarts it at 0. Removing items shifts the
									// indices, so the remaining list has to be walked again from
									// the start.
									arrayOfChains.Remove(tempList2);
									seCounter = -1;
									break;
								}
								else if(sameIndex !=-42)
								{
									// This is the 3+3 L or T case: the shared cell becomes a bomb
									// via switchToBomb.
									int iter = 0;
									GemScript tempGemScriptt;
									for(int j = 0; j < tempList1.Count; j++)
									{
										if(mainMatrix[(int)tempList1[j].x,(int) tempList1[j].y] != null)
										{
											if(!mainMatrix[(int)tempList1[j].x,(int)tempList1[j].y].markedForDestroy)
											{
												tempGemScriptt = mainMatrix[(int)tempList1[j].x,(int) tempList1[j].y];


													
												// If the cell is already special, it is queued for
												// removal. When it is also flagged
												// dontDestroyThisTurn, specialS2 passes the bomb
												// role to the next gem. There is no created3 guard
												// here, so the role moves until a non-special gem
												// takes it.
												if(j == sameIndex || specialS2)
												{
													if(!tempGemScriptt.typeOfGem.IsSpecial() )
													{
														tempGemScriptt.switchToBomb();
														specialS2 = false;
													}
													else
													{
														if(tempGemScriptt.dontDestroyThisTurn)
														{
															specialS2 = true;
														}
														tempGemScriptt.moving = true;
														tempGemScriptt.numberInChain = iter++;
														tempGemScriptt.chainSuccessful = true;
														tempGemScriptt.alreadyChecked = true;
														movingGems.Add(tempGemScriptt);
													}

													int pointsTTT =0;
													foreach(Vector2 tempVector2 in tempList1)
													{
														if(mainMatrix[(int)tempVector2.x,(int)tempVector2.y] != null)
														{
															if(!mainMatrix[(int)tempVector2.x,(int)tempVector2.y].markedForDestroy)
															{
																pointsTTT+=mainMatrix[(int)tempVector2.x,(int)tempVector2.y].pointValue;
																chainC++;
															}
														}
													}
													foreach(Vector2 tempVector2 in tempList2)
													{
														if(mainMatrix[(int)tempVector2.x,(int)tempVector2.y] != null)
														{
															if(!mainMatrix[(int)tempVector2.x,(int)tempVector2.y].markedForDestroy)
															{
																pointsTTT+=mainMatrix[(int)tempVector2.x,(int)tempVector2.y].pointValue;
																chainC++;
															}		
														}
													}
													// Points for both lists, with the shared cell
													// counted twice, are shown at the position of the
													// gem that took the bomb role.
													AddPoints(tempGemScriptt.placeInMatrix, pointsTTT ,tempGemScriptt.typeOfGem.GemColor ,true , true ,chainC); 

												}
												else
												{
													if(!tempGemScriptt.alreadyChecked)
													{
														if(!tempGemScriptt.dontDestroyThisTurn)
														{
															tempGemScriptt.moving = true;
															tempGemScriptt.numberInChain = iter++;
															tempGemScriptt.chainSuccessful = true;
															tempGemScriptt.alreadyChecked = true;
															movingGems.Add(tempGemScriptt);
														}
													}
												}
											}
										}
									}
									for(int j = 0;j<tempList2.Count ; j++)
									{

										if(mainMatrix[(int)tempList2[j].x,(int) tempList2[j].y] != null)
										{
											if(!mainMatrix[(int)tempList2[j].x,(int)tempList2[j].y].markedForDestroy)
											{
												tempGemScriptt = mainMatrix[(int)tempList2[j].x,(int) tempList2[j].y];
												// sameIndex has no offset in this branch, so it
												// indexes tempList1 directly. Unlike the large-shape
												// branch, protected gems are also skipped here.
												if(!tempGemScriptt.alreadyChecked && tempList2[j]!= tempList1[sameIndex])
												{
													if(!tempGemScriptt.dontDestroyThisTurn)
													{
														tempGemScriptt.moving = true;
														tempGemScriptt.numberInChain = iter++;
														tempGemScriptt.chainSuccessful = true;
														tempGemScriptt.alreadyChecked = true;
														movingGems.Add(tempGemScriptt);
													}
												}
											}
										}
																		}
									// Same removal and restart as in the large-shape branch.
									arrayOfChains.Remove(tempList1);
									arrayOfChains.Remove(tempList2);
									seCounter = -1;
									break;
								}
							}
						}
					}
				}

				// Phase two handles the straight chains that phase one did not consume. moveIndex
				// continues the removal numbering across all of them.
				int moveIndex = 0;
				for(int uniqueI = 0 ; uniqueI < arrayOfChains.Count ; uniqueI++)
				{
					bool areMovingAlready = false;
					// A chain is skipped if any of its gems is already claimed. This covers chains
					// used in phase one, repeated copies of the same line, and lines overlapping a
					// longer line handled earlier.
					for(int j=0; j< arrayOfChains[uniqueI].Count;j++)
					{
						if(mainMatrix[(int)arrayOfChains[uniqueI][j].x,(int)arrayOfChains[uniqueI][j].y].alreadyChecked)
						{
							areMovingAlready = true;
							break;
						}
					}
					if(!areMovingAlready)
						{
						for(int j=0; j< arrayOfChains[uniqueI].Count;j++)
						{
							tempGemScript = mainMatrix[(int)arrayOfChains[uniqueI][j].x,(int)arrayOfChains[uniqueI][j].y].GetComponent<GemScript>();
							int pointsH = 0;
							//adds all points of that chain, with the desired first one for which we print
							if(arrayOfChains[uniqueI].Count/2 == j)
							{
								foreach(Vector2 tempVector2 in arrayOfChains[uniqueI])
								{
									if(mainMatrix[(int)tempVector2.x,(int)tempVector2.y] != null)
									{
										if(!mainMatrix[(int)tempVector2.x,(int)tempVector2.y].markedForDestroy)
										{
											pointsH += mainMatrix[(int)tempVector2.x,(int)tempVector2.y].pointValue;
											chainC++;
										}
									}
								}
								AddPoints(tempGemScript.placeInMatrix , pointsH,tempGemScript.typeOfGem.GemColor ,true , true , chainC); //place it in the middle
									
							}

							//take out middle gem
							if(arrayOfChains[uniqueI].Count >= 5 && j == 2 && !CreateSpecials())
							{
								tempGemScript.switchToSpecial();
							}
							else
							{
								// A 4-chain makes a striped gem at index 2. specialS2 can move
								// that role to a later gem when the one at index 2 is already
								// special.
								if((arrayOfChains[uniqueI].Count == 4 && j == 2) || specialS2)
								{
									if(!CreateSpecials())
									{
										if(!tempGemScript.typeOfGem.IsSpecial() && !tempGemScript.typeOfGem.IsSpecialMinor())
										{
											specialS2 = false;

											// j == 0 compares with index 1 so the index never goes
											// to -1. Equal x means the chain is a column, which
											// calls switchToSpecialHorizontal; a row calls
											// switchToSpecialVertical.
											if(arrayOfChains[uniqueI][j].x == arrayOfChains[uniqueI][j == 0 ? j+1 : j-1].x )
											{
												tempGemScript.switchToSpecialHorizontal();
											}
											else
											{
												tempGemScript.switchToSpecialVertical();
											}
										}
										else
										{
											// An already-special gem at the chosen spot is
											// removed, and the next gem in the list inherits the
											// role.
											specialS2 = true;
											tempGemScript.moving = true;
											tempGemScript.numberInChain = moveIndex++;
											tempGemScript.chainSuccessful = true;
											tempGemScript.alreadyChecked = true;
											movingGems.Add(tempGemScript);
										}
										// The continue skips normal removal for the gem that took
										// the role. When CreateSpecials() is true, control falls
										// through and the gem is removed like any other.
										continue;
									}
								}

								// Ordinary removal: claimed gems and gems protected for this turn
								// are left alone.
								if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn)
								{
									tempGemScript.moving = true;
									tempGemScript.numberInChain = moveIndex++;
									tempGemScript.chainSuccessful = true;
									tempGemScript.alreadyChecked = true;
									movingGems.Add(tempGemScript);
								}
							}
						}
					}
				}
				//check for falling blocks
				checkHoles = true;
				// Runs only when at least one chain was found, so this counter is kept as it was
				// on a pass with no matches.
				tableFillWithoutMove = 0;
			}
		}

		/// <summary>
		/// Each call counts one lock as opened. Only the call that brings saveOnScreen to exactly 0
		/// plays the finish animation and runs the win check; later calls take it below zero and do
		/// nothing more.
		/// </summary>
		public void UnlockedAnotherLock()
		{
			saveOnScreen -=1;
			if(saveOnScreen == 0)
			{
				// The animator used is on the first child of the first child of toRescue.
				toRescue.transform.GetChild(0).GetChild(0).Animator().SetTrigger("finished");
				CheckWin();
			}
		}

		/// <summary>
		/// Clears the eight cells around pozition. The centre gem is not queued here; it only
		/// supplies the colour for scoring. aktivnaBomba controls both the activeBombs count and
		/// whether neighbouring bombs are spared.
		/// </summary>
		public void DestroyBomb(Vector2 pozition,bool noSound,bool aktivnaBomba,GameObject bmb)
		{
			// activeBombs goes up for an active bomb and down otherwise, and it never goes below
			// 0.
			if(aktivnaBomba)
			{
				activeBombs++;
			}
			else
			{
				activeBombs--;
				if(activeBombs<0)
				{
					activeBombs=0;
				}
			}

			int pointsPerBomb = 0;
			int destroyedCount = 0;
			StartCoroutine("PlayBombCameraAnimation");

			// The list is created lazily on first use, so every later call can rely on it.
			if(destroyBombAgainList == null)
			{
				destroyBombAgainList = new List<GameObject>();
			}

			// A bomb already in the list is on its scheduled second detonation. That entry is
			// consumed, and destroyBombAgain is cleared only when no scheduled bombs remain.
			if(destroyBombAgainList.Contains(bmb))
			{
				destroyBombAgainList.Remove(bmb);
				if(destroyBombAgainList.Count==0)
				{
					destroyBombAgain = false;
				}
			}
			else{
			// For a new bomb the flag is cleared first and set again only if the cell below is off
			// the board or blocking. This happens even while other bombs are still listed.
			destroyBombAgain = false;

			// Row 0 has no cell below. An active bomb there is scheduled to go off again, and
			// wherebomb is recorded even for an inactive one.
			if(pozition.y-1<0)
			{
				if(aktivnaBomba)
				{
					destroyBombAgain = true;
					destroyBombAgainList.Add(bmb);
				}
				wherebomb = pozition;
			}
			else if(mainMatrix[ (int)pozition.x, (int)pozition.y-1] != null)
			{
				// A cell below holding one of these types also schedules a second detonation for
				// an active bomb. An empty cell below schedules nothing.
				if(mainMatrix[ (int)pozition.x, (int)pozition.y-1].typeOfGem.GemType == GemTypeEnum.Frozen 
				    || mainMatrix[ (int)pozition.x, (int)pozition.y-1].typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb 
				    || mainMatrix[ (int)pozition.x, (int)pozition.y-1].typeOfGem.IsDead()
				    || mainMatrix[ (int)pozition.x, (int)pozition.y-1].typeOfGem.GemType == GemTypeEnum.Stone2 
				    || mainMatrix[ (int)pozition.x, (int)pozition.y-1].typeOfGem.GemType == GemTypeEnum.Stone3 
				    || mainMatrix[ (int)pozition.x, (int)pozition.y-1].typeOfGem.GemType == GemTypeEnum.DropDown
				   	|| mainMatrix[ (int)pozition.x, (int)pozition.y-1].typeOfGem.GemType == GemTypeEnum.Bomb 
				  )
				{
					if(aktivnaBomba)
					{
						destroyBombAgain = true;
						destroyBombAgainList.Add(bmb);
					}

					wherebomb = pozition;
				}	  
				}

			}
			bool soundBomba = true;

			// If the centre gem has already played its sound, the bomb sound is suppressed.
			if(mainMatrix[ (int)pozition.x, (int)pozition.y] != null)
			{
				if(mainMatrix[ (int)pozition.x, (int)pozition.y].soundPlayed)
				{
					soundBomba = false;
				}
			}

			if(!noSound && SoundManager.SoundOn && soundBomba)
			{
				PlayDestroyStrippedBombOrWhat("soundDestroyBomb");
			}

			// Grid coordinates are used directly as the particle position, with z set to 0.
			particleBomb.transform.position = new Vector3(pozition.x,pozition.y,0);
			particleBomb.Play();

			GemScript tempGemScript;

			// Each of the eight neighbour blocks applies the same rules. Cells off the board,
			// empty, marked, claimed, protected this turn or dead are ignored.
			if(pozition.y+1<numberOfRows)
			{
				if(mainMatrix[ (int)pozition.x, (int)pozition.y+1]!=null)
				{

					if(!mainMatrix[ (int)pozition.x, (int)pozition.y+1].markedForDestroy)
					{

						tempGemScript = mainMatrix[ (int)pozition.x, (int)pozition.y+1];
						if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn && !tempGemScript.typeOfGem.IsDead())
						{
							if(tempGemScript.typeOfGem.CanBeDestroyed())
							{
								if(!tempGemScript.alreadyChecked)
								{
									// An active bomb does not destroy a neighbouring bomb; it
									// flags it dontDestroyThisTurn instead. An inactive blast
									// removes a neighbouring bomb like any other destroyable gem.
									if(tempGemScript.typeOfGem.gemType == GemTypeEnum.Bomb && aktivnaBomba)
									{
										tempGemScript.dontDestroyThisTurn = true;
									}
									else if (tempGemScript.typeOfGem.IsStone())
									{
										// Stones are broken in place. They add no points and are
										// not counted in destroyedCount.
										tempGemScript.BreakStone();
									}
									else if(!tempGemScript.alreadyChecked)
									{
										tempGemScript.alreadyChecked = true;
										tempGemScript.dontNotifyNeighbours = true;
										// Only gems actually queued contribute to pointsPerBomb
										// and destroyedCount, which feed the single AddPoints call
										// at the end.
										pointsPerBomb +=tempGemScript.pointValue;
										destroyedCount++;
											if(!tempGemScript.moving)
											{
												tempGemScript.moving = true;
												movingGems.Add(tempGemScript);
											}

											// Every gem removed by a bomb gets numberInChain 1,
											// unlike FindChain, which numbers gems in sequence.
											tempGemScript.numberInChain = 1;
											tempGemScript.chainSuccessful = true;
											tempGemScript.alreadyChecked = true;

											if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
											{
												destroyedContagious = true;
											}
									}
								}

							}
							else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
							{
								// Frozen and frozen bomb cells are not destroyable; the blast only
								// unfreezes them.
								tempGemScript.Unfreeze();
							}
							else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
							{
								tempGemScript.UnfreezeBomb();
							}
						}
					}
				}	
			}
			// Cell directly below.
			if(pozition.y-1>=0)
			{
				if(mainMatrix[ (int)pozition.x, (int)pozition.y-1]!=null)
				{
					if(!mainMatrix[ (int)pozition.x, (int)pozition.y-1].markedForDestroy)
					{
						tempGemScript = mainMatrix[ (int)pozition.x, (int)pozition.y-1];
						if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn && !tempGemScript.typeOfGem.IsDead())
						{
							if(tempGemScript.typeOfGem.CanBeDestroyed())
							{
								if(!tempGemScript.alreadyChecked)
								{
									if(tempGemScript.typeOfGem.gemType == GemTypeEnum.Bomb && aktivnaBomba)
									{
										tempGemScript.dontDestroyThisTurn = true;
									}
									else if (tempGemScript.typeOfGem.IsStone())
									{
										tempGemScript.BreakStone();
									}
									else if(!tempGemScript.alreadyChecked)
									{
										tempGemScript.alreadyChecked = true;
										pointsPerBomb +=tempGemScript.pointValue;
										destroyedCount++;
										tempGemScript.dontNotifyNeighbours = true;
											if(!tempGemScript.moving)
											{
												tempGemScript.moving = true;
												movingGems.Add(tempGemScript);
											}

											tempGemScript.numberInChain = 1;
											tempGemScript.chainSuccessful = true;
											tempGemScript.alreadyChecked = true;

											if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
											{
												destroyedContagious = true;
											}
									}
								}								
							}
							else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
							{
								tempGemScript.Unfreeze();
							}
							else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
							{
								tempGemScript.UnfreezeBomb();
							}
						}
					}
				}
			}
			// Cell to the right.
			if(pozition.x+1<numberOfColumns)
			{
				if(mainMatrix[ (int)pozition.x+1, (int)pozition.y]!=null)
				{
					if(!mainMatrix[ (int)pozition.x+1, (int)pozition.y].markedForDestroy)
					{
						tempGemScript = mainMatrix[ (int)pozition.x+1, (int)pozition.y];
						if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn && !tempGemScript.typeOfGem.IsDead())
						{
							if(tempGemScript.typeOfGem.CanBeDestroyed())
							{
								if(!tempGemScript.alreadyChecked)
								{
									if(tempGemScript.typeOfGem.gemType == GemTypeEnum.Bomb && aktivnaBomba)
									{
										tempGemScript.dontDestroyThisTurn = true;
									}
									else if (tempGemScript.typeOfGem.IsStone())
									{
										tempGemScript.BreakStone();
									}
									else if(!tempGemScript.alreadyChecked)
									{
										tempGemScript.alreadyChecked = true;
										tempGemScript.dontNotifyNeighbours = true;
										pointsPerBomb +=tempGemScript.pointValue;
										destroyedCount++;
											if(!tempGemScript.moving)
											{
												tempGemScript.moving = true;
												movingGems.Add(tempGemScript);
											}
											tempGemScript.numberInChain = 1;
											tempGemScript.chainSuccessful = true;
											tempGemScript.alreadyChecked = true;

											if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
											{
												destroyedContagious = true;
											}
									}
								}

							}
							else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
							{
								tempGemScript.Unfreeze();
							}
							else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
							{
								tempGemScript.UnfreezeBomb();
							}
						}
					}
				}	
			}
			// Cell to the left.
			if(pozition.x-1>=0)
			{
				if(mainMatrix[ (int)pozition.x-1, (int)pozition.y]!=null)
				{
					if(!mainMatrix[ (int)pozition.x-1, (int)pozition.y].markedForDestroy)
					{
						tempGemScript = mainMatrix[ (int)pozition.x-1, (int)pozition.y];
						if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn && !tempGemScript.typeOfGem.IsDead())
						{
							if(tempGemScript.typeOfGem.CanBeDestroyed())
							{
								if(!tempGemScript.alreadyChecked)
								{
									if(tempGemScript.typeOfGem.gemType == GemTypeEnum.Bomb && aktivnaBomba)
									{
										tempGemScript.dontDestroyThisTurn = true;
									}
									else if (tempGemScript.typeOfGem.IsStone())
									{
										tempGemScript.BreakStone();
									}
									else if(!tempGemScript.alreadyChecked)
									{
										tempGemScript.alreadyChecked = true;
										tempGemScript.dontNotifyNeighbours = true;
										pointsPerBomb +=tempGemScript.pointValue;
										destroyedCount++;
											if(!tempGemScript.moving)
											{
												tempGemScript.moving = true;
												movingGems.Add(tempGemScript);
											}
											tempGemScript.numberInChain = 1;
											tempGemScript.chainSuccessful = true;
											tempGemScript.alreadyChecked = true;

											if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
											{
												destroyedContagious = true;
											}
									}
								}
							}
							else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
							{
								tempGemScript.Unfreeze();
							}
							else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
							{
								tempGemScript.UnfreezeBomb();
							}
						}
					}
				}	
			}

			// Right column, diagonals above and below.
			if(pozition.x+1<numberOfColumns)
			{
				if(pozition.y+1<numberOfRows)
				{
					if(mainMatrix[(int)pozition.x+1,(int)pozition.y+1]!=null)
					{
						if(!mainMatrix[(int)pozition.x+1,(int)pozition.y+1].markedForDestroy)
						{
							tempGemScript = mainMatrix[(int)pozition.x+1,(int)pozition.y+1];
							if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn && !tempGemScript.typeOfGem.IsDead())
							{
								if(tempGemScript.typeOfGem.CanBeDestroyed())
								{
									if(!tempGemScript.alreadyChecked)
									{
										if(tempGemScript.typeOfGem.gemType == GemTypeEnum.Bomb && aktivnaBomba)
										{
											tempGemScript.dontDestroyThisTurn = true;
										}
										else if (tempGemScript.typeOfGem.IsStone())
										{
											tempGemScript.BreakStone();
										}
										else if(!tempGemScript.alreadyChecked)
										{
											tempGemScript.alreadyChecked = true;
											tempGemScript.dontNotifyNeighbours = true;
											pointsPerBomb +=tempGemScript.pointValue;
											destroyedCount++;
											if(!tempGemScript.moving)
											{
												tempGemScript.moving = true;
												movingGems.Add(tempGemScript);
											}
											tempGemScript.numberInChain = 1;
											tempGemScript.chainSuccessful = true;
											tempGemScript.alreadyChecked = true;

											if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
											{
												destroyedContagious = true;
											}
										}
									}

								}
								else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
								{
									tempGemScript.Unfreeze();
								}
								else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
								{
									tempGemScript.UnfreezeBomb();
								}
							}
						}
					}	
				}
				if(pozition.y-1>=0)
				{
					if(mainMatrix[(int)pozition.x+1,(int)pozition.y-1]!=null)
					{
						if(!mainMatrix[(int)pozition.x+1,(int)pozition.y-1].markedForDestroy)
						{
							tempGemScript = mainMatrix[(int)pozition.x+1,(int)pozition.y-1];
							if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn && !tempGemScript.typeOfGem.IsDead())
							{
								if(tempGemScript.typeOfGem.CanBeDestroyed())
								{
									if(!tempGemScript.alreadyChecked)
									{
										if(tempGemScript.typeOfGem.gemType == GemTypeEnum.Bomb && aktivnaBomba)
										{
											tempGemScript.dontDestroyThisTurn = true;
										}
										else if (tempGemScript.typeOfGem.IsStone())
										{
											tempGemScript.BreakStone();
										}
										else if(!tempGemScript.alreadyChecked)
										{
											tempGemScript.alreadyChecked = true;
											tempGemScript.dontNotifyNeighbours = true;
											pointsPerBomb +=tempGemScript.pointValue;
											destroyedCount++;
											if(!tempGemScript.moving)
											{
												tempGemScript.moving = true;
												movingGems.Add(tempGemScript);
											}
											tempGemScript.numberInChain = 1;
											tempGemScript.chainSuccessful = true;
											tempGemScript.alreadyChecked = true;

											if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
											{
												destroyedContagious = true;
											}
										}
									}
								}
								else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
								{
									tempGemScript.Unfreeze();
								}
								else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
								{
									tempGemScript.UnfreezeBomb();
								}
							} 
						}
					}	
				}
			}
			// Left column, diagonals above and below.
			if(pozition.x-1>=0)
			{
				if(pozition.y+1<numberOfRows)
				{
					if(mainMatrix[(int)pozition.x-1,(int)pozition.y+1]!=null)
					{
						if(!mainMatrix[(int)pozition.x-1,(int)pozition.y+1].markedForDestroy)
						{
							tempGemScript = mainMatrix[(int)pozition.x-1,(int)pozition.y+1];
							if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn && !tempGemScript.typeOfGem.IsDead())
							{
								if(tempGemScript.typeOfGem.CanBeDestroyed())
								{
									if(!tempGemScript.alreadyChecked)
									{
										if(tempGemScript.typeOfGem.gemType == GemTypeEnum.Bomb && aktivnaBomba)
										{
											tempGemScript.dontDestroyThisTurn = true;
										}
										else if (tempGemScript.typeOfGem.IsStone())
										{
											tempGemScript.BreakStone();
										}
										else if(!tempGemScript.alreadyChecked)
										{
									
											tempGemScript.alreadyChecked = true;
											tempGemScript.dontNotifyNeighbours = true;
											pointsPerBomb +=tempGemScript.pointValue;
											destroyedCount++;
											if(!tempGemScript.moving)
											{
												tempGemScript.moving = true;
												movingGems.Add(tempGemScript);
											}
											tempGemScript.numberInChain = 1;
											tempGemScript.chainSuccessful = true;
											// alreadyChecked was already set a few lines above, so
											// this block needs no second assignment.
											if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
											{
												destroyedContagious = true;
											}
										}
									}
								}
								else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
								{
									tempGemScript.Unfreeze();
								}
								else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
								{
									tempGemScript.UnfreezeBomb();
								}
							}
						}
					}	
				}
				if(pozition.y-1>=0)
				{
					if(mainMatrix[(int)pozition.x-1,(int)pozition.y-1]!=null)
					{
						if(!mainMatrix[(int)pozition.x-1,(int)pozition.y-1].markedForDestroy)
						{
							tempGemScript = mainMatrix[(int)pozition.x-1,(int)pozition.y-1];
							if(!tempGemScript.alreadyChecked && !tempGemScript.dontDestroyThisTurn && !tempGemScript.typeOfGem.IsDead())
							{
								if(tempGemScript.typeOfGem.CanBeDestroyed())
								{
									if(!tempGemScript.alreadyChecked)
									{
										if(tempGemScript.typeOfGem.gemType == GemTypeEnum.Bomb && aktivnaBomba)
										{
											tempGemScript.dontDestroyThisTurn = true;
										}
										else if (tempGemScript.typeOfGem.IsStone())
										{
											tempGemScript.BreakStone();
										}
										else if(!tempGemScript.alreadyChecked)
										{
											tempGemScript.alreadyChecked = true;
											tempGemScript.dontNotifyNeighbours = true;
											pointsPerBomb +=tempGemScript.pointValue;
											destroyedCount++;
											if(!tempGemScript.moving)
											{
												tempGemScript.moving = true;
												movingGems.Add(tempGemScript);
											}
											tempGemScript.numberInChain = 1;
											tempGemScript.chainSuccessful = true;
											if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
											{
												destroyedContagious = true;
											}
										}
									}
								}
								else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Frozen)
								{
									tempGemScript.Unfreeze();
								}
								else if(tempGemScript.typeOfGem.GemType == GemTypeEnum.FrozenKillerBomb)
								{
									tempGemScript.UnfreezeBomb();
								}
							} 
						}
					}	
				}
			}
			// The total for the whole blast is shown at the bomb position. When the centre cell is
			// empty, no points are awarded.
			if(mainMatrix[ (int)pozition.x, (int)pozition.y]!=null)
			{
				AddPoints(pozition, pointsPerBomb ,mainMatrix[ (int)pozition.x, (int)pozition.y].typeOfGem.GemColor,true,true,destroyedCount);
			}
		}

		/// <summary>
		/// Picks one colour at random and queues every matching gem on the board, then asks for the
		/// holes to be refilled.
		/// </summary>
		public void DestroySuper()
		{
			if(SoundManager.SoundOn)
			{
				soundDestroySuper.PlayOneShot(soundDestroySuper.clip);
			}

			// The random colour is drawn from the range 0 to numberOfDifferentColors, using the
			// range rules of Gem.RandomEnum.
			GemColorEnum randColor = Gem.RandomEnum<GemColorEnum>(0,numberOfDifferentColors);

			StartCoroutine("PlayBombCameraAnimation");

			GemScript tempGemScript;
			int chainCount=0;
			// Gems are numbered column by column, and by row within each column, so numberInChain
			// follows that scan order.
			for(int i=0;i<numberOfColumns;i++)
			{
				for(int j=0;j<numberOfRows;j++)
				{
					if(mainMatrix[i,j]!=null)
					{
						if(!mainMatrix[i,j].markedForDestroy)
						{
							// Jumper gems survive even when their colour matches. Gems already
							// claimed by another effect are skipped so they are not queued twice.
							if( mainMatrix[i,j].typeOfGem.GemColor == randColor && mainMatrix[i,j].typeOfGem.GemType != GemTypeEnum.Jumper && !mainMatrix[i,j].alreadyChecked)
							{
								tempGemScript = mainMatrix[i,j];
								tempGemScript.alreadyChecked = true;
								tempGemScript.colorBombKill = true;
								tempGemScript.moving = true;
								tempGemScript.chainSuccessful = true;

								if(tempGemScript.typeOfGem.GemType == GemTypeEnum.Contagious)
								{
									destroyedContagious  = true;
								}
								tempGemScript.numberInChain = chainCount++;
								movingGems.Add(tempGemScript);
							}
						}
					}
				}
			}
			// destroyAgain is cleared and checkHoles is set unconditionally, even if no gem of the
			// chosen colour was found.
			destroyAgain = false;
			checkHoles = true;
		}
	}
}
