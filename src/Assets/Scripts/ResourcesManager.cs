/*
 * Tracks the player's counts of ten named resources, each in an int field that mirrors a
 * PlayerPrefs key spelled the same way. Awake and ReloadObjects read the saved counts, using -1
 * for a key that has never been written. The public properties write every change straight back to
 * PlayerPrefs. Level names of the form prefix_number map to one resource through fixed number
 * bands, and AddResources uses that mapping when it is given no resource name. AddResources and
 * ReduceResourceByNumber go through the properties, so the saved value stays in step;
 * ResourceNumber and the level lookups read the raw fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class ResourcesManager : MonoBehaviour
{
    /// <summary>
    /// Points at the instance whose Awake ran last, and stays null until some instance has woken.
    /// </summary>
    public static ResourcesManager activeObject;

    public Dictionary <string, RewardInfo> rewards;

    public struct RewardInfo
    {
        public int star1Count;
        public int star2Count;
        public int star3Count;
        public string rewardType;
    }

    void ParseXML()
    {

    }

    public void AddRewardForLevel(string level,int star)
    {
    }

   /// <summary>
   /// Returns the raw count for the resource tied to a level name. The name is split on '_' and the
   /// second piece is parsed as an int, so "Level_45" gives 45: that fails the &lt;20 and &lt;39
   /// tests and stops at &lt;58, returning fishNumber. A name without '_' throws
   /// IndexOutOfRangeException, and a non-numeric piece throws FormatException. The result is -1
   /// when that resource has no saved key.
   /// </summary>
   public int ResourcesNumberForLevel(string lvl)
    {
        int levelInt = int.Parse(lvl.Split('_')[1]);
        // Bands are tested in ascending order, so each test needs only its upper bound: 0-19
        // Bread, 20-38 Stone, 39-57 Fish, 58-77 Scroll, 78-96 Wood, 97-115 Iron, 116-133 Crystal,
        // 134-153 Potion, 154-170 Orb and 171-189 Skull. Numbers of 190 and above fall to the last
        // branch, and negative numbers land in the first band.
        if (levelInt < 20)
            return breadNumber;
        else if (levelInt < 39)
            return stoneNumber;
        else if (levelInt < 58)
            return fishNumber;
        else if (levelInt < 78)
            return scrollNumber;
        else if (levelInt < 97)
            return woodNumber;
        else if (levelInt < 116)
            return ironNumber;
        else if (levelInt < 134)
            return crystalNumber;
        else if (levelInt < 154)
            return potionNumber;
        else if (levelInt < 171)
            return orbNumber;
        else if (levelInt < 190)
            return skullNumber;
        else return breadNumber;
    }

     /// <summary>
     /// Uses the same parsing and bands as ResourcesNumberForLevel, but returns the resource name,
     /// which is the key that AddResources, IsResource, ResourceNumber and ReduceResourceByNumber
     /// switch on. For 190 and above it returns "Wood". A band changed in one method has to be
     /// changed in the other as well.
     /// </summary>
     public string ResourcesNameForLevel(string lvl)
    {
        int levelInt = int.Parse(lvl.Split('_')[1]);
        if (levelInt < 20)
            return "Bread";
        else if (levelInt < 39)
            return "Stone";
        else if (levelInt < 58)
            return "Fish";
        else if (levelInt < 78)
            return "Scroll";
        else if (levelInt < 97)
            return "Wood";
        else if (levelInt < 116)
            return "Iron";
        else if (levelInt < 134)
            return "Crystal";
        else if (levelInt < 154)
            return "Potion";
        else if (levelInt < 171)
            return "Orb";
        else if (levelInt < 190)
            return "Skull";
        else return "Wood";
    }

    /// <summary>
    /// Adds count, which may be negative, to the named resource through its property, so the new
    /// total is also saved to PlayerPrefs. A current value of -1 is set to 0 before adding, so -1
    /// plus 5 gives 5 rather than 4. A total below zero is set to 0, and unrecognised names change
    /// nothing.
    /// </summary>
    public void AddResources(string res, int count)
    {

        // An empty name stands for the resource of the level named by InGameManager.LoadLevel, so
        // that value must be in prefix_number form when this runs.
        if (res == string.Empty)
            res = ResourcesNameForLevel(MyNamespace.InGameManager.LoadLevel);


        switch (res)
        {
            case "Bread":
                // Every case repeats the same three steps, so a new resource needs a case here and
                // in each of the other switches in this class.
                if (BreadNumber == -1)
                    BreadNumber = 0;
                BreadNumber += count;
                // This second property write turns a negative result into 0 and saves it again, so
                // 3 plus -7 gives -4, which becomes 0.
                if(BreadNumber < 0)
                    BreadNumber = 0;
                break;
            case "Stone":
                if (StoneNumber == -1)
                    StoneNumber = 0;
                StoneNumber += count;
                if(StoneNumber < 0)
                    StoneNumber = 0;
                break;
            case "Fish":
                if (FishNumber == -1)
                    FishNumber = 0;
                FishNumber += count;
                if(FishNumber < 0)
                    FishNumber = 0;
                break;
            case "Scroll":
                if (ScrollNumber == -1)
                    ScrollNumber = 0;
                ScrollNumber += count;
                if(ScrollNumber < 0)
                    ScrollNumber = 0;
                break;
            case "Wood":
                if (WoodNumber == -1)
                    WoodNumber = 0;
                WoodNumber += count;
                if(WoodNumber < 0)
                    WoodNumber = 0;
                break;
            case "Iron":
                if (IronNumber == -1)
                    IronNumber = 0;
                IronNumber += count;
                if(IronNumber < 0)
                    IronNumber = 0;
                break;
            case "Crystal":
                if (CrystalNumber == -1)
                    CrystalNumber = 0;
                CrystalNumber += count;
                if(CrystalNumber < 0)
                    CrystalNumber = 0;
                break;
            case "Potion":
                if (PotionNumber == -1)
                    PotionNumber = 0;
                PotionNumber += count;
                if(PotionNumber < 0)
                    PotionNumber = 0;
                break;
            case "Orb":
                if (OrbNumber == -1)
                    OrbNumber = 0;
                OrbNumber += count;
                if(OrbNumber < 0)
                    OrbNumber = 0;
                break;
            case "Skull":
                if (SkullNumber == -1)
                    SkullNumber = 0;
                SkullNumber += count;
                if(SkullNumber < 0)
                    SkullNumber = 0;
                break;
            default:
                break;
        }
    }



    /// <summary>
    /// Backing fields, one per resource; -1 means the matching PlayerPrefs key did not exist at
    /// load time. The getters and ResourceNumber return these raw values, so callers can see -1.
    /// </summary>
    int breadNumber, stoneNumber, fishNumber, scrollNumber, woodNumber, ironNumber, crystalNumber, potionNumber, orbNumber, skullNumber;
    /// <summary>
    /// Each setter ends with the field equal to the assigned value and saves it with
    /// PlayerPrefs.SetInt under the key spelled like the field.
    /// </summary>
    public int BreadNumber { get { return breadNumber; } set 
        { if (breadNumber == -1 || value < 0)
                breadNumber = 0;
            breadNumber = value; 
        // PlayerPrefs.SetInt updates Unity's preference store, which Unity writes to disk on
        // PlayerPrefs.Save or on a normal quit.
        PlayerPrefs.SetInt("breadNumber", breadNumber); 
        } }
    public int StoneNumber { get { return stoneNumber; } set 
        { if (stoneNumber == -1 || value < 0)
                stoneNumber = 0;
            stoneNumber = value; 
        PlayerPrefs.SetInt("stoneNumber", stoneNumber); 
        } }
    public int FishNumber { get { return fishNumber; } set 
        { if (fishNumber == -1 || value < 0)
                fishNumber = 0;
            fishNumber = value; 
        PlayerPrefs.SetInt("fishNumber", fishNumber); 
        } }
    public int ScrollNumber { get { return scrollNumber; } set 
        { if (scrollNumber == -1 || value < 0)
                scrollNumber = 0;
            scrollNumber = value; 
        PlayerPrefs.SetInt("scrollNumber", scrollNumber); 
        } }
    public int WoodNumber { get { return woodNumber; } set 
        { if (woodNumber == -1 || value < 0)
                woodNumber = 0;
            woodNumber = value; 
        PlayerPrefs.SetInt("woodNumber", woodNumber); 
        } }
    public int IronNumber { get { return ironNumber; } set 
        { if (ironNumber == -1 || value < 0)
                ironNumber = 0;
            ironNumber = value; 
        PlayerPrefs.SetInt("ironNumber", ironNumber); 
        } }
    public int CrystalNumber { get { return crystalNumber; } set 
        { if (crystalNumber == -1 || value < 0)
                crystalNumber = 0;
            crystalNumber = value; 
        PlayerPrefs.SetInt("crystalNumber", crystalNumber); 
        } }
    public int PotionNumber { get { return potionNumber; } set 
        { if (potionNumber == -1 || value < 0)
                potionNumber = 0;
            potionNumber = value; 
        PlayerPrefs.SetInt("potionNumber", potionNumber); 
        } }
    public int OrbNumber { get { return orbNumber; } set 
        { if (orbNumber == -1 || value < 0)
                orbNumber = 0;
            orbNumber = value; 
        PlayerPrefs.SetInt("orbNumber", orbNumber); 
        } }
    public int SkullNumber { get { return skullNumber; } set 
        { if (skullNumber == -1 || value < 0)
                skullNumber = 0;
            skullNumber = value; 
        PlayerPrefs.SetInt("skullNumber", skullNumber); 
        } }

    /// <summary>
    /// Re-reads every count from PlayerPrefs by the same rules as Awake and discards the in-memory
    /// values, then calls ParseXML. A key deleted elsewhere brings its count back to -1.
    /// </summary>
    public void ReloadObjects()
    {
        // HasKey is checked first because GetInt returns 0 for a missing key, and that could not
        // be told apart from a saved zero.
        if (PlayerPrefs.HasKey("breadNumber"))
        {
            breadNumber = PlayerPrefs.GetInt("breadNumber");
        }
        else
        {
            breadNumber = -1;
        }
        if (PlayerPrefs.HasKey("stoneNumber"))
        {
            stoneNumber = PlayerPrefs.GetInt("stoneNumber");
        }
        else
        {
            stoneNumber = -1;
        }
        if (PlayerPrefs.HasKey("fishNumber"))
        {
            fishNumber = PlayerPrefs.GetInt("fishNumber");
        }
        else
        {
            fishNumber = -1;
        }
        if (PlayerPrefs.HasKey("scrollNumber"))
        {
            scrollNumber = PlayerPrefs.GetInt("scrollNumber");
        }
        else
        {
            scrollNumber = -1;
        }
        if (PlayerPrefs.HasKey("woodNumber"))
        {
            woodNumber = PlayerPrefs.GetInt("woodNumber");
        }
        else
        {
            woodNumber = -1;
        }
        if (PlayerPrefs.HasKey("ironNumber"))
        {
            ironNumber = PlayerPrefs.GetInt("ironNumber");
        }
        else
        {
            ironNumber = -1;
        }
        if (PlayerPrefs.HasKey("crystalNumber"))
        {
            crystalNumber = PlayerPrefs.GetInt("crystalNumber");
        }
        else
        {
            crystalNumber = -1;
        }
        if (PlayerPrefs.HasKey("potionNumber"))
        {
            potionNumber = PlayerPrefs.GetInt("potionNumber");
        }
        else
        {
            potionNumber = -1;
        }
        if (PlayerPrefs.HasKey("orbNumber"))
        {
            orbNumber = PlayerPrefs.GetInt("orbNumber");
        }
        else
        {
            orbNumber = -1;
        }
        if (PlayerPrefs.HasKey("skullNumber"))
        {
            skullNumber = PlayerPrefs.GetInt("skullNumber");
        }
        else
        {
            skullNumber = -1;
        }
        ParseXML();
    }

    /// <summary>
    /// Registers this instance as activeObject, renames its GameObject to the class name and keeps
    /// it across scene loads, then loads the saved counts as ReloadObjects does. Another object's
    /// Awake in the same scene may run before this one, so the counts are only sure to be loaded
    /// from Start onward.
    /// </summary>
    void Awake()
    {
        activeObject = this;
        name = GetType().ToString();
        DontDestroyOnLoad(gameObject);
        if (PlayerPrefs.HasKey("breadNumber"))
        {
            breadNumber = PlayerPrefs.GetInt("breadNumber");
        }
        else
        {
            breadNumber = -1;
        }     
        if (PlayerPrefs.HasKey("stoneNumber"))
        {
            stoneNumber = PlayerPrefs.GetInt("stoneNumber");
        }
        else
        {
            stoneNumber = -1;
        }
        if (PlayerPrefs.HasKey("fishNumber"))
        {
            fishNumber = PlayerPrefs.GetInt("fishNumber");
        }
        else
        {
            fishNumber = -1;
        }
        if (PlayerPrefs.HasKey("scrollNumber"))
        {
            scrollNumber = PlayerPrefs.GetInt("scrollNumber");
        }
        else
        {
            scrollNumber = -1;
        }
        if (PlayerPrefs.HasKey("woodNumber"))
        {
            woodNumber = PlayerPrefs.GetInt("woodNumber");
        }
        else
        {
            woodNumber = -1;
        }
        if (PlayerPrefs.HasKey("ironNumber"))
        {
            ironNumber = PlayerPrefs.GetInt("ironNumber");
        }
        else
        {
            ironNumber = -1;
        }
        if (PlayerPrefs.HasKey("crystalNumber"))
        {
            crystalNumber = PlayerPrefs.GetInt("crystalNumber");
        }
        else
        {
            crystalNumber = -1;
        }
        if (PlayerPrefs.HasKey("potionNumber"))
        {
            potionNumber = PlayerPrefs.GetInt("potionNumber");
        }
        else
        {
            potionNumber = -1;
        }
        if (PlayerPrefs.HasKey("orbNumber"))
        {
            orbNumber = PlayerPrefs.GetInt("orbNumber");
        }
        else
        {
            orbNumber = -1;
        }
        if (PlayerPrefs.HasKey("skullNumber"))
        {
            skullNumber = PlayerPrefs.GetInt("skullNumber");
        }
        else
        {
            skullNumber = -1;
        }

        

        ParseXML();
    }

    /// <summary>
    /// Returns true only for the ten exact, case-sensitive names; "bread" or null gives false.
    /// </summary>
    public bool IsResource(string type)
    {
        switch(type)
        {
            case "Bread":
                return true;
            case "Stone":
                return true;
            case "Fish":
                return true;
            case "Scroll":
                return true;
            case "Wood":
                return true;
            case "Iron":
                return true;
            case "Crystal":
                return true;
            case "Potion":
                return true;
            case "Orb":
                return true;
            case "Skull":
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns the raw field for a known name, which is -1 for a resource that was never saved. Any
    /// other name gives 0, so callers cannot tell an unknown name from an empty resource.
    /// </summary>
    public int ResourceNumber(string type)
    {
        switch (type)
        {
            case "Bread":
                return breadNumber;
            case "Stone":
                return stoneNumber;
            case "Fish":
                return fishNumber;
            case "Scroll":
                return scrollNumber;
            case "Wood":
                return woodNumber;
            case "Iron":
                return ironNumber;
            case "Crystal":
                return crystalNumber;
            case "Potion":
                return potionNumber;
            case "Orb":
                return orbNumber;
            case "Skull":
                return skullNumber;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Subtracts amount through the property, which saves the result, then sets a negative total to
    /// 0. Unlike AddResources it does not reset -1 first, so -1 minus 2 gives -3, which is then set
    /// to 0. A negative amount adds to the count, and unknown names are ignored because there is no
    /// default case.
    /// </summary>
    public void ReduceResourceByNumber(string type, int amount)
    {
        switch (type)
        {
            case "Bread":
                BreadNumber -= amount;
                if(BreadNumber < 0)
                    BreadNumber = 0;
                break;

            case "Stone":
                StoneNumber -= amount;
                if(StoneNumber < 0)
                    StoneNumber = 0;
                break;

            case "Fish":
                FishNumber -= amount;
                if(FishNumber < 0)
                    FishNumber = 0;
                break;

            case "Scroll":
                ScrollNumber -= amount;
                if(ScrollNumber < 0)
                    ScrollNumber = 0;
                break;

            case "Wood":
                WoodNumber -= amount;
                if(WoodNumber < 0)
                    WoodNumber = 0;
                break;

            case "Iron":
                IronNumber -= amount;
                if(IronNumber < 0)
                    IronNumber = 0;
                break;

            case "Crystal":
                CrystalNumber -= amount;
                if(CrystalNumber < 0)
                    CrystalNumber = 0;
                break;

            case "Potion":
                PotionNumber -= amount;
                if(PotionNumber < 0)
                    PotionNumber = 0;
                break;

            case "Orb":
                OrbNumber -= amount;
                if(OrbNumber < 0)
                    OrbNumber = 0;
                break;

            case "Skull":
                SkullNumber -= amount;
                if(SkullNumber < 0)
                    SkullNumber = 0;
                break;
        }
    }
    void Update()
    {
    }
}
