/*
 * Restarts the current level in place as a coroutine. With no lives left it only fills in and
 * opens the buy-lives panel. Otherwise it resets the mission counters and HUD, sweeps the existing
 * gems off the board, reloads the level's text table from Resources and rebuilds the board from
 * it. Control moves through timed yields: one frame after clearing old shuffle leftovers, one
 * second after the pieces are sent out, then two half-second pauses before input returns and the
 * idle animation is queued. The restarting flag guards the rebuild, and the table is read with one
 * running line index, so every section must be consumed in order even when its data is unused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace MyNamespace
{
	public partial class InGameManager : MonoBehaviour
	{
		/// <summary>
		/// Must be run through StartCoroutine, because the body pauses with yield; calling it as a
		/// plain method only creates the enumerator and executes none of the body.
		/// </summary>
		private IEnumerator RestartBoard()
		{
			Debug.Log("AAAAAAAAAAA resetart baoard");
			// StopCoroutine with a string name stops only coroutines started with the string
			// overload, which is how GameCountDown is started at the end of this method; stopping
			// it first keeps the timer from running while the board is rebuilt.
			this.StopCoroutine("GameCountDown");
			// The restart is reported as a fresh start of LoadLevel with startStars before the
			// lives check, so it is logged even when the player turns out to have no lives.
			AnalyticsManager.LevelStart(InGameManager.LoadLevel, this.startStars);
			// These per-attempt flags are cleared on every call, including the out-of-lives path
			// and a call that arrives while another restart is still running.
			this.tutorialOnThisLevel = false;
			this.jumping = 0;
			this.readyToFinish = false;
			// With no lives left the board is not touched: only the purchase panel is filled and
			// opened, and the coroutine ends without ever yielding, leaving restarting and
			// allowMove as they were.
			if (LifeManager.lifeLeft <= 0)
			{
				this.buyLivesHolder.SetActive(true);
				// Every label is reached by fixed child indices under child 1/0/0 of the panel, so
				// reordering the panel's hierarchy breaks all of these lookups.
				this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = LanguageManager.watchText;
				this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = LanguageManager.outOfLivesText;
				this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text = LanguageManager.watchAndGetText;
				this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().text = LanguageManager.getText;
				// Substitutes the current buyLifePrice for the literal "20" in the label's
				// existing text; for example, with a price of 30 the "20" in that label becomes
				// "30".
				this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Text>().text = this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Text>().text.Replace("20", GlobalVariables.buyLifePrice.ToString());
				this.buyLivesHolder.GetComponent<Animator>().SetBool("IsOpen", true);
				// When watchingVideo is set, the video option is shown as unavailable: the offer
				// label switches to noVideoText and the watch button's text, icon, background
				// image and Button component are all disabled. The flag is then cleared, so the
				// next time the panel opens the option is offered again.
				if (this.watchingVideo)
				{
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text = LanguageManager.noVideoText;
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().enabled = false;
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().enabled = false;
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Button>().enabled = false;
					this.watchingVideo = false;
				}
				else
				{
					// Turns back on every element the branch above may have disabled, since the
					// panel keeps those enabled states between openings.
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().enabled = true;
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().enabled = true;
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().enabled = true;
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
					this.buyLivesHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Button>().enabled = true;
				}
			}
			else
			{
				// Clearing watchingVideo here means a later out-of-lives panel starts with the
				// video option available.
				this.watchingVideo = false;
				Vector3 position = this.playerCharHolder.transform.position;
				// A player character holder below y = -5 has the STANDLooser animation played on
				// it before the new attempt begins.
				if (position.y < -5f)
				{
					this.playerCharHolder.GetComponent<Animation>().Play("STANDLooser");
				}
				// The player Animator receives Restart here only after a winning attempt; battle
				// levels send the same trigger again further down.
				if (InGameManager.win)
				{
					this.playerChar.GetComponent<Animator>().SetTrigger("Restart");
				}
				// Free shuffle and free special are re-read from PlayerScript on each restart;
				// when one is free, the price text and its icon on that button are hidden.
				this.freeShuffle = PlayerScript.extraShuffle;
				this.freeSpecial = PlayerScript.extraSpecial;
				if (this.freeShuffle)
				{
					this.HolderShuffle.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = string.Empty;
					this.HolderShuffle.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
				}
				if (this.freeSpecial)
				{
					this.HolderMake.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = string.Empty;
					this.HolderMake.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
				}
				this.checkChains = false;
				this.boxToOpen = 1;
				this.boxOnScreen = 0;
				// Fraction of the expected resources still missing, clamped to 0..1. Example:
				// expectedResourcesValue 100 and numberOfRes 30 give (100 - 30) / 100 = 0.7;
				// numberOfRes 120 gives -0.2, which clamps to 0.
				this.percentOfRes = Mathf.Clamp01(((float)GlobalVariables.expectedResourcesValue - (float)this.numberOfRes) / (float)GlobalVariables.expectedResourcesValue);
				this.scaleLevelFail = false;
				this.killedByLoop = false;
				this.tableFillWithoutMove = 0;
				// restarting is the re-entry guard: it is set here and cleared only at the very
				// end after every yield, so a second call during a restart runs the resets above
				// and then exits without touching the board.
				if (!this.restarting)
				{
					this.checkChains = false;
					this.restarting = true;
					this.EnableMake();
					this.digRepetition = 0;
					// Input stays blocked for the whole rebuild; allowMove becomes true again only
					// after the new board is built and checked.
					InGameManager.allowMove = false;
					this.bombOnScreen = 0;
					// Clearing these static callbacks drops any end-of-move handlers from the
					// interrupted attempt so they cannot fire on the new board.
					InGameManager.EndOfMove = null;
					InGameManager.EndOfMoveRocket = null;
					this.bringDownOnScreen = 0;
					this.bringDownNumber = 0;
					this.medKitOnScreen = 0;
					this.restarting = true;
					this.shuffling = false;
					// Stops a running ShuffleBoard coroutine (started by name) before the gems it
					// may be moving are destroyed below.
					base.StopCoroutine("ShuffleBoard");
					this.shuffling = false;
					// shuffleList holds the pieces the previous restart or shuffle took off the
					// board; they are destroyed now and both lists replaced before this restart
					// fills them again, with null or already destroyed entries skipped.
					if (this.shuffleList != null)
					{
						foreach (GemScript gemScript in this.shuffleList)
						{
							if (gemScript != null && gemScript.gameObject != null)
							{
								UnityEngine.Object.Destroy(gemScript.gameObject);
							}
						}
					}
					this.shuffleList = new List<GemScript>();
					this.shufflePosition = new List<Vector2>();
					// Object.Destroy takes effect at the end of the frame, so waiting one frame
					// lets the old pieces disappear before the board is swept.
					yield return null;
					if (SoundManager.SoundOn)
					{
						this.soundShuffle.GetComponent<AudioSource>().Play();
					}
					// GameObject.Find only returns active objects by name; both BoxAnimationHolder
					// and shuffleParticle must be active in the scene or these calls throw.
					GameObject.Find("BoxAnimationHolder").GetComponent<Animation>().Play();
					GameObject.Find("shuffleParticle").GetComponent<ParticleSystem>().Play();
					// On battle levels both characters restart, and the EnemyKilled clip is played
					// backwards from its end (speed -1, normalizedTime 1) so the enemy returns to
					// its starting pose.
					if (this.IsBattleLevel(false))
					{
						this.enemyChar.GetComponent<Animator>().SetTrigger("Restart");
						this.playerChar.GetComponent<Animator>().SetTrigger("Restart");
						this.enemyChar.transform.parent.GetComponent<Animation>()["EnemyKilled"].speed = -1f;
						this.enemyChar.transform.parent.GetComponent<Animation>()["EnemyKilled"].normalizedTime = 1f;
						this.enemyChar.transform.parent.GetComponent<Animation>().Play("EnemyKilled");
					}
					// Resets counters, fill bars and labels for each mission slot. Each Turns/Time
					// pair does the same work, except that DigTime leaves the dig holder's scale
					// and sprites alone. The assignments back into typeOfGame[i] write the value
					// that was just matched.
					for (int i = 0; i < this.numberOfMissions; i++)
					{
						switch (this.typeOfGame[i])
						{
						case GameTypes.BattleTurns:
							this.playerHP = this.startPlayerHP;
							this.enemyHP = this.startEnemyHP;
							this.battleInfo.transform.GetChild(2).GetChild(1).GetComponent<Image>().fillAmount = 1f;
							this.battleInfo.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount = 1f;
							this.battleInfo.transform.GetChild(2).GetChild(2).GetComponent<Text>().text = this.playerHP.ToString();
							this.battleInfo.transform.GetChild(3).GetChild(2).GetComponent<Text>().text = this.enemyHP.ToString();
							this.battleInfo.transform.GetChild(3).GetChild(3).GetComponent<Text>().text = this.enemyName;
							break;
						case GameTypes.BattleTime:
							this.playerHP = this.startPlayerHP;
							this.enemyHP = this.startEnemyHP;
							this.battleInfo.transform.GetChild(2).GetChild(1).GetComponent<Image>().fillAmount = 1f;
							this.battleInfo.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount = 1f;
							this.battleInfo.transform.GetChild(2).GetChild(2).GetComponent<Text>().text = this.playerHP.ToString();
							this.battleInfo.transform.GetChild(3).GetChild(2).GetComponent<Text>().text = this.enemyHP.ToString();
							this.battleInfo.transform.GetChild(3).GetChild(3).GetComponent<Text>().text = this.enemyName;
							break;
						case GameTypes.PointsTurns:
							this.levelScoreHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.PointsTurns;
							this.scoreInfo.transform.parent.gameObject.SetActive(true);
							this.scoreInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(4).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(5).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(6).GetComponent<SpriteRenderer>().enabled = false;
							break;
						case GameTypes.PointsTime:
							this.levelScoreHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.PointsTime;
							this.scoreInfo.transform.parent.gameObject.SetActive(true);
							this.scoreInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(4).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(5).GetComponent<SpriteRenderer>().enabled = false;
							this.levelScoreHolder.transform.GetChild(0).GetChild(0).GetChild(6).GetComponent<SpriteRenderer>().enabled = false;
							break;
						case GameTypes.BringDownTurns:
							this.bringDownInfo.transform.parent.gameObject.SetActive(true);
							this.levelBringDownHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.BringDownTurns;
							// Both counters restart at startBringDown and the HUD shows progress
							// from zero against that total, e.g. "0/5" for 5.
							this.bringDownNumber = (this.bringDownNumberToSpawn = this.startBringDown);
							this.bringDownInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							this.bringDownInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.startBringDown;
							this.levelBringDownHolder.transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetTrigger("TriggerRestart");
							break;
						case GameTypes.BringDownTime:
							this.bringDownInfo.transform.parent.gameObject.SetActive(true);
							this.levelBringDownHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.BringDownTime;
							this.bringDownNumber = (this.bringDownNumberToSpawn = this.startBringDown);
							this.bringDownInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							this.bringDownInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.startBringDown;
							this.levelBringDownHolder.transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetTrigger("TriggerRestart");
							break;
						case GameTypes.CollectTurns:
							this.collectInfo.SetActive(true);
							this.levelCollectHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.CollectTurns;
							this.totalRemaining = this.totalCollect;
							// Each collect target's remaining number returns to its startNumber,
							// and HUD slot j, matched by child index, shows zero of that amount
							// with an empty bar.
							for (int j = 0; j < this.collectCandyRegular.Length; j++)
							{
								this.collectCandyRegular[j].number = this.collectCandyRegular[j].startNumber;
								this.collectInfo.transform.GetChild(j).GetChild(1).GetComponent<Text>().text = "0/" + this.collectCandyRegular[j].startNumber;
								this.collectInfo.transform.GetChild(j).GetChild(0).GetComponent<Image>().fillAmount = 0f;
							}
							this.collectProgress = 0f;
							// With collectProgress 0 the fill object is scaled to zero height, and
							// its material gets texture scale (1, 0) and offset (0, 1), since the
							// offset is computed as 1 - progress.
							this.levelCollectHolder.transform.GetChild(0).GetChild(1).localScale = new Vector3(1f, this.collectProgress, 1f);
							this.levelCollectHolder.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>().material.mainTextureScale = new Vector2(1f, this.collectProgress);
							this.levelCollectHolder.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, 1f - this.collectProgress);
							break;
						case GameTypes.CollectTime:
							this.collectInfo.SetActive(true);
							this.levelCollectHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.CollectTime;
							this.totalRemaining = this.totalCollect;
							for (int k = 0; k < this.collectCandyRegular.Length; k++)
							{
								this.collectCandyRegular[k].number = this.collectCandyRegular[k].startNumber;
								this.collectInfo.transform.GetChild(k).GetChild(1).GetComponent<Text>().text = "0/" + this.collectCandyRegular[k].startNumber;
								this.collectInfo.transform.GetChild(k).GetChild(0).GetComponent<Image>().fillAmount = 0f;
							}
							this.collectProgress = 0f;
							this.levelCollectHolder.transform.GetChild(0).GetChild(1).localScale = new Vector3(1f, this.collectProgress, 1f);
							this.levelCollectHolder.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>().material.mainTextureScale = new Vector2(1f, this.collectProgress);
							this.levelCollectHolder.transform.GetChild(0).GetChild(1).GetChild(0).GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0f, 1f - this.collectProgress);
							break;
						case GameTypes.JellyTurns:
							this.jellyInfo.transform.parent.gameObject.SetActive(true);
							this.levelJellyHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.JellyTurns;
							this.totalJelly = this.startJelly;
							this.jellyInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.totalJelly;
							this.jellyInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							// The jelly holder visual restarts at one tenth scale rather than
							// zero.
							this.levelJellyHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).localScale = Vector3.one * 0.1f;
							break;
						case GameTypes.JellyTime:
							this.jellyInfo.transform.parent.gameObject.SetActive(true);
							this.levelJellyHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.JellyTime;
							this.totalJelly = this.startJelly;
							this.jellyInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.totalJelly;
							this.jellyInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							this.levelJellyHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).localScale = Vector3.one * 0.1f;
							break;
						case GameTypes.RocketTurns:
							this.rocketInfo.transform.parent.gameObject.SetActive(true);
							this.levelRocketHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.RocketTurns;
							this.totalRemainingRocket = this.totalRocket;
							// Rocket targets reset their numbers like collect targets, but the HUD
							// shows only the combined totalRocket.
							for (int l = 0; l < this.collectCandyRocket.Length; l++)
							{
								this.collectCandyRocket[l].number = this.collectCandyRocket[l].startNumber;
							}
							this.rocketInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.totalRocket;
							this.rocketInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							break;
						case GameTypes.RocketTime:
							this.rocketInfo.transform.parent.gameObject.SetActive(true);
							this.levelRocketHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.RocketTime;
							this.totalRemainingRocket = this.totalRocket;
							for (int m = 0; m < this.collectCandyRocket.Length; m++)
							{
								this.collectCandyRocket[m].number = this.collectCandyRocket[m].startNumber;
							}
							this.rocketInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.totalRocket;
							this.rocketInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							break;
						case GameTypes.BalanceTurns:
							this.balanceInfo.SetActive(true);
							this.levelBalanceHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.BalanceTurns;
							this.totalRemainingBalance = this.totalCollectBalance;
							// scaleLevelFail and scaleFailLeft are cleared so the balance can fail
							// again on the new attempt.
							this.scaleLevelFail = false;
							this.scaleFailLeft = false;
							for (int leftIndex = 0; leftIndex < this.collectCandy1.Length; leftIndex++)
							{
								this.collectCandy1[leftIndex].number = this.collectCandy1[leftIndex].startNumber;
								this.balanceInfo.transform.GetChild(0).GetChild(0).GetChild(leftIndex).GetChild(2).GetComponent<Text>().text = "0/" + this.collectCandy1[leftIndex].startNumber;
								this.balanceInfo.transform.GetChild(0).GetChild(0).GetChild(leftIndex).GetChild(0).GetComponent<Image>().fillAmount = 0f;
								// The name for GameObject.Find is built as int + 1 + string, so
								// the addition happens first: leftIndex 0 gives "1Res1/5L". The
								// slash makes Find walk the hierarchy as a path. The "5" variant
								// is used when there are more than two left targets, the "2"
								// variant otherwise.
								if (this.collectCandy1.Length > 2)
								{
									GameObject.Find(leftIndex + 1 + "Res1/5L").GetComponent<SpriteRenderer>().enabled = true;
								}
								else
								{
									GameObject.Find(leftIndex + 1 + "Res1/2L").GetComponent<SpriteRenderer>().enabled = true;
								}
							}
							// Same reset for the right side, using child 1 of the balance panel
							// and object names ending in R.
							for (int rightIndex = 0; rightIndex < this.collectCandy2.Length; rightIndex++)
							{
								this.collectCandy2[rightIndex].number = this.collectCandy2[rightIndex].startNumber;
								this.balanceInfo.transform.GetChild(0).GetChild(1).GetChild(rightIndex).GetChild(2).GetComponent<Text>().text = "0/" + this.collectCandy2[rightIndex].startNumber;
								this.balanceInfo.transform.GetChild(0).GetChild(1).GetChild(rightIndex).GetChild(0).GetComponent<Image>().fillAmount = 0f;
								if (this.collectCandy2.Length > 2)
								{
									GameObject.Find(rightIndex + 1 + "Res1/5R").GetComponent<SpriteRenderer>().enabled = true;
								}
								else
								{
									GameObject.Find(rightIndex + 1 + "Res1/2R").GetComponent<SpriteRenderer>().enabled = true;
								}
							}
							// The BalanceProgress clip is frozen at its midpoint: speed 0 holds it
							// still and normalizedTime 0.5 places it, so the balance is drawn
							// level until something changes that time.
							this.balanceAnim.GetComponent<Animation>().Stop();
							this.balanceAnim.GetComponent<Animation>()["BalanceProgress"].speed = 0f;
							this.balanceAnim.GetComponent<Animation>()["BalanceProgress"].normalizedTime = 0.5f;
							this.balanceAnim.GetComponent<Animation>().Play("BalanceProgress");
							break;
						case GameTypes.BalanceTime:
							this.balanceInfo.SetActive(true);
							this.levelBalanceHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.BalanceTime;
							this.totalRemainingBalance = this.totalCollectBalance;
							this.scaleLevelFail = false;
							this.scaleFailLeft = false;
							for (int leftIndex = 0; leftIndex < this.collectCandy1.Length; leftIndex++)
							{
								this.collectCandy1[leftIndex].number = this.collectCandy1[leftIndex].startNumber;
								this.balanceInfo.transform.GetChild(0).GetChild(0).GetChild(leftIndex).GetChild(2).GetComponent<Text>().text = "0/" + this.collectCandy1[leftIndex].startNumber;
								this.balanceInfo.transform.GetChild(0).GetChild(0).GetChild(leftIndex).GetChild(0).GetComponent<Image>().fillAmount = 0f;
								if (this.collectCandy1.Length > 2)
								{
									GameObject.Find(leftIndex + 1 + "Res1/5L").GetComponent<SpriteRenderer>().enabled = true;
								}
								else
								{
									GameObject.Find(leftIndex + 1 + "Res1/2L").GetComponent<SpriteRenderer>().enabled = true;
								}
							}
							for (int rightIndex = 0; rightIndex < this.collectCandy2.Length; rightIndex++)
							{
								this.collectCandy2[rightIndex].number = this.collectCandy2[rightIndex].startNumber;
								this.balanceInfo.transform.GetChild(0).GetChild(1).GetChild(rightIndex).GetChild(2).GetComponent<Text>().text = "0/" + this.collectCandy2[rightIndex].startNumber;
								this.balanceInfo.transform.GetChild(0).GetChild(1).GetChild(rightIndex).GetChild(0).GetComponent<Image>().fillAmount = 0f;
								if (this.collectCandy2.Length > 2)
								{
									GameObject.Find(rightIndex + 1 + "Res1/5R").GetComponent<SpriteRenderer>().enabled = true;
								}
								else
								{
									GameObject.Find(rightIndex + 1 + "Res1/2R").GetComponent<SpriteRenderer>().enabled = true;
								}
							}
							this.balanceAnim.GetComponent<Animation>().Stop();
							this.balanceAnim.GetComponent<Animation>()["BalanceProgress"].speed = 0f;
							this.balanceAnim.GetComponent<Animation>()["BalanceProgress"].normalizedTime = 0.5f;
							this.balanceAnim.GetComponent<Animation>().Play("BalanceProgress");
							break;
						case GameTypes.DigTurns:
							this.digInfo.SetActive(true);
							this.levelDigHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.DigTurns;
							this.currentDigLevel = this.digLevel;
							this.digInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.digLevel;
							this.digInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							this.levelDigHolder.transform.GetChild(0).GetChild(1).GetChild(0).localScale = new Vector3(1f, 0.3f, 1f);
							this.levelDigHolder.transform.GetChild(0).GetChild(2).GetChild(0).GetComponent<SpriteRenderer>().enabled = false;
							this.levelDigHolder.transform.GetChild(0).GetChild(2).GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
							this.levelDigHolder.transform.GetChild(0).GetChild(2).GetChild(2).GetComponent<SpriteRenderer>().enabled = false;
							this.levelDigHolder.transform.GetChild(0).GetChild(2).GetChild(3).GetComponent<SpriteRenderer>().enabled = false;
							this.levelDigHolder.transform.GetChild(0).GetChild(2).GetChild(4).GetComponent<SpriteRenderer>().enabled = false;
							break;
						case GameTypes.DigTime:
							this.digInfo.SetActive(true);
							this.levelDigHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.DigTime;
							this.currentDigLevel = this.digLevel;
							this.digInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.digLevel;
							this.digInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							break;
						// Any other game type is rewritten to PointsTurns with only the score
						// holder shown, and the table reading below then consumes lines for it as
						// a points mission.
						default:
							this.levelScoreHolder.SetActive(true);
							this.typeOfGame[i] = GameTypes.PointsTurns;
							break;
						}
						// IsTimeMission takes no index, so every pass of the loop takes the same
						// branch, resetting either the seconds or the moves counter to its start
						// value and updating the matching label.
						if (this.IsTimeMission())
						{
							InGameManager.secondsRemaining = InGameManager.startSeconds;
							this.secondsHolder.SetActive(true);
							this.secondsText.text = InGameManager.secondsRemaining.ToString();
						}
						else
						{
							InGameManager.movesRemaining = InGameManager.startMoves;
							// Battle levels never show the turns holder, although movesRemaining
							// and its label are still reset.
							if (!this.IsBattleLevel(false))
							{
								this.turnsHolder.SetActive(true);
							}
							this.movesText.text = InGameManager.movesRemaining.ToString();
						}
					}
					// Sets up a spiral sweep over a fixed 9 by 9 area. Starting at (0,0) it moves
					// right to x = 8, up to y = 8, left to x = 0, down to y = 1, then right again,
					// tightening the bound it hit at each turn, so the outer ring is visited
					// first.
					int maxX;
					int maxY;
					maxX = (maxY = 9);
					int minX = 0;
					int minY = 1;
					int x = 0;
					int y = 0;
					int stepX = 1;
					int stepY = 0;
					int cellIndex = 0;
					// Takes one step per board cell, and cellIndex is the step number passed to
					// MoveOutRestart, so gems further along the spiral receive larger values.
					while (cellIndex < this.numberOfColumns * this.numberOfRows)
					{
						// Gems of type Dead or DeadMoveThrough, and gems already marked for
						// destroy, are skipped and stay in mainMatrix; every other gem is recorded
						// in the shuffle lists and its cell emptied.
						if (this.mainMatrix[x, y] != null && !this.mainMatrix[x, y].markedForDestroy && this.mainMatrix[x, y].typeOfGem.GemType != GemTypeEnum.Dead && this.mainMatrix[x, y].typeOfGem.GemType != GemTypeEnum.DeadMoveThrough)
						{
							this.shufflePosition.Add(new Vector2((float)x, (float)y));
							this.shuffleList.Add(this.mainMatrix[x, y]);
							this.mainMatrix[x, y].MoveOutRestart(cellIndex);
							this.mainMatrix[x, y] = null;
						}
						x += stepX;
						y += stepY;
						// On passing a horizontal bound the walk steps back, shrinks that bound
						// and turns vertical: up after moving right, down after moving left.
						// Example: the first run reaches x = 9, so maxX becomes 8, x returns to 8,
						// stepY = 1 and y becomes 1.
						if (stepX != 0)
						{
							if (x < minX || x >= maxX)
							{
								if (x < minX)
								{
									minX++;
								}
								if (x >= maxX)
								{
									maxX--;
								}
								x -= stepX;
								stepY = (int)Mathf.Sign((float)stepX);
								y += stepY;
								stepX = 0;
							}
						}
						else if (stepY != 0 && (y < minY || y >= maxY))
						{
							// The vertical turn mirrors that logic: after moving up the walk turns
							// left, and after moving down it turns right. Example: the first climb
							// reaches y = 9, so maxY becomes 8, y returns to 8, stepX = -1 and x
							// becomes 7.
							if (y < minY)
							{
								minY++;
							}
							if (y >= maxY)
							{
								maxY--;
							}
							y -= stepY;
							stepX = -(int)Mathf.Sign((float)stepY);
							x += stepX;
							stepY = 0;
						}
						cellIndex++;
					}
					// Dig levels with rotateDeadDig also destroy the dead gems the spiral left in
					// place, because the rebuild below creates new ones at those cells from the
					// table.
					if (this.LevelTypeContains(GameTypes.DigTurns) || this.LevelTypeContains(GameTypes.DigTime))
					{
						if (this.rotateDeadDig)
						{
							for (int deadRow = 0; deadRow < this.numberOfRows; deadRow++)
							{
								for (int deadColumn = 0; deadColumn < this.numberOfColumns; deadColumn++)
								{
									if (this.mainMatrix[deadColumn, deadRow] != null && this.mainMatrix[deadColumn, deadRow].typeOfGem.IsDead())
									{
										UnityEngine.Object.Destroy(this.mainMatrix[deadColumn, deadRow].gameObject);
										this.mainMatrix[deadColumn, deadRow] = null;
									}
								}
							}
						}
					}
					// Jelly tiles are swept by the same spiral from a fresh start and join the
					// same shuffleList, so the next restart destroys them; jellyMatrix itself is
					// replaced when the table is read.
					if (this.LevelTypeContains(GameTypes.JellyTime) || this.LevelTypeContains(GameTypes.JellyTurns))
					{
						maxX = (maxY = 9);
						minX = 0;
						minY = 1;
						x = 0;
						y = 0;
						stepX = 1;
						stepY = 0;
						// jellyIndex starts again at 0, so jelly tiles get their own step numbers
						// independent of the gem sweep.
						int jellyIndex = 0;
						while (jellyIndex < this.numberOfColumns * this.numberOfRows)
						{
							if (this.jellyMatrix[x, y] != null && !this.jellyMatrix[x, y].markedForDestroy && this.jellyMatrix[x, y].typeOfGem.GemType != GemTypeEnum.Dead && this.jellyMatrix[x, y].typeOfGem.GemType != GemTypeEnum.DeadMoveThrough)
							{
								this.shufflePosition.Add(new Vector2((float)x, (float)y));
								this.shuffleList.Add(this.jellyMatrix[x, y]);
								this.jellyMatrix[x, y].MoveOutRestart(jellyIndex);
								this.jellyMatrix[x, y] = null;
							}
							x += stepX;
							y += stepY;
							if (stepX != 0)
							{
								if (x < minX || x >= maxX)
								{
									if (x < minX)
									{
										minX++;
									}
									if (x >= maxX)
									{
										maxX--;
									}
									x -= stepX;
									stepY = (int)Mathf.Sign((float)stepX);
									y += stepY;
									stepX = 0;
								}
							}
							else if (stepY != 0 && (y < minY || y >= maxY))
							{
								if (y < minY)
								{
									minY++;
								}
								if (y >= maxY)
								{
									maxY--;
								}
								y -= stepY;
								stepX = -(int)Mathf.Sign((float)stepY);
								x += stepX;
								stepY = 0;
							}
							jellyIndex++;
						}
					}
					Debug.Log("AAAAAAAAAAA restartboard");
					this.StopCoroutine("GameCountDown");
					// One-second pause between sending the old pieces out and loading the new
					// layout.
					yield return new WaitForSeconds(1f);
					// The score is zeroed here and the label found by the name scoreText is
					// updated to match.
					InGameManager.score = 0;
					GameObject.Find("scoreText").GetComponent<TextMesh>().text = InGameManager.score.ToString();
					TextAsset textAsset;
					// Picks the table by level name. Plain names load "Tables/Table" + name. Names
					// containing "Enemy" drop everything from the first '#' (e.g. "Enemy3#2" loads
					// "Tables/TableEnemy3"). Names containing "Gate" load "Tables/" + name with no
					// "Table" prefix. A missing asset leaves textAsset null and the split below
					// throws.
					if (!InGameManager.LoadLevel.Contains("Enemy") && !InGameManager.LoadLevel.Contains("Gate"))
					{
						textAsset = (Resources.Load("Tables/Table" + InGameManager.LoadLevel) as TextAsset);
					}
					else if (InGameManager.LoadLevel.Contains("Enemy"))
					{
						textAsset = (Resources.Load("Tables/Table" + InGameManager.LoadLevel.Split(new char[]
						{
							'#'
						})[0]) as TextAsset);
					}
					else
					{
						textAsset = (Resources.Load("Tables/" + InGameManager.LoadLevel) as TextAsset);
					}
					// The table is split only on '\n', and every read below advances the single
					// lineIndex, so the sections must appear in exactly this order.
					string[] lines = textAsset.text.Split(new char[]
					{
						'\n'
					});
					int lineIndex = 0;
					// Header layout: column count, row count, one skipped line, then an optional
					// line starting with '#' whose remainder is the mission count ("#2" gives 2).
					// When that line is present toAdd becomes 7; otherwise toAdd keeps its current
					// value.
					this.numberOfColumns = int.Parse(lines[lineIndex++]);
					this.numberOfRows = int.Parse(lines[lineIndex++]);
					lineIndex++;
					if (lines[lineIndex].Contains("#"))
					{
						this.numberOfMissions = int.Parse(lines[lineIndex++].Remove(0, 1));
						this.toAdd = 7;
					}
					int rowIndex = 0;
					for (int sourceRow = this.numberOfRows - 1; sourceRow >= 0; sourceRow--)
					{
						string text = lines[this.numberOfRows + this.toAdd - lineIndex];
						lineIndex++;
						for (int column = 0; column < this.numberOfColumns; column++)
						{
							// Cells marked 'M', 'D' or 'N' get no regular gem; any other character
							// creates one outside the board and sends it back in with
							// MoveBackRestart.
							if (text[column] != 'M' && text[column] != 'D' && text[column] != 'N')
							{
								GemScript component = (UnityEngine.Object.Instantiate(this.gemObject, InGameManager.pozitionOutside, Quaternion.identity) as GameObject).GetComponent<GemScript>();
								component.transform.parent = this.gemHolder;
								component.placeInMatrix = new Vector2((float)column, (float)rowIndex);
								component.targetPlaceInMatrix = new Vector2((float)column, (float)rowIndex);
								component.moving = false;
								component.speed = InGameManager.fallingSpeed;
								component.moveDirection = new Vector2(0f, -1f);
								component.Path = null;
								component.MoveBackRestart();
								int color = UnityEngine.Random.Range(0, this.numberOfDifferentColors);
								int sameColorCount;
								// The colour is re-drawn from DecideDropColor until fewer than two
								// of the up to four checked neighbours (two to the left, two
								// below) share it. Example: left neighbours red and blue with a
								// red gem below gives a count of 2, so red is rejected.
								do
								{
									sameColorCount = 0;
									color = this.DecideDropColor();
									if (column - 1 >= 0)
									{
										if (this.mainMatrix[column - 1, rowIndex] != null && (int)this.mainMatrix[column - 1, rowIndex].typeOfGem.GemColor == color)
										{
											sameColorCount++;
										}
										if (column - 2 >= 0 && this.mainMatrix[column - 2, rowIndex] != null && (int)this.mainMatrix[column - 2, rowIndex].typeOfGem.GemColor == color)
										{
											sameColorCount++;
										}
									}
									if (rowIndex - 1 >= 0)
									{
										if (this.mainMatrix[column, rowIndex - 1] != null && (int)this.mainMatrix[column, rowIndex - 1].typeOfGem.GemColor == color)
										{
											sameColorCount++;
										}
										if (rowIndex - 2 >= 0 && this.mainMatrix[column, rowIndex - 2] != null && (int)this.mainMatrix[column, rowIndex - 2].typeOfGem.GemColor == color)
										{
											sameColorCount++;
										}
									}
								}
								while (sameColorCount >= 2);
								// The chosen colour and the cell's table character are handed to
								// OfarbajSe before the gem is stored in mainMatrix.
								component.OfarbajSe(color, text[column].ToString());
								this.mainMatrix[column, rowIndex] = component;
								// foundContagious is only ever set to true by this method, never
								// cleared here.
								if (component.typeOfGem.GemType == GemTypeEnum.Contagious)
								{
									this.foundContagious = true;
								}
							}
							else if (this.rotateDeadDig)
							{
								// With rotateDeadDig, 'M', 'D' and 'N' cells instead get a gem
								// placed directly at its cell position, with no MoveBackRestart
								// call and a colour from DecideDropColor with no neighbour check.
								GemScript component2 = (UnityEngine.Object.Instantiate(this.gemObject, new Vector3((float)column, (float)rowIndex, 0f), Quaternion.identity) as GameObject).GetComponent<GemScript>();
								component2.transform.parent = this.gemHolder;
								component2.placeInMatrix = new Vector2((float)column, (float)rowIndex);
								component2.targetPlaceInMatrix = new Vector2((float)column, (float)rowIndex);
								component2.moving = false;
								component2.speed = InGameManager.fallingSpeed;
								component2.moveDirection = new Vector2(0f, -1f);
								component2.Path = null;
								int deadColor = this.DecideDropColor();
								component2.OfarbajSe(deadColor, text[column].ToString());
								this.mainMatrix[column, rowIndex] = component2;
							}
						}
						rowIndex++;
					}
					// Plays the DeadHolder animation for every cell, using the index column + row
					// * numberOfRows: column 2, row 3 on a 9-row board gives "DeadHolder29". Each
					// such object must exist and be active, or Find returns null and the call
					// throws.
					if (this.rotateDeadDig)
					{
						for (int holderRow = 0; holderRow < this.numberOfRows; holderRow++)
						{
							for (int holderColumn = 0; holderColumn < this.numberOfColumns; holderColumn++)
							{
								GameObject.Find("DeadHolder" + (holderColumn + holderRow * this.numberOfRows)).GetComponent<Animation>().Play();
							}
						}
					}
					// Skips four lines that follow the board rows.
					lineIndex++;
					lineIndex++;
					lineIndex++;
					lineIndex++;
					// For each mission the lines of its type are consumed in this order: points 1,
					// collect 1, rocket 1, dig 2, balance 2, battle 5 plus a prefab name, 2 more
					// and a rescue grid, then a jelly grid, a bring-down line plus grid, and the
					// optional trailing block. The default enum value counts as points.
					for (int mission = 0; mission < this.numberOfMissions; mission++)
					{
						if (this.typeOfGame[mission] == GameTypes.PointsTurns || this.typeOfGame[mission] == default(GameTypes))
						{
							lineIndex++;
						}
						if (this.typeOfGame[mission] == GameTypes.CollectTurns || this.typeOfGame[mission] == GameTypes.CollectTime)
						{
							lineIndex++;
						}
						if (this.typeOfGame[mission] == GameTypes.RocketTurns || this.typeOfGame[mission] == GameTypes.RocketTime)
						{
							lineIndex++;
						}
						if (this.typeOfGame[mission] == GameTypes.DigTurns || this.typeOfGame[mission] == GameTypes.DigTime)
						{
							lineIndex++;
							lineIndex++;
						}
						if (this.typeOfGame[mission] == GameTypes.BalanceTurns || this.typeOfGame[mission] == GameTypes.BalanceTime)
						{
							lineIndex++;
							lineIndex++;
						}
						if (this.typeOfGame[mission] == GameTypes.BattleTurns || this.typeOfGame[mission] == GameTypes.BattleTime)
						{
							// saveOnScreen restarts at 0 and sums every digit of the rescue grid
							// below.
							this.saveOnScreen = 0;
							lineIndex++;
							lineIndex++;
							lineIndex++;
							lineIndex++;
							lineIndex++;
							string name = lines[lineIndex];
							lineIndex++;
							lineIndex++;
							bool rescueSpawned = false;
							// Unity names instantiated copies with a "(Clone)" suffix, so this
							// finds and destroys the rescue object from the previous attempt
							// before a new one is spawned.
							if (GameObject.Find(name + "(Clone)") != null)
							{
								UnityEngine.Object.Destroy(GameObject.Find(name + "(Clone)"));
							}
							for (int rescueRow = this.numberOfRows - 1; rescueRow >= 0; rescueRow--)
							{
								string text2 = lines[lineIndex];
								lineIndex++;
								for (int rescueColumn = 0; rescueColumn < this.numberOfColumns; rescueColumn++)
								{
									// Only the first non-'0' cell spawns the prefab loaded from
									// Resources by name, at (column, row, 10), because subtracting
									// Vector3.back * 5 adds 5 to z. Each non-'0' digit is also set
									// on that cell's gem and added to saveOnScreen, so a '2' adds
									// 2.
									if (text2[rescueColumn] != '0')
									{
										if (!rescueSpawned)
										{
											rescueSpawned = true;
											this.toRescue = (UnityEngine.Object.Instantiate(Resources.Load(name)) as GameObject);
											this.toRescue.transform.position = new Vector3((float)rescueColumn, (float)rescueRow, 5f) - Vector3.back * 5f;
										}
										// The gem at this cell in mainMatrix must exist; a rescue
										// digit on a cell left empty by the board grid would throw
										// here.
										this.mainMatrix[rescueColumn, rescueRow].SetSaveItem(int.Parse(text2[rescueColumn].ToString()));
										this.saveOnScreen += int.Parse(text2[rescueColumn].ToString());
									}
								}
							}
						}
						// Rocket and collect totals return to their configured values on every
						// mission pass.
						this.totalRemainingRocket = this.totalRocket;
						this.totalRemaining = this.totalCollect;
						if (this.typeOfGame[mission] == GameTypes.JellyTime || this.typeOfGame[mission] == GameTypes.JellyTurns)
						{
							// Jelly counts are rebuilt from the grid: each non-'0' digit d creates
							// a piece with OfarbajSe(7, 12 + d) and adds d to totalJelly, so a row
							// "0120" creates two pieces worth 1 and 2, for a total of 3.
							this.totalJelly = 0;
							this.jellyMatrix = new GemScript[this.numberOfColumns, this.numberOfRows];
							rowIndex = this.numberOfRows - 1;
							for (int jellyRow = this.numberOfRows - 1; jellyRow >= 0; jellyRow--)
							{
								string text3 = lines[lineIndex];
								lineIndex++;
								for (int jellyColumn = 0; jellyColumn < this.numberOfColumns; jellyColumn++)
								{
									if (text3[jellyColumn].ToString() != "0")
									{
										GemScript component3 = (UnityEngine.Object.Instantiate(this.gemObject, InGameManager.pozitionOutside, Quaternion.identity) as GameObject).GetComponent<GemScript>();
										component3.transform.parent = this.gemHolder;
										component3.placeInMatrix = new Vector2((float)jellyColumn, (float)rowIndex);
										component3.targetPlaceInMatrix = new Vector2((float)jellyColumn, (float)rowIndex);
										component3.toMove = (component3.moving = false);
										component3.speed = InGameManager.fallingSpeed;
										component3.moveDirection = new Vector2(0f, -1f);
										component3.Path = null;
										component3.OfarbajSe(7, 12 + int.Parse(lines[lineIndex - 1][jellyColumn].ToString()));
										component3.name = "Jelly";
										// Layer 2 is Unity's built-in Ignore Raycast layer, so
										// jelly pieces are excluded from raycasts that use the
										// default layer mask.
										component3.gameObject.layer = 2;
										this.jellyMatrix[jellyColumn, rowIndex] = component3;
										this.totalJelly += int.Parse(lines[lineIndex - 1][jellyColumn].ToString());
										component3.MoveBackRestart();
									}
								}
								// startJelly and the jelly HUD are rewritten after each row, so
								// they hold the full total once the last row is read.
								this.startJelly = this.totalJelly;
								this.jellyInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.totalJelly;
								this.jellyInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
								rowIndex--;
							}
						}
						// Bring-down data is one skipped line and then a grid where 'S' sets a
						// column's start row and 'E' its end row. Rows are read from the top index
						// down, so if a column has several of the same marker, the lowest row
						// wins.
						if (this.typeOfGame[mission] == GameTypes.BringDownTurns || this.typeOfGame[mission] == GameTypes.BringDownTime)
						{
							lineIndex++;
							for (int bringDownRow = this.numberOfRows - 1; bringDownRow >= 0; bringDownRow--)
							{
								string text4 = lines[lineIndex];
								lineIndex++;
								for (int bringDownColumn = 0; bringDownColumn < this.numberOfColumns; bringDownColumn++)
								{
									if (text4[bringDownColumn] == 'S')
									{
										this.bringDownStartPos[bringDownColumn] = bringDownRow;
									}
									else if (text4[bringDownColumn] == 'E')
									{
										this.bringDownEndPos[bringDownColumn] = bringDownRow;
									}
								}
							}
						}
						// Optional trailing section. Any exception from a missing line or a bad
						// number is swallowed by the empty catch, so values parsed before the
						// failure stay set and later ones keep their previous values. Parsing
						// resumes from lineIndex on the next mission pass.
						try
						{
							if (lines.Length > lineIndex)
							{
								// The invariant culture makes "0.25" parse the same on every
								// device locale; text that is not a number gives 0. The line after
								// it is skipped.
								if (!float.TryParse(lines[lineIndex++], NumberStyles.Number, CultureInfo.InvariantCulture, out this.gemFallProbability))
								{
									this.gemFallProbability = 0f;
								}
								lineIndex++;
								if (lines.Length > lineIndex && lines.Length > lineIndex)
								{
									if (!int.TryParse(lines[lineIndex++], out this.bombDefault))
									{
										this.bombDefault = 0;
									}
									if (lines.Length > lineIndex)
									{
										// Bomb grid: two characters per column, top row first.
										// "00" means no bomb; any other pair is parsed as a number
										// and passed to ActivateBombWithoutEndGameCheck, so "0012"
										// leaves column 0 alone and gives column 1 the value 12.
										for (int bombRow = this.numberOfRows - 1; bombRow >= 0; bombRow--)
										{
											string text = lines[lineIndex];
											lineIndex++;
											for (int bombColumn = 0; bombColumn < this.numberOfColumns; bombColumn++)
											{
												if ((text[2 * bombColumn].ToString() + string.Empty + text[2 * bombColumn + 1]).ToString() != "00")
												{
													this.mainMatrix[bombColumn, bombRow].ActivateBombWithoutEndGameCheck(int.Parse(string.Concat(new object[]
													{
														text[2 * bombColumn],
														string.Empty,
														text[2 * bombColumn + 1]
													})));
												}
											}
										}
									}
									// Rocket entries are "a:b" pairs separated by '$', and the
									// last split element is dropped, so a trailing '$' is
									// expected: "3:5$4:-1$" gives (3,5) and (4,-1). The array has
									// one slot per column, so more entries than columns throw and
									// end the block.
									string[] rocketEntries = lines[lineIndex++].Split(new char[]
									{
										'$'
									});
									this.rocketPositions = new Vector2[this.numberOfColumns];
									for (int rocketIndex = 0; rocketIndex < rocketEntries.Length - 1; rocketIndex++)
									{
										this.rocketPositions[rocketIndex] = new Vector2(float.Parse(rocketEntries[rocketIndex].Split(new char[]
										{
											':'
										})[0], CultureInfo.InvariantCulture), (rocketEntries[rocketIndex].Split(new char[]
										{
											':'
										})[1] == "-1") ? -1f : float.Parse(rocketEntries[rocketIndex].Split(new char[]
										{
											':'
										})[1], CultureInfo.InvariantCulture));
									}
									if (lines.Length > lineIndex)
									{
										// rocketRate and chameleonRate fall back to 0 when
										// unparsable, and the rocket helper state is reset between
										// the two reads.
										if (!float.TryParse(lines[lineIndex++], NumberStyles.Number, CultureInfo.InvariantCulture, out this.rocketRate))
										{
											this.rocketRate = 0f;
										}
										this.setRocket = false;
										this.speedUpRocket = 0f;
										this.rocketTurnHelper = false;
										if (lines.Length > lineIndex && !float.TryParse(lines[lineIndex++], NumberStyles.Number, CultureInfo.InvariantCulture, out this.chameleonRate))
										{
											this.chameleonRate = 0f;
										}
									}
								}
							}
						}
						catch
						{
						}
						// Balance missions call AnimateCollectGem once their table data has been
						// read.
						if (this.typeOfGame[mission] == GameTypes.BalanceTime || this.typeOfGame[mission] == GameTypes.BalanceTurns)
						{
							this.AnimateCollectGem();
						}
						// The dig HUD is reset again after parsing, showing zero progress against
						// digLevel.
						if (this.typeOfGame[mission] == GameTypes.DigTime || this.typeOfGame[mission] == GameTypes.DigTurns)
						{
							this.digInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
							this.digInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.digLevel;
						}
					}
					// GameCountDown is started by name so the StopCoroutine calls by name at the
					// top of this method can stop it.
					if (this.IsTimeMission())
					{
						this.StartCoroutine("GameCountDown");
					}
					if (this.LevelTypeContains(GameTypes.RocketTurns) && this.LevelTypeContains(GameTypes.RocketTime))
					{
						this.rocketInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
						this.rocketInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + this.totalRocket;
					}
					// After a half-second pause the new board becomes playable: the special count
					// is cleared, the make button enabled, input and chain checking turned back
					// on, the win and end flags cleared, and available moves checked on the new
					// layout.
					yield return new WaitForSeconds(0.5f);
					this.numberOfSpecial = 0;
					this.EnableMake();
					InGameManager.allowMove = true;
					InGameManager.endOfGame = false;
					this.checkChains = true;
					InGameManager.win = false;
					this.infectOnlyOne = false;
					this.CheckForAvaiableMoves();
					// The restarting guard is released only after the last pause and the start
					// animations, so a restart requested during any of these waits does not
					// rebuild the board.
					yield return new WaitForSeconds(0.5f);
					this.playerCharHolder.GetComponent<Animation>().Play("STANDStartgameplay");
					this.playerCharHolder.GetComponent<Animation>().PlayQueued("STANDidlegameplay");
					this.restarting = false;
				}
			}
		}
	}
}
