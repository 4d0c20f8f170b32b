/*
 * Loads and keeps the player's level progress for numbered main levels and side-branch levels
 * named like "9_1", storing it in PlayerPrefs under keys such as levelData_StarsLevel_N. Awake
 * builds levelsList from saved stars and from each level's table under Resources/Tables. It then
 * derives teleport and gate states from '#'-separated "Name|Open" or "Name|Locked" strings, loads
 * gate prices from XML and marks tutorials as done; ReloadObjects repeats that build later.
 * SetProgress records a result, adjusts totalStars, unlocks the following level, queues a treasure
 * event or pending chest, and opens teleports. Chests are paid out and tracked through the
 * sideReward and passedSideReward lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

public class LevelsManager : MonoBehaviour {

    /// <summary>
    /// '#'-separated list of branch-end level keys such as "Level_9_2" whose chest is still
    /// pending; SetProgress appends to it and OpenedChest removes from it.
    /// </summary>
    [HideInInspector]
    public string sideReward;
    /// <summary>
    /// '#'-separated list of level keys whose chest was already opened; at load these entries are
    /// stripped from sideReward, and SetProgress will not queue them again.
    /// </summary>
    [HideInInspector]
    public string passedSideReward;

    /// <summary>
    /// Set in Awake; ReloadObjects reads passedSideReward through it, so Awake must have run before
    /// ReloadObjects.
    /// </summary>
    public static LevelsManager activeObject;

    /// <summary>
    /// Level numbers that carry a teleport, in map order; SetProgress finds a level's position here
    /// and opens the teleport one entry earlier, so this order must match the keys in fistTpString.
    /// </summary>
    public string[] lvlsForTP = new string[] {"20", "39", "59", "78", "97","116","134","154","171" };

    /// <summary>
    /// Keyed "Level_N" for main levels and "Level_N_M" for branch levels; gates, tutorials and
    /// SetProgress all look entries up by these keys.
    /// </summary>
    [HideInInspector]
    public Dictionary<string, LevelInfo> levelsList;
    /// <summary>
    /// Gate key such as "Gate_9" mapped to true when the gate counts as open.
    /// </summary>
    public Dictionary<string, bool> unlockedGates;
    public Dictionary<string, bool> unlockedTeleports;
    /// <summary>
    /// Filled by ParseXML and keyed by the first child element of each XML record.
    /// </summary>
    public Dictionary<string, GateInfo> gatePrices;
    /// <summary>
    /// Highest main level whose saved stars are not -1; only ReloadObjects raises it and nothing
    /// here lowers it.
    /// </summary>
    public int lastLevelReached;
    /// <summary>
    /// One random score per main level, indexed from 0, filled in Awake.
    /// </summary>
    public int[] enemyScores;

    /// <summary>
    /// Default teleport states, written to PlayerPrefs the first time no saved value exists.
    /// </summary>
    string fistTpString = "Teleport_20|Locked#Teleport_39|Locked#Teleport_59|Locked#Teleport_78|Locked#Teleport_97|Locked#Teleport_116|Locked#Teleport_134|Locked#Teleport_154|Locked#Teleport_171|Locked";
    /// <summary>
    /// Default gate states for first run; SetProgress also searches it for "Gate_N|" to decide
    /// whether main level N has a gate.
    /// </summary>
    string fistGatesString = "Gate_9|Locked#Gate_11|Locked#Gate_15|Locked#Gate_16|Locked#Gate_22|Locked#Gate_26|Locked#Gate_31|Locked#Gate_35|Locked#Gate_36|Locked#Gate_40|Locked#Gate_49|Locked#Gate_55|Locked#Gate_66|Locked#Gate_69|Locked#Gate_76|Locked#Gate_79|Locked#Gate_83|Locked#Gate_89|Locked#Gate_90|Locked#Gate_98|Locked#Gate_100|Locked#Gate_104|Locked#Gate_113|Locked#Gate_125|Locked#Gate_131|Locked#Gate_145|Locked#Gate_148|Locked#Gate_151|Locked#Gate_157|Locked#Gate_160|Locked#Gate_168|Locked#Gate_178|Locked#Gate_184|Locked";
    /// <summary>
    /// Each entry is "N_M": N is the main level owning the gate, M the step. Consecutive entries
    /// sharing N form one chain and the last of a chain is its own next, so the order of this array
    /// decides the chains.
    /// </summary>
    [HideInInspector]
    public string[] branchesLevels = {"9_1","9_2","11_1","11_2","11_3","15_1","15_2","15_3","15_4","15_5","15_6","15_7","15_8","15_9","15_10","16_1","16_2","22_1","22_2","22_3","26_1","26_2","26_3","31_1","31_2","31_3","31_4","31_5","31_6","35_1","35_2","35_3","35_4","35_5","35_6","35_7","35_8","35_9","35_10","35_11","35_12","35_13","35_14","35_15","35_16","35_17","35_18","35_19","36_1","36_2","36_3","40_1","40_2","40_3","40_4","40_5","40_6","40_7","40_8","40_9","40_10","40_11","40_12","40_13","40_14","49_1","49_2","49_3","49_4","49_5","49_6","55_1","55_2","55_3","55_4","55_5","55_6","66_1","66_2","66_3","66_4","66_5","66_6","66_7","66_8","66_9","69_1","69_2","69_3","69_4","69_5","76_1","76_2","76_3","76_4","79_1","79_2","79_3","79_4","79_5","79_6","79_7","79_8","79_9","79_10","79_11","79_12","83_1","83_2","83_3","89_1","90_1","90_2","90_3","90_4","90_5","90_6","90_7","90_8","90_9","90_10","98_1","98_2","98_3","100_1","100_2","100_3","100_4","100_5","100_6","100_7","100_8","100_9","100_10","100_11","100_12","100_13","104_1","104_2","104_3","104_4","104_5","104_6","104_7","113_1","113_2","113_3","125_1","125_2","125_3","125_4","125_5","125_6","125_7","125_8","125_9","125_10","125_11","125_12","125_13","131_1","131_2","131_3","131_4","131_5","131_6","131_7","131_8","131_9","131_10","145_1","145_2","145_3","145_4","145_5","145_6","145_7","148_1","148_2","148_3","148_4","151_1","151_2","151_3","151_4","151_5","151_6","151_7","151_8","151_9","151_10","157_1","157_2","157_3","160_1","160_2","160_3","160_4","168_1","168_2","168_3","168_4","168_5","168_6","168_7","168_8","168_9","168_10","168_11","168_12","168_13","168_14","168_15","168_16","168_17","168_18","178_1","178_2","178_3","178_4","178_5","178_6","178_7","184_1","184_2","184_3","184_4","184_5","184_6","184_7","184_8","184_9","184_10","184_11","184_12","184_13","184_14","184_15","184_16"};

    /// <summary>
    /// Sum of stars over all levels with -1 (locked) counted as 0; static, and recomputed from zero
    /// on every load.
    /// </summary>
    public static int totalStars;

    /// <summary>
    /// One gate record from xmls/GatePrices: type from the second child element, price from the
    /// third.
    /// </summary>
    public struct GateInfo
    {
        public int price;
        public string type;
    }
    
	/// <summary>
	/// Rebuilds levelsList, teleport and gate states the same way Awake does, but keeps
	/// activeObject and scene persistence untouched, parses main-level tables without a guard, and
	/// raises lastLevelReached.
	/// </summary>
	public void ReloadObjects()
    {
        sideReward    = PlayerPrefs.GetString("sideReward");
        passedSideReward = PlayerPrefs.GetString("passedSideReward");

        // Removes already opened chests from the pending list. The three Replace calls cover an
        // entry in the middle or at the end ("#X"), at the start ("X#"), or alone; e.g.
        // "Level_9_2#Level_11_3" minus "Level_11_3" gives "Level_9_2".
        string tempP = activeObject.passedSideReward;
        string[] apArray = tempP.Split('#');

        foreach (string s in apArray)
        {
            if (s != string.Empty)
            {
                if (sideReward.Contains(s))
                {
                    sideReward = sideReward = sideReward.Replace("#" + s, string.Empty).Replace(s + "#", string.Empty).Replace(s, string.Empty);
                }
            }
        }

        // The same lInfo is reused for every level, so any field not assigned in an iteration
        // keeps the previous level's value; e.g. at i == 189 next is not assigned and stays
        // "Level_189" from i == 188, making the last main level its own next.
        LevelInfo lInfo = new LevelInfo();

        levelsList   = new Dictionary<string, LevelInfo>();

        // An entry containing "Open" maps to true and anything else to false; the key is the text
        // before '|', e.g. "Teleport_39|Locked" gives Teleport_39 = false.
        if (PlayerPrefs.HasKey("unlockedTeleports"))
        {
            unlockedTeleports = new Dictionary<string, bool>();
            string[] unTPsArray = PlayerPrefs.GetString("unlockedTeleports").Split('#');
            for (int i = 0; i < unTPsArray.Length; i++)
            {
                if(unTPsArray[i].Contains("Open"))
                    unlockedTeleports.Add(unTPsArray[i].Split('|')[0], true);
                else
                    unlockedTeleports.Add(unTPsArray[i].Split('|')[0], false);
            }
        }
        else
        {
            unlockedTeleports = new Dictionary<string, bool>();
            // First run: the defaults are saved before being parsed, so the next load takes the
            // branch above.
            PlayerPrefs.SetString("unlockedTeleports", fistTpString);
            string[] unTPsArray = fistTpString.Split('#');
            for (int i = 0; i < unTPsArray.Length; i++)
            {
                if(unTPsArray[i].Contains("Open"))
                    unlockedTeleports.Add(unTPsArray[i].Split('|')[0], true);
                else
                    unlockedTeleports.Add(unTPsArray[i].Split('|')[0], false);
            }
        }


        totalStars = 0;

        // Main levels run from 1 to totalMainLevels inclusive, keyed "Level_1", "Level_2" and so
        // on.
        for (int i = 1; i <= GlobalVariables.totalMainLevels; i++)
        {
            TextAsset levelTable;

            levelTable = Resources.Load("Tables/TableLevel_" + i) as TextAsset;

            lInfo.levelName  = i + string.Empty;
            lInfo.levelType = "ScoreInTurns";
            
            if (i != 189)
                lInfo.next = "Level_" + (i+1);

            // With no saved record, level 1 starts unlocked at 0 stars and every other level
            // locked at -1; the value is saved at once so the next load reads it back. These
            // levels add nothing to totalStars.
            if (!PlayerPrefs.HasKey("levelData_StarsLevel_" + i))
            {
                if (i == 1)
                {
                    PlayerPrefs.SetInt("levelData_StarsLevel_" + i, 0);
                    lInfo.starsNumber = 0;
                    lInfo.unlocked = true;
                    lInfo.moreStars = false;
                }
                else
                {
                    PlayerPrefs.SetInt("levelData_StarsLevel_" + i, -1);
                    lInfo.starsNumber = -1;
                    lInfo.unlocked = false;
                    lInfo.moreStars = false;
                }
            }
            else
            {
                lInfo.starsNumber = PlayerPrefs.GetInt("levelData_StarsLevel_" + i);

                totalStars += lInfo.starsNumber == -1 ? 0 :lInfo.starsNumber;

                lInfo.highScore = PlayerPrefs.GetInt("levelData_HighScoreLevel_" + i);

                // A level shows moreStars if the flag was saved by UnlockMoreStars or it already
                // has more than one star.
                if (PlayerPrefs.GetInt("levelData_MoreStarsLevel_" + i) == 1 || lInfo.starsNumber > 1)
                    lInfo.moreStars = true;
                else
                    lInfo.moreStars = false;

                if (lInfo.starsNumber != -1)
                {
                    lInfo.unlocked = true;
                    if (lastLevelReached < i)
                        lastLevelReached = i;
                }
                else
                    lInfo.unlocked = false;
            }
            // Without a table the level keeps the default type "ScoreInTurns".
            if (levelTable == null)
            {
                levelsList.Add("Level_" + i, lInfo);
            }
            else
            {
                int next       = 0;
                string[] lines = levelTable.text.Split('\n');
                int lineHeight = int.Parse(lines[next++]);
                lineHeight     = int.Parse(lines[next++]);
                next           += 1;
                int numberOfT  = 1;

                // "#3" becomes 3 after removing the leading character; without this line the count
                // stays 1 and no extra line is skipped.
                if (lines[next].Contains("#"))
                {
                    numberOfT   = int.Parse(lines[next].Remove(0, 1));
                    next       += 1;
                }

                next += lineHeight;

                lInfo.levelType = lines[next++];

                // A count above one overrides the type just read.
                if (numberOfT > 1)
                    lInfo.levelType = "Multiple";
                
                levelsList.Add("Level_" + i, lInfo);

            }
            
        }
    
        // Branch levels get the same processing, but have no starting-unlocked entry and do not
        // touch lastLevelReached.
        for(int i = 0; i < branchesLevels.Length; ++i)
        {
            TextAsset levelTable;

            levelTable = Resources.Load("Tables/TableLevel_" + branchesLevels[i]) as TextAsset;
            lInfo.levelName = branchesLevels[i] + string.Empty;
            lInfo.levelType = "ScoreInTurns";

            // Next stays inside the chain: "9_1" points to "Level_9_2", but "9_2" is followed by
            // "11_1", a different prefix, so it points to itself. SetProgress treats a self-next
            // as the chain's end.
            if (i != branchesLevels.Length - 1 && branchesLevels[i+1].Split('_')[0] == branchesLevels[i].Split('_')[0])
                lInfo.next = "Level_" + branchesLevels[i+1];
            else
                lInfo.next = "Level_" + branchesLevels[i];

            // Unseen branch levels start locked at -1 and are saved so; they unlock when
            // SetProgress opens them as the next level of a chain.
            if (!PlayerPrefs.HasKey("levelData_StarsLevel_" + branchesLevels[i]))
            {
                PlayerPrefs.SetInt("levelData_StarsLevel_" + branchesLevels[i], -1);
                lInfo.starsNumber = -1;
                lInfo.unlocked = false;
            }
            else
            {

                lInfo.starsNumber = PlayerPrefs.GetInt("levelData_StarsLevel_" + branchesLevels[i]);
                lInfo.highScore = PlayerPrefs.GetInt("levelData_HighScoreLevel_" + branchesLevels[i]);

                if (lInfo.starsNumber != -1)
                    lInfo.unlocked = true;
                else
                    lInfo.unlocked = false;

                if (i != branchesLevels.Length)
                {
                    if (PlayerPrefs.GetInt("levelData_MoreStarsLevel_" + branchesLevels[i]) == 1)
                        lInfo.moreStars = true;
                    else
                        lInfo.moreStars = false;
                }
            }

            totalStars += lInfo.starsNumber == -1 ? 0 : lInfo.starsNumber;

            // Dictionary.Add throws on a duplicate key; the exception is swallowed, so the first
            // entry under that key is kept.
            if (levelTable == null)
            {
                try
                {
                 levelsList.Add("Level_" + branchesLevels[i], lInfo);
                }
                catch 
                { }
            }
            else
            {
                int next = 0;
                string[] lines = levelTable.text.Split('\n');
                int lineHeight = int.Parse(lines[next++]);
                lineHeight = int.Parse(lines[next++]);
                int numberOfT = 1;
                next += 1;

                if (lines[next].Contains("#"))
                {
                    numberOfT = int.Parse(lines[next].Remove(0, 1));
                    next += 1;
                }

                next += lineHeight;

                lInfo.levelType = lines[next++];

                if (numberOfT > 1)
                    lInfo.levelType = "Multiple";

                levelsList.Add("Level_" + branchesLevels[i], lInfo);

            }
        }

        


        // A gate saved as "Open" stays open; otherwise it counts as open when its first branch
        // level is unlocked, e.g. "Gate_9" is checked through "Level_9_1". This needs levelsList
        // built above and a "_1" branch entry for every gate.
        if (PlayerPrefs.HasKey("unlockedGates"))
        {
            unlockedGates = new Dictionary<string, bool>();
            string[] unGatesArray = PlayerPrefs.GetString("unlockedGates").Split('#');

            for (int i = 0; i < unGatesArray.Length; i++)
            {
                if (unGatesArray[i].Contains("Open"))
                    unlockedGates.Add(unGatesArray[i].Split('|')[0], true);
                else
                {
                    if (levelsList[unGatesArray[i].Split('|')[0].Replace("Gate", "Level") + "_1"].unlocked)
                        unlockedGates.Add(unGatesArray[i].Split('|')[0], true);
                    else
                        unlockedGates.Add(unGatesArray[i].Split('|')[0], false);
                }
            }
        }
        else
        {
            unlockedGates = new Dictionary<string, bool>();
            PlayerPrefs.SetString("unlockedGates", fistGatesString);
            string[] unGatesArray = fistGatesString.Split('#');
            for (int i = 0; i < unGatesArray.Length; i++)
            {
                if (unGatesArray[i].Contains("Open"))
                    unlockedGates.Add(unGatesArray[i].Split('|')[0], true);
                else
                {
                    if (levelsList[unGatesArray[i].Split('|')[0].Replace("Gate", "Level") + "_1"].unlocked)
                        unlockedGates.Add(unGatesArray[i].Split('|')[0], true);
                    else
                        unlockedGates.Add(unGatesArray[i].Split('|')[0], false);
                }
            }
        }

        

        // Gate prices are loaded, then gate states are written back, which persists gates opened
        // through their branch level, then tutorial flags are set.
        ParseXML();
        SaveGates();
        CheckTutorials();
    }

    /// <summary>
    /// Sets tutorial and power flags for each listed main level that has at least one star; it only
    /// sets flags, never clears them. Levels 1–8, 11, 14, 17 and 19 must exist in levelsList or the
    /// lookup throws KeyNotFoundException.
    /// </summary>
    void CheckTutorials()
    {
        if (levelsList["Level_1"].starsNumber >= 1)
        {
            PlayerPrefs.SetInt("tutorialFirstLevel", 1);
            PlayerPrefs.SetInt("tutorijalNivoLevel_1", 1);
        }
         if (levelsList["Level_2"].starsNumber >= 1)
           
            PlayerPrefs.SetInt("tutorijalNivoLevel_2", 1);

        if (levelsList["Level_3"].starsNumber >= 1)
         
            PlayerPrefs.SetInt("tutorijalNivoLevel_3", 1);
 

        if (levelsList["Level_4"].starsNumber >= 1)

            PlayerPrefs.SetInt("tutorijalNivoLevel_4", 1);


        if (levelsList["Level_5"].starsNumber >= 1)

            PlayerPrefs.SetInt("tutorijalNivoLevel_5", 1);


        if (levelsList["Level_6"].starsNumber >= 1)
        {
            PlayerPrefs.SetInt("tutorijalNivoLevel_6", 1);

        }
        if (levelsList["Level_7"].starsNumber >= 1)
        {
            PlayerPrefs.SetInt("KeyTutorial", 1);
            PlayerPrefs.SetInt("tutorijalNivoLevel_7", 1);

        }

        if (levelsList["Level_7"].starsNumber >= 1)
                PlayerPrefs.SetInt("tutorijalNivoLevel_7", 1);


        if (levelsList["Level_8"].starsNumber >= 1)
        {
            PlayerPrefs.SetInt("ShufflePower", 1);


            PlayerPrefs.SetInt("tutorijalNivoLevel_8", 1);
        }

        if (levelsList["Level_11"].starsNumber >= 1)
        {
            PlayerPrefs.SetInt("tutorijalBringDown", 1);

            PlayerPrefs.SetInt("tutorijalNivoLevel_11", 1);

        }
        if (levelsList["Level_14"].starsNumber >= 1)
        {
            PlayerPrefs.SetInt("KillPower", 1);

            PlayerPrefs.SetInt("tutorijalNivoLevel_14", 1);
        }

        if (levelsList["Level_17"].starsNumber >= 1)
        {
            PlayerPrefs.SetInt("MakePower", 1);

            PlayerPrefs.SetInt("tutorijalNivoLevel_17", 1);
        }

        if (levelsList["Level_19"].starsNumber >= 1)
        {
            PlayerPrefs.SetInt("tutorijalBringDown", 1);

            PlayerPrefs.SetInt("tutorijalNivoLevel_19", 1);
        }
    }

    /// <summary>
    /// Entry point: fills enemyScores, registers the singleton, then builds the same state as
    /// ReloadObjects.
    /// </summary>
    void Awake()
    {
        enemyScores = new int[GlobalVariables.totalMainLevels];

        for (int i = 0; i < enemyScores.Length; i++)
        {
            // Random.Range with integers excludes the upper bound, so each score falls in
            // 5000–9999.
            enemyScores[i] = 5000 + Random.Range(0, 5000);
        }

        // Same pending-chest cleanup as in ReloadObjects; the cleaned sideReward is kept in memory
        // and not saved here.
        sideReward = PlayerPrefs.GetString("sideReward");

        passedSideReward = PlayerPrefs.GetString("passedSideReward");

        string tempP = passedSideReward;
        string[] apArray = tempP.Split('#');

        foreach (string s in apArray)
        {
            if (s != string.Empty)
            {
                if (sideReward.Contains(s))
                {
                    sideReward = sideReward = sideReward.Replace("#" + s, string.Empty).Replace(s + "#", string.Empty).Replace(s, string.Empty);
                }
            }
        }


        LevelInfo lInfo = new LevelInfo();

        // Renames the GameObject to the class name.
        name = GetType().ToString();

        levelsList   = new Dictionary<string, LevelInfo>();

        activeObject = this;
        
        // Keeps this object, and with it activeObject, alive across scene loads.
        DontDestroyOnLoad(gameObject);

        if (PlayerPrefs.HasKey("unlockedTeleports"))
        {
            unlockedTeleports = new Dictionary<string, bool>();
            string[] unTPsArray = PlayerPrefs.GetString("unlockedTeleports").Split('#');
            for (int i = 0; i < unTPsArray.Length; i++)
            {
                if (unTPsArray[i].Contains("Open"))
                    unlockedTeleports.Add(unTPsArray[i].Split('|')[0], true);
                else
                    unlockedTeleports.Add(unTPsArray[i].Split('|')[0], false);
            }
        }
        else
        {
            unlockedTeleports = new Dictionary<string, bool>();
            PlayerPrefs.SetString("unlockedTeleports", fistTpString);
            string[] unTPsArray = fistTpString.Split('#');
            for (int i = 0; i < unTPsArray.Length; i++)
            {
                if (unTPsArray[i].Contains("Open"))
                    unlockedTeleports.Add(unTPsArray[i].Split('|')[0], true);
                else
                    unlockedTeleports.Add(unTPsArray[i].Split('|')[0], false);
            }
        }

        totalStars = 0;

        for (int i = 1; i <= GlobalVariables.totalMainLevels; i++)
        {
            TextAsset levelTable;
            
            levelTable = Resources.Load("Tables/TableLevel_" + i) as TextAsset;
         
            lInfo.levelName = i + string.Empty;

            lInfo.levelType = "ScoreInTurns";

            if (i != 189)
                lInfo.next = "Level_" + (i+1);

            if (!PlayerPrefs.HasKey("levelData_StarsLevel_" + i))
            {
                if (i == 1)
                {
                    PlayerPrefs.SetInt("levelData_StarsLevel_" + i, 0);
                    lInfo.starsNumber = 0;
                    lInfo.unlocked = true;
                    lInfo.moreStars = false;
                }
                else
                {
                    PlayerPrefs.SetInt("levelData_StarsLevel_" + i, -1);
                    lInfo.starsNumber = -1;
                    lInfo.unlocked = false;
                    lInfo.moreStars = false;
                }
            }
            else
            {

                lInfo.starsNumber = PlayerPrefs.GetInt("levelData_StarsLevel_" + i);

                totalStars += lInfo.starsNumber == -1 ? 0 : lInfo.starsNumber;

                lInfo.highScore = PlayerPrefs.GetInt("levelData_HighScoreLevel_" + i);

                if (PlayerPrefs.GetInt("levelData_MoreStarsLevel_" + i) == 1 || lInfo.starsNumber > 1)
                    lInfo.moreStars = true;
                else
                    lInfo.moreStars = false;

                if (lInfo.starsNumber != -1)
                    lInfo.unlocked = true;
                else
                    lInfo.unlocked = false;
            }
            if (levelTable == null)
            {
                levelsList.Add("Level_" + i, lInfo);
            }
            else
            {
                int next       = 0;
                string[] lines = levelTable.text.Split('\n');

                // A table that fails to parse is logged and that level is left out of levelsList.
                try
                {
                    int lineHeight = int.Parse(lines[next++]);
                    lineHeight = int.Parse(lines[next++]);
                    next += 1;
                    int numberOfT = 1;

                    if (lines[next].Contains("#"))
                    {
                        numberOfT = int.Parse(lines[next].Remove(0, 1));
                        next += 1;
                    }

                    next += lineHeight;

                    lInfo.levelType = lines[next++];

                    if (numberOfT > 1)
                        lInfo.levelType = "Multiple";

                    levelsList.Add("Level_" + i, lInfo);
                }
                catch
                {
                    Debug.Log("ASDTableLevel_"+i);
                }
            } 
        }


        for (int i = 0; i < branchesLevels.Length; ++i)
        {
            TextAsset levelTable;

            levelTable = Resources.Load("Tables/TableLevel_" + branchesLevels[i]) as TextAsset;
            lInfo.levelName = branchesLevels[i] + string.Empty;
            lInfo.levelType = "ScoreInTurns";

            if (i != branchesLevels.Length - 1 && branchesLevels[i+1].Split('_')[0] == branchesLevels[i].Split('_')[0])
                lInfo.next = "Level_" + branchesLevels[i+1];
            else
                lInfo.next = "Level_" + branchesLevels[i];

            if (!PlayerPrefs.HasKey("levelData_StarsLevel_" + branchesLevels[i]))
            {
                PlayerPrefs.SetInt("levelData_StarsLevel_" + branchesLevels[i], -1);
                lInfo.starsNumber = -1;
                lInfo.unlocked = false;
            }
            else
            {

                lInfo.starsNumber = PlayerPrefs.GetInt("levelData_StarsLevel_" + branchesLevels[i]);
                lInfo.highScore = PlayerPrefs.GetInt("levelData_HighScoreLevel_" + branchesLevels[i]);

                if (lInfo.starsNumber != -1)
                    lInfo.unlocked = true;
                else
                    lInfo.unlocked = false;

                if (i != branchesLevels.Length)
                {
                    if (PlayerPrefs.GetInt("levelData_MoreStarsLevel_" + branchesLevels[i]) == 1)
                        lInfo.moreStars = true;
                    else
                        lInfo.moreStars = false;
                }
            }

            totalStars += lInfo.starsNumber == -1 ? 0 : lInfo.starsNumber;

            if (levelTable == null)
            {
                try
                {
                    levelsList.Add("Level_" + branchesLevels[i], lInfo);
                }
                catch
                { }
            }
            else
            {
                int next = 0;
                string[] lines = levelTable.text.Split('\n');
                int lineHeight = int.Parse(lines[next++]);
                lineHeight = int.Parse(lines[next++]);
                int numberOfT = 1;
                next += 1;

                if (lines[next].Contains("#"))
                {
                    numberOfT = int.Parse(lines[next].Remove(0, 1));
                    next += 1;
                }

                next += lineHeight;

                lInfo.levelType = lines[next++];

                if (numberOfT > 1)
                    lInfo.levelType = "Multiple";

                levelsList.Add("Level_" + branchesLevels[i], lInfo);

            }
        }





        if (PlayerPrefs.HasKey("unlockedGates"))
        {
            unlockedGates = new Dictionary<string, bool>();
            string[] unGatesArray = PlayerPrefs.GetString("unlockedGates").Split('#');

            for (int i = 0; i < unGatesArray.Length; i++)
            {
                if (unGatesArray[i].Contains("Open"))
                    unlockedGates.Add(unGatesArray[i].Split('|')[0], true);
                else
                {
                    // Key of the gate's first branch level, e.g. "Gate_9" gives "Level_9_1".
                    string lvl = unGatesArray[i].Split('|')[0].Replace("Gate", "Level") + "_1";

                    // If that level key is absent, the exception is swallowed and the gate is left
                    // out of unlockedGates, so the SaveGates call below also drops it from the
                    // saved string.
                    try
                    {
                        if (levelsList[lvl].unlocked)
                            unlockedGates.Add(unGatesArray[i].Split('|')[0], true);
                        else
                            unlockedGates.Add(unGatesArray[i].Split('|')[0], false);
                    }
                    catch { }
                }
            }
        }
        else
        {
            unlockedGates = new Dictionary<string, bool>();
            PlayerPrefs.SetString("unlockedGates", fistGatesString);
            string[] unGatesArray = fistGatesString.Split('#');
            for (int i = 0; i < unGatesArray.Length; i++)
            {
                if (unGatesArray[i].Contains("Open"))
                    unlockedGates.Add(unGatesArray[i].Split('|')[0], true);
                else
                {
                    if (levelsList[unGatesArray[i].Split('|')[0].Replace("Gate", "Level") + "_1"].unlocked)
                        unlockedGates.Add(unGatesArray[i].Split('|')[0], true);
                    else
                        unlockedGates.Add(unGatesArray[i].Split('|')[0], false);
                }
            }
        }

        

        ParseXML();
        SaveGates();
        CheckTutorials();
    }

    /// <summary>
    /// Pays out the chest named "Chest#X" and moves level X from the pending list to the opened
    /// list. Rewards come from xmls/SideQuestRewards: the record whose first child equals "Gate_" +
    /// X supplies the kind in the second child and the amount in the third. Any exception is
    /// swallowed, so a failed lookup leaves all state unchanged.
    /// </summary>
    public void OpenedChest(string chest)
    {
        try
        {
            string namee = chest.Replace("Chest#", string.Empty);
            TextAsset temp = (TextAsset)Resources.Load("xmls/SideQuestRewards");

            var doc = XElement.Parse(temp.ToString());

            var nodes = doc.Elements();
            for (int i = 0; i < nodes.Count(); i++)
            {
                if (nodes.ElementAt(i).Elements().ElementAt(0).Value == "Gate_" + namee)
                {
                    string tip = nodes.ElementAt(i).Elements().ElementAt(1).Value;
                    string num = nodes.ElementAt(i).Elements().ElementAt(2).Value;

                    // Coins are credited and reported to analytics; resources are added by name;
                    // any other kind is looked up as an armory item.
                    if (tip == "Coins")
                    {
                        CoinsManager.activeObject.AddCoins(int.Parse(num), false, false);
                        AnalyticsManager.ResourcesEvent( int.Parse(num), "Chest",
                            "Chest:Level_" + namee);
                    }
                    else if (ResourcesManager.activeObject.IsResource(tip))
                        ResourcesManager.activeObject.AddResources(tip, int.Parse(num));
                    else if (ArmoryScript.activeObject.items.ContainsKey(tip))
                    {
                        ItemScript toUse = ArmoryScript.activeObject.items[tip];

                        if (!toUse.unlocked)
                        {
                            // Parts are added to an item not yet unlocked; once the total reaches
                            // numberOfParts the item is unlocked, shown and equipped by its type.
                            // E.g. 3 parts needed, 2 collected and a chest of 1 gives 3, which
                            // unlocks it.
                            if (toUse.numberOfParts <= toUse.collectedParts + int.Parse(num))
                            {
                                ArmoryScript.activeObject.items[tip].unlocked = true;
                                ArmoryScript.activeObject.items[tip].hidden = false;
                                if (ArmoryScript.activeObject.items[tip].itemType == ItemType.Weapon)
                                    PlayerScript.activeObject.EquipWeapon(ArmoryScript.activeObject.items[tip]);

                                else if (ArmoryScript.activeObject.items[tip].itemType == ItemType.Armor)
                                    PlayerScript.activeObject.EquipArmor(ArmoryScript.activeObject.items[tip]);

                                 else if (ArmoryScript.activeObject.items[tip].itemType == ItemType.Ring)
                                    PlayerScript.activeObject.EquipRing(ArmoryScript.activeObject.items[tip]);


                            }

                            ArmoryScript.activeObject.items[tip].collectedParts += int.Parse(num);

                            ArmoryScript.activeObject.SaveItem(tip);
                        }
                        else
                        {
                            // An item already owned pays half its price in coins instead, using
                            // integer division (price 75 gives 37); the chest amount goes only to
                            // analytics.
                            CoinsManager.activeObject.AddCoins(toUse.price / 2, false, false);

                            AnalyticsManager.ResourcesEvent(int.Parse(num), "Chest",
                           "Chest:ItemOwned:Level_" + namee);
                        }
                    }

                    // Both lists are '#'-separated, so a separator is added only when the list
                    // already has an entry.
                    if (passedSideReward != string.Empty)
                        passedSideReward += "#";

                    passedSideReward += "Level_" + namee.Replace("Gate_", string.Empty);

                    // Removed with the same three-pattern Replace as at load, then both lists are
                    // saved together.
                    sideReward = sideReward.Replace("#Level_" + namee, string.Empty).Replace("Level_" + namee + "#", string.Empty).Replace("Level_" + namee, string.Empty);

                    PlayerPrefs.SetString("sideReward", sideReward);
                    PlayerPrefs.SetString("passedSideReward", passedSideReward);
                    PlayerPrefs.Save();

                    // Only the first matching record is paid.
                    break;
                }
            }
        }
        catch
        { }
    }

    /// <summary>
    /// Loads gate records from xmls/GatePrices into gatePrices. The dictionary is replaced before
    /// loading, so on any failure the exception is swallowed and gatePrices holds the records
    /// parsed so far and is not null.
    /// </summary>
    void ParseXML()
    {
        try
        {
            gatePrices = new Dictionary<string, GateInfo>();

            TextAsset temp = (TextAsset)Resources.Load("xmls/GatePrices");

            var doc = XElement.Parse(temp.ToString());
            
            var nodes = doc.Elements();

            GateInfo hiScore;
            for (int i = 0; i < nodes.Count(); i++)
            {
                hiScore = new GateInfo();
                hiScore.type = nodes.ElementAt(i).Elements().ElementAt(1).Value;
                hiScore.price = int.Parse(nodes.ElementAt(i).Elements().ElementAt(2).Value);

                gatePrices.Add(nodes.ElementAt(i).Elements().ElementAt(0).Value, hiScore);
            }
        }
        catch
        { }
    }

    /// <summary>
    /// Reads a level's type from its table; lvl is a level key, e.g. "Level_5" loads
    /// "Tables/TableLevel_5". It returns an empty string when no table exists.
    /// </summary>
    public string TypeOfGame(string lvl)
    {
        TextAsset levelTable = Resources.Load("Tables/Table" + lvl) as TextAsset;

        if (levelTable == null)
            return string.Empty;

        int next = 0;

        string[] lines = levelTable.text.Split('\n');

        // Same layout as in Awake, but the first line is skipped without being parsed.
        next ++;

        int lineHeight = int.Parse(lines[next++]);

        next ++;

        int numberOfT = 1;

        if (lines[next].Contains("#"))
        {
            numberOfT = int.Parse(lines[next].Remove(0, 1));
            next ++;
        }

        next += lineHeight;

        // A count above one returns "Multiple" before the type line is read.
        if (numberOfT > 1)
            return "Multiple";

        return lines[next++];
    }

    /// <summary>
    /// For the ten listed levels, sets moreStars on every level whose number is at or below the
    /// given one, including branch levels of those gates, and saves each flag. E.g. "Level_38"
    /// covers main levels 1–38 and branches 9_x through 36_x; other level keys do nothing.
    /// </summary>
    public void UnlockMoreStars(string level)
    {
        if (level == "Level_19" || level == "Level_38" || level == "Level_58" || level == "Level_77" || level == "Level_96" || level == "Level_115" || level == "Level_133" || level == "Level_153" || level == "Level_170" || level == "Level_189")
        {
            // Iterates over a copy of the keys because entries are reassigned inside the loop.
            List<string> lvlList = new List<string>(levelsList.Keys);

            int realNumer = int.Parse(level.Split('_')[1]);

            foreach (string s in lvlList)
            {
                // levelName holds "38" for main levels and "9_2" for branch levels; the part
                // before '_' is the main level number in both cases.
                if (int.Parse(levelsList[s].levelName.Split('_')[0]) <= realNumer)
                {
                    if (!levelsList[s].moreStars)
                    {
                        LevelInfo temp = levelsList[s];
                        temp.moreStars = true;
                        levelsList[s] = temp;
                        PlayerPrefs.SetInt("levelData_MoreStarsLevel_" + temp.levelName, 1);
                        PlayerPrefs.Save();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records a finished level: stars and high score are saved, and the stars delta is added to
    /// totalStars. With a nonzero result it unlocks the level's next or queues its chest, and a
    /// level in lvlsForTP opens the teleport before it. A first 1-star clear of a gate level
    /// creates a treasure event. level must be a key in levelsList, or the first line throws.
    /// </summary>
    public void SetProgress(string level, int stars, int hiScore)
    {

        LevelInfo temp = levelsList[level];

        try
        {
            // The treasure event is considered only on a first clear (previous stars 0 or -1) with
            // exactly one star; Level_79 never qualifies and Level_16 needs Weapon01 unlocked.
            if (temp.starsNumber == 0 || temp.starsNumber == -1)
            {
                if (stars == 1)
                {
                    if (level != "Level_79" )
                    {
                        if (level != "Level_16" || (level == "Level_16" && 
                            ArmoryScript.activeObject.items["Weapon01"].unlocked))
                        {
                           
                            // Two parts means a main level. The trailing "|" keeps "Gate_1" from
                            // matching inside "Gate_11".
                            if (level.Split('_').Length == 2
                                 && fistGatesString.Contains("Gate_" + level.Split('_')[1] + "|"))
                            {
                                string lvlToAdd = level + "_1";
                                // Walks the branch chain to its end, e.g. Level_9_1 to Level_9_2,
                                // which points to itself; the event targets that last branch
                                // level.
                                while (levelsList[lvlToAdd].next != lvlToAdd)
                                {
                                    lvlToAdd = levelsList[lvlToAdd].next;
                                }
                                EventScript auxEventScript = new EventScript();
                                auxEventScript.activeObj = true;
                                auxEventScript.eventDescription = "findTheTreasureText";
                                auxEventScript.eventType = GameEventTypeEnum.Fixed;
                                auxEventScript.whatsNeeded = lvlToAdd;
                                auxEventScript.id = EventManager.activeObject.ReturnID();
                                EventManager.eventID++;
                                PlayerPrefs.SetInt("eventID", EventManager.eventID);
                                auxEventScript.rewardType = "Main";
                                auxEventScript.rewardNumber = 1;
                                // Remove(0, 6) drops "Level_", so "Level_9_2" gives the object
                                // name "Chest=$=9_2".
                                auxEventScript.objectName = "Chest=$=" + lvlToAdd.Remove(0, 6);
                                EventManager.activeObject.AddEvent(auxEventScript);

                                MapSceneScript.newQuest = true;
                            }
                        }
                    }
                }
            }
        }
        catch { }


        bool nextPasword = false;
       

        // A first clear of Level_19 with one star triggers new weekly and daily events at the end
        // of this method.
        if (temp.starsNumber == 0 || temp.starsNumber == -1)
        {
            if (stars == 1 && level == "Level_19")
            {
                nextPasword = true;
            }
        }


        // Adds the difference from the previous result with -1 counted as 0; e.g. previous 1 and
        // new 3 add 2, previous -1 and new 2 add 2.
        totalStars += stars - (temp.starsNumber == -1 ? 0 : temp.starsNumber);
        temp.starsNumber = stars;
        temp.highScore = hiScore;

        levelsList[level] = temp;
        
      
        SaveLevel(levelsList[level]);

        // A zero-star result leaves the next level and chests untouched.
        if (stars != 0)
        {
            string s = levelsList[level].next;
            // A self-next marks the end of a branch chain; its level key is queued as a pending
            // chest unless that chest was already opened. Level_189 also points to itself but is
            // excluded.
            if (s == level && s != "Level_189")
            {
                if (!passedSideReward.Contains(s))
                {
                    if (sideReward != string.Empty)
                        sideReward += "#";

                    sideReward += s;
                    PlayerPrefs.SetString("sideReward", sideReward);
                    PlayerPrefs.Save();

                  }
            }
            else
            {
                // Otherwise the next level is unlocked at 0 stars and saved, unless it is already
                // unlocked.
                if (!levelsList[s].unlocked)
                {
                    temp = levelsList[s];
                    temp.unlocked = true;
                    temp.starsNumber = 0;
                    levelsList[s] = temp;
                    SaveLevel(levelsList[s]);
                   
                }

            }
          
        }

        try
        {
            // Only levels listed in lvlsForTP have a teleport key; branch keys such as "Level_9_1"
            // give "Teleport_9", which is absent.
            if (unlockedTeleports.ContainsKey("Teleport_" + level.Split('_')[1]))
            {
                int pos = 0;
                for (; pos < lvlsForTP.Length; ++pos)
                {
                    if (lvlsForTP[pos] == level.Split('_')[1])
                    {
                        // The first teleport has no earlier one, so the method returns here, which
                        // also skips the event generation below.
                        if (pos == 0)
                            return;
                        break;
                    }
                }

                // E.g. finishing Level_39 (position 1) opens Teleport_20 and saves all teleport
                // states.
                unlockedTeleports["Teleport_" + lvlsForTP[pos - 1]] = true;
                SaveTeleports();
            }

            if (nextPasword)
            {
                EventManager.activeObject.GenerateWeeklyEvent();
                EventManager.activeObject.GenerateDailyEvent();
            }

        }
        catch
        { }
    }

    /// <summary>
    /// Serializes gates as "Key|Open#Key|Locked" in dictionary order, the format Awake and
    /// ReloadObjects parse.
    /// </summary>
    public void SaveGates()
    {
        string temp = string.Empty;

        foreach (var pair in unlockedGates)
        {
            temp += pair.Key + "|" + (pair.Value ? "Open" : "Locked") + "#";
        }


        // Drops the trailing '#'; this needs at least one entry, since an empty string makes
        // Remove(-1) throw.
        temp = temp.Remove(temp.Length - 1);

        PlayerPrefs.SetString("unlockedGates", temp);
        PlayerPrefs.Save();
    }

    public void SaveTeleports()
    {
        string temp = string.Empty;

        foreach (var pair in unlockedTeleports)
        {
            temp += pair.Key + "|" + (pair.Value ? "Open" : "Locked") + "#";
        }

        temp = temp.Remove(temp.Length - 1);

        PlayerPrefs.SetString("unlockedTeleports", temp);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Saves only stars and high score; the moreStars flag is written by UnlockMoreStars.
    /// </summary>
    public void SaveLevel(LevelInfo toSave)
    {
        PlayerPrefs.SetInt("levelData_StarsLevel_" + toSave.levelName, toSave.starsNumber);
        PlayerPrefs.SetInt("levelData_HighScoreLevel_" + toSave.levelName, toSave.highScore);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Describes a chest's reward for display from the same SideQuestRewards record used by
    /// OpenedChest: amount and kind for coins or resources, e.g. "50 Coins", the item name
    /// otherwise, and "error" when no record matches or loading fails.
    /// </summary>
    public string ReturnSideRewardText(string name)
    {
        try
        {
            string namee = name.Replace("Chest#", string.Empty);
            TextAsset temp = (TextAsset)Resources.Load("xmls/SideQuestRewards");

            var doc = XElement.Parse(temp.ToString());

            var nodes = doc.Elements();
            for (int i = 0; i < nodes.Count(); i++)
            {
                if (nodes.ElementAt(i).Elements().ElementAt(0).Value == "Gate_" + namee)
                {
                    string tip = nodes.ElementAt(i).Elements().ElementAt(1).Value;
                    string num = nodes.ElementAt(i).Elements().ElementAt(2).Value;

                    if (tip == "Coins")
                    {
                        return num + " " + tip;
                    }
                    else if (ResourcesManager.activeObject.IsResource(tip))
                    {
                        return num + " " + tip;
                    }
                    else
                        return tip;
                }
            }
        }
        catch
        {
            return "error";
        }

        return "error";
    }

    /// <summary>
    /// Picks a chest's sprite from the same record: coins and resources use their own kind as the
    /// key, anything else uses "Item". It returns null when no record matches or loading fails.
    /// </summary>
    public Sprite ReturnSideSprite(string name)
    {
        try
        {
            string namee = name.Replace("Chest#", string.Empty);
            TextAsset temp = (TextAsset)Resources.Load("xmls/SideQuestRewards");

            var doc = XElement.Parse(temp.ToString());

            var nodes = doc.Elements();
            for (int i = 0; i < nodes.Count(); i++)
            {
                if (nodes.ElementAt(i).Elements().ElementAt(0).Value == "Gate_" + namee)
                {
                    string tip = nodes.ElementAt(i).Elements().ElementAt(1).Value;

                    if (tip == "Coins")
                    {
                        return (MapSceneScript.activeObject.ReturnSideRewardSprite(tip));
                    }
                    else if (ResourcesManager.activeObject.IsResource(tip))
                    {
                        return (MapSceneScript.activeObject.ReturnSideRewardSprite(tip));
                    }
                    else
                        return (MapSceneScript.activeObject.ReturnSideRewardSprite("Item"));
                }
            }
        }
        catch
        {
            return null;
        }
        return null;
    }
}
