/*
 * Runs the enemy's side of a match-three battle turn. AttackEnemy starts AttackEnemyCoroutine,
 * which applies the player's damage, animates the health bar and then calls EnemyAction.
 * EnemyAction rolls the enemy's abilities and sends control to one effect (heal, destroy special,
 * infect, bomb, rocket, speed-up, freeze, stone) or to a plain attack. Each effect then reads the
 * shared andAttackEnemy and andTwiceAttackEnemy flags to decide whether to queue an attack or hand
 * the move back through allowMove. AllowNextMove closes the turn by announcing a combo tier and
 * resetting the per-turn counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyNamespace
{
	public partial class InGameManager : MonoBehaviour
	{
		/// <summary>
		/// Picks at most one combo tier from pointsInTurn using strict thresholds, then resets the
		/// per-turn state. For example, 800 points passes only the 700 test, so the level-2 sound
		/// and text are used. Exactly 3500 fails the first test and lands in the 1500 tier. Scores
		/// of 350 or less show no combo banner. When the game has ended or is restarting, it
		/// returns before anything is reset, so turn, pointsInTurn and comboMultiplier keep their
		/// values.
		/// </summary>
		private void AllowNextMove()
		{
			if (endOfGame)
			{
				return;
			}
			if (restarting)
			{
				return;
			}
			if (pointsInTurn > 3500)
			{
				if (SoundManager.SoundOn)
				{
					soundMarvellous.PlayOneShot(soundMarvellous.clip);
				}
				comboSpriteRenderer.SetActive(true);
				Debug.Log((object)"AAAAAA");
				// The combo label is found by a fixed child path (0, 0, 4) under the banner, so
				// changing the prefab hierarchy breaks all four tiers.
				comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4).Text().text = LanguageManager.comboLevel4Text;
			}
			else if (pointsInTurn > 1500)
			{
				Debug.Log((object)"AAAAAA");
				if (SoundManager.SoundOn)
				{
					soundTerrific.PlayOneShot(soundTerrific.clip);
				}
				comboSpriteRenderer.SetActive(true);
				comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4).Text().text = LanguageManager.comboLevel3Text;
			}
			else if (pointsInTurn > 700)
			{
				Debug.Log((object)"AAAAAA");
				if (SoundManager.SoundOn)
				{
					soundExcellent.PlayOneShot(soundExcellent.clip);
				}
				comboSpriteRenderer.SetActive(true);
				comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4).Text().text = LanguageManager.comboLevel2Text;
			}
			else if (pointsInTurn > 350)
			{
				Debug.Log((object)"AAAAAA");
				if (SoundManager.SoundOn)
				{
					soundSweet.PlayOneShot(soundSweet.clip);
				}
				comboSpriteRenderer.SetActive(true);
				comboSpriteRenderer.transform.GetChild(0).GetChild(0).GetChild(4).Text().text = LanguageManager.comboLevel1Text;
			}
			// These resets must follow the tier check, because the check reads pointsInTurn before
			// it is set back to zero.
			turn++;
			damageInTurn = 0;
			allowMove = true;
			pointsInTurn = 0;
			comboMultiplier = 1;
		}

		/// <summary>
		/// Decides whether the player's hit goes ahead. After the game ends, moves stay locked.
		/// With the enemy already dead, control returns straight to the player. The first call only
		/// sets firstAttack and frees the move, with no attack. Only later calls play the bar
		/// animation and start the coroutine.
		/// </summary>
		private void AttackEnemy()
		{
			if (endOfGame)
			{
				allowMove = false;
			}
			else if (enemyHP <= 0)
			{
				allowMove = true;
				damageInTurn = 0;
			}
			else if (!firstAttack)
			{
				allowMove = true;
				firstAttack = true;
			}
			else
			{
				battleInfo.transform.GetChild(3).GetComponent<Animation>().Play();
				// The coroutine is started by its string name, so renaming AttackEnemyCoroutine
				// breaks this call without a compile error.
				StartCoroutine("AttackEnemyCoroutine");
			}
		}

		/// <summary>
		/// Counts the displayed number from its current value to val, changing it a little each
		/// frame. The current text must parse as an int. Rising counts take 70 frames and falling
		/// ones take 35. For example, going from 100 to 60 gives a difference of -40 and a step of
		/// about -1.14 per frame. The last line writes the exact target, which clears any rounding
		/// left over from the (int) truncation.
		/// </summary>
		private IEnumerator ChangeTextCoroutine(Text hpText, int val)
		{
			yield return null;
			float valueToGo = val;
			float startvalue = int.Parse(hpText.text);
			float dif = valueToGo - startvalue;
			float duration = 70f;
			if (dif < 0f)
			{
				duration = 35f;
			}
			float step = dif / duration;
			for (int i = 0; (float)i < duration; i++)
			{
				startvalue += step;
				hpText.text = ((int)startvalue).ToString();
				yield return null;
			}
			hpText.text = valueToGo.ToString();
		}

		/// <summary>
		/// The order here matters. It waits out any running heal, computes the damage, plays the
		/// strike, updates the health bar, and only then lets the enemy respond or checks for a
		/// win.
		/// </summary>
		private IEnumerator AttackEnemyCoroutine()
		{
			// Records whether a heal was running when the coroutine started, so the extra 0.4 s
			// pause is added only in that case.
			bool wait = healing;
			while (healing)
			{
				yield return null;
			}
			if (endOfGame)
			{
				yield break;
			}
			if (wait)
			{
				yield return new WaitForSeconds(0.4f);
			}
			// damageInTurn comes in as the turn's raw total and is replaced by the final hit. For
			// example, baseDamage 10, basePercentDamage 2 and a raw 15 give 10 + ceil(30) = 40.
			damageInTurn = PlayerScript.baseDamage + Mathf.CeilToInt((float)PlayerScript.basePercentDamage * (float)damageInTurn);
			if (pointsInTurn > 1000)
			{
				playerCharHolder.GetComponent<Animation>().Play("STANDAttackgameplay");
				playerCharHolder.GetComponent<Animation>().PlayQueued("STANDidlegameplay");
				playerChar.Animator().SetTrigger("Strike3");
			}
			else
			{
				playerCharHolder.GetComponent<Animation>().Play("STANDAttackgameplay");
				playerCharHolder.GetComponent<Animation>().PlayQueued("STANDidlegameplay");
				// Outside the high-score strike, the two strike animations alternate on each
				// attack by flipping this bool.
				everyOtherAttack = !everyOtherAttack;
				if (everyOtherAttack)
				{
					playerChar.Animator().SetTrigger("Strike1");
				}
				else
				{
					playerChar.Animator().SetTrigger("Strike2");
				}
			}
			battleInfo.transform.GetChild(9).GetChild(0).Text().text = damageInTurn.ToString();
			battleInfo.transform.GetChild(9).GetComponent<Animation>().Play("YourHitNumbers");
			// The clamp keeps enemyHP from going below zero. For example, 30 HP hit for 40 loses
			// 30 and ends at 0.
			enemyHP -= Mathf.Clamp(damageInTurn, 0, enemyHP);
			// The back bar (child 0) takes the old fill and full alpha before the front bar (child
			// 1) drops to the new ratio. AttackEnemyAnim then fades the back bar, which shows the
			// lost chunk briefly.
			battleInfo.transform.GetChild(3).GetChild(0).Image().fillAmount = battleInfo.transform.GetChild(3).GetChild(1).Image().fillAmount;
			battleInfo.transform.GetChild(3).GetChild(0).Image().SetAlpha(1f);
			battleInfo.transform.GetChild(3).GetChild(1).Image().fillAmount = (float)enemyHP / (float)startEnemyHP;
			StartCoroutine(ChangeTextCoroutine(battleInfo.transform.GetChild(3).GetChild(2).Text(), enemyHP));
			StartCoroutine("AttackEnemyAnim");
			if (enemyHP <= 0)
			{
				enemyChar.Animator().SetTrigger("Die");
				if (SoundManager.SoundOn)
				{
					GameObject.Find("soundDefeat").AudioSource().Play();
				}
				GameObject eksp = GameObject.Find("BombExplode");
				eksp.transform.position = new Vector3(enemyChar.transform.position.x, enemyChar.transform.position.y + 2f, -3.837691f);
				eksp.GetComponent<ParticleSystem>().Play();
				yield return new WaitForSeconds(0.7f);
				enemyChar.transform.parent.GetComponent<Animation>()["EnemyKilled"].speed = 1f;
				enemyChar.transform.parent.GetComponent<Animation>()["EnemyKilled"].normalizedTime = 0f;
				enemyChar.transform.parent.GetComponent<Animation>().Play("EnemyKilled");
				// When saveOnScreen is zero, the win check ends the coroutine. Otherwise control
				// falls through to EnemyAction, which sees enemyHP <= 0 and simply frees the move.
				if (saveOnScreen == 0)
				{
					CheckWin();
					yield break;
				}
			}
			yield return new WaitForSeconds(0.6f);
			// notEnemyAttack skips the enemy's reply for exactly one player attack. It is cleared
			// again at the end whichever branch ran.
			if (!notEnemyAttack)
			{
				EnemyAction();
			}
			else
			{
				allowMove = true;
				damageInTurn = 0;
			}
			notEnemyAttack = false;
		}

		/// <summary>
		/// Fades the player's back health bar (child 2) by 0.3 alpha per second, one step per
		/// frame, until its alpha reads exactly zero.
		/// </summary>
		private IEnumerator AttackPlayerAnim()
		{
			yield return null;
			while (battleInfo.transform.GetChild(2).GetChild(0).Image().color.a != 0f)
			{
				battleInfo.transform.GetChild(2).GetChild(0).Image().SetAlpha(battleInfo.transform.GetChild(2).GetChild(0).Image().color.a - 0.3f * Time.deltaTime);
				yield return null;
			}
		}

		/// <summary>
		/// Does the same fade for the enemy's back bar (child 3), which AttackEnemyCoroutine has
		/// just set to full alpha.
		/// </summary>
		private IEnumerator AttackEnemyAnim()
		{
			yield return null;
			while (battleInfo.transform.GetChild(3).GetChild(0).Image().color.a != 0f)
			{
				battleInfo.transform.GetChild(3).GetChild(0).Image().SetAlpha(battleInfo.transform.GetChild(3).GetChild(0).Image().color.a - 0.3f * Time.deltaTime);
				yield return null;
			}
		}

		/// <summary>
		/// Chooses the enemy's action. Each ability fires when Random.Range(0, 100), a value from 0
		/// to 99, is below its val, so a val of 30 fires 30% of the time. The first ability that
		/// fires ends the loop. Within an effect string, the checks run in a fixed order, so a
		/// string that contains both "Heal" and "Freeze" heals. If no ability fires, or
		/// enemyAbility is null, it falls back to a plain attack. skipDestroySpecial is passed by
		/// EnemyKillSpecial when no special gem exists, so the reroll cannot pick DestroySpecial
		/// again and loop back into it.
		/// </summary>
		private void EnemyAction(bool skipDestroySpecial = false)
		{
			if (enemyHP <= 0)
			{
				allowMove = true;
				damageInTurn = 0;
				return;
			}
			// Both follow-up flags are cleared before the roll, so flags left from a previous turn
			// cannot add attacks to this one.
			andTwiceAttackEnemy = false;
			andAttackEnemy = false;
			if (endOfGame)
			{
				return;
			}
			if (enemyAbility != null)
			{
				for (int i = 0; i < enemyAbility.Length; i++)
				{
					if (UnityEngine.Random.Range(0, 100) >= enemyAbility[i].val)
					{
						continue;
					}
					// While the board is shuffling, the whole action is retried 0.5 s later
					// through EnemyActionDelayed, which rolls the abilities again from the start.
					if (shuffling)
					{
						Invoke("EnemyActionDelayed", 0.5f);
						return;
					}
					if (enemyAbility[i].effect.Contains("Heal"))
					{
						if (enemyAbility[i].effect.Contains("AndAttack"))
						{
							andAttackEnemy = true;
						}
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						HealEnemy(enemyAbility[i].effect);
						return;
					}
					if (!skipDestroySpecial && enemyAbility[i].effect.Contains("DestroySpecial"))
					{
						if (enemyAbility[i].effect.Contains("AndAttack"))
						{
							andAttackEnemy = true;
						}
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						EnemyKillSpecial();
						return;
					}
					if (enemyAbility[i].effect.Contains("Infect"))
					{
						if (enemyAbility[i].effect.Contains("AndAttack"))
						{
							andAttackEnemy = true;
						}
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						EnemyInfectNew();
						return;
					}
					if (enemyAbility[i].effect.Contains("MakeBomb"))
					{
						if (enemyAbility[i].effect.Contains("AndAttack"))
						{
							andAttackEnemy = true;
						}
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						CreateNewBomb(enemyAbility[i].effect);
						return;
					}
					if (enemyAbility[i].effect.Contains("MakeRocket"))
					{
						if (enemyAbility[i].effect.Contains("AndAttack"))
						{
							andAttackEnemy = true;
						}
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						CreateNewRocket();
						return;
					}
					if (enemyAbility[i].effect.Contains("SpeedUpBomb"))
					{
						if (enemyAbility[i].effect.Contains("AndAttack"))
						{
							andAttackEnemy = true;
						}
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						SpeedUpBomb(enemyAbility[i].effect);
						return;
					}
					if (enemyAbility[i].effect.Contains("Freeze"))
					{
						if (enemyAbility[i].effect.Contains("AndAttack"))
						{
							andAttackEnemy = true;
						}
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						Freeze();
						return;
					}
					if (enemyAbility[i].effect.Contains("Stone"))
					{
						if (enemyAbility[i].effect.Contains("AndAttack"))
						{
							andAttackEnemy = true;
						}
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						CreateStone(enemyAbility[i].effect);
						return;
					}
					// Here andAttackEnemy is set first, and EnemyAttackPlayer is called directly
					// instead of through an effect.
					if (enemyAbility[i].effect.Contains("DoubleAttack"))
					{
						andAttackEnemy = true;
						if (enemyAbility[i].effect.Contains("AndTwiceAttack"))
						{
							andTwiceAttackEnemy = true;
						}
						EnemyAttackPlayer();
						return;
					}
					if (enemyAbility[i].effect.Contains("TripleAttack"))
					{
						andTwiceAttackEnemy = true;
						EnemyAttackPlayer();
						return;
					}
				}
			}
			EnemyAttackPlayer();
		}

		/// <summary>
		/// Throws a stone at a random gem that can become contagious. The search starts at a random
		/// cell, walks down that column with wraparound, then moves to the next column. If nothing
		/// qualifies, both coordinates wrap back to where they started. The tier comes from digits
		/// in the effect string. "2" adds 1 and "3" adds 2, and the "3" test runs later, so it wins
		/// when both are present. The result picks sprite 40 plus the tier.
		/// </summary>
		private void CreateStone(string eff)
		{
			throwStone.transform.position = new Vector3(7f, 10f, -13f);
			throwStone.GetComponent<Animation>().Play("Show");
			int @add = 0;
			if (eff.Contains("2"))
			{
				@add = 1;
			}
			if (eff.Contains("3"))
			{
				@add = 2;
			}
			throwStone.SpriteRenderer().sprite = Sprites[40 + @add];
			int randX = 0;
			int randY = 0;
			bool foundRand = false;
			randX = UnityEngine.Random.Range(0, numberOfColumns);
			randY = UnityEngine.Random.Range(0, numberOfRows);
			for (int j = 0; j < numberOfColumns; j++)
			{
				for (int k = 0; k < numberOfRows; k++)
				{
					if (!(mainMatrix[randX, randY] == null) && !mainMatrix[randX, randY].markedForDestroy && mainMatrix[randX, randY].typeOfGem.CanBeContagious())
					{
						foundRand = true;
						break;
					}
					randY++;
					randY %= numberOfRows;
				}
				if (!foundRand)
				{
					randX++;
					randX %= numberOfColumns;
					continue;
				}
				break;
			}
			throwStone.transform.rotation = Quaternion.identity;
			// The rotation is a multiple of 90 degrees. For example, the cell (2, 3) gives 450,
			// which looks the same as 90.
			throwStone.transform.Rotate(0f, 0f, (randX + randY) * 90);
			JumpToPosition stoneThrow = throwStone.GetComponent<JumpToPosition>();
			stoneThrow.x = randX;
			stoneThrow.y = randY;
			stoneThrow.Jump();
			StartCoroutine(RealStoneCreate(eff, randX, randY));
		}

		/// <summary>
		/// Waits while the stone's position equals neither target coordinate, plays the break
		/// particle and rechecks the cell after 0.2 s. If the gem still qualifies, it is recolored
		/// with code 7 plus the tier. Either way, the follow-up flags are consumed the same way.
		/// andAttackEnemy queues one attack. andTwiceAttackEnemy is cleared and turned into
		/// andAttackEnemy for the queued attack. With neither flag set, the move is freed.
		/// </summary>
		private IEnumerator RealStoneCreate(string eff, int x, int y)
		{
			while (throwStone.transform.position.x != (float)x && throwStone.transform.position.y != (float)y)
			{
				yield return null;
			}
			ParticleSystem particlesToPlay = particleStoneBreak;
			particlesToPlay.transform.position = mainMatrix[x, y].transform.position + Vector3.back * 9f;
			// PlayParticleDelayed plays whatever delayedParticle holds when the Invoke fires, so
			// setting it again before then replaces this particle.
			delayedParticle = particleStoneBreak;
			Invoke("PlayParticleDelayed", 0.05f);
			yield return new WaitForSeconds(0.2f);
			int @add = 0;
			if (eff.Contains("2"))
			{
				@add = 1;
			}
			if (eff.Contains("3"))
			{
				@add = 2;
			}
			int randX = x;
			int randY = y;
			if (!(mainMatrix[randX, randY] == null) && !mainMatrix[randX, randY].markedForDestroy && mainMatrix[randX, randY].typeOfGem.CanBeContagious())
			{
				mainMatrix[randX, randY].OfarbajSe((int)mainMatrix[randX, randY].typeOfGem.gemColor, 7 + @add);
				if (andAttackEnemy)
				{
					andAttackEnemy = false;
					Invoke("EnemyAttackPlayer", 0.6f);
				}
				else if (andTwiceAttackEnemy)
				{
					andTwiceAttackEnemy = false;
					andAttackEnemy = true;
					Invoke("EnemyAttackPlayer", 0.6f);
				}
				else
				{
					allowMove = true;
				}
			}
			else if (andAttackEnemy)
			{
				andAttackEnemy = false;
				Invoke("EnemyAttackPlayer", 0.6f);
			}
			else if (andTwiceAttackEnemy)
			{
				andTwiceAttackEnemy = false;
				andAttackEnemy = true;
				Invoke("EnemyAttackPlayer", 0.6f);
			}
			else
			{
				allowMove = true;
			}
		}

		/// <summary>
		/// Picks a target like CreateStone, but accepts only Normal gems that are not marked for
		/// destroy, then throws the ice projectile at that cell.
		/// </summary>
		private void Freeze()
		{
			throwIce.transform.position = new Vector3(7f, 10f, -13f);
			throwIce.GetComponent<Animation>().Play("Show");
			bool foundRand = false;
			int randX = UnityEngine.Random.Range(0, numberOfColumns);
			int randY = UnityEngine.Random.Range(0, numberOfRows);
			for (int i = 0; i < numberOfColumns; i++)
			{
				for (int j = 0; j < numberOfRows; j++)
				{
					if (!(mainMatrix[randX, randY] == null) && !mainMatrix[randX, randY].markedForDestroy && mainMatrix[randX, randY].typeOfGem.GemType == GemTypeEnum.Normal)
					{
						foundRand = true;
						break;
					}
					randY++;
					randY %= numberOfRows;
				}
				if (!foundRand)
				{
					randX++;
					randX %= numberOfColumns;
					continue;
				}
				break;
			}
			throwIce.transform.rotation = Quaternion.identity;
			throwIce.transform.Rotate(0f, 0f, (randX + randY) * 90);
			JumpToPosition iceThrow = throwIce.GetComponent<JumpToPosition>();
			iceThrow.x = randX;
			iceThrow.y = randY;
			iceThrow.Jump();
			StartCoroutine(RealFreeze(randX, randY));
		}

		/// <summary>
		/// Freezes the target through OfarbajSe with code 4 before the 0.2 s wait, then rechecks
		/// the cell and consumes the follow-up flags.
		/// </summary>
		private IEnumerator RealFreeze(int x, int y)
		{
			yield return null;
			while (throwIce.transform.position.x != (float)x && throwIce.transform.position.y != (float)y)
			{
				yield return null;
			}
			int randX = x;
			int randY = y;
			ParticleSystem particlesToPlay = particleFrozenBreak;
			particlesToPlay.transform.position = mainMatrix[randX, randY].transform.position + Vector3.back * 9f;
			delayedParticle = particleFrozenBreak;
			Invoke("PlayParticleDelayed", 0.2f);
			mainMatrix[randX, randY].OfarbajSe((int)mainMatrix[randX, randY].typeOfGem.gemColor, 4);
			yield return new WaitForSeconds(0.2f);
			if (!(mainMatrix[randX, randY] == null) && !mainMatrix[randX, randY].markedForDestroy && mainMatrix[randX, randY].typeOfGem.GemType == GemTypeEnum.Normal)
			{
				if (andAttackEnemy)
				{
					andAttackEnemy = false;
					EnemyAttackPlayer();
				}
				else if (andTwiceAttackEnemy)
				{
					andTwiceAttackEnemy = false;
					andAttackEnemy = true;
					Invoke("EnemyAttackPlayer", 0.6f);
				}
				else
				{
					allowMove = true;
				}
			}
			if (andAttackEnemy)
			{
				andAttackEnemy = false;
				EnemyAttackPlayer();
			}
			else if (andTwiceAttackEnemy)
			{
				andTwiceAttackEnemy = false;
				andAttackEnemy = true;
				Invoke("EnemyAttackPlayer", 0.6f);
			}
			else
			{
				allowMove = true;
			}
		}

		/// <summary>
		/// Uses the same wrapping search for a Normal gem. The fireball sprite is chosen by the
		/// target gem's colour, at index 30 plus the colour value, so the cell is read before any
		/// change to it.
		/// </summary>
		private void CreateNewRocket()
		{
			throwFireBall.transform.position = new Vector3(7f, 10f, -13f);
			throwFireBall.GetComponent<Animation>().Play("Show");
			bool foundRand = false;
			int randX = UnityEngine.Random.Range(0, numberOfColumns);
			int randY = UnityEngine.Random.Range(0, numberOfRows);
			for (int i = 0; i < numberOfColumns; i++)
			{
				for (int j = 0; j < numberOfRows; j++)
				{
					if (!(mainMatrix[randX, randY] == null) && !mainMatrix[randX, randY].markedForDestroy && mainMatrix[randX, randY].typeOfGem.GemType == GemTypeEnum.Normal)
					{
						foundRand = true;
						break;
					}
					randY++;
					randY %= numberOfRows;
				}
				if (!foundRand)
				{
					randX++;
					randX %= numberOfColumns;
					continue;
				}
				break;
			}
			throwFireBall.SpriteRenderer().sprite = Sprites[(int)mainMatrix[randX, randY].typeOfGem.GemColor + 30];
			throwFireBall.transform.rotation = Quaternion.identity;
			throwFireBall.transform.Rotate(0f, 0f, (randX + randY) * 90);
			JumpToPosition iceThrow = throwFireBall.GetComponent<JumpToPosition>();
			iceThrow.x = randX;
			iceThrow.y = randY;
			iceThrow.Jump();
			StartCoroutine(RealRocket(randX, randY));
		}

		/// <summary>
		/// The rocket conversion and the bomb particle happen only if the cell still holds a
		/// Normal, unmarked gem when the projectile arrives. Otherwise, only the follow-up flags
		/// are handled.
		/// </summary>
		private IEnumerator RealRocket(int x, int y)
		{
			yield return null;
			while (throwFireBall.transform.position.x != (float)x && throwFireBall.transform.position.y != (float)y)
			{
				yield return null;
			}
			int randX = x;
			int randY = y;
			ParticleSystem particlesToPlay = particleBomb;
			if (!(mainMatrix[randX, randY] == null) && !mainMatrix[randX, randY].markedForDestroy && mainMatrix[randX, randY].typeOfGem.GemType == GemTypeEnum.Normal)
			{
				particlesToPlay.transform.position = mainMatrix[randX, randY].transform.position + Vector3.back * 9f;
				delayedParticle = particleBomb;
				PlayParticleDelayed();
				mainMatrix[randX, randY].SwitchToRocket();
			}
			yield return new WaitForSeconds(0.2f);
			if (!(mainMatrix[randX, randY] == null) && !mainMatrix[randX, randY].markedForDestroy && mainMatrix[randX, randY].typeOfGem.GemType == GemTypeEnum.Normal)
			{
				if (andAttackEnemy)
				{
					andAttackEnemy = false;
					EnemyAttackPlayer();
				}
				else if (andTwiceAttackEnemy)
				{
					andTwiceAttackEnemy = false;
					andAttackEnemy = true;
					Invoke("EnemyAttackPlayer", 0.6f);
				}
				else
				{
					allowMove = true;
				}
			}
			if (andAttackEnemy)
			{
				andAttackEnemy = false;
				EnemyAttackPlayer();
			}
			else if (andTwiceAttackEnemy)
			{
				andTwiceAttackEnemy = false;
				andAttackEnemy = true;
				Invoke("EnemyAttackPlayer", 0.6f);
			}
			else
			{
				allowMove = true;
			}
		}

		/// <summary>
		/// Runs only the shared follow-up step: it queues attacks from the flags or frees the move,
		/// without changing the board.
		/// </summary>
		private void CreateNewRocketold()
		{
			if (andAttackEnemy)
			{
				andAttackEnemy = false;
				EnemyAttackPlayer();
			}
			else if (andTwiceAttackEnemy)
			{
				andTwiceAttackEnemy = false;
				andAttackEnemy = true;
				Invoke("EnemyAttackPlayer", 0.6f);
			}
			else
			{
				allowMove = true;
			}
		}

		/// <summary>
		/// Reads the amount from the effect string by dropping a fixed prefix. That prefix is 11
		/// characters for the ability name, plus 9 if "AndAttack" was seen and 14 if
		/// "AndTwiceAttack" was seen. For example, with no flags, "SpeedUpBomb2" parses as 2. A
		/// killer bomb qualifies only if its bombValue stays above 2 after the reduction. For
		/// example, 5 minus 2 is 3, which passes, while 4 minus 2 fails. If no bomb qualifies, the
		/// enemy attacks instead.
		/// </summary>
		private void SpeedUpBomb(string eff)
		{
			int index = 11;
			if (andAttackEnemy)
			{
				index += 9;
			}
			if (andTwiceAttackEnemy)
			{
				index += 14;
			}
			int howWeakenQ = int.Parse(eff.Remove(0, index));
			bool found = false;
			int randX = UnityEngine.Random.Range(0, numberOfColumns);
			int randY = UnityEngine.Random.Range(0, numberOfRows);
			for (int i = 0; i < numberOfColumns; i++)
			{
				for (int j = 0; j < numberOfRows; j++)
				{
					if (!(mainMatrix[randX, randY] == null) && !mainMatrix[randX, randY].markedForDestroy && mainMatrix[randX, randY].typeOfGem.GemType == GemTypeEnum.KillerBomb && mainMatrix[randX, randY].bombValue - howWeakenQ > 2)
					{
						found = true;
						mainMatrix[randX, randY].SpeedUpKillerBomb(howWeakenQ);
						ParticleSystem particlesToPlay = particleCorrupt;
						particlesToPlay.transform.position = mainMatrix[randX, randY].transform.position + Vector3.back * 9f;
						delayedParticle = particleCorrupt;
						Invoke("PlayParticleDelayed", 0.2f);
						break;
					}
					randY++;
					randY %= numberOfRows;
				}
				if (found)
				{
					break;
				}
				randX++;
				randX %= numberOfColumns;
			}
			// An attack follows both when AndAttack was requested and when no bomb was found. In
			// the second case, andTwiceAttackEnemy is left set.
			if (andAttackEnemy || !found)
			{
				andAttackEnemy = false;
				EnemyAttackPlayer();
			}
			else if (andTwiceAttackEnemy)
			{
				andTwiceAttackEnemy = false;
				andAttackEnemy = true;
				Invoke("EnemyAttackPlayer", 0.6f);
			}
			else
			{
				allowMove = true;
				damageInTurn = 0;
			}
		}

		private void PlayParticleDelayed()
		{
			delayedParticle.Play();
		}

		/// <summary>
		/// Exists so EnemyAction can be scheduled by name through Invoke, which cannot pass
		/// arguments.
		/// </summary>
		private void EnemyActionDelayed()
		{
			EnemyAction();
		}

		// From (x, y) on, cell by cell through the board, the first gem that can be made contagious; false if none.
		private bool FindContagiousCell(ref int x, ref int y)
		{
			// Visits every cell once in column-major order from the start cell. For example, with
			// 7 rows, the cell after (2, 6) is (3, 0). The ref coordinates hold the match on
			// success. On failure, they have wrapped back to the start cell.
			for (int tries = 0; tries < numberOfColumns * numberOfRows; tries++)
			{
				if (!(mainMatrix[x, y] == null) && !mainMatrix[x, y].markedForDestroy && mainMatrix[x, y].typeOfGem.CanBeContagious())
				{
					return true;
				}
				y = (y + 1) % numberOfRows;
				if (y == 0)
				{
					x = (x + 1) % numberOfColumns;
				}
			}
			return false;
		}

		/// <summary>
		/// The bomb is placed only when a contagious gem is found. The prefix dropped before the
		/// timer is "MakeBomb" (8 characters) plus the flag suffix lengths. The follow-up flags are
		/// handled whether or not a bomb was placed.
		/// </summary>
		private void CreateNewBomb(string eff)
		{
			int randX = UnityEngine.Random.Range(0, numberOfColumns);
			int randY = UnityEngine.Random.Range(0, numberOfRows);
			if (FindContagiousCell(ref randX, ref randY))
			{
				int index = 8;
				if (andAttackEnemy)
				{
					index += 9;
				}
				if (andTwiceAttackEnemy)
				{
					index += 14;
				}
				int timer = int.Parse(eff.Remove(0, index));
				// The recolor with code 17 runs before ActivateBomb, and then the EnemyDrop
				// animation plays on the gem's first child.
				mainMatrix[randX, randY].OfarbajSe((int)mainMatrix[randX, randY].typeOfGem.gemColor, 17);
				mainMatrix[randX, randY].ActivateBomb(timer);
				mainMatrix[randX, randY].transform.GetChild(0).GetComponent<Animation>().Play("EnemyDrop");
				ParticleSystem particlesToPlay = particleCorrupt;
				particlesToPlay.transform.position = mainMatrix[randX, randY].transform.position + Vector3.back * 9f;
				delayedParticle = particleCorrupt;
				Invoke("PlayParticleDelayed", 0.2f);
			}
			if (andAttackEnemy)
			{
				andAttackEnemy = false;
				EnemyAttackPlayer();
			}
			else if (andTwiceAttackEnemy)
			{
				andTwiceAttackEnemy = false;
				andAttackEnemy = true;
				Invoke("EnemyAttackPlayer", 0.6f);
			}
			else
			{
				allowMove = true;
				damageInTurn = 0;
			}
		}

		/// <summary>
		/// Throws two infection projectiles. The first target must exist. If it does not, the enemy
		/// attacks directly and andAttackEnemy is dropped. The result of the second search is not
		/// checked, so that target may be the fallback start cell or the same cell as the first.
		/// </summary>
		private void EnemyInfectNew()
		{
			throwInfected1.transform.position = new Vector3(6.85f, 10f, -13f);
			throwInfected1.GetComponent<Animation>().Play("Show");
			throwInfected2.transform.position = new Vector3(7.15f, 10f, -13f);
			throwInfected2.GetComponent<Animation>().Play("Show");
			int randX1 = UnityEngine.Random.Range(0, numberOfColumns);
			int randY1 = UnityEngine.Random.Range(0, numberOfRows);
			// While shuffling, the method reschedules itself after the projectiles have been
			// shown, and the next call repositions them.
			if (shuffling)
			{
				Invoke("EnemyInfectNew", 0.5f);
				return;
			}
			if (!FindContagiousCell(ref randX1, ref randY1))
			{
				andAttackEnemy = false;
				EnemyAttackPlayer();
				return;
			}
			int randX2 = UnityEngine.Random.Range(0, numberOfColumns);
			int randY2 = UnityEngine.Random.Range(0, numberOfRows);
			FindContagiousCell(ref randX2, ref randY2);
			throwInfected1.transform.rotation = Quaternion.identity;
			JumpToPosition iceThrow1 = throwInfected1.GetComponent<JumpToPosition>();
			throwInfected2.transform.rotation = Quaternion.identity;
			JumpToPosition iceThrow2 = throwInfected2.GetComponent<JumpToPosition>();
			iceThrow1.x = randX1;
			iceThrow1.y = randY1;
			iceThrow1.Jump();
			iceThrow2.x = randX2;
			iceThrow2.y = randY2;
			iceThrow2.Jump();
			StartCoroutine(EnemyInfectNewRoutine(randX1, randY1, randX2, randY2));
		}

		/// <summary>
		/// Sets infectOnlyOne and foundContagious before switching both target gems, with one frame
		/// between the two switches, then consumes the follow-up flags.
		/// </summary>
		private IEnumerator EnemyInfectNewRoutine(int randx1, int randy1, int randx2, int randy2)
		{
			yield return null;
			while (throwInfected1.transform.position.x != (float)randx1 && throwInfected1.transform.position.y != (float)randy1 && throwInfected2.transform.position.x != (float)randx2 && throwInfected2.transform.position.y != (float)randy2)
			{
				yield return null;
			}
			yield return new WaitForSeconds(0.2f);
			infectOnlyOne = true;
			foundContagious = true;
			mainMatrix[randx1, randy1].switchToContagiuos();
			yield return null;
			mainMatrix[randx2, randy2].switchToContagiuos();
			if (andAttackEnemy)
			{
				andAttackEnemy = false;
				EnemyAttackPlayer();
			}
			else if (andTwiceAttackEnemy)
			{
				andTwiceAttackEnemy = false;
				andAttackEnemy = true;
				Invoke("EnemyAttackPlayer", 0.6f);
			}
			else
			{
				allowMove = true;
				damageInTurn = 0;
			}
		}

		/// <summary>
		/// Destroys only the first special or minor-special gem found, scanning row by row from
		/// index 0. It sets the gem's flags, adds it to movingGems and sets checkHoles. A temporary
		/// boulder copy of the gem's first child plays the drop animation and is destroyed after
		/// 0.7 s. If the board has no special gem, the action is rerolled without DestroySpecial.
		/// </summary>
		private void EnemyKillSpecial()
		{
			for (int i = 0; i < numberOfRows; i++)
			{
				for (int j = 0; j < numberOfColumns; j++)
				{
					if (!(mainMatrix[j, i] == null) && (mainMatrix[j, i].typeOfGem.IsSpecialMinor() || mainMatrix[j, i].typeOfGem.IsSpecial()))
					{
						GemScript gemToDestroy = mainMatrix[j, i];
						gemToDestroy.alreadyChecked = true;
						gemToDestroy.dontNotifyNeighbours = true;
						gemToDestroy.moving = true;
						gemToDestroy.numberInChain = 10;
						gemToDestroy.chainSuccessful = true;
						gemToDestroy.superRegularDestroy = true;
						gemToDestroy.pointValue = 0;
						gemToDestroy.dontDestroyThisTurn = true;
						gemToDestroy.enemyKill = true;
						movingGems.Add(gemToDestroy);
						GameObject boulder = UnityEngine.Object.Instantiate(gemToDestroy.transform.GetChild(0).gameObject);
						boulder.SpriteRenderer().sprite = boulderSprite;
						boulder.transform.parent = gemToDestroy.transform;
						boulder.GetComponent<Animation>().Play("EnemyDrop");
						UnityEngine.Object.Destroy(boulder, 0.7f);
						checkHoles = true;
						if (andAttackEnemy)
						{
							andAttackEnemy = false;
							EnemyAttackPlayer();
						}
						else if (andTwiceAttackEnemy)
						{
							andTwiceAttackEnemy = false;
							andAttackEnemy = true;
							Invoke("EnemyAttackPlayer", 0.6f);
						}
						else
						{
							allowMove = true;
							damageInTurn = 0;
						}
						return;
					}
				}
			}
			EnemyAction(true);
		}

		/// <summary>
		/// Heals by a percentage of the starting HP. The prefix dropped is "Heal" (4 characters)
		/// plus the flag suffix lengths. For example, with startEnemyHP 500, "Heal20" adds 100, and
		/// the total is clamped to the range 0 to 500. Control then passes to the HealEnemyAnim
		/// coroutine, which is started by name.
		/// </summary>
		private void HealEnemy(string eff)
		{
			int index = 4;
			if (andAttackEnemy)
			{
				index += 9;
			}
			if (andTwiceAttackEnemy)
			{
				index += 14;
			}
			float howMuch = float.Parse(eff.Remove(0, index)) / 100f;
			enemyHP = Mathf.Clamp(enemyHP + (int)((float)startEnemyHP * howMuch), 0, startEnemyHP);
			StartCoroutine("HealEnemyAnim");
		}
	}
}
