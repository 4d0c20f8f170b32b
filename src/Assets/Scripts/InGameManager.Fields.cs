/*
 * Holds all the state of the level scene's controller, which is split across partial class files.
 * This covers the board and move loop, the level and session values, the mission counters, and the
 * scene references to sounds, particles, sprites, prefabs and UI. The static fields keep their
 * values across scene loads for the whole run, which is how values such as backgroundType, set
 * when the map opens a level, reach the level scene. Two small serializable classes describe the
 * level table's colour drop weights and a battle enemy's abilities.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MyNamespace
{
	// The level scene controller's data, shared by all its partial parts.
	// Public fields without [HideInInspector] are the scene's references; the rest is run-time state.
	public partial class InGameManager : MonoBehaviour
	{
		// Board, move loop, engine flags
		private Vector2 _animatedOne = Vector2.one * -1;
		/// <summary>
		/// Both animated positions start at (-1,-1), which is no mainMatrix index, so they read as
		/// no gem picked until a move sets them.
		/// </summary>
		private Vector2 _animatedSecond = Vector2.one * -1;
		private float _idle;
		private int _reapeat;
		private int _reapeatB;
		private List<List<Vector2>> _teleportList;
		private bool activateChain;
		private int activeBombs;
		/// <summary>
		/// Static, so other scripts reach the level controller as InGameManager.activeObject
		/// without a scene lookup; it keeps whatever was last assigned across scene loads.
		/// </summary>
		public static InGameManager activeObject;
		/// <summary>
		/// This flag and clickStarted are static, so input code can read and set them without a
		/// reference to the controller.
		/// </summary>
		public static bool allowMove;
		private bool animatingMovement;
		private int bringFromPrevious;
		[HideInInspector]
		public bool checkChains;
		private bool checkForMoves;
		[HideInInspector]
		public bool checkHoles;
		private GameObject clickedOn;
		public static bool clickStarted;
		/// <summary>
		/// The level's drop table of ColorProb entries; each entry's chance is its prob divided by
		/// totalProb.
		/// </summary>
		private ColorProb[] colorProb;
		private GemColorEnum colorToSave;
		/// <summary>
		/// (-1,-1) is the value for no click, the same sentinel selectedGem and the animated
		/// positions use.
		/// </summary>
		public static Vector2 currentClick = -Vector2.one;
		private bool destroyAgain;
		[HideInInspector]
		public bool destroyBombAgain;
		private List<GameObject> destroyBombAgainList;
		private GemColorEnum destroyedBoja;
		private bool destroyedContagious;
		/// <summary>
		/// Static, so like win it still holds its value after the level scene unloads.
		/// </summary>
		public static bool endOfGame;
		/// <summary>
		/// Static events: a handler added to them stays attached after its scene unloads unless it
		/// is removed, and with no handler attached an event is null.
		/// </summary>
		public static event System.EventHandler EndOfMove, EndOfMoveRocket;
		private bool everyOther;
		public static float fallingSpeed;
		private bool firstClick;
		private int firstRow;
		private bool foundContagious;
		private Transform gemHolder;
		public GameObject gemObject;
		private float idleStart;
		private bool infectOnlyOne;
		[HideInInspector]
		public int jumping;
		public static bool killBomb;
		private bool killedByLoop;
		[HideInInspector]
		public GemScript[,] mainMatrix;
		public static bool moveEnd;
		/// <summary>
		/// No initializer, so this list is null until one is assigned, unlike
		/// positionForFrozenParticles.
		/// </summary>
		public static List<GemScript> movingGems;
		// the board is 9 columns by 9 rows until the level table says otherwise (Awake allocates mainMatrix from both)
		[HideInInspector]
		public int numberOfColumns = 9;
		// the six gem colours (red, blue, green, yellow, brown, purple)
		public int numberOfDifferentColors = 6;
		[HideInInspector]
		public int numberOfRows = 9;
		[HideInInspector]
		public int numberOfSpecial;
		private Vector2 objectToCheck1;
		private Vector2 objectToCheck2;
		private bool oneMove;
		private int[] overTable;
		private bool paused;
		// off the board, above its middle column: where gems fly out to on a restart and new ones start from
		public static Vector3 pozitionOutside = new Vector3(4f, 12f, 0f);
		// just above the board: where the gems of the opening animation drop in from
		public static Vector3 pozitionOutsideLeaf = new Vector3(4f, 10f, 0f);
		private int previousBomb;
		private int previousLoptice;
		[HideInInspector]
		public bool readyToFinish;
		[HideInInspector]
		public bool restarting;
		private bool savedColorExists;
		private Vector3 scaleSave;
		/// <summary>
		/// Starts at (-1,-1), outside the board, meaning no gem is selected yet.
		/// </summary>
		private Vector2 selectedGem = new Vector2(-1, -1);
		private List<GemScript> shuffleList;
		private List<Vector2> shufflePosition;
		[HideInInspector]
		public bool shuffling;
		private bool skipOnce;
		public static float switchSpeed;
		private int tableFillWithoutMove;
		[HideInInspector]
		public Dictionary<string, TeleporterClass> teleports;
		private int toRememberShuffle;
		private float totalProb;
		private int turn;
		private bool waitForNext;
		private Vector2 wherebomb;

		// Level and session: set by the map scene or read from the level table
		public static int backgroundType;
		private int bombDefault;
		private float bombDropRate;
		private float chameleonRate;
		private float gemFallProbability;
		private int levelScoreCap;
		/// <summary>
		/// The level to build, named the way the map names its levels ("Level_7", "Level_15_3"); a
		/// level scene started without the map setting it loads "Level_1".
		/// </summary>
		public static string LoadLevel = "Level_1";
		private int lvlNum;
		private float medKitDropRate;
		/// <summary>
		/// The moves, seconds and score are private but static, so there is one copy for the whole
		/// run, kept between level loads.
		/// </summary>
		private static int movesRemaining;
		private int numberOfMissions;
		private int numberOfRes;
		/// <summary>
		/// Static session flags like this one keep their values across scene loads for as long as
		/// the app runs.
		/// </summary>
		public static bool oncePerSession;
		private float percentOfRes;
		public static int resourcesType;
		private bool rocketEndMove;
		private Vector2[] rocketPositions;
		private float rocketRate;
		private bool rocketTurnHelper;
		private static int secondsRemaining;
		private bool setRocket;
		public static bool skipAdAfterPause;
		private float speedUpRocket;
		private static int startMoves;
		private static int startSeconds;
		private int startStars;
		// board row offset in the level table: 5, or 7 when the table has a "#N" missions line
		private int toAdd = 5;
		private int tutorijalNededOverride;
		/// <summary>
		/// One mission type per entry; a new array's entries are 0, which is GameTypes.PointsTurns,
		/// so an entry left unset plays as a score-in-turns mission.
		/// </summary>
		private GameTypes[] typeOfGame;
		public static bool unlockAfterBoss;
		public static bool win;

		// Missions: score, collect, rocket, balance, jelly, dig, bring-down, battle
		private bool andAttackEnemy;
		private bool andTwiceAttackEnemy;
		private bool attackOnce;
		[HideInInspector]
		public int bombOnScreen;
		[HideInInspector]
		public int[] bringDownEndPos;
		private int bringDownNumber;
		[HideInInspector]
		public int bringDownNumberToSpawn;
		[HideInInspector]
		public int bringDownOnScreen;
		private int[] bringDownStartPos;
		/// <summary>
		/// The collect goals, one CandyForCollecting per goal, each keeping number alongside its
		/// startNumber.
		/// </summary>
		[HideInInspector]
		public CandyForCollecting[] collectCandy1;
		[HideInInspector]
		public CandyForCollecting[] collectCandy2;
		[HideInInspector]
		public CandyForCollecting[] collectCandyRegular;
		private CandyForCollecting[] collectCandyRocket;
		private float collectProgress;
		private int comboMultiplier = 1;
		private int currentDigLevel;
		private int damageInTurn;
		private int digLevel;
		private string[] digPrefabs;
		private int digRepetition;
		[HideInInspector]
		public bool endRocketGame;
		private EnemyAbility[] enemyAbility;
		private int enemyDamage;
		private int enemyHP;
		private string enemyName;
		private float[] enemyResistanceAndWeakneses;
		private bool everyOtherAttack;
		private bool everyOtherEnemy;
		private bool everyOtherOtherEnemy;
		private bool firstAttack;
		private bool healing;
		private bool isBalanceRunning;
		/// <summary>
		/// Jelly has its own grid, apart from mainMatrix, built from the level table's jelly grid.
		/// </summary>
		private GemScript[,] jellyMatrix;
		private int maxBalanceGap;
		private int medKitOnScreen;
		private bool notEnemyAttack;
		private float oldDigValue;
		private bool oneYeahInTurn;
		private int playerHP;
		private int pointsInTurn;
		[HideInInspector]
		public int rocketOnScreen;
		private bool rotateDeadDig;
		private int saveOnScreen;
		private bool scaleFailLeft;
		private bool scaleLevelFail;
		private static int score;
		private int startBringDown;
		private int startEnemyHP;
		private int startJelly;
		private int startPlayerHP;
		private float targetTime = 0.5f;
		private GameObject toRescue;
		private int totalCollect;
		private int totalCollectBalance;
		private int totalJelly;
		private int totalRemaining;
		private int totalRemainingBalance;
		private int totalRemainingRocket;
		private int totalRocket;
		private string weaknesName;

		// Sounds (scene references)
		private GameObject muzik;
		public AudioSource soundBombAndBomb;
		public AudioSource soundBombAndSuper;
		public AudioSource soundClick;
		public AudioSource soundConnect3Combo1;
		public AudioSource soundConnect3Combo1v2;
		public AudioSource soundConnect3Combo2;
		public AudioSource soundConnect3Combo3;
		public AudioSource soundConnect3Combo4;
		public AudioSource soundConnect3Combo5;
		public GameObject soundCountDown;
		public AudioSource soundDestroyBomb;
		public AudioSource soundDestroyFrozen;
		public AudioSource soundDestroyStone;
		public AudioSource soundDestroyStriped;
		public AudioSource soundDestroySuper;
		public AudioSource soundExcellent;
		public AudioSource soundInAppClose;
		public AudioSource soundInAppOpen;
		public GameObject soundLooser;
		public AudioSource soundMakeBomb;
		public AudioSource soundMakeInfected;
		public AudioSource soundMakeStriped;
		public AudioSource soundMakeSuper;
		public AudioSource soundMarvellous;
		public GameObject soundOpenGoodBoxCoins;
		public GameObject soundOpenGoodBoxLife;
		public GameObject soundOpenGoodBoxRes;
		public GameObject soundPowerMake;
		public GameObject soundPowerTargerChoose;
		public GameObject soundPowerTargerFire;
		public AudioSource soundReplaceWrong;
		public GameObject soundShowGoodBox;
		public GameObject soundShuffle;
		public AudioSource soundStripedAndBomb;
		public AudioSource soundStripedAndStriped;
		public AudioSource soundStripedAndSuper;
		public AudioSource soundSuperAndSuper;
		public AudioSource soundSweet;
		public AudioSource soundTerrific;
		public GameObject soundWinner;
		private bool switchV;

		// Particles (scene references) and the queued break positions
		private ParticleSystem delayedParticle;
		public ParticleSystem particleBomb;
		public ParticleSystem particleConvertColorBomb;
		public ParticleSystem particleCorrupt;
		public ParticleSystem particleCorruptKill;
		public ParticleSystem particleFrozenBreak;
		public GameObject particleHorizontal1;
		public GameObject particleHorizontal2;
		public GameObject particleHorizontal3;
		public ParticleSystem particleJelly;
		public ParticleSystem particleKey;
		public ParticleSystem particleKillColorBomb;
		public ParticleSystem particlePoints;
		public ParticleSystem particleResources;
		public ParticleSystem particleSpecial;
		public ParticleSystem particleSplashBlue;
		public ParticleSystem particleSplashBrown;
		public ParticleSystem particleSplashGreen;
		public ParticleSystem particleSplashPurpple;
		public ParticleSystem particleSplashRed;
		public ParticleSystem particleSplashYellow;
		public ParticleSystem particleStoneBreak;
		public ParticleSystem particleVertical1;
		public ParticleSystem particleVertical2;
		public ParticleSystem particleVertical3;
		// nothing else allocates this list
		[HideInInspector]
		public List<Vector3> positionForFrozenParticles = new List<Vector3>();
		/// <summary>
		/// Unlike the frozen list above, this one has no initializer and is null until a list is
		/// assigned.
		/// </summary>
		[HideInInspector]
		public List<Vector3> positionForStoneParticles;

		// Sprites, materials, colours (scene references)
		public Color activePowerColor;
		public Sprite boulderSprite;
		public Sprite[] deadAngleEdgesSprite;
		public Sprite[] deadFullEdgesSprite;
		public Sprite[] deadParallelEdgesSprite;
		public Sprite[] deadSingleEdgesSprite;
		public Sprite[] deadThreeEdgesSprite;
		public Sprite defaultUserSprite;
		public Sprite jellySpriteDouble;
		public Sprite jellySpriteSingle;
		public Sprite jumperActive;
		public Sprite jumperStunned;
		public Sprite lifeSprite;
		public Sprite[] missionIcons;
		public Sprite[] moveAngleEdgesSprite;
		public Sprite[] moveFullEdgesSprite;
		public Sprite[] moveParallelEdgesSprite;
		public Sprite[] moveSingleEdgesSprite;
		public Sprite[] moveThreeEdgesSprite;
		public Sprite saveItemIconLvl1;
		public Sprite saveItemIconLvl2;
		public Sprite saveItemIconLvl3;
		public Sprite sheepTexture;
		/// <summary>
		/// Gem sprites in blocks of six, one block per gem type, picked as Sprites[colour +
		/// 6*type]. A blue horizontal striped gem is Sprites[1 + 6*2] = Sprites[13]. The block size
		/// matches the six playable colours, so adding a colour would shift every index.
		/// </summary>
		public Sprite[] Sprites;
		public Sprite[] topBackgroundSprites;
		public Material tutorialMaterial;
		public Color unActivePowerColor;

		// Prefabs (scene references)
		public GameObject chameleonMarkPrefab;
		public GameObject dropDownElement;
		public GameObject frozenLayer;
		public GameObject jumperPrefab;
		public GameObject keyObject;
		public GameObject killerBomb;
		public GameObject medKitObject;
		public GameObject regularBomb;
		public GameObject resourcesNumber;
		public GameObject rocketPrefab;
		public GameObject specialAnimation;

		// UI holders and scene objects
		public GameObject balanceAnim;
		public GameObject balanceInfo;
		public GameObject battleInfo;
		public GameObject bragToFriendHolder;
		public GameObject bringDownInfo;
		public GameObject buyLivesHolder;
		public GameObject collectInfo;
		public GameObject comboSpriteRenderer;
		public GameObject digInfo;
		public GameObject enemyChar;
		public GameObject highScoreMessage;
		public GameObject HolderKill;
		public GameObject HolderMake;
		public GameObject HolderShuffle;
		public GameObject inappHolder;
		public GameObject jellyInfo;
		public GameObject killOneAnimHolder;
		public GameObject killPowerText;
		public GameObject levelBalanceHolder;
		public GameObject levelBringDownHolder;
		public GameObject levelCollectHolder;
		public GameObject levelDigHolder;
		public GameObject levelFinished;
		public GameObject levelJellyHolder;
		public GameObject levelRocketHolder;
		public GameObject levelScoreHolder;
		public GameObject levelTransition;
		public GameObject lowsyBoxHolder;
		public GameObject makePowerText;
		public Text movesText;
		public GameObject mysteryBoxHolder;
		public GameObject pauseHolder;
		private GameObject playerChar;
		private GameObject playerCharHolder;
		public GameObject PopUpGet5Turns;
		public GameObject rocketInfo;
		public GameObject scoreInfo;
		public GameObject secondsHolder;
		public Text secondsText;
		public GameObject shareButton;
		public GameObject shufflePowerText;
		public GameObject throwFireBall;
		public GameObject throwIce;
		public GameObject throwInfected1;
		public GameObject throwInfected2;
		public GameObject throwStone;
		public GameObject turnsHolder;
		public GameObject winnerHolder;

		// Tutorial
		private bool hammerTutorial;
		private bool makeTutorial;
		private bool newTutorial;
		private bool shuffleTutorial;
		private bool tutorialActive;
		public GameObject tutorialBringDown;
		public GameObject tutorialCanvas;
		public GameObject tutorialFight;
		public GameObject tutorialHolder;
		public GameObject tutorialJelly;
		public GameObject tutorialKeys;
		private bool tutorialOnThisLevel;

		// Powers, shop, rewards, social
		[HideInInspector]
		public int boxOnScreen;
		/// <summary>
		/// boxToOpen starts at 1, but [HideInInspector] fields are still serialized, so a value
		/// stored with the scene replaces the initializer.
		/// </summary>
		[HideInInspector]
		public int boxToOpen = 1;
		private bool buyLife;
		private bool freeShuffle;
		private bool freeSpecial;
		private bool inappOpen;
		private bool killSwitch;
		private int oldHighScore;
		private bool powerUsed;
		private int preostaliPoteziNaKraju;
		private int repeatChance;
		private bool shuffleInThisMove;
		private GameUser toBragTo;
		private bool watchingVideo;
	}

	// One drop weight of the level's colour table: DecideDropColor picks colour `color`, or the entry's own index
	// when it has none, with weight `prob` out of totalProb.
	[System.Serializable]
	public class ColorProb
	{
		/// <summary>
		/// The colour's weight: weights 2, 1 and 1 give totalProb 4, so the first colour drops half
		/// the time.
		/// </summary>
		public float prob;
		/// <summary>
		/// When null, the entry's own index is the colour, so entry 3 with no colour drops Yellow
		/// (GemColorEnum 3); a set value lets an entry name any colour.
		/// </summary>
		public int? color;
	}

	// One ability of a battle level's enemy: used when a roll of 0..99 falls under `val`; `effect` names what it does
	// ("Heal", "DestroySpecial", "Infect", "MakeBomb", "Freeze", "Stone2", "DoubleAttack", ... with "AndAttack" or
	// "AndTwiceAttack" to attack as well).
	[System.Serializable]
	public class EnemyAbility
	{
		/// <summary>
		/// A threshold out of 100: with val 25, rolls 0 to 24 use the ability, a 25% chance; 0
		/// never uses it, and 100 or more uses it on every roll.
		/// </summary>
		public int val;
		public string effect;
	}
}
