/*
 * Picks and orients the sprite on each board cell's "DeadHolder" object from how many of its four
 * neighbours are dead, and keeps the teleport list and first-row checks for InGameManager.
 * DecideDeadSprite reads mainMatrix, numberOfColumns and numberOfRows, and writes only to the
 * holder found by name for cell (i, j). It chooses a sprite family from the dead-neighbour count
 * and the board edge, then turns the holder with transform.Rotate and swaps its scale axes on
 * quarter turns. SortTpList reorders _teleportList in place with IsInColumn and returnListIndex as
 * helpers. CheckFirstRow scans row firstRow for stones not yet marked for destroy.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MyNamespace
{
	public partial class InGameManager : MonoBehaviour {
		/// <summary>
		/// Sets the holder for cell (i, j): hidden when the cell is empty or not dead, else a
		/// random sprite from the dead or move-through set. The set is chosen by the count of dead
		/// neighbours (0 full, 1 three-edge, 2 angle or parallel, 3 single, 4 ResetSprite) and is
		/// turned to face the gaps. Rotate adds to the holder's current rotation, and localRotation
		/// is reset to identity only in the two-neighbour branches below, so the other branches
		/// depend on the holder's rotation before the call.
		/// </summary>
		public void DecideDeadSprite(int i, int j)
		{
			// Only chooses between the move and dead sprite arrays; neighbour counting treats both
			// kinds alike, since it uses IsDead.
			bool moveThrough = false;

			// Ends as the count of dead cells among right (i+1), left (i-1), below (j+1) and above
			// (j-1), so 0 to 4; off-board neighbours are not counted.
			int rando = 0;
			// An empty cell and a live cell both end with the holder's renderer disabled, in the
			// two else branches at the end.
			if(mainMatrix[i,j] != null)
			{
				if(mainMatrix[i,j].typeOfGem.IsDead())
				{
					if(mainMatrix[i,j].typeOfGem.gemType == GemTypeEnum.DeadMoveThrough)
					{
						moveThrough = true;
					}
					
					rando = 0;
					// A bare mainMatrix[x, y] in a condition uses Unity's object-to-bool
					// conversion, which is false for a destroyed object as well as for null. The i
					// index is bounded by numberOfColumns and the j index by numberOfRows.
					if(i + 1 < numberOfColumns && mainMatrix[i + 1, j] != null && mainMatrix[i + 1, j].typeOfGem.IsDead() && mainMatrix[i + 1, j])
					{
						rando ++;
					}
					
					if(i - 1 >= 0 && mainMatrix[i - 1, j] && mainMatrix[i - 1, j] != null && mainMatrix[i - 1, j].typeOfGem.IsDead())
					{
						rando ++;
					}
					if(j + 1 < numberOfRows && mainMatrix[i, j + 1] && mainMatrix[i, j + 1] != null && mainMatrix[i, j + 1].typeOfGem.IsDead() && mainMatrix[i, j + 1])
					{
						rando ++;
					}
					if(j - 1 >= 0 && mainMatrix[i, j - 1] && mainMatrix[i, j - 1] != null && mainMatrix[i, j - 1].typeOfGem.IsDead())
					{
						rando ++;
					}
					
					// An isolated dead cell gets a full-edges sprite with no rotation or scale
					// change.
					if(rando == 0)
					{
						if(moveThrough)
						{
							// The holder name is "DeadHolder" plus i + j * numberOfRows; with
							// numberOfRows 9, cell (2, 3) gives "DeadHolder29". Random.Range with
							// int bounds excludes the upper bound, so the index stays in 0 to
							// Length - 1.
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveFullEdgesSprite[UnityEngine.Random.Range(0, deadFullEdgesSprite.Length)];
						}
						else
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadFullEdgesSprite[UnityEngine.Random.Range(0, deadFullEdgesSprite.Length)];
						}
					}
					else if(rando == (4))
					{
						// With all four neighbours dead, both branches send ResetSprite, which
						// calls a method of that name on the holder's components instead of
						// choosing a sprite here.
						if(moveThrough)
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SendMessage("ResetSprite");
						}
						else
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SendMessage("ResetSprite");
						}
					}
					else if(rando == (2))
					{
						// Cells (0,0), (8,8), (8,0) and (0,8) get an angle sprite with no turn
						// here. They then go on to the count2 block below, which sets the sprite
						// and the turn again.
						if((j == 0 && i == 0) 
						   || (j == 8 && i == 8) || (j == 8 && i == 0) || (j == 0 && i == 8))
						{
							if(!moveThrough)
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadAngleEdgesSprite[UnityEngine.Random.Range(0, deadAngleEdgesSprite.Length)];
							}
							else
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveAngleEdgesSprite[UnityEngine.Random.Range(0, deadAngleEdgesSprite.Length)];
							}
						}
						else
						{
							// Every path inside this border block ends in return, because a border
							// cell matches at least one of the j or i tests below. So only
							// interior cells reach the rotar code after it.
							if(j == 0 || i == 0 || j == 8 || i == 8)
							{
								if(!moveThrough)
								{
									// On row 0 or 8, the two dead neighbours may be left and
									// right, which gives a straight piece. Otherwise they form a
									// corner.
									if(j == 0 || j == 8)
									{
										int count = 0;
										if(i + 1 < numberOfColumns && mainMatrix[i + 1, j] != null && mainMatrix[i + 1, j].typeOfGem.IsDead())
										{
											count++;
										}
										
										if(i - 1 >= 0 && mainMatrix[i - 1, j] != null && mainMatrix[i - 1, j].typeOfGem.IsDead())
										{
											count ++;
										}
										
										// Both side neighbours are dead, so the parallel sprite is
										// turned 90 degrees. Its x and y scale are swapped so the
										// image keeps its proportions after the quarter turn: a
										// scale of (1, 2) becomes (2, 1).
										if(count == 2)
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadParallelEdgesSprite[UnityEngine.Random.Range(0, deadParallelEdgesSprite.Length)];
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, 90f);
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
											return;
										}
										
										GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadAngleEdgesSprite[UnityEngine.Random.Range(0, deadAngleEdgesSprite.Length)];
										
										// Maps the corner to an angle: left dead gives 270, or 180
										// if the cell below (j+1) is also dead. Right dead gives
										// 0, or 90 if below is dead. The right test runs second
										// and wins, and with neither side dead the angle stays 0.
										int rotateBy = 0;
										if(i - 1 >= 0 && mainMatrix[i - 1, j] != null && mainMatrix[i - 1, j].typeOfGem.IsDead())
										{
											if(j + 1 < numberOfRows)
											{
												if(mainMatrix[i, j + 1].typeOfGem.IsDead())
												{
													rotateBy = 180;
												}
												else
												{
													rotateBy = 270;
												}
											}
											else
											{
												rotateBy = 270;
											}
										}
										if(i + 1 < numberOfColumns && mainMatrix[i + 1, j] != null && mainMatrix[i + 1, j].typeOfGem.IsDead())
										{
											if(j + 1 < numberOfRows)
											{
												if(mainMatrix[i, j + 1].typeOfGem.IsDead())
												{
													rotateBy = 90;
												}
												else
												{
													rotateBy = 0;
												}
											}
											else
											{
												rotateBy = 0;
											}
										}
										GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, rotateBy);
										
										// Only quarter turns swap the scale axes. The 0 and 180
										// case writes back x and y unchanged and sets z to 1.
										if(rotateBy == 90 || rotateBy == 270)
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
										}
										else
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, 1);
										}
										return;
									}
									
									
									// In column 0 or 8 the straight case is the neighbours above
									// and below. The angle mapping further down still uses the
									// side neighbours and the cell below, as in the row branch.
									if(i == 0 || i == 8)
									{
										int count = 0;
										if(j + 1 < numberOfRows && mainMatrix[i, j + 1].typeOfGem.IsDead())
										{
											count++;
										}
										
										if(j - 1 >= 0 && mainMatrix[i, j - 1].typeOfGem.IsDead())
										{
											count ++;
										}
										
										// The vertical pair gets the parallel sprite turned 180
										// degrees, and the scale keeps its axes.
										if(count == 2)
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadParallelEdgesSprite[UnityEngine.Random.Range(0, deadParallelEdgesSprite.Length)];
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, 180f);
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, 1);
											return;
										}
										
										GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadAngleEdgesSprite[UnityEngine.Random.Range(0, deadAngleEdgesSprite.Length)];
										
										int rotateBy = 0;
										if(i - 1 >= 0 && mainMatrix[i - 1, j].typeOfGem.IsDead())
										{
											if(j + 1 < numberOfRows)
											{
												if(mainMatrix[i, j + 1].typeOfGem.IsDead())
												{
													rotateBy = 180;
												}
												else
												{
													rotateBy = 270;
												}
											}
											else
											{
												rotateBy = 270;
											}
										}
										if(i + 1 < numberOfColumns && mainMatrix[i + 1, j].typeOfGem.IsDead())
										{
											if(j + 1 < numberOfRows)
											{
												if(mainMatrix[i, j + 1].typeOfGem.IsDead())
												{
													rotateBy = 90;
												}
												else
												{
													rotateBy = 0;
												}
											}
											else
											{
												rotateBy = 0;
											}
										}
										GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, rotateBy);
										
										if(rotateBy == 90 || rotateBy == 270)
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
										}
										else
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, 1);
										}
										return;
									}
									
								}
								else
								{
									// Move-through version of the two border cases above: the same
									// neighbour tests, angles and returns, with the move sprite
									// arrays.
									if(j == 0 || j == 8)
									{
										int count = 0;
										if(i + 1 < numberOfColumns && mainMatrix[i + 1, j].typeOfGem.IsDead())
										{
											count++;
										}
										
										if(i - 1 >= 0 && mainMatrix[i - 1, j].typeOfGem.IsDead())
										{
											count ++;
										}
										
										if(count == 2)
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveParallelEdgesSprite[UnityEngine.Random.Range(0, moveParallelEdgesSprite.Length)];
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, 90f);
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
											return;
										}
										
										GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveAngleEdgesSprite[UnityEngine.Random.Range(0, moveAngleEdgesSprite.Length)];
										
										int rotateBy = 0;
										if(i - 1 >= 0 && mainMatrix[i - 1, j].typeOfGem.IsDead())
										{
											if(j + 1 < numberOfRows)
											{
												if(mainMatrix[i, j + 1].typeOfGem.IsDead())
												{
													rotateBy = 180;
												}
												else
												{
													rotateBy = 270;
												}
											}
											else
											{
												rotateBy = 270;
											}
										}
										if(i + 1 < numberOfColumns && mainMatrix[i + 1, j].typeOfGem.IsDead())
										{
											if(j + 1 < numberOfRows)
											{
												if(mainMatrix[i, j + 1].typeOfGem.IsDead())
												{
													rotateBy = 90;
												}
												else
												{
													rotateBy = 0;
												}
											}
											else
											{
												rotateBy = 0;
											}
										}
										GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, rotateBy);
										
										if(rotateBy == 90 || rotateBy == 270)
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
										}
										else
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, 1);
										}
										return;
									}
									
									
									// Column 0 or 8 for move-through cells, with the same
									// vertical-pair and angle logic as the dead version.
									if(i == 0 || i == 8)
									{
										int count = 0;
										if(j + 1 < numberOfRows && mainMatrix[i, j + 1] != null && mainMatrix[i, j + 1].typeOfGem.IsDead())
										{
											count++;
										}
										
										if(j - 1 >= 0 && mainMatrix[i, j - 1] != null && mainMatrix[i, j - 1].typeOfGem.IsDead())
										{
											count ++;
										}
										
										if(count == 2)
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveParallelEdgesSprite[UnityEngine.Random.Range(0, moveParallelEdgesSprite.Length)];
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, 180f);
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, 1);
											return;
										}
										
										GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveAngleEdgesSprite[UnityEngine.Random.Range(0, moveAngleEdgesSprite.Length)];
										
										int rotateBy = 0;
										if(i - 1 >= 0 && mainMatrix[i - 1, j].typeOfGem.IsDead())
										{
											if(j + 1 < numberOfRows)
											{
												if(mainMatrix[i, j + 1].typeOfGem.IsDead())
												{
													rotateBy = 180;
												}
												else
												{
													rotateBy = 270;
												}
											}
											else
											{
												rotateBy = 270;
											}
										}
										if(i + 1 < numberOfColumns && mainMatrix[i + 1, j].typeOfGem.IsDead())
										{
											if(j + 1 < numberOfRows)
											{
												if(mainMatrix[i, j + 1].typeOfGem.IsDead())
												{
													rotateBy = 90;
												}
												else
												{
													rotateBy = 0;
												}
											}
											else
											{
												rotateBy = 0;
											}
										}
										GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, rotateBy);
										
										if(rotateBy == 90 || rotateBy == 270)
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
										}
										else
										{
											GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, 1);
										}
										return;
									}
									
								}
							}
							
							
							// Names the side that lacks a dead neighbour: 0 if right is missing,
							// else 180 if left is missing. It is then 90 if below is missing,
							// which overrides both. Example: right and below dead, left alive
							// gives 180.
							int rotar = 270;
							if(i + 1 >= numberOfColumns)
							{
								rotar = 0;
							}
							else if(mainMatrix[i + 1, j] == null)
							{
								rotar = 0;
							}
							else if(!mainMatrix[i + 1, j].typeOfGem.IsDead())
							{
								rotar = 0;
							}
							else if(i - 1 < 0)
							{
								rotar = 180;
							}
							else if(mainMatrix[i - 1, j] == null)
							{
								rotar = 180;
							}
							else if(!mainMatrix[i - 1, j].typeOfGem.IsDead())
							{
								rotar = 180;
							}
							
							if(j + 1 >= numberOfRows)
							{
								rotar = 90;
							}
							else if(mainMatrix[i, j + 1] == null || !mainMatrix[i, j + 1].typeOfGem.IsDead())
							{
								rotar = 90;
							}
							
							// Interior cells first get a single-edge sprite here, but the count2
							// block below sets the sprite again and resets the rotation.
							if(moveThrough)
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveSingleEdgesSprite[UnityEngine.Random.Range(0, deadSingleEdgesSprite.Length)];
							}
							else
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadSingleEdgesSprite[UnityEngine.Random.Range(0, deadSingleEdgesSprite.Length)];
							}
							
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, rotar);
							if(rotar == 90 || rotar == 270)
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
							}
						}
						
						// Reached by the four corner cells and by interior cells. count2 counts
						// only the side neighbours, to tell a straight pair from a corner.
						int count2 = 0;
						if(i + 1 < numberOfColumns && mainMatrix[i + 1, j] != null && mainMatrix[i + 1, j].typeOfGem.IsDead())
						{
							count2++;
						}
						
						if(i - 1 >= 0 && mainMatrix[i - 1, j] != null && mainMatrix[i - 1, j].typeOfGem.IsDead())
						{
							count2 ++;
						}
						
						// count2 of 2 means a left-right pair, which is turned 90. A count2 of 0
						// with two dead neighbours means an above-below pair, which is turned 180.
						if(count2 == 2 || count2 == 0)
						{
							if(moveThrough)
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveParallelEdgesSprite[UnityEngine.Random.Range(0, deadParallelEdgesSprite.Length)];
							}
							else
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadParallelEdgesSprite[UnityEngine.Random.Range(0, deadParallelEdgesSprite.Length)];
							}
							if(count2 == 2)
							{
								// Resetting to identity first makes the turn absolute, so the
								// earlier Rotate by rotar does not add to it.
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localRotation = Quaternion.identity;
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, 90f);
							}
							else
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localRotation = Quaternion.identity;
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, 180f);
							}
						}
						else
						{
							// Exactly one side neighbour and one vertical neighbour are dead, so
							// the cell forms a corner.
							if(moveThrough)
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveAngleEdgesSprite[UnityEngine.Random.Range(0, deadAngleEdgesSprite.Length)];
							}
							else
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadAngleEdgesSprite[UnityEngine.Random.Range(0, deadAngleEdgesSprite.Length)];
							}
							
							int rotateBy = 0;
							
							// Only the corner cells reach this branch. It uses the same angle
							// mapping as the border code and does not reset localRotation first.
							if(j == 0 || i == 0 || j == 8 || i == 8)
							{
								if(i - 1 >= 0 && mainMatrix[i - 1, j].typeOfGem.IsDead())
								{
									if(j + 1 < numberOfRows)
									{
										if(mainMatrix[i, j + 1].typeOfGem.IsDead())
										{
											rotateBy = 180;
										}
										else
										{
											rotateBy = 270;
										}
									}
									else
									{
										rotateBy = 270;
									}
								}
								if(i + 1 < numberOfColumns && mainMatrix[i + 1, j].typeOfGem.IsDead())
								{
									if(j + 1 < numberOfRows)
									{
										if(mainMatrix[i, j + 1].typeOfGem.IsDead())
										{
											rotateBy = 90;
										}
										else
										{
											rotateBy = 0;
										}
									}
									else
									{
										rotateBy = 0;
									}
								}
								
							}
							else
							{
								// The interior mapping matches the border one, except that a dead
								// right neighbour with no row below gives 90 here rather than 0.
								// Example: (3,4) with (4,4) and (3,5) dead gives 90.
								if(i - 1 >= 0 && mainMatrix[i - 1, j] != null && mainMatrix[i - 1, j].typeOfGem.IsDead())
								{
									if(j + 1 < numberOfRows)
									{
										if(mainMatrix[i, j + 1].typeOfGem.IsDead())
										{
											rotateBy = 180;
										}
										else
										{
											rotateBy = 270;
										}
									}
									else
									{
										rotateBy = 270;
									}
								}
								if(i + 1 < numberOfColumns && mainMatrix[i + 1, j] != null && mainMatrix[i + 1, j].typeOfGem.IsDead())
								{
									if(j + 1 < numberOfRows)
									{
										if(mainMatrix[i, j + 1].typeOfGem.IsDead())
										{
											rotateBy = 90;
										}
										else
										{
											rotateBy = 0;
										}
									}
									else
									{
										rotateBy = 90;
									}
								}
								
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localRotation = Quaternion.identity;
							}
							// Adds rotateBy to the current rotation, which is the identity for
							// interior cells because of the reset just above.
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, rotateBy);
							
							// Quarter turns swap the x and y scale, as in the border branches.
							if(rotateBy == 90 || rotateBy == 270)
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
							}
						}
					}
					else if(rando == 1)
					{
						// With one dead neighbour, tot points at it: 180 is left, and the tests
						// below override it with right 0, below 90 and above 270. Example: only
						// (i, j+1) dead gives 90.
						int tot = 180;
						if(i + 1 < numberOfColumns && mainMatrix[i + 1, j] && mainMatrix[i + 1, j].typeOfGem.IsDead())
						{
							tot = 0;
						}
						
						if(j + 1 < numberOfRows && mainMatrix[i, j + 1] && mainMatrix[i, j + 1].typeOfGem.IsDead())
						{
							tot = 90;
						}
						
						if(j - 1 >= 0 && mainMatrix[i, j - 1] && mainMatrix[i, j - 1].typeOfGem.IsDead())
						{
							tot = 270;
						}
						
						if(moveThrough)
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveThreeEdgesSprite[UnityEngine.Random.Range(0, deadThreeEdgesSprite.Length)];
						}
						else
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadThreeEdgesSprite[UnityEngine.Random.Range(0, deadThreeEdgesSprite.Length)];
						}
						
						GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, tot);
						
						// Only border cells have their scale axes swapped on a quarter turn.
						// Interior cells keep their scale.
						if(j == 0 || i == 0 || j == 8 || i == 8)
						{
							if(tot == 90 || tot == 270)
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
							}
						}
					}
					else if(rando == 3)
					{
						// On a border, the single-edge sprite is set here and set again from the
						// same family after the angle is found.
						if(j == 0 || i == 0 || j == 8 || i == 8)
						{
							if(!moveThrough)
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadSingleEdgesSprite[UnityEngine.Random.Range(0, deadSingleEdgesSprite.Length)];
							}
							else
							{
								GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveSingleEdgesSprite[UnityEngine.Random.Range(0, moveSingleEdgesSprite.Length)];
							}
						}
						
						// With three dead neighbours, rotar marks the one missing: right 0, left
						// 180, below 90, and above 270 by default. An off-board side counts as
						// missing. Example: at i = 8 the right side is off the board, so rotar is
						// 0 unless below is also missing.
						int rotar = 270;
						if(i + 1 >= numberOfColumns)
						{
							rotar = 0;
						}
						else if(mainMatrix[i + 1, j] == null)
						{
							rotar = 0;
						}
						else if(!mainMatrix[i + 1, j].typeOfGem.IsDead())
						{
							rotar = 0;
						}
						else if(i - 1 < 0)
						{
							rotar = 180;
						}
						else if(mainMatrix[i - 1, j] == null || !mainMatrix[i - 1, j].typeOfGem.IsDead())
						{
							rotar = 180;
						}
						
						if(j + 1 >= numberOfRows)
						{
							rotar = 90;
						}
						else if(mainMatrix[i, j + 1] == null || !mainMatrix[i, j + 1].typeOfGem.IsDead())
						{
							rotar = 90;
						}
						
						if(!moveThrough)
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadSingleEdgesSprite[UnityEngine.Random.Range(0, deadSingleEdgesSprite.Length)];
						}
						else
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveSingleEdgesSprite[UnityEngine.Random.Range(0, deadSingleEdgesSprite.Length)];
						}
						
						GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.Rotate(0f, 0f, rotar);
						if(rotar == 90 || rotar == 270)
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale = new Vector3(GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.y, GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).transform.localScale.x, 1);
						}
					}
					else
					{
						if(!moveThrough)
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = deadFullEdgesSprite[UnityEngine.Random.Range(0, deadFullEdgesSprite.Length)];
						}
						else
						{
							GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().sprite = moveFullEdgesSprite[UnityEngine.Random.Range(0, deadFullEdgesSprite.Length)];
						}
					}
				}
				else
				{
					// The cell holds a piece that is not dead, so no dead overlay is shown.
					GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().enabled = false;
				}
			}
			else
			{
				// The cell is empty, so no dead overlay is shown.
				GameObject.Find("DeadHolder" + ((i) + (j) * (numberOfRows))).SpriteRenderer().enabled = false;
			}	
		}
		
		/// <summary>
		/// Sort key for column lists: the x of the first point, which is the column for lists that
		/// pass IsInColumn. An empty list throws ArgumentOutOfRangeException.
		/// </summary>
		private int returnListIndex(List<Vector2> vec)
		{
			return (int) vec[0].x;
		}

		/// <summary>
		/// True only when the list has numberOfColumns points, all with one x, and their y values
		/// read 0, 1, 2 and so on in list order. Example: (3,0), (3,1) up to (3,
		/// numberOfColumns-1).
		/// </summary>
		private bool IsInColumn(List<Vector2> vec)
		{
			if(vec.Count != numberOfColumns)
			{
				return false;
			}
			// row starts at -1 so that the first point must have y 0.
			int col = -1;
			int row = -1;

			foreach(Vector2 t in vec)
			{
				if(col != -1)
				{
					if((int)t.x != col)
					{
						return false;
					}
				}
				else
				{
					col = (int)t.x;
				}
				
				// Each y must be exactly one more than the one before. A gap, repeat or
				// out-of-order point gives false.
				if(row + 1 == (int)t.y)
				{
					row = (int)t.y;
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Rebuilds _teleportList with the full-column lists first, in rising column order, then
		/// the other lists from longest to shortest. The exchange sorts used here do not keep the
		/// earlier order of equal keys.
		/// </summary>
		private void SortTpList()
		{
			List<int> indexToRemove = new List<int>();
			List<List<Vector2>> tempTPlist = new List<List<Vector2>>();
			for(int i = 0; i < _teleportList.Count; i++)
			{

				if(IsInColumn(_teleportList[i]))
				{
					tempTPlist.Add(_teleportList[i]);
					indexToRemove.Add(i);
				}
			}
			
			// Removing from the highest index down keeps the indexes still waiting in
			// indexToRemove valid.
			for(int i = indexToRemove.Count - 1; i >= 0; i--)
			{
				_teleportList.RemoveAt(indexToRemove[i]);
			}
			
			// Orders the column lists by returnListIndex. For columns 5, 1, 3 the result is 1, 3,
			// 5.
			for(int i = 0; i < tempTPlist.Count - 1; i++)
			{
				for(int j = 1 + i; j < tempTPlist.Count; j++)
				{
					if(returnListIndex(tempTPlist[i]) > returnListIndex(tempTPlist[j]))
					{
						List<Vector2> vecTemp = tempTPlist[i];
						tempTPlist[i] = tempTPlist[j];
						tempTPlist[j] = vecTemp;
					}
				}
			}
			
			// Orders the rest by Count, descending: lengths 2, 4, 3 become 4, 3, 2.
			for(int i = 0; i < _teleportList.Count - 1; i++)
			{
				for(int j = 1 + i; j < _teleportList.Count; j++)
				{
					if(_teleportList[i].Count < _teleportList[j].Count)
					{
						List<Vector2> vecTemp = _teleportList[i];
						_teleportList[i] = _teleportList[j];
						_teleportList[j] = vecTemp;
					}
				}
			}
			
			// Appends the non-column lists after the sorted column lists.
			for(int i = 0; i < _teleportList.Count; i++)
			{
				tempTPlist.Add(_teleportList[i]);
			}
			
			// The final field value is tempTPlist itself, so the new list built just before it is
			// not kept.
			_teleportList = new List<List<Vector2>>();
			_teleportList = tempTPlist;
		}

		/// <summary>
		/// Reports whether row firstRow is free of live stones. Cells that are empty, not stone, or
		/// marked for destroy do not block it.
		/// </summary>
		private bool CheckFirstRow()
		{
			bool firstRowClear = true;
			for(int i = 0; i < numberOfColumns; i ++)
			{
				// The first blocking stone ends the scan early. With no blocking stone the result
				// stays true.
				if(mainMatrix[i, firstRow] != null && !mainMatrix[i, firstRow].markedForDestroy && mainMatrix[i, firstRow].typeOfGem.IsStone())
				{
					firstRowClear = false;
					break;
				}
			}
			return firstRowClear;
		}
	}
}
