/*
 * Tracks goal progress for collect, rocket and balance levels and runs several board mechanics for
 * the partial InGameManager. CollectStuff2 takes each removed gem, lowers the matching goal
 * counts, redraws the goal UI and calls CheckWin once any group's remaining total reaches zero.
 * Balance levels keep two goal lists whose weighted sums are compared by CheckBalance and evened
 * out by BalanceScale; AnimateCollectGem turns the gap into targetTime, which the BalanceAnimC
 * coroutine eases toward. Dig levels push the board up one row through MoveTableUp, AnimateTableUp
 * and CreateNewLineInMatrix, and SpawnRocket turns random listed cells into rockets at a
 * fractional rate per call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace MyNamespace
{
        public partial class InGameManager : MonoBehaviour
        {


		/// <summary>
		/// Called once per removed gem. A single gem can lower several entries if it matches more
		/// than one, and each match lowers that group's running total. The first three blocks only
		/// count; the blocks after them redraw the UI from the new numbers, and the last block ends
		/// the level.
		/// </summary>
		public void CollectStuff2(GemScript gem)
		{
			if (endOfGame)
				return;
		
			// Set whenever a non-colour goal entry with count left is examined, whether or not it
			// matches. The rocket UI below uses it to decide whether to play the shoot effect.
			bool tipComplex = false;
			if (LevelTypeContains(GameTypes.CollectTurns) || LevelTypeContains(GameTypes.CollectTime))
			{
				for (int i = 0; i < collectCandyRegular.Length; i++)
				{
					// Entries already at zero are skipped, so a count never goes below zero here.
					if (collectCandyRegular[i].number > 0)
					{
						// Colour goals compare the gem's colour directly. Every other goal type
						// matches by text: the goal enum's name must contain the gem type's name.
						if (collectCandyRegular[i].tip == CollectTypeEnum.Color)
						{
							if (collectCandyRegular[i].boja == gem.typeOfGem.GemColor)
							{
								collectCandyRegular[i].number--;
								totalRemaining--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    // Random.Range with int bounds returns 0 to 99, so values 71
                                    // to 99 pass, which is about a 29% chance. oneYeahInTurn
                                    // limits the extra "Yeah" trigger to one until EnableYeah runs
                                    // two seconds later.
                                    if (Random.Range(0, 100) > 70)
                                    {
                                        if (!oneYeahInTurn)
                                        {
                                            oneYeahInTurn = true;
                                            Invoke("EnableYeah", 2);
                                            playerChar.Animator().SetTrigger("Yeah");
                                        }
                                    }
							}
						}
						else
						{
							tipComplex = true;
							
							// Name-based match: the gem matches when the goal enum's name contains
							// the gem type's name as a substring.
							if (collectCandyRegular[i].tip.ToString().Contains(gem.typeOfGem.GemType.ToString()))
							{

								collectCandyRegular[i].number--;
								totalRemaining--;

								    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if (Random.Range(0, 100) > 70)
                                    {
                                        if (!oneYeahInTurn)
                                        {
                                            oneYeahInTurn = true;
                                            Invoke("EnableYeah", 2);
                                            playerChar.Animator().SetTrigger("Yeah");
                                        }
                                    }
							}
						}
					}
				}
			}

			// The rocket goal list follows the same matching rules as the regular list but lowers
			// totalRemainingRocket instead.
			if (LevelTypeContains(GameTypes.RocketTime) || LevelTypeContains(GameTypes.RocketTurns))
			{
				for (int i = 0; i < collectCandyRocket.Length; i++)
				{
					if (collectCandyRocket[i].number > 0)
					{
						if (collectCandyRocket[i].tip == CollectTypeEnum.Color)
						{
							if (collectCandyRocket[i].boja == gem.typeOfGem.GemColor)
							{
								collectCandyRocket[i].number--;
								totalRemainingRocket--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if (Random.Range(0, 100) > 70)
                                    {
                                        if (!oneYeahInTurn)
                                        {
                                            oneYeahInTurn = true;
                                            Invoke("EnableYeah", 2);
                                            playerChar.Animator().SetTrigger("Yeah");
                                        }
                                    }
							}
						}
						else
						{
							tipComplex = true;
							
							if (collectCandyRocket[i].tip.ToString().Contains(gem.typeOfGem.GemType.ToString()))
							{
								collectCandyRocket[i].number--;
								totalRemainingRocket--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if (Random.Range(0, 100) > 70)
                                    {
                                        if (!oneYeahInTurn)
                                        {
                                            oneYeahInTurn = true;
                                            Invoke("EnableYeah", 2);
                                            playerChar.Animator().SetTrigger("Yeah");
                                        }
                                    }
							}
						}
					}
				}
			}
			
			// Balance levels have two goal lists, collectCandy1 and collectCandy2. Both lower the
			// same totalRemainingBalance.
			if (LevelTypeContains(GameTypes.BalanceTime) || LevelTypeContains(GameTypes.BalanceTurns))
			{
				for (int i = 0; i < collectCandy1.Length; i++)
				{
					if (collectCandy1[i].number > 0)
					{
						if (collectCandy1[i].tip == CollectTypeEnum.Color)
						{
							if (collectCandy1[i].boja == gem.typeOfGem.GemColor)
							{
								collectCandy1[i].number--;
								totalRemainingBalance--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if (Random.Range(0, 100) > 70)
                                    {
                                        if (!oneYeahInTurn)
                                        {
                                            oneYeahInTurn = true;
                                            Invoke("EnableYeah", 2);
                                            playerChar.Animator().SetTrigger("Yeah");
                                        }
                                    }
							}
						}
						else
						{
							tipComplex = true;
							
							if (collectCandy1[i].tip.ToString().Contains(gem.typeOfGem.GemType.ToString()))
							{
								collectCandy1[i].number--;
								totalRemainingBalance--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if (Random.Range(0, 100) > 70)
                                    {
                                        if (!oneYeahInTurn)
                                        {
                                            oneYeahInTurn = true;
                                            Invoke("EnableYeah", 2);
                                            playerChar.Animator().SetTrigger("Yeah");
                                        }
                                    }
							}
						}
					}
				}
				for (int i = 0; i < collectCandy2.Length; i++)
				{
					if (collectCandy2[i].number > 0)
					{
						if (collectCandy2[i].tip == CollectTypeEnum.Color)
						{
							if (collectCandy2[i].boja == gem.typeOfGem.GemColor)
							{
								collectCandy2[i].number--;
								totalRemainingBalance--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if (Random.Range(0, 100) > 70)
                                    {
                                        if (!oneYeahInTurn)
                                        {
                                            oneYeahInTurn = true;
                                            Invoke("EnableYeah", 2);
                                            playerChar.Animator().SetTrigger("Yeah");
                                        }
                                    }
							}
						}
						else
						{
							if (collectCandy2[i].tip.ToString().Contains(gem.typeOfGem.GemType.ToString()))
							{
								collectCandy2[i].number--;
								totalRemainingBalance--;

                                    playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
                                    playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
                                    if (Random.Range(0, 100) > 70)
                                    {
                                        if (!oneYeahInTurn)
                                        {
                                            oneYeahInTurn = true;
                                            Invoke("EnableYeah", 2);
                                            playerChar.Animator().SetTrigger("Yeah");
                                        }
                                    }
							}
						}
					}
				}
				
			}

			// Redraws each regular goal slot. collectInfo child i must exist for every entry in
			// collectCandyRegular.
			if (LevelTypeContains(GameTypes.CollectTime) || LevelTypeContains(GameTypes.CollectTurns))
			{
				for (int i = 0; i < collectCandyRegular.Length; i++)
				{
					
					if (collectCandyRegular[i].number <= 0)
					{
                        StartCoroutine(FillBar(collectInfo.transform.GetChild(i).GetChild(0).GetComponent<Image>(), 1.0f));
                        collectInfo.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = LanguageManager.doneText;
					}
					else
					{
						// Shows collected/start. For example, startNumber 10 with 4 left shows
						// "6/10", and the bar fills to 1 - 4/10 = 0.6.
						collectInfo.transform.GetChild(i).GetChild(1).GetComponent<Text>().text = (collectCandyRegular[i].startNumber - collectCandyRegular[i].number) + "/" + collectCandyRegular[i].startNumber;
                        StartCoroutine(FillBar(collectInfo.transform.GetChild(i).GetChild(0).GetComponent<Image>(), 1.0f - (((float)collectCandyRegular[i].number) / ((float)collectCandyRegular[i].startNumber))));

					}
				}
				


				// Overall progress is the share already collected. For example, 3 left of 12 gives
				// changeV 0.75.
				float changeV = 1f - ((float)(totalRemaining) / (float)(totalCollect));
				levelCollectHolder.transform.GetChild(0).GetChild(1).localScale =new Vector3((float)(1.0f), (float)changeV, (float)(1.0f));
				// The texture scale and offset follow the mesh scale, so the texture is cropped to
				// the visible height rather than squashed. With changeV 0.75 the offset is 0.25.
				levelCollectHolder.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>().material.mainTextureScale = new Vector2((float)(1.0), (float)(changeV));
				levelCollectHolder.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>().material.mainTextureOffset = new Vector2((float)(0.0), (float)(1.0f - changeV));



			}

			if (LevelTypeContains(GameTypes.RocketTime) || LevelTypeContains(GameTypes.RocketTurns))
			{
				// Only the first rocket entry and totalRocket drive this display, whatever the
				// length of collectCandyRocket.
				if (collectCandyRocket[0].number <= 0)
				{
                    StartCoroutine(FillBar(rocketInfo.transform.GetChild(0).GetComponent<Image>(), 1.0f));
                    rocketInfo.transform.GetChild(1).GetComponent<Text>().text = LanguageManager.doneText;
				}
				else
				{
 StartCoroutine(FillBar(rocketInfo.transform.GetChild(0).GetComponent<Image>(), 1.0f - (((float)collectCandyRocket[0].number)/ ((float)totalRocket))));
                    rocketInfo.transform.GetChild(1).GetComponent<Text>().text = (totalRocket - collectCandyRocket[0].number) + "/" + totalRocket;
				}

				if (tipComplex)
				{
					levelRocketHolder.transform.GetChild(0).GetComponent<Animation>().Play("TotemShoot");
					levelRocketHolder.transform.GetChild(0).GetComponent<Animation>().PlayQueued("LevelFloatIdle");

					// The projectile sprite is picked by gem colour, starting at index 30 of
					// Sprites. This needs Sprites to hold an entry for every colour value past
					// that base.
					levelRocketHolder.transform.GetChild(0).GetChild(1).GetChild(0).SpriteRenderer().sprite = Sprites[30+(int)gem.typeOfGem.GemColor];

					levelRocketHolder.transform.GetChild(0).GetChild(1).Animator().SetTrigger("Fire");
				}
			}


			if (LevelTypeContains(GameTypes.BalanceTime) || LevelTypeContains(GameTypes.BalanceTurns))

			{

				// Left-side slots live under balanceInfo child 0/0 and right-side slots under 0/1.
				// Each slot's child 0 is the fill image and child 2 is the label.
				for (int i = 0; i < collectCandy1.Length; i++)
				{
					
					if (collectCandy1[i].number <= 0)
					{
						balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text =
                            LanguageManager.doneText;
					
						balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1f;
					}
					else
					{
						balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text =
							(collectCandy1[i].startNumber - collectCandy1[i].number) + "/" +
							collectCandy1[i].startNumber;
						// fillAmount is set directly here, without the FillBar coroutine used for
						// regular goals.
						balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = ((float)(collectCandy1[i].startNumber - collectCandy1[i].number)) / ((float)collectCandy1[i].startNumber);
					}
				}

				for (int i = 0; i < collectCandy2.Length; i++)
				{
				
					
					if (collectCandy2[i].number <= 0)
					{
						balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(2).GetComponent<Text>().
							text = LanguageManager.doneText;
					
						balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1f;
					}
					else
					{
						balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(2).GetComponent<Text>().text =
							(collectCandy2[i].startNumber - collectCandy2[i].number) + "/" +
							collectCandy2[i].startNumber;
						balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = ((float)(collectCandy2[i].startNumber - collectCandy2[i].number)) / ((float)collectCandy2[i].startNumber);

					}
				}
			}
			

			if (	LevelTypeContains(GameTypes.BalanceTime) ||
			    LevelTypeContains(GameTypes.BalanceTurns) ||
			    LevelTypeContains(GameTypes.RocketTime) ||
			    LevelTypeContains(GameTypes.RocketTurns) ||
			    LevelTypeContains(GameTypes.CollectTime) ||
			    LevelTypeContains(GameTypes.CollectTurns)

			 ){
			// Each of the three totals is checked on its own, and any one at or below zero
			// triggers the win check. StopCoroutine with a string stops only a coroutine that was
			// started by that same name.
			if (    totalRemaining <= 0   && !endOfGame)
			{
                                Debug.Log("AAAAAAAAAAA collectstufff2233333333332");
				StopCoroutine("GameCountDown");
				
				CheckWin();
				
			}
            
			if (   totalRemainingRocket <= 0  && !endOfGame)
			{
                                Debug.Log("AAAAAAAAAAA collectstufff2233333333332");
				StopCoroutine("GameCountDown");
				
					CheckWin();
				
			}
			if (   totalRemainingBalance <= 0  && !endOfGame)
			{
                                Debug.Log("AAAAAAAAAAA collectstufff2233333333332");
				StopCoroutine("GameCountDown");
				
				CheckWin();
				
			}

			}
    }
        
          
			/// <summary>
			/// Weighted remaining count of the left balance list. Colour entries weigh 1, Stone and
			/// Rocket 2, both line specials 3, Bomb 4 and SpecialSuper 5; other types add nothing.
			/// For example, 3 Colour and 2 Bomb give 3 + 8 = 11.
			/// </summary>
			int		ScaleFirstSum()
		{
				int suuma = 0;
				for (int i = 0; i < 	collectCandy1.Length;i++)
				{
					if (collectCandy1[i].tip == CollectTypeEnum.Color)
					{
						
							suuma += (collectCandy1[i].number * 1);
					}
					if (collectCandy1[i].tip == CollectTypeEnum.Stone)
					{
						
							suuma += (collectCandy1[i].number * 2);
					}
					
					if (collectCandy1[i].tip == CollectTypeEnum.SpecialVertical)
					{
						
							suuma += (collectCandy1[i].number * 3);
					}						
					if (collectCandy1[i].tip == CollectTypeEnum.SpecialHorizontal)
					{
						
							suuma += (collectCandy1[i].number * 3);
					}
					
					
					if (collectCandy1[i].tip == CollectTypeEnum.Bomb)
					{
						
							suuma += (collectCandy1[i].number * 4);
					}
					if (collectCandy1[i].tip == CollectTypeEnum.SpecialSuper)
					{
						
							suuma += (collectCandy1[i].number * 5);
					}
					if (collectCandy1[i].tip == CollectTypeEnum.Rocket)
					{
						
							suuma += (collectCandy1[i].number * 2);
					}
				}
				return suuma;
		}
		/// <summary>
		/// Same weighting as ScaleFirstSum, applied to the right list, collectCandy2.
		/// </summary>
		int		ScaleSecondSum()
		{
				int suuma = 0;
				for (int i = 0; i < 	collectCandy2.Length;i++)
				{
					if (collectCandy2[i].tip == CollectTypeEnum.Color)
					{
						
							suuma += (collectCandy2[i].number * 1);
					}
					if (collectCandy2[i].tip == CollectTypeEnum.Stone)
					{
						
							suuma += (collectCandy2[i].number * 2);
					}
					
					if (collectCandy2[i].tip == CollectTypeEnum.SpecialVertical)
					{
						
							suuma += (collectCandy2[i].number * 3);
					}						
					if (collectCandy2[i].tip == CollectTypeEnum.SpecialHorizontal)
					{
						
							suuma += (collectCandy2[i].number * 3);
					}
					
					
					if (collectCandy2[i].tip == CollectTypeEnum.Bomb)
					{
						
							suuma += (collectCandy2[i].number * 4);
					}
					if (collectCandy2[i].tip == CollectTypeEnum.SpecialSuper)
					{
						
							suuma += (collectCandy2[i].number * 5);
					}
					if (collectCandy2[i].tip == CollectTypeEnum.Rocket)
					{
						
							suuma += (collectCandy2[i].number * 2);
					}
				}
				return suuma;
		}
		
		/// <summary>
		/// Weight of one piece of a goal entry, using the same table as the two sum methods. Types
		/// outside the table weigh 1 here, although the sums count them as 0.
		/// </summary>
		int	BalanceMult(CandyForCollecting d)
		{
			int m = 1;
			
			
					if (d.tip == CollectTypeEnum.Color)
					{
						
							m=(1);
					}
					if (d.tip == CollectTypeEnum.Stone)
					{
						
							m= (2);
					}
					
					if (d.tip == CollectTypeEnum.SpecialVertical)
					{
						
							m= (3);
					}
					if (d.tip == CollectTypeEnum.SpecialHorizontal)
					{
						
							m= (3);
					}
					
					
					if (d.tip == CollectTypeEnum.Bomb)
					{
						
							m= (4);
					}
					if (d.tip == CollectTypeEnum.SpecialSuper)
					{
						
							m= (5);
					}
					if (d.tip == CollectTypeEnum.Rocket)
					{
						
							m= (2);
					}
				
				return m;
		}
		
						
			/// <summary>
			/// Moves weight from the heavier list to the lighter one so both sides end up nearly
			/// equal. It then rebuilds the remaining total and the balance UI, and centres the
			/// scale animation.
			/// </summary>
			void	BalanceScale()
		{
			int firstSum = ScaleFirstSum();
			
			int secondSum = ScaleSecondSum();
			
			int d = Mathf.Abs(firstSum - secondSum);
		
			if (firstSum < secondSum)
			{
				// Half the gap, rounded down, is removed from the heavier side, entry by entry
				// from index 0. An entry that can absorb the rest loses only whole pieces
				// (helpPlak / weight), and the remainder that fits in no whole piece stays in
				// helpPlak.
				int helpPlak = d/2;
				int br = 0;
				totalRemainingBalance -= helpPlak;
				while (helpPlak > 0)
				{
					if (collectCandy2[br].number * BalanceMult(collectCandy2[br]) > helpPlak)
					{
						collectCandy2[br].number -= (helpPlak / BalanceMult(collectCandy2[br]));
						
						// helpPlak is left holding the part smaller than one piece. For example,
						// helpPlak 3 on a Stone entry (weight 2) removes 1 piece and leaves 1.
						helpPlak -= (helpPlak / BalanceMult(collectCandy2[br])) * BalanceMult(collectCandy2[br]);
						break;
					}
					
					helpPlak -= (collectCandy2[br].number * BalanceMult(collectCandy2[br]));
					collectCandy2[br].number = 0;
					br = ((br+1) % collectCandy2.Length);
				}
				totalRemainingBalance += helpPlak;
				// What the lighter side receives is the other half of the gap, rounded up, plus
				// whatever could not be removed. Pieces are then added round-robin until that
				// weight is covered, so the lighter side may overshoot by less than one piece.
				d = d - (d / 2) + helpPlak;
				br = 0;
				// Worked case: sums 4 and 10 give d 6 and helpPlak 3. A Stone entry holding 5
				// drops to 4 with 1 left over, so d becomes 6 - 3 + 1 = 4. A single Colour entry
				// on the left then gains 4, and both sums end at 8.
				totalRemainingBalance += d;
				while (d > 0)
				{
					collectCandy1[br].number ++;
					d -= BalanceMult(collectCandy1[br]);
					br = ((br+1) % collectCandy1.Length);
				}
			}
			else
			{
				int helpPlak = d/2;
				int br = 0;
				totalRemainingBalance -= helpPlak;
				while (helpPlak > 0)
				{
					if (collectCandy1[br].number * BalanceMult(collectCandy1[br])  > helpPlak)
					{
						collectCandy1[br].number -= (helpPlak / BalanceMult(collectCandy1[br]));
						helpPlak -= (helpPlak / BalanceMult(collectCandy1[br])) * BalanceMult(collectCandy1[br]);
						break;
					}
					
					helpPlak -= collectCandy1[br].number * BalanceMult(collectCandy1[br]);
					collectCandy1[br].number = 0;
					br = ((br+1) % collectCandy1.Length);
				}
				totalRemainingBalance += helpPlak;
				d = d - (d / 2)+ helpPlak;
				br = 0;
				totalRemainingBalance += d;
				while ( d > 0 )
				{
					collectCandy2[br].number ++;
				
					d -= BalanceMult(collectCandy2[br]);
					br = ((br+1) % collectCandy2.Length);
				}
			}




			
			// The running adjustments above are overwritten. The remaining total becomes the
			// plain, unweighted count of pieces on both sides.
			int II = 0;
			
			for (int i = 0; i < collectCandy1.Length; i++)
			{
				II += collectCandy1[i].number;
			}
			for (int i = 0; i < collectCandy2.Length; i++)
			{
				II += collectCandy2[i].number;
			}
			
			totalRemainingBalance = II;
			
			
			// Clears the balance failure flags for the new, levelled state. CheckBalance only ever
			// sets scaleFailLeft to true, so this is where it is cleared.
			scaleLevelFail = false;
			scaleFailLeft = false;
			for (int i = 0; i < collectCandy1.Length; i++)
			{
				balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(2).GetComponent<Text>().text =
				  (collectCandy1[i].startNumber - collectCandy1[i].number) + "/" + collectCandy1[i].startNumber;
				balanceInfo.transform.GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount =
				((float)(collectCandy1[i].startNumber - collectCandy1[i].number))/ ((float)collectCandy1[i].startNumber);

				// The marker object is found by name. The name depends on whether the side has
				// more than two entries, so the scene must contain matching objects for each slot
				// index.
				if (collectCandy1.Length > 2)
				{
					GameObject.Find((i + 1) + "Res1/5L").SpriteRenderer().enabled = true;

				}
				else
				{
					GameObject.Find((i + 1) + "Res1/2L").SpriteRenderer().enabled = true;

				}
			}
			for (int i = 0; i < collectCandy2.Length; i++)
			{
				
				balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(2).GetComponent<Text>().text =
				 (collectCandy2[i].startNumber - collectCandy2[i].number) + "/" + collectCandy2[i].startNumber;
				balanceInfo.transform.GetChild(0).GetChild(1).GetChild(i).GetChild(0).GetComponent<Image>().fillAmount =
				((float)(collectCandy2[i].startNumber - collectCandy2[i].number)) / ((float)collectCandy2[i].startNumber);

				if (collectCandy2.Length > 2)
				{
					GameObject.Find((i + 1) + "Res1/5R").SpriteRenderer().enabled = true;

				}
				else
				{
					GameObject.Find((i + 1) + "Res1/2R").SpriteRenderer().enabled = true;

				}

			}
			
			// Speed 0 freezes the clip, so normalizedTime acts as a position control. 0.5 is the
			// level position that AnimateCollectGem maps to equal sums.
			balanceAnim.GetComponent<Animation>()["BalanceProgress"].speed = 0;
			balanceAnim.GetComponent<Animation>()["BalanceProgress"].normalizedTime = 0.5f;
				
			balanceAnim.GetComponent<Animation>().Play("BalanceProgress");
			
		}

		/// <summary>
		/// Returns true on non-balance levels. On balance levels it returns false once the weighted
		/// gap reaches maxBalanceGap and marks a left-heavy failure in scaleFailLeft. It never
		/// clears that flag.
		/// </summary>
		bool	CheckBalance()
		{
			if (!LevelTypeContains(GameTypes.BalanceTime) && !LevelTypeContains(GameTypes.BalanceTurns))
				return true;
			
			int firstSum = ScaleFirstSum();
			
			int secondSum = ScaleSecondSum();
			if (Mathf.Abs(firstSum - secondSum) >= maxBalanceGap)
			{
				if (firstSum > secondSum)
					scaleFailLeft = true;
				return(false);
			}
			return true;
		}
		
		
				/// <summary>
				/// Eases the frozen balance clip toward targetTime by 0.01 per frame. targetTime is
				/// read every frame, so a new target set during the run is followed.
				/// isBalanceRunning keeps AnimateCollectGem from starting a second copy.
				/// </summary>
				IEnumerator BalanceAnimC()
		{
			if (endOfGame)
				yield break;
			
			isBalanceRunning = true;
			float step = 0.01f;
			balanceAnim.GetComponent<Animation>()["BalanceProgress"].speed = 0;
			
			// Stops within 0.01 of the target and then snaps to it exactly. The fixed step means a
			// swing from 0 to 1 takes about 100 frames.
			while (Mathf.Abs(balanceAnim.GetComponent<Animation>()["BalanceProgress"].normalizedTime - targetTime) > 0.01f)
			{
				if (Mathf.Sign((balanceAnim.GetComponent<Animation>()["BalanceProgress"].normalizedTime -
				               targetTime)) < 0)
					step = -0.01f;
				else
					step = 0.01f;
				
				// When the sign is negative, step becomes negative and the subtraction increases
				// normalizedTime, so each step moves toward the target.
				balanceAnim.GetComponent<Animation>()["BalanceProgress"].normalizedTime -= step;
				balanceAnim.GetComponent<Animation>().Play("BalanceProgress");
				yield return null;
			}
			
			balanceAnim.GetComponent<Animation>()["BalanceProgress"].normalizedTime = targetTime;
			balanceAnim.GetComponent<Animation>().Play("BalanceProgress");
			
			isBalanceRunning = false;
		}
			
			
		/// <summary>
		/// Plays the cheer for a cleared row, then starts the board shift. On time missions it also
		/// shows the bonus-time message and adds 15 seconds.
		/// </summary>
		void	MoveTableUp()
		{


			playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
			playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
			playerChar.Animator().SetTrigger("Yeah");

			if (IsTimeMission())
			{
				comboSpriteRenderer.SetActive(true);

				comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4).Text().text = LanguageManager.bonusTimeText;
				// The banner is already active at this point, so QueueMessage waits until
				// something else hides it and then shows it once more.
				StartCoroutine("QueueMessage");
				
				secondsRemaining += 15;
				
			}
			
			// Started by name, so it can only be stopped by name.
			StartCoroutine("AnimateTableUp");
			

		}

		/// <summary>
		/// Lifts the dead-cell sprite for cell (i, j) by one unit, or 0.78 for row 8, at 10 units
		/// per second, and then returns it to where it started. Holders are looked up by the index
		/// i + j * 9.
		/// </summary>
		IEnumerator AnimateDeadSprite(int i, int j)
		{
			// Waits one frame before the lookup runs.
			yield return null;
			
			GameObject ddHldr = GameObject.Find("DeadHolder" + (i + j * 9).ToString());


			Vector3 stPoz = ddHldr.transform.position;

			float moveBy = 1.0f;
			if (j == 8)
				moveBy = 0.78f;
			
			while (stPoz.y + moveBy > ddHldr.transform.position.y) 
			{
				ddHldr.transform.position += new Vector3(0, Time.deltaTime * 10.0f , 0);

				
				yield return null;

			}
			
			
			ddHldr.transform.position = stPoz;
			
		}

		
		/// <summary>
		/// Builds a fresh row of gems at y = -1 from the next pattern in digPrefabs and moves it
		/// into the board. digRepetition wraps modulo numberOfRows, so the patterns repeat in a
		/// cycle.
		/// </summary>
		void	 CreateNewLineInMatrix()
		{
			string temp = digPrefabs[digRepetition]; 
			digRepetition = digRepetition +1 ;
			digRepetition = digRepetition % numberOfRows;



			for (int c = 0; c  < numberOfColumns; c++)
			{


                
				GameObject newFirstObject = (GameObject) Instantiate(gemObject,
					new Vector3((float) (c), -1.0f, 0), Quaternion.identity);
				GemScript firstScript = newFirstObject.GetComponent<GemScript>();
				newFirstObject.transform.parent = gemHolder;
				firstScript.placeInMatrix = new Vector2((float) (c), -1.0f);
				firstScript.targetPlaceInMatrix = new Vector2((float) (c), -1.0f);
				firstScript.toMove = false;
				firstScript.moving = false;
				firstScript.speed = fallingSpeed;
				firstScript.moveDirection = new Vector2(0, -1);
				firstScript.Path = null ;
				
				
				// The colour is random among the first numberOfDifferentColors values. The pattern
				// character then sets the gem type.
				int gem = (int) Gem.RandomEnum<GemColorEnum>(0, numberOfDifferentColors);
				
				
				
				// Each column uses three characters of the pattern: character 3c is the type code,
				// and 3c+1 and 3c+2 form a two-digit bomb counter. For example, column 2 reads
				// characters 6, 7 and 8. The pattern must hold at least 3 * numberOfColumns
				// characters.
				firstScript.OfarbajSe(gem, temp[3*c].ToString());
				if (firstScript.typeOfGem.gemType == GemTypeEnum.FrozenKillerBomb || firstScript.typeOfGem.gemType == GemTypeEnum.KillerBomb)
				{
					firstScript.ActivateBomb(int.Parse(temp[3 * c + 1].ToString() + temp[3 * c + 2].ToString()));
				}
				if(firstScript.typeOfGem.gemType == GemTypeEnum.Chameleon)
				{
					firstScript.ActivateChameleon();
				}
					
				StartCoroutine(AnimateDeadSprite(c ,-1));
				firstScript.MoveFieldUp();

			}
		}
		
		
		/// <summary>
		/// Shifts every existing gem with MoveFieldUp, going from the highest row index down to 0,
		/// then adds the new row. After the movement delay it hands control back to match checking.
		/// </summary>
		IEnumerator	AnimateTableUp()
		{
			yield return null;
			for (int j = numberOfRows-1; j >= 0; j--)
			{
				for (int i = 0; i < numberOfColumns; i++)
				{
					if (mainMatrix[i, j] != null)
					{
						// Dead cells get their lift animation only when rotateDeadDig is on; the
						// gem itself is shifted either way.
						if (mainMatrix[i, j].typeOfGem.IsDead() && rotateDeadDig)
						{
							StartCoroutine(AnimateDeadSprite(i, j));
						}

							    mainMatrix[i, j].MoveFieldUp();

					}
				}
			}
			
			CreateNewLineInMatrix();
			 
			// The 0.4 second wait plus one frame gives the moves time to play before
			// animatingMovement is cleared and checkChains restarts chain detection.
			yield return new WaitForSeconds(0.4f);


			yield return null;
			animatingMovement = false;
			checkChains = true;
			
		}

		/// <summary>
		/// Waits, checking every half second, until the combo banner is hidden, then shows it
		/// again.
		/// </summary>
		IEnumerator QueueMessage()
		{
			while(comboSpriteRenderer.activeSelf)
				yield return new WaitForSeconds(0.5f);

			comboSpriteRenderer.SetActive(true);
			yield return null;
		}
		
		
		
		/// <summary>
		/// Balance levels only. The weighted gap is mapped onto the balance clip: (second - first)
		/// / maxBalanceGap is clamped to [-1, 1] and halved, and targetTime = 0.5 minus that value.
		/// For example, a gap of 5 with max 10 gives 0.25, and a right-heavy limit gives 0.
		/// </summary>
		void	AnimateCollectGem()
		{
			if (LevelTypeContains(GameTypes.BalanceTime) || LevelTypeContains(GameTypes.BalanceTurns))
			{
				
				int firstSum = ScaleFirstSum();
				
				int secondSum = ScaleSecondSum();
				float cal = Mathf.Clamp((float)(secondSum - firstSum) / (float)(maxBalanceGap), -1f, 1f);
				cal = cal / 2;
				targetTime = (0.5f  - cal);
				
				if (!isBalanceRunning)
					StartCoroutine("BalanceAnimC");
			}
			
		}
		
		
		
		
		/// <summary>
		/// Parameterless entry point for SpawnRocket, as name-based calls such as Invoke need.
		/// </summary>
		void SpawnRocketHelp()
		{
			SpawnRocket(false);
		}
		
		
		/// <summary>
		/// Converts random free cells from rocketPositions into rockets. rocketOverride forces at
		/// least one attempt even when rocketRate is 0 or setRocket is false.
		/// </summary>
		void SpawnRocket(bool rocketOverride = false)
		{
			
			if (rocketRate != 0 || rocketOverride)
			{
				if (setRocket || rocketOverride)
				{
					
					int countern = 0;
					
					Vector2 lastPositionChange = new Vector2(-1, 9);
					
					
					// Alternating turns apply or drop the fractional part of rocketRate. For
					// example, rate 1.5 allows 2 rockets when the helper is false (count < 1.5)
					// and 1 when it is true, averaging 1.5 per call.
					rocketTurnHelper = !rocketTurnHelper;
					
					// Each call adds 0.1. Once the sum passes 1, about every eleventh call,
					// rocketRate rises by 0.5 and the counter resets.
					speedUpRocket += 0.1f;
					

					// Works on a copy so the candidate list can shrink. Every pick is removed
					// whether it succeeds or not, so each position is tried at most once per call.
					List<Vector2> kopijaPozicija = new List<Vector2>();
					
					foreach (Vector2 f in rocketPositions)
					{
						kopijaPozicija.Add(f);
					}

					int ij = 0;
					
					if (speedUpRocket > 1)
					{
						rocketRate += 0.5f;
						speedUpRocket = 0;
					}
					
					while (
						rocketOverride ||
						countern <
						(((rocketTurnHelper) ? 0 : (rocketRate - Mathf.FloorToInt(rocketRate))) +
						(Mathf.FloorToInt(rocketRate)))
					
					)
					{
						// Clears the override after the first pass, so it forces only one attempt.
						rocketOverride = false;
						
							// ij caps the loop at one more pass than there are positions, and the
							// empty-list check ends it early.
							if (ij > rocketPositions.Length)
							{
								break;
								
							}
							if (kopijaPozicija.Count < 1)
								break;
							ij++;
								int ppg = Random.Range(0,kopijaPozicija.Count);

							if (kopijaPozicija[ppg] != lastPositionChange)
							{
								// Positions with a -1 coordinate are placeholders and are
								// discarded without touching the matrix.
								if (kopijaPozicija[ppg].x != -1 && kopijaPozicija[ppg].y != -1)
								{
									if (mainMatrix[(int) (kopijaPozicija[ppg].x), (int) (kopijaPozicija[ppg].y)] != null)
										{
											// Only a gem that is not marked for destroy and has
											// gemType None becomes a rocket, and only then does
											// countern count toward the target.
											if (mainMatrix[(int)(kopijaPozicija[ppg].x), (int)(kopijaPozicija[ppg].y)].markedForDestroy == false)

													if ((GemTypeEnum) (mainMatrix[(int) (kopijaPozicija[ppg].x),
														                      (int) (kopijaPozicija[ppg].y)].typeOfGem
														                      .gemType) ==
														GemTypeEnum.None)
													{
														
																mainMatrix[(int) (kopijaPozicija[ppg].x), (int) (kopijaPozicija[ppg].y)]
																	.SwitchToRocket();
																kopijaPozicija.RemoveAt(ppg);
																countern++;

													}
													else
													{
														kopijaPozicija.RemoveAt(ppg);
													}
											else
											{
												kopijaPozicija.RemoveAt(ppg);
											}
										}
										else
										{
											kopijaPozicija.RemoveAt(ppg);
										}

								}
								else
								{
									kopijaPozicija.RemoveAt(ppg);
								}
							}
							else
							{
								kopijaPozicija.RemoveAt(ppg);
							}
						

					}
				}
			}
			
			// These flags are set on every call, even when no rocket was placed, so each call also
			// asks for a fresh move and chain check.
			setRocket = false;
			checkForMoves = true;
			checkChains = true;
		}



                /// <summary>
                /// True for every level without one of the listed turn-based types, including
                /// levels that have none of these goal types.
                /// </summary>
                public bool IsTimeMission()
		{
			if (LevelTypeContains(GameTypes.DigTurns) || 
			    LevelTypeContains(GameTypes.BalanceTurns) || LevelTypeContains(GameTypes.BringDownTurns)
			    || LevelTypeContains(GameTypes.CollectTurns) || LevelTypeContains(GameTypes.JellyTurns)|| LevelTypeContains(GameTypes.PointsTurns)|| 
			    LevelTypeContains(GameTypes.RocketTurns)		 || LevelTypeContains(GameTypes.BattleTurns))
				return false;
			return true;
		}

		/// <summary>
		/// Exact complement of IsTimeMission over the same list of turn-based types.
		/// </summary>
		public bool IsTurnMission()
		{
			if (LevelTypeContains(GameTypes.DigTurns) || 
			    LevelTypeContains(GameTypes.BalanceTurns)   || LevelTypeContains(GameTypes.BringDownTurns)
			    || LevelTypeContains(GameTypes.CollectTurns) || LevelTypeContains(GameTypes.JellyTurns)  || LevelTypeContains(GameTypes.PointsTurns)|| 
			    LevelTypeContains(GameTypes.RocketTurns)		 || LevelTypeContains(GameTypes.BattleTurns))
				return true;
			return false;
		}
	}
}
