using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace MyNamespace
{
	// The level loader and the helpers the move loop and the gems call.
	//
	// The level table, Resources "Tables/Table<LoadLevel>" (LF lines), in the layout RestartBoard (InGameManager.RestartBoard.cs)
	// re-reads; "moves" is seconds for the ...InTime types, and a value given per star is that of the star being played:
	//   0 columns, 1 rows,
	//   2 teleports, "x:y:x1:y1$" each: a gem leaving the board at x1:y1 falls into x:y, a fireball climbing into x:y
	//     comes out at x1:y1; a line without '$' (e.g. "0") means none,
	//   3 optional "#N" (N missions), then the board, top row first, one character per cell (Gem.ReverseFromToChar),
	//   per mission its type line (ScoreInTurns ... BattleInTime) and block:
	//     Score      score to reach per star (3 lines), moves
	//     Collect    targets per star (3 lines), moves; targets "<type><colour>:<count>$...", type and colour in the
	//                characters of Gem.ReverseTypeFromToChar and Gem.ConvertCharColorToNumber, e.g. "AR:20$AB:15$"
	//     Rocket     fireballs per star (3 lines), moves
	//     Dig        rows to dig per star (3 lines), moves, 1 if dead cells scroll with the table (else 0)
	//     Balance    left pan targets, right pan targets, largest gap allowed, moves, (unused line)
	//     Jelly      moves per star (3 lines), then a grid: 0 none, 1 jelly, 2 double jelly
	//     BringDown  items, moves per star (3 lines), then a grid: S start row, E exit row of a column
	//     Battle     enemy HP per star (3 lines), moves, enemy name, enemy damage, abilities "chance:Effect$...",
	//                damage factor per colour "f$f$...$", rescue prefab, medkit drop rate, then a grid of rescue locks
	//   then, all optional: MagicBreaker drop rate, KillerBomb drop rate, bomb timer, bomb timer grid (2 digits a
	//   cell), fireball slots "x:y$...", fireballs per move, Chameleon drop rate, tutorial number (1 collect,
	//   2 rocket, 3 balance, 4 dig, 5 bring-down, 6-9 battle).
	public partial class InGameManager : MonoBehaviour
	{
		/// <summary>
		/// Builds the level from its table, and the order matters. The missions are read before the
		/// gems are made. The board comes before the jelly, rescue and bomb-timer grids, which
		/// index mainMatrix. The teleport chains come last.
		/// </summary>
		void InitializeTable()
		{
			TextAsset textAsset;
			// There are three table names. A plain level loads "Tables/Table" + name. An Enemy
			// level drops everything from its first '#', so "Enemy_3#2" loads
			// "Tables/TableEnemy_3". A Gate level name is the path itself. A name holding both
			// words takes the Enemy form.
			if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate"))
			{
				textAsset = Resources.Load("Tables/Table" + LoadLevel) as TextAsset;
			}
			else if (LoadLevel.Contains("Enemy"))
			{
				textAsset = Resources.Load("Tables/Table" + LoadLevel.Split('#')[0]) as TextAsset;
			}
			else
			{
				textAsset = Resources.Load("Tables/" + LoadLevel) as TextAsset;
			}
			// A '\r' left by CRLF files does no harm where the value goes through int.Parse, Trim
			// or ReadTableFloat. Grid lines are read only up to numberOfColumns characters.
			string[] lines = textAsset.text.Split('\n');

			numberOfColumns = int.Parse(lines[0]);
			numberOfRows = int.Parse(lines[1]);
			// Indexed [column, row] with row 0 at the bottom, like the world positions PlaceGem
			// gives.
			mainMatrix = new GemScript[numberOfColumns, numberOfRows];
			jellyMatrix = new GemScript[numberOfColumns, numberOfRows];
			overTable = new int[numberOfColumns];
			rocketPositions = new Vector2[numberOfColumns];
			bringDownStartPos = new int[numberOfColumns];
			bringDownEndPos = new int[numberOfColumns];
			for (int c = 0; c < numberOfColumns; c++)
			{
				// -1 marks a column with no start or exit row; the bring-down grid fills in the
				// rest.
				bringDownStartPos[c] = -1;
				bringDownEndPos[c] = -1;
			}

			string[] teleportEntries = lines[2].Split('$');
			teleports = null;
			// Every entry ends in '$', so the last split piece is the empty (or '\r') tail and is
			// skipped. A single piece means no teleports, and teleports stays null.
			if (teleportEntries.Length > 1)
			{
				teleports = new Dictionary<string, TeleporterClass>();
				for (int i = 0; i < teleportEntries.Length - 1; i++)
				{
					string[] p = teleportEntries[i].Trim().Split(':');
					// The key is x and y written one after the other with nothing between.
					// MakeTeleportChains looks cells up in the same column + "" + row form, so
					// both must be built alike.
					teleports[p[0] + "" + p[1]] = new TeleporterClass(int.Parse(p[2]), int.Parse(p[3]), p[0] + "" + p[1]);
				}
			}

			int lineIndex = 3;
			numberOfMissions = 1;
			toAdd = 5;
			if (lines[lineIndex].Contains("#"))
			{
				// Remove(0, 1) drops the '#': "#2" gives two missions, and the board begins on the
				// next line.
				numberOfMissions = int.Parse(lines[lineIndex++].Remove(0, 1));
				toAdd = 7;
			}
			int boardLine = lineIndex;
			// The board lines are skipped now and read only after the missions, whose blocks
			// follow them.
			lineIndex += numberOfRows;

			// the star being played: one more than the stars already won on a level that can give more
			startStars = 1;
			// levelsList is looked up only for plain levels; Enemy and Gate levels always play
			// star 1. starsNumber 0 gives star 1, 2 gives 3, and 3 stays at 3.
			if (!LoadLevel.Contains("Enemy") && !LoadLevel.Contains("Gate") && LevelsManager.activeObject.levelsList[LoadLevel].moreStars)
			{
				startStars = Mathf.Clamp(LevelsManager.activeObject.levelsList[LoadLevel].starsNumber + 1, 1, 3);
			}

			// the missions come first: the gems read them while they are made
			typeOfGame = new GameTypes[numberOfMissions];
			int jellyLine = -1;
			int bringDownLine = -1;
			int rescueLine = -1;
			string rescueName = null;
			// Each case leaves lineIndex on the line after its block, grid included. The blocks
			// must therefore stand in the table in mission order, with exactly these lengths.
			for (int m = 0; m < numberOfMissions; m++)
			{
				int l = lineIndex;
				string type = lines[l].Trim();
				bool inTime = type.EndsWith("InTime");
				int moves;
				// A type with neither suffix is played in turns, and an unknown name falls to the
				// score mission.
				switch (type.Replace("InTurns", string.Empty).Replace("InTime", string.Empty))
				{
					case "BringDown":
						typeOfGame[m] = inTime ? GameTypes.BringDownTime : GameTypes.BringDownTurns;
						startBringDown = int.Parse(lines[l + 1]);
						bringDownNumber = bringDownNumberToSpawn = startBringDown;
						// Items are at l+1, then come three per-star move lines, so star 2 reads
						// its moves at l+3. The grid starts at l+5.
						moves = int.Parse(lines[l + 1 + startStars]);
						bringDownLine = l + 5;
						lineIndex = l + 5 + numberOfRows;
						break;
					case "Collect":
						typeOfGame[m] = inTime ? GameTypes.CollectTime : GameTypes.CollectTurns;
						// The target lines are l+1 to l+3, one per star; the moves are the same
						// for every star.
						collectCandyRegular = ReadCollectTargets(lines[l + startStars]);
						totalCollect = 0;
						for (int i = 0; i < collectCandyRegular.Length; i++)
						{
							totalCollect += collectCandyRegular[i].startNumber;
						}
						totalRemaining = totalCollect;
						moves = int.Parse(lines[l + 4]);
						lineIndex = l + 5;
						break;
					case "Jelly":
						typeOfGame[m] = inTime ? GameTypes.JellyTime : GameTypes.JellyTurns;
						moves = int.Parse(lines[l + startStars]);
						jellyLine = l + 4;
						lineIndex = l + 4 + numberOfRows;
						break;
					case "Rocket":
						typeOfGame[m] = inTime ? GameTypes.RocketTime : GameTypes.RocketTurns;
						totalRocket = totalRemainingRocket = int.Parse(lines[l + startStars]);
						collectCandyRocket = new CandyForCollecting[1];
						collectCandyRocket[0] = new CandyForCollecting();
						collectCandyRocket[0].tip = CollectTypeEnum.Rocket;
						collectCandyRocket[0].number = collectCandyRocket[0].startNumber = totalRocket;
						moves = int.Parse(lines[l + 4]);
						lineIndex = l + 5;
						break;
					case "Balance":
						typeOfGame[m] = inTime ? GameTypes.BalanceTime : GameTypes.BalanceTurns;
						// Unlike the other missions, the targets and the gap are the same for
						// every star. l+5 is the unused line, so the next block starts at l+6.
						collectCandy1 = ReadCollectTargets(lines[l + 1]);
						collectCandy2 = ReadCollectTargets(lines[l + 2]);
						maxBalanceGap = int.Parse(lines[l + 3]);
						totalCollectBalance = 0;
						for (int i = 0; i < collectCandy1.Length; i++)
						{
							totalCollectBalance += collectCandy1[i].startNumber;
						}
						for (int i = 0; i < collectCandy2.Length; i++)
						{
							totalCollectBalance += collectCandy2[i].startNumber;
						}
						totalRemainingBalance = totalCollectBalance;
						moves = int.Parse(lines[l + 4]);
						lineIndex = l + 6;
						break;
					case "Dig":
						typeOfGame[m] = inTime ? GameTypes.DigTime : GameTypes.DigTurns;
						digLevel = currentDigLevel = int.Parse(lines[l + startStars]);
						moves = int.Parse(lines[l + 4]);
						// Any number but 0 turns it on.
						rotateDeadDig = int.Parse(lines[l + 5]) != 0;
						lineIndex = l + 6;
						break;
					case "Battle":
						typeOfGame[m] = inTime ? GameTypes.BattleTime : GameTypes.BattleTurns;
						startEnemyHP = enemyHP = int.Parse(lines[l + startStars]);
						moves = int.Parse(lines[l + 4]);
						enemyName = lines[l + 5].Trim();
						enemyDamage = int.Parse(lines[l + 6]);
						string[] abilities = lines[l + 7].Split('$');
						enemyAbility = null;
						if (abilities.Length > 1)
						{
							enemyAbility = new EnemyAbility[abilities.Length - 1];
							for (int i = 0; i < enemyAbility.Length; i++)
							{
								// A count of 2 splits only at the first ':', so the effect may
								// itself hold ':'; "25:A:B" gives 25 and "A:B".
								string[] p = abilities[i].Trim().Split(new char[] { ':' }, 2);
								enemyAbility[i] = new EnemyAbility();
								enemyAbility[i].val = int.Parse(p[0]);
								enemyAbility[i].effect = p[1];
							}
						}
						// damage taken per gem colour (1 = neutral); the tutorials name the colour furthest from neutral
						string[] factors = lines[l + 8].Split('$');
						// Eight slots, indexed by colour number; colours the line leaves out keep
						// 1. The strict '>' keeps the lowest index on a tie, so an all-neutral
						// line names colour 0. For example, "1$0.5$1.8$" gives gaps 0, 0.5 and
						// 0.8, and names index 2.
						enemyResistanceAndWeakneses = new float[8];
						int weakest = 0;
						for (int i = 0; i < enemyResistanceAndWeakneses.Length; i++)
						{
							// InvariantCulture makes '.' the decimal point whatever the device's
							// language.
							enemyResistanceAndWeakneses[i] = i < factors.Length - 1 ? float.Parse(factors[i], CultureInfo.InvariantCulture) : 1f;
							if (Mathf.Abs(enemyResistanceAndWeakneses[i] - 1f) > Mathf.Abs(enemyResistanceAndWeakneses[weakest] - 1f))
							{
								weakest = i;
							}
						}
						weaknesName = ((GemColorEnum)weakest).ToString();
						rescueName = lines[l + 9].Trim();
						medKitDropRate = float.Parse(lines[l + 10], CultureInfo.InvariantCulture);
						// the armour the player wears is what he can take
						startPlayerHP = playerHP = PlayerScript.totalArmor;
						rescueLine = l + 11;
						lineIndex = l + 11 + numberOfRows;
						break;
					default:
						typeOfGame[m] = inTime ? GameTypes.PointsTime : GameTypes.PointsTurns;
						levelScoreCap = int.Parse(lines[l + startStars]);
						moves = int.Parse(lines[l + 4]);
						lineIndex = l + 5;
						break;
				}
				// With several missions each one overwrites these, so the last turn mission sets
				// the moves and the last timed one sets the seconds. Only moves get the player's
				// bonus.
				if (inTime)
				{
					startSeconds = moves;
				}
				else
				{
					startMoves = moves + PlayerScript.movesToAdd;
				}
			}

			// every colour equally likely unless something sets the drop weights
			colorProb = new ColorProb[numberOfDifferentColors];
			for (int i = 0; i < numberOfDifferentColors; i++)
			{
				colorProb[i] = new ColorProb();
				colorProb[i].prob = 1f;
			}
			// The sum of the weights, each of which is 1 here.
			totalProb = numberOfDifferentColors;

			// the board, bottom row first, each gem at its cell; colours re-rolled so that no line of three is there
			for (int row = 0; row < numberOfRows; row++)
			{
				// Row 0 is the bottom and reads the last board line: with 9 rows, row 0 reads
				// boardLine + 8.
				string text = lines[boardLine + numberOfRows - 1 - row];
				for (int column = 0; column < numberOfColumns; column++)
				{
					GemScript gem = PlaceGem(column, row, 0f);
					int color;
					int sameColorCount;
					// Only the two cells to the left and the two below are already placed, so only
					// they are checked. Any two of the four matching rejects the colour. One left
					// plus one below therefore also forces a re-roll, which is stricter than a
					// line of three. 'M' and 'D' cells keep the first colour rolled.
					do
					{
						sameColorCount = 0;
						color = DecideDropColor();
						if (text[column] == 'M' || text[column] == 'D')
						{
							break;
						}
						if (column - 1 >= 0 && mainMatrix[column - 1, row] != null && (int)mainMatrix[column - 1, row].typeOfGem.GemColor == color)
						{
							sameColorCount++;
						}
						if (column - 2 >= 0 && mainMatrix[column - 2, row] != null && (int)mainMatrix[column - 2, row].typeOfGem.GemColor == color)
						{
							sameColorCount++;
						}
						if (row - 1 >= 0 && mainMatrix[column, row - 1] != null && (int)mainMatrix[column, row - 1].typeOfGem.GemColor == color)
						{
							sameColorCount++;
						}
						if (row - 2 >= 0 && mainMatrix[column, row - 2] != null && (int)mainMatrix[column, row - 2].typeOfGem.GemColor == color)
						{
							sameColorCount++;
						}
					}
					while (sameColorCount >= 2);
					mainMatrix[column, row] = gem;
					if (text[column] == 'N')
					{
						// an empty slot, where fireballs appear: a type and a colour, nothing to show
						gem.SetType(color, "N");
						gem.sprtRenderer.enabled = false;
					}
					else
					{
						gem.OfarbajSe(color, text[column].ToString());
					}
					if (gem.typeOfGem.GemType == GemTypeEnum.Contagious)
					{
						foundContagious = true;
					}
				}
			}
			for (int i = 0; i < numberOfColumns; i++)
			{
				for (int j = 0; j < numberOfRows; j++)
				{
					// Runs only once every cell of the board is in mainMatrix.
					DecideDeadSprite(i, j);
				}
			}

			if (jellyLine >= 0)
			{
				totalJelly = 0;
				for (int row = 0; row < numberOfRows; row++)
				{
					string text = lines[jellyLine + numberOfRows - 1 - row];
					for (int column = 0; column < numberOfColumns; column++)
					{
						if (text[column] != '0')
						{
							int layers = int.Parse(text[column].ToString());
							GemScript jelly = PlaceGem(column, row, 0.1f);
							// Layer 2 is Unity's built-in Ignore Raycast layer, so the jelly does
							// not catch raycasts. A '2' adds two to totalJelly, one per layer.
							jelly.OfarbajSe(7, 12 + layers);
							jelly.name = "Jelly";
							jelly.gameObject.layer = 2;
							jellyMatrix[column, row] = jelly;
							totalJelly += layers;
						}
					}
				}
				startJelly = totalJelly;
			}
			if (bringDownLine >= 0)
			{
				for (int row = 0; row < numberOfRows; row++)
				{
					string text = lines[bringDownLine + numberOfRows - 1 - row];
					for (int column = 0; column < numberOfColumns; column++)
					{
						// Rows are read bottom up, so if a column has several S or E marks, the
						// highest row wins.
						if (text[column] == 'S')
						{
							bringDownStartPos[column] = row;
						}
						else if (text[column] == 'E')
						{
							bringDownEndPos[column] = row;
						}
					}
				}
			}
			if (rescueLine >= 0)
			{
				saveOnScreen = 0;
				for (int row = 0; row < numberOfRows; row++)
				{
					string text = lines[rescueLine + numberOfRows - 1 - row];
					for (int column = 0; column < numberOfColumns; column++)
					{
						if (text[column] != '0')
						{
							// The prefab is made once, at the first locked cell in reading order
							// (bottom row, then leftmost), and only when toRescue is not already
							// set. Subtracting Vector3.back * 5 adds 5 to z, so cell (2,0) gives
							// (2, 0, 10).
							if (toRescue == null)
							{
								toRescue = Instantiate(Resources.Load(rescueName)) as GameObject;
								toRescue.transform.position = new Vector3(column, row, 5f) - Vector3.back * 5f;
							}
							mainMatrix[column, row].SetSaveItem(int.Parse(text[column].ToString()));
							// saveOnScreen sums the digits, so a '3' cell counts 3.
							saveOnScreen += int.Parse(text[column].ToString());
						}
					}
				}
			}

			// the optional tail
			gemFallProbability = ReadTableFloat(lines, lineIndex);
			bombDropRate = ReadTableFloat(lines, lineIndex + 1);
			bombDefault = (int)ReadTableFloat(lines, lineIndex + 2);
			lineIndex += 3;
			// The timer grid and everything after it are read only when numberOfRows lines remain
			// from here. lines.Length counts the empty piece a final newline leaves.
			if (lines.Length >= lineIndex + numberOfRows)
			{
				for (int row = 0; row < numberOfRows; row++)
				{
					string text = lines[lineIndex + numberOfRows - 1 - row];
					for (int column = 0; column < numberOfColumns; column++)
					{
						// Two characters per cell: column 3 reads characters 6 and 7, and "05"
						// sets a timer of 5.
						string timer = text.Substring(2 * column, 2);
						if (timer != "00")
						{
							mainMatrix[column, row].ActivateBombWithoutEndGameCheck(int.Parse(timer));
						}
					}
				}
				lineIndex += numberOfRows;
				string[] rocketEntries = lines.Length > lineIndex ? lines[lineIndex].Split('$') : new string[0];
				// rocketPositions has one slot per column, filled from index 0 in the order the
				// entries are written. Slots not written stay (0,0).
				for (int i = 0; i < rocketEntries.Length - 1; i++)
				{
					string[] p = rocketEntries[i].Trim().Split(':');
					rocketPositions[i] = new Vector2(float.Parse(p[0], CultureInfo.InvariantCulture), float.Parse(p[1], CultureInfo.InvariantCulture));
				}
				rocketRate = ReadTableFloat(lines, lineIndex + 1);
				chameleonRate = ReadTableFloat(lines, lineIndex + 2);
				tutorijalNededOverride = (int)ReadTableFloat(lines, lineIndex + 3);
			}

			// a dig level brings in the board's own rows again from below, top row first
			if (IsDigMission())
			{
				digPrefabs = new string[numberOfRows];
				for (int k = 0; k < numberOfRows; k++)
				{
					string prefab = string.Empty;
					for (int column = 0; column < numberOfColumns; column++)
					{
						// A char plus a string is string concatenation. Each cell becomes its
						// board character followed by bombDefault as two digits, so "AB" with
						// bombDefault 0 gives "A00B00". k = 0 is the top board line.
						prefab += lines[boardLine + k][column] + bombDefault.ToString("00");
					}
					digPrefabs[k] = prefab;
				}
			}

			if (teleports != null)
			{
				// Runs after the board is filled, since the chains walk mainMatrix and borrow its
				// toMove flags.
				MakeTeleportChains();
			}

			for (int m = 0; m < numberOfMissions; m++)
			{
				switch (typeOfGame[m])
				{
					case GameTypes.BringDownTurns:
					case GameTypes.BringDownTime:
						bringDownInfo.transform.parent.gameObject.SetActive(true);
						levelBringDownHolder.SetActive(true);
						bringDownInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + startBringDown;
						break;
					case GameTypes.CollectTurns:
					case GameTypes.CollectTime:
						collectInfo.SetActive(true);
						levelCollectHolder.SetActive(true);
						for (int j = 0; j < collectCandyRegular.Length; j++)
						{
							collectInfo.transform.GetChild(j).GetChild(1).GetComponent<Text>().text = "0/" + collectCandyRegular[j].startNumber;
							collectInfo.transform.GetChild(j).GetChild(2).GetComponent<Image>().sprite = ReturnSpriteForCollectting(collectCandyRegular[j]);
						}
						// Collect slots past the number of targets are hidden.
						for (int j = collectCandyRegular.Length; j < collectInfo.transform.childCount; j++)
						{
							collectInfo.transform.GetChild(j).gameObject.SetActive(false);
						}
						break;
					case GameTypes.JellyTurns:
					case GameTypes.JellyTime:
						jellyInfo.transform.parent.gameObject.SetActive(true);
						levelJellyHolder.SetActive(true);
						jellyInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + totalJelly;
						break;
					case GameTypes.RocketTurns:
					case GameTypes.RocketTime:
						rocketInfo.transform.parent.gameObject.SetActive(true);
						levelRocketHolder.SetActive(true);
						rocketInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + totalRocket;
						break;
					case GameTypes.BalanceTurns:
					case GameTypes.BalanceTime:
						balanceInfo.SetActive(true);
						levelBalanceHolder.SetActive(true);
						for (int j = 0; j < collectCandy1.Length; j++)
						{
							balanceInfo.transform.GetChild(0).GetChild(0).GetChild(j).GetChild(2).GetComponent<Text>().text = "0/" + collectCandy1[j].startNumber;
						}
						for (int j = 0; j < collectCandy2.Length; j++)
						{
							balanceInfo.transform.GetChild(0).GetChild(1).GetChild(j).GetChild(2).GetComponent<Text>().text = "0/" + collectCandy2[j].startNumber;
						}
						AnimateCollectGem();
						break;
					case GameTypes.DigTurns:
					case GameTypes.DigTime:
						digInfo.SetActive(true);
						levelDigHolder.SetActive(true);
						digInfo.transform.GetChild(1).GetComponent<Text>().text = "0/" + digLevel;
						break;
					case GameTypes.BattleTurns:
					case GameTypes.BattleTime:
						// Battle levels show HP only; no mission holder is turned on for them.
						battleInfo.transform.GetChild(2).GetChild(2).GetComponent<Text>().text = playerHP.ToString();
						battleInfo.transform.GetChild(3).GetChild(2).GetComponent<Text>().text = enemyHP.ToString();
						battleInfo.transform.GetChild(3).GetChild(3).GetComponent<Text>().text = enemyName;
						break;
					default:
						levelScoreHolder.SetActive(true);
						scoreInfo.transform.parent.gameObject.SetActive(true);
						break;
				}
			}
			if (IsTimeMission())
			{
				secondsRemaining = startSeconds;
				secondsHolder.SetActive(true);
				secondsText.text = secondsRemaining.ToString();
				// Started by name so that StopCoroutine("GameCountDown") in AnimateEndFail and
				// BringDownStuff can stop it; a coroutine started by reference would not stop that
				// way.
				StartCoroutine("GameCountDown");
			}
			else
			{
				movesRemaining = startMoves;
				// In a battle the turns holder stays hidden, though the moves text is still set.
				if (!IsBattleLevel(false))
				{
					turnsHolder.SetActive(true);
				}
				movesText.text = movesRemaining.ToString();
			}

			AnalyticsManager.LevelStart(LoadLevel, startStars);
			numberOfRes = ResourcesManager.activeObject.ResourcesNumberForLevel(LoadLevel);
			// The share of the expected resources the player lacks, from 0 to 1. Expected 10 with
			// 4 held gives 0.6; 10 or more held gives 0.
			percentOfRes = Mathf.Clamp01(((float)GlobalVariables.expectedResourcesValue - (float)numberOfRes) / (float)GlobalVariables.expectedResourcesValue);
			CheckMake();

			// let the move loop settle the board (fill, chains, available moves), then take input
			checkHoles = true;
			allowMove = true;

			// a level's tutorial, the first time it is played
			if (!tutorialActive && PlayerPrefs.GetInt("tutorijalNivo" + LoadLevel) != 1)
			{
				// Types 2 to 4 mark the level as shown before opening, and the other branch does
				// not set the key here. Without an override, the first seven levels, Level_19 and
				// Level_38 still get TutorialHandler.
				if (tutorijalNededOverride >= 2 && tutorijalNededOverride <= 4)
				{
					PlayerPrefs.SetInt("tutorijalNivo" + LoadLevel, 1);
					TutorialHandler2();
				}
				else if (tutorijalNededOverride != 0 || (lvlNum <= 7 && LoadLevel == "Level_" + lvlNum) || LoadLevel == "Level_19" || LoadLevel == "Level_38")
				{
					TutorialHandler();
				}
			}
		}

		// a gem of the board (or of the jelly layer) standing still at its cell
		GemScript PlaceGem(int column, int row, float z)
		{
			// One world unit per cell, with column on x and row on y. z separates the jelly (0.1)
			// from the gems (0).
			GemScript gem = (Instantiate(gemObject, new Vector3(column, row, z), Quaternion.identity) as GameObject).GetComponent<GemScript>();
			gem.transform.parent = gemHolder;
			gem.placeInMatrix = new Vector2(column, row);
			// A gem at rest has placeInMatrix equal to its target, with toMove and moving off; it
			// faces down for when it falls.
			gem.targetPlaceInMatrix = new Vector2(column, row);
			gem.toMove = false;
			gem.moving = false;
			gem.speed = fallingSpeed;
			gem.moveDirection = new Vector2(0, -1);
			gem.Path = null;
			return gem;
		}

		// "<type><colour>:<count>$..." into collect targets
		CandyForCollecting[] ReadCollectTargets(string line)
		{
			string[] entries = line.Split('$');
			// The trailing '$' leaves an empty last piece, hence Length - 1, and a line without
			// '$' gives no targets. "AR:20" gives type 'A', colour 'R' and count 20.
			CandyForCollecting[] targets = new CandyForCollecting[entries.Length - 1];
			for (int i = 0; i < targets.Length; i++)
			{
				string entry = entries[i].Trim();
				targets[i] = new CandyForCollecting();
				targets[i].tip = Gem.ReverseTypeFromToChar(entry[0].ToString());
				if (targets[i].tip == CollectTypeEnum.All)
				{
					// 'A', any gem of the colour: the collect code calls that kind Color
					targets[i].tip = CollectTypeEnum.Color;
				}
				targets[i].boja = (GemColorEnum)Gem.ConvertCharColorToNumber(entry[1]);
				// The count is the piece after the first ':'; number and startNumber start equal.
				targets[i].number = targets[i].startNumber = int.Parse(entry.Split(':')[1]);
			}
			return targets;
		}

		// a number of the table's optional tail, 0 when the table stops before it
		float ReadTableFloat(string[] lines, int index)
		{
			float value;
			// NumberStyles.Number allows surrounding white space, so a '\r' tail is fine. It also
			// treats ',' as a thousands separator under InvariantCulture, so "1,5" reads as 15,
			// not 1.5.
			if (index >= lines.Length || !float.TryParse(lines[index], NumberStyles.Number, CultureInfo.InvariantCulture, out value))
			{
				return 0f;
			}
			return value;
		}

		// The order FillTable fills a board with teleports in: each column from the bottom up to where it leaves
		// through a teleport (MakeTeleportList follows it on) or to a cell that another teleport's gems fall out of.
		void MakeTeleportChains()
		{
			// toMove is borrowed as a visited mark while the chains are built, then cleared for
			// every cell. This must run while no gem is moving, and every cell must hold a gem.
			_teleportList = new List<List<Vector2>>();
			for (int column = 0; column < numberOfColumns; column++)
			{
				List<Vector2> chain = new List<Vector2>();
				for (int row = 0; row < numberOfRows; row++)
				{
					bool exitOfTeleport = false;
					foreach (TeleporterClass teleport in teleports.Values)
					{
						if (teleport.x1 == column && teleport.y1 == row)
						{
							exitOfTeleport = true;
						}
					}
					// A cell already marked belongs to a chain built before, so the column ends
					// there.
					if (mainMatrix[column, row].toMove || exitOfTeleport)
					{
						break;
					}
					mainMatrix[column, row].toMove = true;
					chain.Add(new Vector2(column, row));
					if (teleports.ContainsKey(column + "" + row))
					{
						MakeTeleportList(column, row, chain);
						break;
					}
				}
				if (chain.Count > 0)
				{
					_teleportList.Add(chain);
				}
			}
			for (int i = 0; i < numberOfColumns; i++)
			{
				for (int j = 0; j < numberOfRows; j++)
				{
					mainMatrix[i, j].toMove = false;
				}
			}
			SortTpList();
		}

		// Watchdog of the move loop: forgets gems that are gone or have stopped, and sets the loop going again
		// when nothing is left moving. Also called by each Jumper when its jump is over.
		void CheckMovingGems()
		{
			// A negative jump count is pulled back to 0. While any jumper is in the air, the list
			// is left alone.
			if (jumping < 0)
			{
				jumping = 0;
			}
			if (jumping != 0)
			{
				return;
			}
			// Walked from the end so RemoveAt does not shift the entries still to be visited. A
			// gem stays while it is moving or part of a successful chain.
			for (int i = movingGems.Count - 1; i >= 0; i--)
			{
				GemScript gem = movingGems[i];
				if (gem == null || gem.markedForDestroy || (!gem.moving && !gem.chainSuccessful))
				{
					movingGems.RemoveAt(i);
				}
			}
			_reapeat = 0;
			_reapeatB = 0;
			previousLoptice = 0;
			previousBomb = 0;
			// checkHoles restarts the move loop only once nothing is left moving.
			if (movingGems.Count == 0)
			{
				activeBombs = 0;
				killBomb = false;
				checkHoles = true;
			}
		}

		// Shows the idle player a move: the first swappable pair found from a random cell starts its tip animation.
		void CheckForRandomMove()
		{
			// The walk wraps round from a random cell, so each cell is tried once and the tip does
			// not always land in the same corner. Only the pair above and the pair to the right
			// are tried, since every left or lower pair is the right or upper pair of another
			// cell. If no move exists, nothing is shown.
			int startX = Random.Range(0, numberOfColumns);
			int startY = Random.Range(0, numberOfRows);
			for (int i = 0; i < numberOfColumns; i++)
			{
				for (int j = 0; j < numberOfRows; j++)
				{
					int x = (startX + i) % numberOfColumns;
					int y = (startY + j) % numberOfRows;
					Vector2 first = new Vector2(x, y);
					if (y + 1 < numberOfRows && CheckChain(first, new Vector2(x, y + 1)))
					{
						ShowTip(first, new Vector2(x, y + 1));
						return;
					}
					if (x + 1 < numberOfColumns && CheckChain(first, new Vector2(x + 1, y)))
					{
						ShowTip(first, new Vector2(x + 1, y));
						return;
					}
				}
			}
		}

		void ShowTip(Vector2 first, Vector2 second)
		{
			mainMatrix[(int)first.x, (int)first.y].AnimateTip();
			mainMatrix[(int)second.x, (int)second.y].AnimateTip();
			_animatedOne = first;
			_animatedSecond = second;
		}

		// MAKE may be used only while no colour bomb is on the board
		public void CheckMake()
		{
			if (numberOfSpecial <= 0)
			{
				EnableMake();
			}
			else
			{
				DisableMake();
			}
		}

		public void EnableMake()
		{
			// EnableMake also does nothing while HolderMake is hidden; DisableMake has no such
			// check.
			if (numberOfSpecial > 0 || !HolderMake.activeSelf)
			{
				return;
			}
			HolderMake.transform.GetChild(0).GetComponent<SpriteRenderer>().color = activePowerColor;
			HolderMake.transform.GetChild(0).GetComponent<Collider>().enabled = true;
			makePowerText.SetActive(true);
		}

		public void DisableMake()
		{
			HolderMake.transform.GetChild(0).GetComponent<SpriteRenderer>().color = unActivePowerColor;
			HolderMake.transform.GetChild(0).GetComponent<Collider>().enabled = false;
			makePowerText.SetActive(false);
		}

		// true: a match is not turned into a special gem (while the level is ending or being restarted)
		bool CreateSpecials()
		{
			return endOfGame || restarting;
		}

		// Clock of the "...InTime" missions; when it runs out and the board has settled, the level is won or lost.
		IEnumerator GameCountDown()
		{
			while (secondsRemaining > 0)
			{
				// The second is waited first, then any pause, tutorial or inappOpen. A pause that
				// begins mid-second does not cancel that second's tick.
				yield return new WaitForSeconds(1f);
				while (paused || tutorialActive || inappOpen)
				{
					yield return null;
				}
				if (endOfGame || restarting)
				{
					yield break;
				}
				secondsRemaining--;
				secondsText.text = secondsRemaining.ToString();
				// The countdown sound starts once, as 5 seconds remain, and only with sound on.
				if (secondsRemaining == 5 && SoundManager.SoundOn)
				{
					soundCountDown.GetComponent<AudioSource>().Play();
				}
			}
			// At zero the board is allowed to settle, so a cascade still running can win the level
			// before it is called lost.
			while (movingGems.Count != 0 || checkHoles || checkChains || activateChain || jumping != 0)
			{
				yield return null;
			}
			if (!endOfGame && !restarting && !CheckWin())
			{
				AnimateEndFail();
			}
		}

		// Level lost: offers to continue for coins (ContinuePlaying) or to end it as failed (CloseContinuePlaying).
		public void AnimateEndFail()
		{
			// This runs only once: after endOfGame or restarting is set, later calls return at
			// once.
			if (endOfGame || restarting)
			{
				return;
			}
			StopCoroutine("GameCountDown");
			soundCountDown.GetComponent<AudioSource>().Stop();
			allowMove = false;
			endOfGame = true;
			paused = true;

			string reason;
			// The first flag that holds picks the text, in this order; the bomb text is what
			// remains when none does.
			if (killedByLoop)
			{
				reason = LanguageManager.loopEndGame;
			}
			else if (scaleLevelFail)
			{
				reason = LanguageManager.scaleEndGame;
			}
			else if (endRocketGame)
			{
				reason = LanguageManager.rocketEndGame;
			}
			else if (toRememberShuffle > 8)
			{
				reason = LanguageManager.noMoreMovesText;
			}
			else if (IsTimeMission() && secondsRemaining <= 0)
			{
				reason = LanguageManager.secondsEndGame;
			}
			else if (IsTurnMission() && movesRemaining <= 0)
			{
				reason = LanguageManager.movesEndGame;
			}
			else
			{
				reason = LanguageManager.bombEndGame;
			}
			PopUpGet5Turns.SetActive(true);
			PopUpGet5Turns.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = reason;
			// Children of the pop-up by index: 2 is the reason and 5 is the price.
			PopUpGet5Turns.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Text>().text = GlobalVariables.continueLevelPrice.ToString();
			PopUpGet5Turns.GetComponent<Animator>().SetBool("IsOpen", true);
		}

		// The contagious gem spreads to one neighbour after a move that destroyed none of it.
		void InfectNewGem()
		{
			List<GemScript> targets = new List<GemScript>();
			for (int i = 0; i < numberOfColumns; i++)
			{
				for (int j = 0; j < numberOfRows; j++)
				{
					if (mainMatrix[i, j] != null && !mainMatrix[i, j].markedForDestroy && mainMatrix[i, j].typeOfGem.GemType == GemTypeEnum.Contagious)
					{
						AddInfectTarget(targets, i + 1, j);
						AddInfectTarget(targets, i - 1, j);
						AddInfectTarget(targets, i, j + 1);
						AddInfectTarget(targets, i, j - 1);
					}
				}
			}
			// Candidates come from every contagious gem, with no gem listed twice, so one of them
			// is picked uniformly. No candidates means no spread this time.
			if (targets.Count > 0)
			{
				targets[Random.Range(0, targets.Count)].switchToContagiuos();
			}
		}

		void AddInfectTarget(List<GemScript> targets, int x, int y)
		{
			if (x < 0 || y < 0 || x >= numberOfColumns || y >= numberOfRows)
			{
				return;
			}
			GemScript gem = mainMatrix[x, y];
			if (gem != null && !gem.markedForDestroy && gem.typeOfGem.CanBeContagious() && !targets.Contains(gem))
			{
				targets.Add(gem);
			}
		}

		// Every caller passes false; what true asked for is not known.
		bool IsBattleLevel(bool x)
		{
			return LevelTypeContains(GameTypes.BattleTurns) || LevelTypeContains(GameTypes.BattleTime);
		}

		// A bring-down item reached the exit of its column (the gem has left the board already).
		public void BringDownStuff(GemScript gem, bool x)
		{
			movingGems.Remove(gem);
			bringDownNumber--;
			bringDownOnScreen--;
			// The share of items brought down so far: 4 to bring with 3 left gives 0.25.
			bringDownInfo.transform.GetChild(0).GetComponent<Image>().fillAmount = (float)(startBringDown - bringDownNumber) / (float)startBringDown;
			if (bringDownNumber <= 0)
			{
				bringDownInfo.transform.GetChild(1).GetComponent<Text>().text = LanguageManager.doneText;
			}
			else
			{
				bringDownInfo.transform.GetChild(1).GetComponent<Text>().text = (startBringDown - bringDownNumber) + "/" + startBringDown;
			}
			levelBringDownHolder.transform.GetChild(0).GetChild(0).GetComponent<Animator>().SetTrigger("Trigger");

			playerCharHolder.GetComponent<Animation>().Play("STANDYeahgameplay");
			playerCharHolder.transform.GetChild(1).GetComponent<ParticleSystem>().Play();
			// The cheer trigger fires at most once every 2 seconds; EnableYeah opens it again.
			if (!oneYeahInTurn)
			{
				oneYeahInTurn = true;
				Invoke("EnableYeah", 2f);
				playerChar.GetComponent<Animator>().SetTrigger("Yeah");
			}

			checkHoles = true;
			if (bringDownNumber <= 0 && !endOfGame)
			{
				// The clock is stopped before the win check so it cannot fail a level already won.
				StopCoroutine("GameCountDown");
				CheckWin();
			}
		}

		// Stone (and frozen-bomb) break particles at the positions the gems queued.
		public void AnimatorStoneController()
		{
			StartCoroutine(PlayQueuedParticles(particleStoneBreak, positionForStoneParticles));
		}

		public void AnimatorFrozenController()
		{
			StartCoroutine(PlayQueuedParticles(particleFrozenBreak, positionForFrozenParticles));
		}

		// one queued position a frame, in front of the board
		IEnumerator PlayQueuedParticles(ParticleSystem particles, List<Vector3> positions)
		{
			while (positions.Count > 0)
			{
				// One particle system is moved from place to place: each queued position gets it
				// for one frame, and Play restarts it there. The list is emptied as it goes, so
				// positions added meanwhile are played too.
				particles.transform.position = positions[0] + Vector3.back * 9f;
				particles.Play();
				positions.RemoveAt(0);
				yield return null;
			}
		}

		// End of a won level: each move left turns a candy into a striped one, which the end cascade then fires.
		IEnumerator MarkCandy(GemScript gem)
		{
			if (gem == null || gem.markedForDestroy)
			{
				yield break;
			}
			// Even odds of a horizontal or a vertical stripe.
			if (Random.Range(0, 2) == 0)
			{
				gem.switchToSpecialHorizontal(1);
			}
			else
			{
				gem.switchToSpecialVertical(1);
			}
		}

		// the player may cheer again
		void EnableYeah()
		{
			oneYeahInTurn = false;
		}

		// back to the map, through the transition scene
		void Load()
		{
			MapToGameScript.otherWay = true;
			Application.LoadLevel("eMapToGame");
		}
	}
}
