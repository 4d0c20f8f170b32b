/*
 * Runs the end of a level: the win check, the win sequence, the fail screen, paying to continue,
 * and the friends leaderboard, brag pop-up and gift buttons shown on the result panel. CheckWin
 * tests every active mission and, on success, calls AnimateEndWin, which starts
 * AnimateEndWinCoroutine. That coroutine spends the leftover moves or seconds on random gems,
 * fires every remaining special gem, then opens either the finished HUD or the mystery boxes. On a
 * loss, RealFail opens the same levelFinished panel and fills it through SortAndListFriends, which
 * can open the brag pop-up through BragToFriend. Most UI is reached by fixed child-index paths, so
 * reordering those hierarchies breaks these methods.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using ArabicSupport;
using UnityEngine.SceneManagement;
namespace MyNamespace
{

	public partial class InGameManager : MonoBehaviour
	{
		/// <summary>
		/// Posts the brag for toBragTo, which BragToFriend sets, and sends the text after the first
		/// underscore of LoadLevel, so "Level_12" sends "12". If both flags are set, Facebook is
		/// used.
		/// </summary>
		public void PublishBrag()
		{
			bragToFriendHolder.Animator().SetBool("IsOpen", false);
			if(toBragTo.facebookUser)
			{
				FaceBookManager.activeObject.BragOnFriendsWall(toBragTo.facebookID, LoadLevel.Split(new char[] {'_'})[1]);
			}
			else if(toBragTo.googleUser)
			{
				GoogleManager.activeObject.BragOnFriendsWall(toBragTo.googleID, LoadLevel.Split(new char[] {'_'})[1]);
			}
		}

		/// <summary>
		/// Only closes the pop-up. toBragTo is kept until the next BragToFriend call.
		/// </summary>
		public void CloseBrag()
		{
			bragToFriendHolder.Animator().SetBool("IsOpen", false);
		}

		/// <summary>
		/// Only Facebook friends get the pop-up; other friends are ignored. Under
		/// GetChild(1).GetChild(0).GetChild(0), child 0 holds the title, child 1 the share button
		/// text, and child 2 the two portraits: its child 1 is the current user and its child 0 is
		/// the friend.
		/// </summary>
		private void BragToFriend(GameUser friend)
		{
			if(friend.facebookUser)
			{
				toBragTo = friend;
				bragToFriendHolder.SetActive(true);
				bragToFriendHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetChild(0).Text().text = LanguageManager.shareText;
				bragToFriendHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).Text().text = LanguageManager.passedAllFriendsText;
				bragToFriendHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetChild(0).Image().sprite = App42Manager.Instance.userSprite;
				bragToFriendHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetChild(1).Text().text = App42Manager.Instance.userName;
				bragToFriendHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetChild(0).Image().sprite = toBragTo.sprite;
				bragToFriendHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetChild(1).Text().text = toBragTo.name;
				// Starts the portrait animation and then opens the panel. toBragTo must already be
				// set, because PublishBrag reads it later.
				bragToFriendHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).Animator().SetTrigger("Play");
				bragToFriendHolder.Animator().SetBool("IsOpen", true);
			}
		}

		/// <summary>
		/// Called through Invoke 0.5 s after RealFail closes the box, so the close animation can
		/// play before the object is deactivated.
		/// </summary>
		private void TurnOffLowsyBox()
		{
			lowsyBoxHolder.SetActive(false);
		}

		/// <summary>
		/// Finds the row button by the "Button_" + id name that SortAndListFriends gives it.
		/// GameObject.Find only returns active objects, so the leaderboard row must be showing.
		/// </summary>
		public void SendGift(string id)
		{
			App42Manager.Instance.SendGift(id);
			GameObject.Find("Button_" + id).Button().enabled = false;
			GameObject.Find("Button_" + id).Image().enabled = false;
			GameObject.Find("Button_" + id).transform.GetChild(0).Text().enabled = false;
			// Plays the Animation on child 5 of the row, a sibling of the send button.
			GameObject.Find("Button_" + id).transform.parent.GetChild(5).GetComponent<Animation>().Play();
		}

		/// <summary>
		/// The last child of rowHolder is the invite row, so it is relabelled and kept, and every
		/// row before it is destroyed.
		/// </summary>
		private void RemoveFriendList()
		{
			Transform rowHolder = levelFinished.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0);
			rowHolder.GetChild(rowHolder.childCount-1).GetChild(0).GetChild(0).Text().text = LanguageManager.inviteText;
			// Destroy takes effect at the end of the frame, so childCount and the indices stay the
			// same while this loop runs.
			for (int i = 0; i < rowHolder.childCount-1; i++) 
			{
				Destroy(rowHolder.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// Builds the leaderboard for lvl from the friends in lista, a "sheep" entry holding the
		/// enemy score, and the local player ("Uzer"). Every entry stores its score under the key
		/// "levelData_Stars" + lvl, because the sort and the rows read that key. The first ten
		/// entries fill reused or newly created rows, and rows left over are destroyed.
		/// </summary>
		private void SortAndListFriends(List<GameUser> lista, string lvl)
		{
			// Enemy and Gate levels have no leaderboard, so the whole row holder is hidden.
			if(LoadLevel.Contains("Enemy") || LoadLevel.Contains("Gate"))
			{
				levelFinished.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);	
				return;
			}

			GameUser sheep = new GameUser();
			sheep.objectID = "sheep";
			sheep.name = GlobalVariables.enemyName;
			sheep.sprite = sheepTexture;
			sheep.levelsInfo = new Dictionary<string, ScoreAndStars>();
			ScoreAndStars sheepScore = new ScoreAndStars();
			// The number after the underscore picks the enemy score, counting from one: "Level_5"
			// reads enemyScores[4].
			sheepScore.score = LevelsManager.activeObject.enemyScores[int.Parse(lvl.Split(new char[] {'_'})[1]) - 1];
			sheepScore.stars = 1;
			sheep.levelsInfo.Add("levelData_Stars" + lvl, sheepScore); 
			if(lista == null)
			{
				lista = new List<GameUser>();
			}
			lista.Add(sheep);

			// The player is listed only when the stored highScore is zero or more.
			if(LevelsManager.activeObject.levelsList[lvl].highScore >= 0)
			{
				GameUser user = new GameUser();
				user.objectID = "Uzer";
                if (App42Manager.Instance.InUsage)
                {
                    user.name = App42Manager.Instance.userName;
                    if(App42Manager.Instance.userSprite!=null)
                    {
                        user.sprite = App42Manager.Instance.userSprite;
                    }
                    else
                    {
                        user.sprite = defaultUserSprite;
                    }
                } else
                {
                    user.name = "User";
                    user.sprite = defaultUserSprite;
                }
				
				user.levelsInfo = new Dictionary<string, ScoreAndStars>();
				ScoreAndStars st = new ScoreAndStars();
				st.score = LevelsManager.activeObject.levelsList[lvl].highScore;
				st.stars = LevelsManager.activeObject.levelsList[lvl].starsNumber;
				user.levelsInfo.Add("levelData_Stars" + lvl, st);
				if(lista == null)
				{
					lista = new List<GameUser>();
				}
				lista.Add(user);
			}

			int num = 0;
			// Row children are laid out as 0 avatar, 1 rank, 2 score, 3 name and 4 send button.
			// The last child is the invite row.
			Transform rowHolder = levelFinished.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0);

			rowHolder.transform.FindChild("FriendInvite").GetChild(0).GetChild(0).Text().text = LanguageManager.inviteText;
            if (lista != null)
            {
                // Scores are sorted highest first. The sheep entry is always in the list, so when
                // the player is present there are at least two entries and index 1 exists.
                List<GameUser> lstsorted = lista.OrderByDescending(o => o.levelsInfo["levelData_Stars" + lvl].score).ToList();
                if(App42Manager.Instance.InUsage)
                {
                    // The brag is offered only when the player is now first. It goes to the next
                    // entry that is not the sheep, and only if that entry's score beats
                    // oldHighScore. Example: player 900, friend 800, oldHighScore 700 gives 800 >
                    // 700, so the friend gets a brag.
                    if(lstsorted[0].objectID=="Uzer")
                    {
						if(lstsorted[1].objectID == "sheep")
						{
							if(lstsorted.Count > 2)
							{
								var koji=lstsorted[2].levelsInfo["levelData_Stars" + lvl];
								if(koji.score>oldHighScore)
								{
									BragToFriend(lstsorted[2]);
								}
							}
						} else
						{
							var koji=lstsorted[1].levelsInfo["levelData_Stars" + lvl];
							if(koji.score>oldHighScore)
							{
								BragToFriend(lstsorted[1]);
							}
						}
                    }
                }
                // At most ten rows are shown, whatever the list length.
                int mymax = lstsorted.Count;
                if (mymax > 10)
                {
                    mymax = 10;
                }
				for (int j = 0; j < mymax; j++)
				{
					GameUser friend = lstsorted[j];
					// When every existing row before the invite row is used, a "Friend_1" prefab
					// is loaded and placed at index num, so the invite row stays last.
					if(rowHolder.childCount - 1 <= num)
					{
						GameObject go = Instantiate(Resources.Load("Friend_1")) as GameObject;
						go.transform.SetParent(rowHolder);
						go.transform.SetSiblingIndex(num);
						go.transform.localScale = Vector3.one;
						go.transform.localPosition = Vector3.zero;
					}
					rowHolder.GetChild(num).GetChild(1).Text().text = (num + 1).ToString();
					rowHolder.GetChild(num).GetChild(2).Text().text = friend.levelsInfo["levelData_Stars" + lvl].score.ToString();
					rowHolder.GetChild(num).GetChild(3).Text().text = friend.name.ToString();

					// Rows are reused between listings, so the colour is reset to white before the
					// player's row is marked yellow.
					rowHolder.GetChild(num).Image().color = Color.white;
					if(friend.objectID == "Uzer")
					{
						rowHolder.GetChild(num).Image().color = Color.yellow;
						rowHolder.GetChild(num).GetChild(0).Image().sprite = friend.sprite;
						rowHolder.GetChild(num).GetChild(4).Button().enabled = false;
						rowHolder.GetChild(num).GetChild(4).Image().enabled = false;
						rowHolder.GetChild(num).GetChild(4).GetChild(0).Text().enabled = false;
					}
					else if(friend.objectID == "sheep")
					{
						rowHolder.GetChild(num).GetChild(0).Image().sprite = friend.sprite;
						rowHolder.GetChild(num).GetChild(4).Button().enabled = false;
						rowHolder.GetChild(num).GetChild(4).Image().enabled = false;
						rowHolder.GetChild(num).GetChild(4).GetChild(0).Text().enabled = false;

					}
					else
					{
						rowHolder.GetChild(num).GetChild(0).Image().sprite = friend.sprite;
						rowHolder.GetChild(num).GetChild(4).Button().enabled = true;
						rowHolder.GetChild(num).GetChild(4).Image().enabled = true;
						rowHolder.GetChild(num).GetChild(4).GetChild(0).Text().enabled = true;
						var id=friend.objectID;
						// The gift button is hidden when the friend's id is in
						// RequestManager.removeId or giftLeft is zero or less. The button name is
						// set in both branches because SendGift finds the button by that name.
						if(RequestManager.removeId.Contains(id) || RequestManager.giftLeft <= 0)
						{
							rowHolder.GetChild(num).GetChild(4).Button().enabled = false;
							rowHolder.GetChild(num).GetChild(4).Image().enabled = false;
							rowHolder.GetChild(num).GetChild(4).GetChild(0).Text().enabled = false;
							rowHolder.GetChild(num).GetChild(4).name = "Button_" + id;
						}
						else
						{
							rowHolder.GetChild(num).GetChild(4).Button().enabled = true;
							rowHolder.GetChild(num).GetChild(4).Image().enabled = true;
							rowHolder.GetChild(num).GetChild(4).GetChild(0).Text().enabled = true;
							rowHolder.GetChild(num).GetChild(4).name = "Button_" + id;
							rowHolder.GetChild(num).GetChild(4).Button().onClick.AddListener(() => this.SendGift(id));
						}
						rowHolder.GetChild(num).GetChild(4).GetChild(0).Text().text = LanguageManager.sendText;
					}
					num++;
				}
			}

			// Removes rows left from an earlier, longer listing, up to but not including the
			// invite row.
			for (int j = num; j < rowHolder.childCount - 1; j++)
			{
				Destroy(rowHolder.GetChild(j).gameObject);
			}
		}

        /// <summary>
        /// Shows the fail result: an ad, the loser sound and pose, the levelFinished panel and an
        /// analytics event. It then fills the leaderboard or clears it, and sets the fail texts and
        /// the star display for the level's saved star count.
        /// </summary>
        private void RealFail()
        {
			skipAdAfterPause = true;
			AdManager.activeObject.ShowLevelAd();
			if (SoundManager.SoundOn)
				soundLooser.GetComponent<AudioSource>().Play();

			playerCharHolder.GetComponent<Animation>().Play("STANDLooser");
			lowsyBoxHolder.Animator().SetBool("IsOpen", false);
			Invoke("TurnOffLowsyBox", 0.5f);

			levelFinished.SetActive(true);
			AnalyticsManager.LevelFailed(LoadLevel, startStars);
			levelFinished.Animator().SetBool("IsOpen", true);

			// On Level_19, a loss while the level has zero saved stars stores the "firstLost"
			// preference right away. It also hides one panel element while "Weapon01" is still
			// locked.
			if (LoadLevel == "Level_19")
			{
				if (LevelsManager.activeObject.levelsList[InGameManager.LoadLevel].starsNumber <= 0)
				{
					PlayerPrefs.SetInt("firstLost", 1);
					PlayerPrefs.Save();
					if (!ArmoryScript.activeObject.items["Weapon01"].unlocked)
					{
						levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(1).gameObject.SetActive(false);
					}
				}
			}

			// Only names with exactly one underscore, such as "Level_7", get a leaderboard. Other
			// names clear it through RemoveFriendList.
			if(LoadLevel.Split(new char[] {'_'}).Length == 2)
			{

                if (App42Manager.Instance.InUsage)
                {
                    // Only friends who have a positive score stored for this level are kept. lst
                    // stays null if none qualify, and SortAndListFriends then creates the list
                    // itself.
                    List<GameUser> lst = null;
                    if(App42Manager.Instance.FriendsList!=null)
                    {
                        foreach (var item in App42Manager.Instance.FriendsList)
                        {
                            if (item.levelsInfo != null)
                            {
                                if (item.levelsInfo.ContainsKey("levelData_Stars" + LoadLevel))
                                {
                                    if (item.levelsInfo["levelData_Stars" + LoadLevel].score > 0)
                                    {
                                        if (lst == null)
                                        {
                                            lst = new List<GameUser>();
                                        }
                                        lst.Add(item);
                                    }
                                }
                            }
                        }
                    }

                    SortAndListFriends(lst, LoadLevel);
                }
                else
                {
                    // Without App42Manager in use, null is passed, so only the sheep and the local
                    // player can be listed.
                    SortAndListFriends(null, LoadLevel);
                }
			}
			else
			{
				RemoveFriendList();
			}


			levelFinished.transform.GetChild(1).GetChild(1).GetChild(1).Text().text = string.Empty;
			levelFinished.transform.GetChild(1).GetChild(1).GetChild(5).Text().text = LanguageManager.failText;
			levelFinished.transform.GetChild(1).GetChild(1).GetChild(6).Text().text = string.Empty;
            if ((!LoadLevel.Contains("Enemy")) && (!LoadLevel.Contains("Gate")))
            {
                if (LevelsManager.activeObject.levelsList[InGameManager.LoadLevel].moreStars)
                {
                    levelFinished.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(2).gameObject.SetActive(true);
                    levelFinished.transform.GetChild(1).GetChild(1).GetChild(0).GetChild(1).gameObject.SetActive(true);
                }

                // starsNumber 2 hides child 1 of GetChild(2), and starsNumber 3 hides children 1
                // and 2 of GetChild(3).
                if (LevelsManager.activeObject.levelsList[InGameManager.LoadLevel].starsNumber == 2)
                {
                    levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).GetChild(1).gameObject.SetActive(false);
                }

                if (LevelsManager.activeObject.levelsList[InGameManager.LoadLevel].starsNumber == 3)
                {
                    levelFinished.transform.GetChild(1).GetChild(1).GetChild(3).GetChild(1).gameObject.SetActive(false);
                    levelFinished.transform.GetChild(1).GetChild(1).GetChild(3).GetChild(2).gameObject.SetActive(false);
                }
                // The star images under GetChild(2) follow starsNumber: 1 enables child 2, 2
                // enables children 2 and 0, and 3 enables all three.
                if (LevelsManager.activeObject.levelsList[InGameManager.LoadLevel].starsNumber == 1)
                {
                    levelFinished.transform.GetChild(1).GetChild(2).GetChild(2).Image().enabled = true;
                }
                if (LevelsManager.activeObject.levelsList[InGameManager.LoadLevel].starsNumber == 2)
                {
                    levelFinished.transform.GetChild(1).GetChild(2).GetChild(2).Image().enabled = true;
                    levelFinished.transform.GetChild(1).GetChild(2).GetChild(0).Image().enabled = true;
                }
                if (LevelsManager.activeObject.levelsList[InGameManager.LoadLevel].starsNumber == 3)
                {
                    levelFinished.transform.GetChild(1).GetChild(2).GetChild(0).Image().enabled = true;
                    levelFinished.transform.GetChild(1).GetChild(2).GetChild(1).Image().enabled = true;
                    levelFinished.transform.GetChild(1).GetChild(2).GetChild(2).Image().enabled = true;
                }
            }
        }

        public void ContinuePlaying()
        {
            // ReduceCoins returns false when the price can't be paid, and the in-app store opens
            // instead.
            if(CoinsManager.activeObject.ReduceCoins(GlobalVariables.continueLevelPrice))
            {
                readyToFinish = false;
                tableFillWithoutMove = 0;

                // After a loop death, moving is allowed again and oneMove is set, then the flag is
                // cleared.
                if(killedByLoop)
                {
                    allowMove = true;
                    oneMove = true;
                    killedByLoop = false;
                }

                // Only the first matching cause is handled. A failed scale is rebalanced first;
                // otherwise a turn mission with 0 moves gets 5 more, or a time mission with 0
                // seconds gets 15 more and its countdown restarts.
                if (scaleLevelFail)
                {
                    BalanceScale();
                    scaleLevelFail = false;
                    scaleFailLeft = false;
                    AnimateCollectGem();
                }
                else if (IsTurnMission() && movesRemaining == 0)
                {
                    movesRemaining += 5;
                    movesText.text = movesRemaining.ToString();

                }
                else if (IsTimeMission() && secondsRemaining == 0)
                {
                    secondsRemaining += 15;
                    // The countdown is started by its string name, which lets AnimateEndWin stop
                    // it with StopCoroutine("GameCountDown").
                    StartCoroutine("GameCountDown");
                }

                if (IsBattleLevel(false))
                {
                    enemyChar.Animator().SetTrigger("Restart");
                    playerChar.Animator().SetTrigger("Restart");
                }
                // Setting checkHoles makes the board checks run again once play resumes.
                checkHoles = true;
                PopUpGet5Turns.Animator().SetBool("IsOpen", false);
                paused = false;
                endOfGame = false;

                // The coin cost is logged as a negative amount.
                AnalyticsManager.ResourcesEvent(-GlobalVariables.continueLevelPrice, "ContinueLevel", "ContinueLevel: InGame");

                if (LevelTypeContains(GameTypes.BalanceTime) || LevelTypeContains(GameTypes.BalanceTurns))
                {
                    balanceAnim.GetComponent<Animation>().Stop();

                    // The balance animation is frozen at its midpoint: speed 0 holds the frame,
                    // and normalizedTime 0.5 is halfway through.
                    balanceAnim.GetComponent<Animation>()["BalanceProgress"].speed = 0.0f;
                    balanceAnim.GetComponent<Animation>()["BalanceProgress"].normalizedTime = 0.5f;
                    balanceAnim.GetComponent<Animation>().Play("BalanceProgress");
                }
            }
            else
            {
                OpenInApp();
            }
        }

        // The out-of-moves pop-up declined: the level is lost (a life, then the consolation boxes or "Failed!").
        public void CloseContinuePlaying()
        {
            PopUpGet5Turns.Animator().SetBool("IsOpen", false);
            endOfGame = false;
            KilledByEnemy();
        }

		/// <summary>
		/// Looks only at the first numberOfMissions entries of typeOfGame. It returns false early
		/// if numberOfMissions is larger than the array.
		/// </summary>
		public bool LevelTypeContains(GameTypes tip)
		{
			for (int i = 0; i < numberOfMissions; i++)
			{
				if (i >= typeOfGame.Length)
					return false;

				if (typeOfGame[i] == tip)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true only if every active mission is complete. Example: CollectTurns with
		/// totalRemaining 0 and JellyTurns with totalJelly 3 gives false. A true result starts
		/// AnimateEndWin as a side effect, and the check always fails while endOfGame or restarting
		/// is set.
		/// </summary>
		private bool CheckWin()
		{
			if (endOfGame || restarting)
            {
                return false;
            }

			bool isWin = true;

			for (int i = 0; i < numberOfMissions; i++)
			{

				// In a tutorial level, running out of moves ends the scan with isWin still true,
				// so the level counts as won.
				if (tutorialOnThisLevel && movesRemaining == 0) 
				{
					break;
				}

				// In a tutorial level, reaching the score cap in a PointsTurns mission does not
				// count as a win here.
				if (typeOfGame[i] == GameTypes.PointsTurns && tutorialOnThisLevel && score >= levelScoreCap)
				{
					isWin = false;
					break;
				}

				switch (typeOfGame[i])
				{
					case GameTypes.PointsTurns:
						if (score < levelScoreCap)
						{
							isWin = false;
						}
						break;

					case GameTypes.PointsTime:
						if (score < levelScoreCap)
						{
							isWin = false;
						}
						break;

					case GameTypes.BringDownTurns:
						if (bringDownNumber > 0)
							isWin = false;
						break;

					case GameTypes.BringDownTime:
						if (bringDownNumber > 0)
							isWin = false;
						break;

					case GameTypes.CollectTurns:
						if (totalRemaining > 0)
							isWin = false;
						break;

					case GameTypes.CollectTime:
						if (totalRemaining > 0)
							isWin = false;
						break;

					case GameTypes.RocketTurns:
						if (totalRemainingRocket > 0)
							isWin = false;
						break;

					case GameTypes.RocketTime:
						if (totalRemainingRocket > 0)
							isWin = false;
						break;

					case GameTypes.JellyTurns:
						if (totalJelly > 0)
							isWin = false;
						break;

					case GameTypes.JellyTime:
						if (totalJelly > 0)
							isWin = false;
						break;

					case GameTypes.BalanceTurns:
						if (totalRemainingBalance > 0)
							isWin = false;
						break;

					case GameTypes.BalanceTime:
						if (totalRemainingBalance > 0)
							isWin = false;
						break;

					case GameTypes.DigTime:
						if (currentDigLevel > 0)
							isWin = false;
						break;

					case GameTypes.DigTurns:
						if (currentDigLevel > 0)
							isWin = false;
						break;

					// A battle is won only when enemyHP is 0 and saveOnScreen is 0.
					case GameTypes.BattleTurns:
						if (enemyHP > 0 || saveOnScreen > 0)
							isWin = false;
						break;

					case GameTypes.BattleTime:
						if (enemyHP > 0 || saveOnScreen > 0)
							isWin = false;
						break;


					default:
						break;
				}

				if (isWin == false)
                {
                    break;   
                }
			}
			if (isWin)
			{
				AnimateEndWin();
			}
			return isWin;
		}


		//animations

		private void PlayWinParticles()
		{
			// Moves the "WinBackground" particles to the "Wrist_R" object. Both are found by name
			// and must be active. It runs through Invoke, one second after the win starts.
			GameObject GO = GameObject.Find("WinBackground");
			GO.transform.position = GameObject.Find("Wrist_R").transform.position;
			GO.GetComponent<ParticleSystem>().Play();
		}
		/// <summary>
		/// The pose, the particles, the winner panel and stopping the countdown sound run on every
		/// call. The endOfGame guard lets the sound, the win flag and the coroutine start only
		/// once.
		/// </summary>
		private void AnimateEndWin()
		{
			playerCharHolder.GetComponent<Animation>().Play("STANDWinner");

			Invoke("PlayWinParticles", 1);

			winnerHolder.SetActive(true);
			winnerHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).Text().text = LanguageManager.wellDoneText;
			soundCountDown.GetComponent<AudioSource>().Stop();

			if (endOfGame)
			{
				return;
			}
			endOfGame = true;

			if (SoundManager.SoundOn)
				soundWinner.GetComponent<AudioSource>().Play();

			win = true;

			if (IsTimeMission())
			{
				Debug.Log("AAAAAAAAAAA animateendiwn");
				StopCoroutine("GameCountDown");
			}

            StartCoroutine("AnimateEndWinCoroutine");
        }

        private void StartDancing()
        {
            Invoke("StopDancing", 4f);
        }
        private void StopDancing()
        {
            
        }

		/// <summary>
		/// Plays the win sequence, then spends the leftover moves or seconds on random gems. Next
		/// it fires each remaining special gem in turn, and finally opens the result HUD or the
		/// mystery boxes.
		/// </summary>
		private IEnumerator AnimateEndWinCoroutine()
		{
			yield return new WaitForSeconds(0.3f);
            playerChar.Animator().SetTrigger("Win");

            Invoke("StartDancing", 3f);

            playerCharHolder.transform.GetChild (2).GetComponent<ParticleSystem> ().Play();

			StartCoroutine("PlayBombCameraAnimation");

			int preostaliPotezi = 0;

			if (IsTimeMission())
			{
				// Leftover seconds are turned into gems at one per three seconds plus one, with
				// integer truncation: 10 seconds gives 3 + 1 = 4 gems. preostaliPoteziNaKraju
				// keeps the raw seconds or moves.
				preostaliPotezi=(int)((float)secondsRemaining/3.0f) + 1;
                preostaliPoteziNaKraju = secondsRemaining;
			}
			else { 
                preostaliPotezi = movesRemaining;
                preostaliPoteziNaKraju = preostaliPotezi;
            }
            
			bool anotherBreaker = false;

            // Waits until all gems have stopped moving before spending the leftovers.
            while (movingGems.Count > 0)
            {
                yield return null;   
            }  

			// Battle levels skip the leftover spending.
			if (!IsBattleLevel(false) && preostaliPotezi != 0)
			{
				while (preostaliPotezi != 0)
				{
					bool nothing = true;

					// Each leftover starts from a random cell and scans onward, wrapping around,
					// for an unmarked NORMAL or Chameleon gem. That gem is marked, the counter
					// drops by one, and the HUD drops by one move or by three seconds, held at
					// zero.
					int randX = UnityEngine.Random.Range(0, numberOfColumns - 1);
					int randY = UnityEngine.Random.Range(0, numberOfRows - 1);

					for (int i = 0;i < numberOfColumns - 1;i++)
					{
						for (int j = 0;j < numberOfRows - 1;j++)
						{
							if (mainMatrix[randX, randY] != null && mainMatrix[randX, randY].markedForDestroy == false)
							{
								if (mainMatrix[randX, randY].typeOfGem.GemType == GemTypeEnum.NORMAL || mainMatrix[randX, randY].typeOfGem.GemType == GemTypeEnum.Chameleon)
								{
									nothing = false;
									preostaliPotezi--;
									if (IsTurnMission())
									{
										movesRemaining--;
										movesText.text = movesRemaining.ToString();
									}
									else
									{
										secondsRemaining -= 3;
										if(secondsRemaining < 0)
										{
											secondsRemaining = 0;
										}
										secondsText.text = secondsRemaining.ToString();
									}

									StartCoroutine("MarkCandy", mainMatrix[randX, randY]);

									yield return new WaitForSeconds(0.15f);
									// anotherBreaker carries the inner break out to the column
									// loop, so each leftover marks exactly one gem.
									anotherBreaker = true;
									break;
								}
							}

							randY = (randY + 1) % (numberOfRows - 1);
						}
						if (anotherBreaker == true)
						{
							anotherBreaker = false;
							break;
						}


						randX = (randX + 1) % (numberOfColumns - 1);
					}
					yield return new WaitForSeconds(0.05f);

					// If a whole scan finds no suitable gem, the remaining leftovers are dropped.
					if (nothing == true)
					{
						break;
					}

				}

				// After a 2 s pause, the HUD counter is set to "0" whatever is left.
				yield return new WaitForSeconds(2f);
				if(IsTurnMission())
				{
					movesText.text = "0";
				}
				else 
				{
					secondsText.text = "0";
				}
			}

			// Each pass starts the first special gem not yet checked as a one-gem chain and waits
			// until movingGems is empty and checkHoles is false. alreadyChecked stops a gem from
			// firing twice, and the loop ends when a full pass finds none.
			bool nothingFound = false;
			bool comboBraker = false;
			while (nothingFound == false)
			{
				nothingFound = true;
				for (int i = 0;i < numberOfColumns;i++)
				{
					for (int j = 0;j < numberOfRows;j++)
					{
						if (mainMatrix[i, j] != null && mainMatrix[i, j].markedForDestroy == false && mainMatrix[i, j].alreadyChecked == false)
						{
							if (mainMatrix[i, j].typeOfGem.IsSpecial() || mainMatrix[i, j].typeOfGem.IsSpecialMinor())
							{
								nothingFound = false;

								GemScript temp = mainMatrix[i, j];
	                            temp.moving = true;
		                        temp.chainSuccessful = true;
								temp.alreadyChecked = true;
								temp.numberInChain = 0;
		                        movingGems.Add(temp);

                                comboBraker = true;
								break;
							}
						}
					}
					if (comboBraker == true)
					{
						comboBraker = false;
						break;
					}
				}
                checkHoles = true;
                while (movingGems.Count != 0 || checkHoles)
                {
                    yield return new WaitForSeconds(.1f);
                    yield return null;
                }
                yield return null;
            }

			yield return new WaitForSeconds(0.2f);


			yield return new WaitForSeconds(0.7f);

			// For Enemy and Gate levels, oldstars equals startStars, so they always go straight to
			// the HUD.
			int oldstars = startStars;
			if((!LoadLevel.Contains("Enemy")) && (!LoadLevel.Contains("Gate")))
			{
				oldstars = LevelsManager.activeObject.levelsList[InGameManager.LoadLevel].starsNumber;
			}
			// Mystery boxes appear only when lvlNum is 7 or more and the saved star count differs
			// from startStars.
			if(lvlNum < 7 || oldstars == startStars) 
			{ 
				StartCoroutine(ActivateLevelFinishedHUD());
			}
			else
			{
				if (SoundManager.SoundOn)
	                soundShowGoodBox.GetComponent<AudioSource>().Play();
				
				mysteryBoxHolder.SetActive(true);
				// "#" in the text is replaced by boxToOpen, so 2 boxes shows "2". Each box's show
				// animation starts 0.05 s after the previous one.
				mysteryBoxHolder.transform.GetChild(1).GetChild(0).Text().text = LanguageManager.openBoxesText.Replace("#", boxToOpen.ToString());
				for (int i = 0; i < mysteryBoxHolder.transform.GetChild(2).childCount;i++)
				{
					mysteryBoxHolder.transform.GetChild(2).GetChild(i).GetComponent<Animation>().Play("MisteryBoxShow");
					yield return new WaitForSeconds(0.05f);
				}

			}
		}


		private IEnumerator AnimateVignetting()
		{
			yield return null;
		}
		private IEnumerator DeAnimateVignetting()
		{
			yield return null;
		}


    }
}
