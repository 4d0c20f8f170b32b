/*
 * Runs the battle side of a match-three level plus its start-up and menu buttons. Awake looks up
 * scene objects, sizes the cameras and background, resets per-level state and allocates the board
 * matrix, and SetTexts then unlocks boosters by level number; Start fills the board and picks
 * music. EnemyAttackPlayer lowers playerHP and refreshes the health bar. It then chains another
 * attack through the andAttackEnemy and andTwiceAttackEnemy flags, gives the move back through
 * allowMove, or schedules KilledByEnemy. The pause, restart and back buttons check endOfGame
 * first, and restarting or leaving an unfinished level calls LoseLife.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine.UI;

namespace MyNamespace
{
	public partial class InGameManager : MonoBehaviour
	{
		/// <summary>
		/// Scheduled 1.5 s after playerHP reaches zero; the endOfGame guard turns any later call
		/// into a no-op, so the level ends once.
		/// </summary>
		void KilledByEnemy()
		{
			if (endOfGame)
				return;
			endOfGame = true;
			damageInTurn = 0;

			saveOnScreen = 0;
			// Speed and normalizedTime are reset so the clip plays forward from its first frame
			// even if it was left reversed or part-played.
			enemyChar.transform.parent.GetComponent<Animation>()["EnemyKilled"].speed = 1;
			enemyChar.transform.parent.GetComponent<Animation>()["EnemyKilled"].normalizedTime = 0;
			enemyChar.transform.parent.GetComponent<Animation>().Play("EnemyKilled");


			TopInterfaceScript.activeObject.LoseLife();

			// Enemy and Gate levels always fail after 0.7 s. Other levels fail the same way when
			// their entry has starsNumber 1 with moreStars false, or starsNumber 3; every other
			// case shows the box offer instead. For example, starsNumber 2 on a plain level shows
			// the boxes.
			if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate") && ((LevelsManager.activeObject.levelsList[LoadLevel].starsNumber == 1 && !LevelsManager.activeObject.levelsList[LoadLevel].moreStars) || (LevelsManager.activeObject.levelsList[LoadLevel].starsNumber == 3)))
				Invoke("RealFail", 0.7f);
			else if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate"))
			{ 
				// The box count shown to the player is capped at 3, so a boxToOpen of 5 is stored
				// and shown as 3.
				if(boxToOpen>3)
				{
					boxToOpen = 3;
				}

				lowsyBoxHolder.SetActive(true);
				// The "#" placeholder in the localized text is replaced with the capped count.
				lowsyBoxHolder.transform.GetChild(1).GetChild(0).GetComponent<Text>().text = LanguageManager.openLowsyBoxesText.Replace("#", boxToOpen.ToString());
				for(int i =0;i<lowsyBoxHolder.transform.GetChild(2).childCount;++i)
				{
					lowsyBoxHolder.transform.GetChild(2).GetChild(i).GetComponent<Animation>().Play("MisteryBoxShow");
				}
			}
			else
			{
				Invoke("RealFail", 0.7f);
			}
		}

		void EnemyAttackPlayer()
		{
			// Damage varies by ±10% and is rounded up. For example, enemyDamage 20 gives a value
			// between 18 and 22, and a roll of 19.3 becomes 20.
			int dam=Mathf.CeilToInt(enemyDamage*UnityEngine.Random.Range(0.9f,1.1f));


			battleInfo.transform.GetChild(9).GetChild(0).GetComponent<Text>().text = dam.ToString();

			battleInfo.transform.GetChild(9).GetComponent<Animation>().Play("EnemyHitNumbers");



			// The clamp keeps HP from going negative: with playerHP 5 and dam 12, only 5 is taken.
			playerHP -= Mathf.Clamp(dam, 0, playerHP);
		
			// The empty catch swallows any exception from the animator and sound lookups, so the
			// HP bar and the turn logic below still run.
			try{
				// Group fights alternate their strikes between the front enemy and sibling
				// children of enemyChar's parent, tracked by everyOtherEnemy.
				if (enemyName == "Minions" || enemyName == "Two Rats" || enemyName == "Wizard&Minions" || enemyName == "Tiger&Rat" || enemyName == "Two Iron Clad Rats" || enemyName == "TwoTiger" || enemyName == "Orc & Tiger" || enemyName == "Two Orcs" || enemyName == "Rat & Orc" || enemyName == "3 Rats" || enemyName == "Ice & Lava Golems" || enemyName == "Earth & Ice Golems" || enemyName == "Lava & Earth Golems" || enemyName == "Ice & Lava & Earth Golems" || enemyName == "Twin Dragons") {

					if (everyOtherEnemy) {
						enemyChar.GetComponent<Animator> ().SetTrigger ("Strike1");
						if (SoundManager.SoundOn)
							GameObject.Find ("soundStrike1").GetComponent<AudioSource> ().Play ();
						everyOtherEnemy = !everyOtherEnemy;
					} else {
						// For three-enemy groups, everyOtherOtherEnemy picks child 2 or child 3. A
						// child 3 strike leaves everyOtherEnemy unchanged, so the next strike
						// comes from child 2 rather than the front enemy.
						if (enemyName == "Wizard&Minions" || enemyName == "3 Rats" || enemyName == "Ice & Lava & Earth Golems") {
							if (everyOtherOtherEnemy) {
								enemyChar.transform.parent.GetChild (2).GetComponent<Animator> ().SetTrigger ("Strike1");
								everyOtherEnemy = !everyOtherEnemy;
							} else
								enemyChar.transform.parent.GetChild (3).GetComponent<Animator> ().SetTrigger ("Strike1");
							everyOtherOtherEnemy = !everyOtherOtherEnemy;
						} else {
							enemyChar.transform.parent.GetChild (2).GetComponent<Animator> ().SetTrigger ("Strike1");
							everyOtherEnemy = !everyOtherEnemy;
						}
						if (SoundManager.SoundOn)
							GameObject.Find ("soundStrike2").GetComponent<AudioSource> ().Play ();
					}
				} else {
					enemyChar.GetComponent<Animator> ().SetTrigger ("Strike1");
					if (SoundManager.SoundOn)
						GameObject.Find ("soundStrike1").GetComponent<AudioSource> ().Play ();
				}
			}
			catch
			{
			}

			playerCharHolder.GetComponent<Animation>().Play("STANDHitgameplay");
			playerCharHolder.GetComponent<Animation>().PlayQueued("STANDidlegameplay");


			// Child 0 takes the old fill before child 1 is updated. It then trails behind as a
			// visible marker of the HP just lost.
			battleInfo.transform.GetChild(2).GetChild(0).GetComponent<Image>().fillAmount = battleInfo.transform.GetChild(2).GetChild(1).GetComponent<Image>().fillAmount;
			battleInfo.transform.GetChild(2).GetChild(0).GetComponent<Image>().SetAlpha(1);

			// Fill is the remaining fraction: 30 of 120 HP gives 0.25.
			battleInfo.transform.GetChild(2).GetChild(1).GetComponent<Image>().fillAmount = (float)playerHP / (float)startPlayerHP;

			StartCoroutine(ChangeTextCoroutine(battleInfo.transform.GetChild(2).GetChild(2).GetComponent<Text>(), playerHP));
			battleInfo.transform.GetChild(2).GetComponent<Animation>().Play();



			StartCoroutine("AttackPlayerAnim");

			// Death takes priority over chained attacks. andTwiceAttackEnemy re-arms
			// andAttackEnemy, so it yields two more attacks 1.2 s apart. allowMove returns only
			// when no chain is pending.
			if(playerHP<=0)
			{
				playerChar.GetComponent<Animator>().SetTrigger("Die");
				enemyChar.GetComponent<Animator>().SetTrigger("Win");
				if(SoundManager.SoundOn)
					GameObject.Find("soundWin").GetComponent<AudioSource>().Play();
				Invoke("KilledByEnemy", 1.5f);
			}
			else if (andAttackEnemy)
			{
				andAttackEnemy = false;
				Invoke("EnemyAttackPlayer", 1.2f);
			}
			else if(andTwiceAttackEnemy)
			{
				andTwiceAttackEnemy = false;
				andAttackEnemy=true;
				Invoke("EnemyAttackPlayer", 1.2f);
			}
			else
			{
				allowMove = true;
				damageInTurn = 0;
			}
			// Range(0,100) returns 0 to 99, so values 61 to 99 trigger the hit reaction: 39 of
			// 100, or 39%.
			if(UnityEngine.Random.Range(0,100)>60)
				playerChar.GetComponent<Animator>().SetTrigger("Hit");
		}


		/// <summary>
		/// Heals 10% of the starting HP, truncated and capped at the maximum. With startPlayerHP
		/// 125 the heal is 12, and 120 HP becomes 132, clamped to 125. The coroutine is stopped
		/// before restarting so only one bar animation runs.
		/// </summary>
		public void HealPlayer()
		{
			medKitOnScreen--;
			playerHP=Mathf.Clamp(playerHP+(int)(startPlayerHP*0.1f),0,startPlayerHP);

			StopCoroutine("HealPlayerAnim");
			StartCoroutine("HealPlayerAnim");
		}

		/// <summary>
		/// healing stays true while the bar animates. The fill moves 0.2 per second, so going from
		/// 0.5 to 0.6 takes about 0.5 s. MoveTowards lands exactly on target, which lets the
		/// equality test end the loop.
		/// </summary>
		IEnumerator HealPlayerAnim()
		{
			healing = true;
			yield return null;
			battleInfo.transform.GetChild(5).GetComponent<ParticleSystem>().Play();

			float target = (float)playerHP / (float)startPlayerHP;

			StartCoroutine(ChangeTextCoroutine(battleInfo.transform.GetChild(2).GetChild(2).GetComponent<Text>(), playerHP));
			while (battleInfo.transform.GetChild(2).GetChild(1).GetComponent<Image>().fillAmount != target)
			{
				float help = battleInfo.transform.GetChild(2).GetChild(1).GetComponent<Image>().fillAmount;
				battleInfo.transform.GetChild(2).GetChild(1).GetComponent<Image>().fillAmount = Mathf.MoveTowards(help, target, 0.2f * Time.deltaTime);
				yield return null;
			}
			healing = false;
		}


		/// <summary>
		/// Animates the enemy HP bar the same way, then resolves pending enemy attacks. Unlike
		/// EnemyAttackPlayer, a single pending attack runs immediately here, while a double one
		/// starts after 0.6 s with andAttackEnemy re-armed.
		/// </summary>
		IEnumerator HealEnemyAnim()
		{
			yield return null;

			float target = (float)enemyHP / (float)startEnemyHP;

			battleInfo.transform.GetChild(10).GetComponent<ParticleSystem>().Play();
			StartCoroutine(ChangeTextCoroutine(battleInfo.transform.GetChild(3).GetChild(2).GetComponent<Text>(), enemyHP));
			while (battleInfo.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount != target)
			{
				float help=battleInfo.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount;
				battleInfo.transform.GetChild(3).GetChild(1).GetComponent<Image>().fillAmount = Mathf.MoveTowards(help, target, 0.2f * Time.deltaTime);
				yield return null;
			}
			yield return null;

				
				if (andAttackEnemy) {
				andAttackEnemy = false;
				EnemyAttackPlayer ();
			} else if (andTwiceAttackEnemy) {
				andTwiceAttackEnemy = false;
				andAttackEnemy = true;
				Invoke ("EnemyAttackPlayer", 0.6f);
			} else {
				allowMove = true;
				damageInTurn = 0;
			}
		}

		/// <summary>
		/// numb picks one of three particle sets, and any value other than 1 to 3 plays nothing.
		/// The outer speed is 22.5 per unit from poz to grL, so poz.x 5 with grL 1 gives 90. The
		/// child speed is 180 - 22.5 * (8 - grD + poz.x), so grD 7 with poz.x 5 gives 45.
		/// </summary>
		void PlayRowOrColumnBlast(Vector2 poz, int grL, int grD, bool horizontal, int numb)
		{
			if (horizontal)
			{
				switch (numb)
				{
					case 1:
						particleHorizontal1.transform.position = new Vector3(poz.x, poz.y, 0);
						particleHorizontal1.transform.GetChild(0).GetComponent<ParticleSystem>().startSpeed = 180 - 22.5f * (8 - grD + poz.x);
						particleHorizontal1.GetComponent<ParticleSystem>().startSpeed = 22.5f * (poz.x - grL);
						particleHorizontal1.GetComponent<ParticleSystem>().Play();
					break;
					case 2:
						particleHorizontal2.transform.position = new Vector3(poz.x, poz.y, 0);
						particleHorizontal2.transform.GetChild(0).GetComponent<ParticleSystem>().startSpeed = 180 - 22.5f * (8 - grD + poz.x);
						particleHorizontal2.GetComponent<ParticleSystem>().startSpeed = 22.5f * (poz.x - grL);
						particleHorizontal2.GetComponent<ParticleSystem>().Play();
					break;
					case 3:
						particleHorizontal3.transform.position = new Vector3(poz.x, poz.y, 0);
						particleHorizontal3.transform.GetChild(0).GetComponent<ParticleSystem>().startSpeed = 180 - 22.5f * (8 - grD + poz.x);
						particleHorizontal3.GetComponent<ParticleSystem>().startSpeed = 22.5f * (poz.x - grL);
						particleHorizontal3.GetComponent<ParticleSystem>().Play();
					break;
				}
			}
			else
			{
				switch (numb)
				{
					case 1:
						particleVertical1.transform.position = new Vector3(poz.x, poz.y, 0);
						particleVertical1.transform.GetChild(0).GetComponent<ParticleSystem>().startSpeed = 180 - 22.5f * (8 - grD + poz.x);
						// Vertical blasts measure the main speed along y, for example poz.y 4 with
						// grL 0 gives 90.
						particleVertical1.startSpeed = 22.5f * (poz.y - grL);
						particleVertical1.Play();
					break;
					case 2:
						particleVertical2.transform.position = new Vector3(poz.x, poz.y, 0);
						particleVertical2.transform.GetChild(0).GetComponent<ParticleSystem>().startSpeed = 180 - 22.5f * (8 - grD + poz.x);
						particleVertical2.startSpeed = 22.5f * (poz.y - grL);
						particleVertical2.Play();
					break;
					case 3:
						particleVertical3.transform.position = new Vector3(poz.x, poz.y, 0);
						particleVertical3.transform.GetChild(0).GetComponent<ParticleSystem>().startSpeed = 180 - 22.5f * (8 - grD + poz.x);
						particleVertical3.startSpeed = 22.5f * (poz.y - grL);
						particleVertical3.Play();
					break;
				}
			}
		}
		/// <summary>
		/// The flag is saved immediately when the app is backgrounded during an unfinished level,
		/// and removed again on resume. It is therefore still in PlayerPrefs if the process ends
		/// while paused.
		/// </summary>
		void OnApplicationPause(bool paused)
		{
			if(paused)
			{
				if(!endOfGame)
				{
					PlayerPrefs.SetInt("TakeLife_ignore_",1);
					PlayerPrefs.Save();
				}
			}
			else
			{
				PlayerPrefs.DeleteKey("TakeLife_ignore_");
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Toggles the pause panel; it is ignored after the game ends or while a tutorial is
		/// active.
		/// </summary>
		public void PauseButton()
		{
			if (endOfGame == true || this.tutorialActive)
				return;

			paused = !paused;
			if (paused)
			{
				pauseHolder.SetActive(true);

				// Labels are re-applied from LanguageManager on every open.
				pauseHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Text>().text=LanguageManager.restartText;
				pauseHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetChild(0).GetComponent<Text>().text=LanguageManager.backToMapText;
				pauseHolder.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().text=LanguageManager.pausedText;

				pauseHolder.GetComponent<Animator>().SetBool("IsOpen", true);
				
				// The flag is set before the pause ad is requested and cleared when the panel
				// closes.
				skipAdAfterPause = true;
				AdManager.activeObject.ShowPauseAd();
			}
			else
			{
				skipAdAfterPause = false;
				pauseHolder.GetComponent<Animator>().SetBool("IsOpen", false);
			}
		}

		/// <summary>
		/// Two separate checks. With lives left and an unfinished, non-restarting game, one life is
		/// spent and the board restarts. With no lives left, the board restarts without calling
		/// LoseLife.
		/// </summary>
		public void RestartButton()
		{
			firstClick = false;
			if (endOfGame == false && LifeManager.lifeLeft > 0 && !restarting)
			{
				TopInterfaceScript.activeObject.LoseLife();
				skipAdAfterPause = false;
				pauseHolder.GetComponent<Animator>().SetBool("IsOpen", false);
				paused = false;
				playerCharHolder.GetComponent<Animation>().Play("STANDLooser");
				StartCoroutine("RestartBoard");
			}

			if (LifeManager.lifeLeft <= 0)
			{
				StartCoroutine("RestartBoard");
			}
		}

		/// <summary>
		/// Leaving an unfinished level costs a life; after the game has ended, or during a restart,
		/// the button does nothing.
		/// </summary>
		public void BackButton()
		{
			firstClick = false;
			if (endOfGame == false && !restarting)
			{
				TopInterfaceScript.activeObject.LoseLife();
				pauseHolder.GetComponent<Animator>().SetBool("IsOpen", false);
				paused = false;
				LoadNextScene();
			}
		}

		/// <summary>
		/// Onoff 1 shrinks the button on press and any other value restores it. scaleSave is one
		/// shared field, so presses and releases must pair. Otherwise a second press saves the
		/// already-shrunk scale.
		/// </summary>
		void AnimateButton(GameObject btn, int Onoff)
		{
			if (btn.name == "inAppScreen")
				return;//ovde se ne animira popup;
			if (btn.name == "Loptica(Clone)")
				return;
			if (btn.name.Contains("Tamni lejer"))
				return;
			if (btn.name == "Ivice za Windows")
				return;


			if (Onoff == 1)
			{
				scaleSave = btn.transform.localScale;
				// The three booster buttons shrink only to 95%; everything else shrinks to 80%.
				if (btn.name == "MakeButton" || btn.name == "KillOneButton" || btn.name == "ShuffleButton")
					btn.transform.localScale *= 0.95f;
				else
					btn.transform.localScale *= 0.8f;
			}
			else
			{
				btn.transform.localScale = scaleSave;
			}
		}

		/// <summary>
		/// Casts up to 500 units from "Main Camera" and returns the hit object. Hits on layer 12
		/// return null and so block input. When buyLife is open, any click that does not hit
		/// "buyLife" closes it by playing "Srce shop izlazi" backwards from its end.
		/// </summary>
		GameObject RaycastFunct(Vector3 v)
		{
			RaycastHit hit;
			Ray gemChecker = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenPointToRay(v + Vector3.forward * 10);

			if (Physics.Raycast(gemChecker,out hit,500))
			{
				if(hit.transform.gameObject.layer==12)
				{
					return null;
				}
				else
				{
					if(buyLife && hit.transform.name!="buyLife")
					{
						GameObject.Find("zivot kupovina").GetComponent<Animation>()["Srce shop izlazi"].speed = -1;
						GameObject.Find("zivot kupovina").GetComponent<Animation>()["Srce shop izlazi"].normalizedTime = 1;
						GameObject.Find("zivot kupovina").GetComponent<Animation>().Play("Srce shop izlazi");
						buyLife=false;
					}

					return hit.transform.gameObject;
				}
			}
			else//ukoliko nije blokiraj u slucaju da je shop zivota
			{
				if(buyLife)
				{
					GameObject.Find("zivot kupovina").GetComponent<Animation>()["Srce shop izlazi"].speed = -1;
					GameObject.Find("zivot kupovina").GetComponent<Animation>()["Srce shop izlazi"].normalizedTime = 1;
					GameObject.Find("zivot kupovina").GetComponent<Animation>().Play("Srce shop izlazi");
					buyLife=false;
				}
				return null;

			}
		}


		/// <summary>
		/// Runs before Start, which relies on the state and matrix set up here.
		/// </summary>
		void Awake()
		{
			// Adds the project's Input component when the scene has none.
			if(FindObjectOfType<Input>()==null)//input gem mrda
			{
				gameObject.AddComponent<Input>();
			}

			skipAdAfterPause = false;
			freeShuffle = PlayerScript.extraShuffle;
			freeSpecial = PlayerScript.extraSpecial;

			win = false;
			unlockAfterBoss = false;


			playerCharHolder = GameObject.Find("StandElementPlayer");
			playerChar = playerCharHolder.transform.GetChild(0).GetChild(1).gameObject;

			playerCharHolder.GetComponent<Animation>().Play("STANDStartgameplay");
			playerCharHolder.GetComponent<Animation>().PlayQueued("STANDidlegameplay");
			// LoadLevel must have a number after its first underscore or int.Parse throws. For
			// example, a name such as X_12_3 gives lvlNum 12.
			int l = int.Parse(LoadLevel.Split('_')[1]);
			lvlNum = l;

			//ovde se nalazi transisioniranje izmedju ekrana 
			try{


				levelTransition.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = topBackgroundSprites[backgroundType];


				if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate"))
				{
					levelTransition.transform.GetChild(1).GetChild(1).GetComponent<Image>().sprite = LevelInfoPoolManager.activeObject.SpriteForStars(LoadLevel);
				}

				if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate"))
				{
					levelTransition.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text = LanguageManager.levelText;
				}
				else
				{
					levelTransition.transform.GetChild(2).GetChild(0).GetChild(1).GetComponent<Text>().text =  LanguageManager.fightText;
				}

				if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate"))
				{
					// Ordinary levels show everything after the first underscore with "/"
					// separators, so X_12_3 reads "12/3". Enemy and Gate levels show only the
					// second segment.
					levelTransition.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = LoadLevel.Split(new char[] { '_' }, 2)[1].Replace("_", "/");
				}
				else
				{
					levelTransition.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = LoadLevel.Split(new char[]{'_'})[1];
				}
			}
			catch{
				Debug.Log("LevelTranistion error");
			}



			// Stretches the background to the camera's width, orthographicSize * 2 * aspect
			// divided by the sprite width. For example, size 8 and aspect 0.5625 give 9 units; a
			// 4.5-unit sprite then scales by 2.
			GameObject.Find("TextureTopBackground").transform.localScale = new Vector3((GetComponent<Camera>().orthographicSize * 2) * GetComponent<Camera>().aspect / GameObject.Find("TextureTopBackground").SpriteRenderer().sprite.bounds.size.x, GameObject.Find("TextureTopBackground").transform.localScale.y,1.375387f);


			// Narrow screens with an aspect of 0.51 or below, such as 0.46, get a larger view, an
			// enlarged background and moved cameras.
			if(Camera.main.aspect<=0.51f)
			{
				Camera.main.orthographicSize=9.5f;
				GameObject.Find("Camera").GetComponent<Camera>().orthographicSize=9.5f;
				GameObject.Find("TextureTopBackground").transform.localScale*=1.3f;
				Camera.main.transform.localPosition=new Vector3(-0.58f,2.8f,-8.66f);
				GameObject.Find("Camera").transform.localPosition=new Vector3(-0.58f,2.8f,-10.5f);

			}//KOD NESTO UZIH EKRANA POMERI KAMERU I BACKGROUND

			GameObject.Find("TextureTopBackground").SpriteRenderer().sprite = topBackgroundSprites[backgroundType];
			// The static instance is published here, before Start and the board setup use it.
			activeObject = this;
			movingGems = new List<GemScript>();
			EndOfMove = null;
			EndOfMoveRocket=null;
			fallingSpeed = 13.2f;
			switchSpeed = 6f;
			secondsRemaining = startSeconds;
			positionForStoneParticles=new List<Vector3>();
			//inicijalizacija evenata i brzina
			movesRemaining = startMoves;
			//pocetno postavljanje poteza za igraca
			score = 0;
			//resetovanje skora
			endOfGame = false;
			Input.multiTouchEnabled = false;//multi touch je disable
			gemHolder = GameObject.Find("gemHolder").transform;
			//generalno rad sa gemovima
			movingGems = new List<GemScript>();
			//inicijalizacija dinamicnog niza koji ce se kasnije sastojati od elemenata koji ce se spuistit na dole
			checkHoles = false;
			checkChains = false;
			activateChain = false;
			allowMove = false;

			killBomb = false;//nema bombe

			// The board is indexed column first; overTable holds one entry per column.
			mainMatrix = new GemScript[numberOfColumns, numberOfRows];
			//DEFINICIJA MATRICE => MAINMATRIX JE MATRICA LEVELA
			overTable = new int[numberOfColumns];

			SetTexts();
		}


		/// <summary>
		/// Each booster has a PlayerPrefs unlock key. When the key is unset and the level reaches
		/// 8, 14 or 17, the booster unlocks. It shows as free with its tutorial, or priced if
		/// tutorials are disabled. Below that level it is hidden. Once unlocked, it shows its price
		/// unless freeShuffle or freeSpecial makes it free.
		/// </summary>
		void SetTexts()
		{
			GameObject.Find("Loading").GetComponent<Text>().text = LanguageManager.loadingText;
			int x = int.Parse(LoadLevel.Split('_')[1]);
			if (PlayerPrefs.GetInt("ShufflePower") != 1)
			{
				if (x >= 8)
				{
					if(!GlobalVariables.disableTutorial)
					{
						shuffleTutorial=true;
						TutorialHandler();

						PlayerPrefs.SetInt("ShufflePower", 1);

						HolderShuffle.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = "";
						HolderShuffle.transform.GetChild(0).GetChild(1).GetChild(0).SpriteRenderer().enabled = false;
					}
					else
					{
						PlayerPrefs.SetInt("ShufflePower", 1);
						HolderShuffle.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.shufflePrice.ToString();
					}
				}
				else
				{
					HolderShuffle.SetActive(false);
				}
			}
			else
			{
				if(freeShuffle)
				{
					HolderShuffle.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = "";
					HolderShuffle.transform.GetChild(0).GetChild(1).GetChild(0).SpriteRenderer().enabled = false;

				}
				else
				{
					HolderShuffle.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.shufflePrice.ToString();

				}
				}

			if (PlayerPrefs.GetInt("KillPower") != 1)
			{
				if (x >= 14)
				{
					if(!GlobalVariables.disableTutorial)
					{
						hammerTutorial=true;
						TutorialHandler();

						PlayerPrefs.SetInt("KillPower", 1);

						HolderKill.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = "";
						HolderKill.transform.GetChild(0).GetChild(1).GetChild(0).SpriteRenderer().enabled = false;
					}
					else
					{
						PlayerPrefs.SetInt("KillPower", 1);
						HolderKill.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.killPowerPrice.ToString();
					}
				}
				else
				{
					HolderKill.SetActive(false);
				}
			}
			else
			{
				HolderKill.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.killPowerPrice.ToString();
			}

			if (PlayerPrefs.GetInt("MakePower") != 1)
			{
				if (x >= 17)
				{
					if(!GlobalVariables.disableTutorial)
					{
						makeTutorial=true;
						TutorialHandler();

						PlayerPrefs.SetInt("MakePower", 1);
						HolderMake.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = "";
						HolderMake.transform.GetChild(0).GetChild(1).GetChild(0).SpriteRenderer().enabled = false;
					}
					else
					{
						PlayerPrefs.SetInt("MakePower", 1);
						HolderMake.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.makeSpecialPrice.ToString();
					}
				}
				else
				{
					HolderMake.SetActive(false);
				}
			}
			else
			{
				if(freeSpecial)
				{
					HolderMake.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = "";
					HolderMake.transform.GetChild(0).GetChild(1).GetChild(0).SpriteRenderer().enabled = false;
				}
				else
				{
					HolderMake.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = GlobalVariables.makeSpecialPrice.ToString();
				}
			}
			
		}

		/// <summary>
		/// Board setup runs here, after Awake has allocated the matrix and reset state.
		/// </summary>
		void Start()
		{
			InitializeTable();

			try{
				if(SoundManager.MusicOn) 
					GameObject.Find("musicToPass").GetComponent<AudioSource>().Stop();
			}
			catch{
			}

			// Battle levels use the boss track. Otherwise values 51 to 99 out of 0 to 99 pick the
			// first regular track, a 49% chance, and the rest pick the second.
			if (IsBattleLevel(false))
				muzik=GameObject.Find("musicBoss");
			else if(UnityEngine.Random.RandomRange(0,100)>50)
				muzik=GameObject.Find("musicRegular");
			else
				muzik=GameObject.Find("musicRegular2");

			if(SoundManager.MusicOn)
				muzik.GetComponent<AudioSource>().Play();
		}
	}
}
