/*
 * Runs the end-of-level screens: reward boxes after a win or a loss, moving on to the next scene
 * or a restart, and the coin shop panel. Clicks on win and fail boxes both go through OpenBox. It
 * rolls a reward, credits it to the life, resource or coin manager, writes it into the picked box
 * and counts down boxToOpen. The last pick closes the panel and then runs ContinueWinCorutine on
 * to the level-finished HUD, or schedules RealFail. UI elements are reached by fixed child
 * indices, so the prefab hierarchies must keep their child order.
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
		/// A reward box picked on the win screen. boxNumber is 1-based, because OpenBox reads child
		/// boxNumber - 1 under the holder's third child.
		/// </summary>
		public void ContinueWin(int boxNumber)
		{
			OpenBox(boxNumber, mysteryBoxHolder, LanguageManager.openBoxesText);
		}

		// A consolation box after a lost level (KilledByEnemy), by the win boxes' rules; the last pick leads on to RealFail.
		public void ContinueFail(int boxNumber)
		{
			OpenBox(boxNumber, lowsyBoxHolder, LanguageManager.openLowsyBoxesText);
		}

		/// <summary>
		/// Does nothing while boxToOpen is 0, so clicks after the last pick are ignored. Each pick
		/// yields one kind of reward: an extra life, coins, or resources for the current level.
		/// </summary>
		void OpenBox(int boxNumber, GameObject boxHolder, string boxesText)
		{
			if (boxToOpen != 0) {
				var coinsWon = 0;
				var isExtraLife = false;
				var isCoins = false;
				var multiplier = 1.0f;
				// Players holding more than 1000 coins get halved coin rewards. The multiplier is
				// applied only in the coin branch.
				if (CoinsManager.Coins > 1000) {
					multiplier = 0.5f;
				}
				var rand = UnityEngine.Random.Range(0, 100);
				// rand is 0 to 99. With no lives left, a life needs rand above 70 + 15 *
				// repeatChance: 29 in 100 at repeatChance 0, 14 in 100 at 1, and never from 2 on.
				// oncePerSession allows one such grant until it is reset.
				if (LifeManager.lifeLeft == 0 && rand > 70 + (this.repeatChance * 15) && !oncePerSession) {
					if (SoundManager.SoundOn) {
						soundOpenGoodBoxLife.GetComponent<AudioSource>().Play();
					}
					isExtraLife = true;
					coinsWon = 1;
					this.repeatChance += 1;
					oncePerSession = true;
				} else if (LifeManager.lifeLeft == 1 && rand > 80 + (this.repeatChance * 15) & !oncePerSession) {
					if (SoundManager.SoundOn) {
						soundOpenGoodBoxLife.GetComponent<AudioSource>().Play();
					}
					isExtraLife = true;
					coinsWon = 1;
					this.repeatChance += 1;
					oncePerSession = true;
				} else if (UnityEngine.Random.Range(0, 100) < 70) {
					isCoins = true;
					if (SoundManager.SoundOn) {
						soundOpenGoodBoxCoins.GetComponent<AudioSource>().Play();
					}
					// Range with int arguments excludes its upper bound. So coins are 6 to 12
					// (35%), 14 to 20 (55%) or 24 to 28 (10%), always even.
					var rand2 = UnityEngine.Random.Range(0, 100);
					if (rand2 < 35) {
						coinsWon = UnityEngine.Random.Range(3, 7) * 2;
					} else if (rand2 < 90) {
						coinsWon = UnityEngine.Random.Range(7, 11) * 2;
					} else {
						coinsWon = UnityEngine.Random.Range(12, 15) * 2;
						// Only the top coin tier enables this inner image of the picked box.
						boxHolder.transform.GetChild(2).GetChild(boxNumber - 1).GetChild(1).GetChild(0).GetChild(0).Image().enabled = true;
					}
					// Every coin roll is even, so halving leaves no remainder; for example, 26
					// becomes 13.
					coinsWon = (int)(coinsWon * multiplier);
				} else {
					if (SoundManager.SoundOn) {
						soundOpenGoodBoxRes.GetComponent<AudioSource>().Play();
					}
					// Resource amounts are 1 to 4 nine times in ten, or else 5 to 9, which also
					// enables the inner image.
					if (UnityEngine.Random.Range(0, 100) < 90) {
						coinsWon = UnityEngine.Random.Range(1, 5);
					} else {
						coinsWon = UnityEngine.Random.Range(5, 10);
						boxHolder.transform.GetChild(2).GetChild(boxNumber - 1).GetChild(1).GetChild(0).GetChild(0).Image().enabled = true;
					}
				}

				// Crediting and display follow the reward kind. A life swaps both box images to
				// lifeSprite and adds the life through LifeManager.
				if (isExtraLife) {
					boxHolder.transform.GetChild(2).GetChild(boxNumber - 1).GetChild(1).GetChild(0).GetChild(0).Image().sprite = lifeSprite;
					boxHolder.transform.GetChild(2).GetChild(boxNumber - 1).GetChild(1).GetChild(0).Image().sprite = lifeSprite;
					LifeManager.activeObject.AddLife();
					coinsWon = 1;
					boxHolder.transform.GetChild(2).GetChild(boxNumber - 1).GetChild(1).GetChild(1).Text().text = string.Empty;
				} else if (!isCoins) {
					// Resources take the current level's sprite and resource name. The second
					// AddResources adds coinsWon * PlayerScript.extraResources rounded up; for
					// example, 4 with 0.5 adds 4 and then 2.
					boxHolder.transform.GetChild(2).GetChild(boxNumber - 1).GetChild(1).GetChild(0).GetChild(0).Image().sprite = MapSceneScript.activeObject.ReturnLevelSprite(LoadLevel);
					boxHolder.transform.GetChild(2).GetChild(boxNumber - 1).GetChild(1).GetChild(0).Image().sprite = MapSceneScript.activeObject.ReturnLevelSprite(LoadLevel);
					ResourcesManager.activeObject.AddResources(ResourcesManager.activeObject.ResourcesNameForLevel(LoadLevel), coinsWon);
					ResourcesManager.activeObject.AddResources(ResourcesManager.activeObject.ResourcesNameForLevel(LoadLevel), Mathf.CeilToInt(coinsWon * PlayerScript.extraResources));
				} else {
					// Coins are credited and reported to analytics. extraCoins acts as a
					// percentage bonus in a separate AddCoins call; for example, 12 coins with
					// extraCoins 25 adds 3 more.
					CoinsManager.activeObject.AddCoins(Mathf.CeilToInt(coinsWon), true, false);
					AnalyticsManager.ResourcesEvent(Mathf.CeilToInt(coinsWon), "Reward", "GoodBox");
					if (PlayerScript.extraCoins / 100f != 0) {
						CoinsManager.activeObject.AddCoins(Mathf.CeilToInt(coinsWon * PlayerScript.extraCoins / 100f), false, true);
					}
				}
				boxToOpen--;
				// The remaining count replaces "#" in the header text after the decrement; for
				// example, 3 boxes to open becomes 2.
				boxHolder.transform.GetChild(1).GetChild(0).Text().text = boxesText.Replace("#", boxToOpen.ToString());
				boxHolder.transform.GetChild(2).GetChild(boxNumber - 1).GetChild(1).GetChild(1).Text().text = coinsWon.ToString();
				// On the last pick, the picked box plays its open animation. Every other box still
				// visible (alpha not 0) plays its hide animation, and boxes already at alpha 0 are
				// skipped. Which holder was used decides whether play goes on to the win HUD or to
				// RealFail.
				if (boxToOpen == 0) {
					for (var i = 0; i < boxHolder.transform.GetChild(2).childCount; i++) {
						if (boxNumber - 1 == i) {
							boxHolder.transform.GetChild(2).GetChild(i).GetComponent<Animation>().Play("MisteryBoxOpen");
						} else {
							if (boxHolder.transform.GetChild(2).GetChild(i).GetComponent<CanvasGroup>().alpha != 0) {
								boxHolder.transform.GetChild(2).GetChild(i).GetComponent<Animation>().Play("MisteryBoxHide");
							}
						}
					}
					if (boxHolder == mysteryBoxHolder) {
						StartCoroutine(ContinueWinCorutine());
					} else {
						// RealFail runs by name after 0.7 s, the same delay ContinueWinCorutine
						// waits before closing the win panel.
						Invoke("RealFail", 0.7f);
					}
				} else {
					((Component)boxHolder.transform.GetChild(2).GetChild(boxNumber - 1)).GetComponent<Animation>().Play("MisteryBoxOpen");
				}
			}
		}

		/// <summary>
		/// The first wait lets the box animations play before the panel's animator closes. The
		/// second lets the close animation finish before the object is deactivated.
		/// ActivateLevelFinishedHUD is then started by name.
		/// </summary>
		IEnumerator ContinueWinCorutine()
		{
			yield return new WaitForSeconds(0.7f);
			mysteryBoxHolder.GetComponent<Animator>().SetBool("IsOpen", false);
			yield return new WaitForSeconds(0.7f);
			mysteryBoxHolder.SetActive(false);
			StartCoroutine("ActivateLevelFinishedHUD");
		}

		/// <summary>
		/// Shares the level and score, then hides the share button on the finished panel so it
		/// can't be pressed again while the panel is shown.
		/// </summary>
		public void ShareButton()
		{
			FaceBookManager.activeObject.ShareHighScore(LoadLevel, score);
			levelFinished.transform.GetChild(1).GetChild(1).GetChild(2).FindChild("ButtonShare").gameObject.SetActive(false);
		}

		/// <summary>
		/// When lvlNum is 1, an analytics event is built from LoadLevel split on '_'. The second
		/// part is parsed as a number and padded to three digits, and an optional third part is the
		/// mode. For example, "Level_7_Hard" gives "Level_007_Hard:Next", and "Level_7" gives
		/// "Level_007_:Next".
		/// </summary>
		public void LoadNextScene()
		{
			if (lvlNum == 1)
			{
				String[] lvlParts = LoadLevel.Split('_');
				int lvlNum = int.Parse(lvlParts[1]);
				String strMode = string.Empty;
				if (lvlParts.Length > 2) {
					strMode = lvlParts[2];
				}
				AnalyticsManager.CustomEvent("Level_" + lvlNum.ToString("000") + "_" + strMode + ":Next");
			}
			if (!endOfGame) {
				playerCharHolder.GetComponent<Animation>().Play("STANDLooser");
			}
			levelFinished.GetComponent<Animator>().SetBool("IsOpen", false);
			// The star sprite is set on the transition only for levels whose name contains neither
			// "Enemy" nor "Gate".
			if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate")) {
				levelTransition.transform.GetChild(1).GetChild(1).GetComponent<Image>().sprite = LevelInfoPoolManager.activeObject.SpriteForStars(LoadLevel);
			}
			levelTransition.SetActive(true);
			levelTransition.GetComponent<Animator>().SetTrigger("Close");
			// Load runs 1.3 s later, after the transition's Close trigger has started.
			Invoke("Load", 1.3f);
		}

		/// <summary>
		/// Clears skipAdAfterPause, closes the finished panel and restarts the board through the
		/// RestartBoard coroutine.
		/// </summary>
		public void RetryBoard()
		{
			InGameManager.skipAdAfterPause = false;
			levelFinished.GetComponent<Animator>().SetBool("IsOpen", false);
			StartCoroutine(RestartBoard());
		}

		/// <summary>
		/// A value of 1 opens the Tapjoy offer wall; any other value is passed on as a purchase.
		/// The shop closes in both cases.
		/// </summary>
		public void BuyCoins(int coins)
		{
			if (coins != 1) {
				OpenIABGoogleInappManager.activeObject.MakePurchase(coins);
			} else {
				TapjoyManager.activeObject.ShowWall();
			}
			CloseInApp();
		}

		/// <summary>
		/// The discount ring adds 10%, truncated: 1500 becomes 1650 and 25 becomes 27. Over 4000
		/// after that bonus, ads are turned off and the setting is stored in PlayerPrefs. The data
		/// is then saved to the database.
		/// </summary>
		public void ResolveCoins(int coins)
		{
			if (PlayerScript.discountRing) {
				coins += (int)(coins * 0.1f);
			}
			CoinsManager.activeObject.AddCoins(coins, false, false);
			if (coins > 4000) {
				AdManager.removeAds = true;
				PlayerPrefs.SetInt("RemoveAds", 1);
			}
			App42Manager.Instance.SaveDataToDatabase();
		}

		/// <summary>
		/// Finds the sound object by name. Any exception, such as when no object has that name, is
		/// swallowed, so nothing plays.
		/// </summary>
		public void PlaySound(string sound)
		{
			try {
				if (SoundManager.SoundOn) {
					GameObject.Find(sound).GetComponent<AudioSource>().Play();
				}
			} catch {
			}
		}

		/// <summary>
		/// Sets inappOpen, activates the shop and fills its labels from LanguageManager before the
		/// open animation starts.
		/// </summary>
		public void OpenInApp()
		{
			if (SoundManager.SoundOn) {
				soundInAppOpen.Play();
			}
			inappOpen = true;
			inappHolder.SetActive(true);
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(0).Text().text = LanguageManager.shopText;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(6).GetChild(2).GetChild(0).Text().text = LanguageManager.freeCoinsText;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(1).GetChild(0).Text().text = LanguageManager.backText;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(2).GetChild(0).Text().text = LanguageManager.mostPopularText;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(2).GetChild(0).Text().text = LanguageManager.bestValueText;
			inappHolder.GetComponent<Animator>().SetBool("IsOpen", true);
			// With the discount ring, the badge is shown and each pack amount is displayed times
			// 1.1, matching the 10% added in ResolveCoins.
			if (!PlayerScript.discountRing)
			{
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(false);
			}
			else
			{
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(3).gameObject.SetActive(true);
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(1).Text().text = (GlobalVariables.smallCoinPack * 1.1f).ToString();
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(1).Text().text = (GlobalVariables.mediumCoinPack * 1.1f).ToString();
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(1).Text().text = (GlobalVariables.largeCoinPack * 1.1f).ToString();
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(3).GetChild(1).Text().text = (GlobalVariables.megaCoinPack * 1.1f).ToString();
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(1).Text().text = (GlobalVariables.gigaCoinPack * 1.1f).ToString();
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(5).GetChild(1).Text().text = (GlobalVariables.teraCoinPack * 1.1f).ToString();
			}
			// The remove-ads label stays hidden once ads are removed; otherwise it is shown with
			// localized text.
			if (AdManager.removeAds)
			{
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(false);
			}
			else
			{
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).gameObject.SetActive(true);
				inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(3).GetChild(0).Text().text = LanguageManager.removeAdsText;
			}
			// Prices come from GlobalVariables. The price label sits at child index 2 or 3
			// depending on the pack, following each pack's hierarchy.
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(0).GetChild(2).GetChild(0).Text().text = GlobalVariables.smallCoinPackPrice;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(1).GetChild(2).GetChild(0).Text().text = GlobalVariables.mediumCoinPackPrice;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(2).GetChild(3).GetChild(0).Text().text = GlobalVariables.largeCoinPackPrice;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(3).GetChild(2).GetChild(0).Text().text = GlobalVariables.megaCoinPackPrice;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(4).GetChild(3).GetChild(0).Text().text = GlobalVariables.gigaCoinPackPrice;
			inappHolder.transform.GetChild(1).GetChild(0).GetChild(3).GetChild(5).GetChild(2).GetChild(0).Text().text = GlobalVariables.teraCoinPackPrice;
		}

		/// <summary>
		/// Clears inappOpen and closes the animator, but leaves the shop holder active.
		/// </summary>
		public void CloseInApp()
		{
			inappOpen = false;
			if (SoundManager.SoundOn) {
				soundInAppClose.Play();
			}
			inappHolder.GetComponent<Animator>().SetBool("IsOpen", false);
		}

		//Pribavlja Sprite za Collectting String
		private Sprite ReturnSpriteForCollectting(CandyForCollecting g)
		{
			// Gems map by colour to Sprites 0 to 5, and an unlisted colour falls back to
			// Sprites[0]. The other listed collect types map to missionIcons entries. Any type not
			// listed also returns Sprites[0].
			if (g.tip == CollectTypeEnum.Gem) {
				switch (g.boja) {
					case GemColorEnum.Red:
						return Sprites[0];
					case GemColorEnum.Blue:
						return Sprites[1];
					case GemColorEnum.Green:
						return Sprites[2];
					case GemColorEnum.Yellow:
						return Sprites[3];
					case GemColorEnum.Brown:
						return Sprites[4];
					case GemColorEnum.Purple:
						return Sprites[5];
					default:
						return Sprites[0];
				}
			} else if (g.tip == CollectTypeEnum.Bomb) {
				return missionIcons[3];
			} else if (g.tip == CollectTypeEnum.Stone) {
				return missionIcons[1];
			} else if (g.tip == CollectTypeEnum.SpecialSuper) {
				return missionIcons[2];
			} else if (g.tip == CollectTypeEnum.Rocket) {
				return missionIcons[0];
			} else if (g.tip == CollectTypeEnum.SpecialVertical) {
				return missionIcons[5];
			} else if (g.tip == CollectTypeEnum.SpecialHorizontal) {
				return missionIcons[4];
			}
			return Sprites[0];
		}
	}
}
