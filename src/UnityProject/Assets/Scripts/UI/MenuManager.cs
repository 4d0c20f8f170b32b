/*
 * Drives the game's popups and panels from one MonoBehaviour. Awake deactivates all entries in
 * disabledObjects. Later, most Show methods pick one entry by a fixed index, activate it, take its
 * Menu component into CurrentMenu and fill its Text, Image and Button components by walking fixed
 * child-index paths. Before switching, these methods usually set IsOpen to false on the previous
 * CurrentMenu, so CurrentMenu is the shared state that ties opening, closing and HasActiveMenu
 * together. Content comes from static managers such as LanguageManager, LevelsManager,
 * ResourcesManager, GlobalVariables, App42Manager and PlayerPrefs. The business popup is the one
 * live view: ShowBusinessPopUp stores the business, and Update rewrites its countdown every frame
 * until ShowMenu or ShowMenuMapBottom clears it.
 */
using Facebook.Unity;
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;


/// <summary>
/// Several methods share the same disabledObjects index: 13 for ShowMenuPauseGame and
/// ShowMenuPause(true); 9 for ShowMenuMapBottom, ShowMenuPause(false) and HasActiveMenu; 10 for
/// both story methods; 12 for the reward popups; 23 for NewCoins and CloseCoins. Because every
/// widget is reached by child index, reordering children inside a popup changes which component
/// each line writes.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// The menu that the switching methods treat as open. Each of them first sets IsOpen false on
    /// it and then replaces it. Start opens the Inspector value unless the scene is MapScene. Null
    /// is allowed: the switching methods check for it, and CloseChest sets it.
    /// </summary>
    public Menu CurrentMenu;
    /// <summary>
    /// Animator last opened by PlayOpenAnimation, or null. PlayStopAnimation clears it. It is
    /// hidden in the Inspector and only set at runtime.
    /// </summary>
    [HideInInspector]
    public Animator openObject;
    /// <summary>
    /// Popup roots addressed by fixed index throughout the class. Awake deactivates each of them,
    /// so every entry must be assigned, because a null entry throws there. The array must reach
    /// index 36, the highest one used, by NoVideo.
    /// </summary>
    public GameObject[] disabledObjects;
    /// <summary>
    /// Receives the triggers named by PlayAnimation, the only method that reads it.
    /// </summary>
    public Animator menuAnimator;

    /// <summary>
    /// Optional. OpenFacebook and CloseFacebook skip their Animator calls when it is null, although
    /// CloseFacebook still writes its PlayerPrefs flag.
    /// </summary>
    public Animator facebookMenu;

    /// <summary>
    /// Business shown by the business popup, or null. While it is set, Update writes its countdown
    /// into CurrentMenu, and CollectBusiness and UpgradeBusiness act on it. ShowMenu and
    /// ShowMenuMapBottom reset it to null.
    /// </summary>
    private BusinessSingleScript currentbusiness;
    /// <summary>
    /// Set by Update once it has drawn a countdown frame, and cleared by ShowBusinessPopUp. It
    /// makes Update rebuild the popup once when collectReady turns true while the countdown was
    /// showing, instead of every frame after that.
    /// </summary>
    private bool refreshBusinessTexts;

    /// <summary>
    /// Awake runs before Start, so each popup begins hidden and appears only when a Show method
    /// calls SetActive(true) on it. The null check covers an unassigned array, not null entries
    /// inside it.
    /// </summary>
    private void Awake()
    {
        if (disabledObjects != null)
        {
            for (int i = 0; i < disabledObjects.Length; i++)
            {
                disabledObjects[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Opens the Inspector-assigned CurrentMenu through ShowMenu, which sets IsOpen false and then
    /// true on that same menu and clears currentbusiness. In the scene named MapScene nothing is
    /// opened here. Application.loadedLevelName returns the active scene's name.
    /// </summary>
    private void Start()
    {
        if (Application.loadedLevelName != "MapScene")
        {
            ShowMenu(CurrentMenu);
        }
    }

    /// <summary>
    /// A value of 1 opens the Tapjoy offer wall instead of a purchase; any other value is passed
    /// unchanged to MakePurchase. Either way the main camera then receives a CloseInApp message.
    /// SendMessage requires a receiver by default, so Unity logs an error if no component on that
    /// camera has CloseInApp. Camera.main needs a camera tagged MainCamera.
    /// </summary>
    public void BuyCoins(int coins)
    {        
        if (coins != 1)
        {
            OpenIABGoogleInappManager.activeObject.MakePurchase(coins);
        }
        else
        {
            TapjoyManager.activeObject.ShowWall();
        }

        Camera.main.SendMessage("CloseInApp");
    }

    /// <summary>
    /// Credits coins, adds a 10% bonus when PlayerScript.discountRing is set, then saves remotely.
    /// The bonus is truncated: 1005 becomes 1005 + (int)100.5 = 1105. The ad-removal threshold is
    /// tested on the amount that already includes the bonus. So 3700 with the ring becomes 4070 and
    /// removes ads, while 3700 without the ring does not.
    /// </summary>
    public void ResolveCoins(int coins)
    {
        if (PlayerScript.discountRing)
        {
            coins += (int)(coins * 0.1f); 
        }

        CoinsManager.activeObject.AddCoins(coins, false,false);

        // The comparison is strict, so exactly 4000 does not remove ads. The flag is set on
        // AdManager for this session and also written to PlayerPrefs as RemoveAds=1.
        if (coins > 4000)
        {
            AdManager.removeAds = true;
            PlayerPrefs.SetInt("RemoveAds", 1);
        }

        App42Manager.Instance.SaveDataToDatabase();
    }

    /// <summary>
    /// Null-tolerant helper. The activeSelf check skips SetActive when nothing would change.
    /// activeSelf reads only the object's own flag, so an object under an inactive parent counts as
    /// active here even though it is not visible.
    /// </summary>
    public void EnableObject(GameObject gameObject)
    {
        if (gameObject != null)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Counterpart of EnableObject. It ignores null and objects whose own active flag is already
    /// off.
    /// </summary>
    public void DisableObject(GameObject gameObject)
    {
        if (gameObject != null)
        {
            if (gameObject.activeSelf)
            {
                gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Forwards the name as an Animator trigger to menuAnimator. The name must match a trigger
    /// parameter of its controller; otherwise Unity logs a warning and nothing plays.
    /// </summary>
    public void PlayAnimation(string stateName)
    {
        menuAnimator.SetTrigger(stateName);
    }

    /// <summary>
    /// An empty name only logs. Any exception thrown by Application.LoadLevel is caught and logged,
    /// so a bad name does not propagate to the caller. The load is the synchronous legacy call that
    /// replaces the current scene.
    /// </summary>
    public void LoadScene(string levelName)
    {
        if (levelName != string.Empty)
        {
            try
            {
                Application.LoadLevel(levelName);
            }
            catch (Exception ex)
            {
                Debug.Log("Can't load scene: " + ex.Message);
            }

        }
        else
        {
            Debug.Log("Can't load scene: Level name to set");
        }
    }

    /// <summary>
    /// Same guard and logging as LoadScene, but it starts a background load. The returned
    /// AsyncOperation is discarded, so callers cannot track progress, and the new scene activates
    /// when loading completes.
    /// </summary>
    public void LoadSceneAsync(string levelName)
    {
        if (levelName != string.Empty)
        {
            try
            {
                Application.LoadLevelAsync(levelName);
            }
            catch (Exception ex)
            {
                Debug.Log("Can't load scene: " + ex.Message);
            }

        }
        else
        {
            Debug.Log("Can't load scene: Level name to set");
        }
    }

    /// <summary>
    /// General switch used by Start and by callers that pass a Menu. It clears currentbusiness
    /// first, which stops Update from writing business countdowns into the menu that opens next. A
    /// null argument only closes the current menu and leaves CurrentMenu pointing at it. Passing
    /// the current menu closes it and reopens it.
    /// </summary>
    public void ShowMenu(Menu menu)
    {
        currentbusiness = null;

        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        if (menu != null)
        {
            CurrentMenu = menu;
            CurrentMenu.gameObject.SetActive(true);
            CurrentMenu.IsOpen = true;
        }
    }

    /// <summary>
    /// Closes the given menu without touching CurrentMenu, so HasActiveMenu still counts it if it
    /// was the current one.
    /// </summary>
    public void CloseMenu(Menu menu)
    {
        if (menu != null)
        {           
            menu.IsOpen = false;  
        }
    }

    /// <summary>
    /// Switches to the same entry as ShowMenuPause(true), but only activates its GameObject. IsOpen
    /// is not set on the new menu here, and currentbusiness keeps its value.
    /// </summary>
    public void ShowMenuPauseGame()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[13].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns to the entry at index 9, which HasActiveMenu does not count as an active menu. With
    /// the default closeCurrent false, the previous menu's GameObject is deactivated at once. With
    /// true, only its IsOpen is cleared and the object stays active. The star counter reads like
    /// 42/150, built from LevelsManager.totalStars and GlobalVariables.AllStars.
    /// </summary>
    public void ShowMenuMapBottom(bool closeCurrent = false)
    {
        currentbusiness = null;

        if (CurrentMenu != null)
        {
            if (!closeCurrent)
            {
                CurrentMenu.gameObject.SetActive(false);
            }
            else
            {
                CurrentMenu.IsOpen = false;
            }
        }

        CurrentMenu = disabledObjects[9].GetComponent<Menu>();

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = LevelsManager.totalStars + "/" + GlobalVariables.AllStars;

        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

    }

    /// <summary>
    /// Shows the entry at index 35 on top of the current menu without changing CurrentMenu, and
    /// writes its label from LanguageManager.loadingText each time it is shown.
    /// </summary>
    public void ShowLoadingInvertory()
    {
        disabledObjects[35].gameObject.SetActive(true);
        disabledObjects[35].transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = LanguageManager.loadingText;
    }

    /// <summary>
    /// Plays the sound at once and delays the popup by 0.5 s. Invoke resolves ShowUnlockedAnim by
    /// its name string, so renaming that method breaks the delayed call without a compile error.
    /// </summary>
    public void ShowUnlocked()
    {
        MapSceneScript.activeObject.PlaySound("unlockedSound");
        Invoke("ShowUnlockedAnim", 0.5f);
    }

    /// <summary>
    /// Target of the delayed Invoke in ShowUnlocked, so its name must stay in step with that
    /// string. Like the loading popup, it is shown over CurrentMenu rather than replacing it.
    /// </summary>
    public void ShowUnlockedAnim()
    {
        disabledObjects[29].gameObject.SetActive(true);
        disabledObjects[29].gameObject.transform.GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().text = LanguageManager.unlockedText;
    }

    /// <summary>
    /// Formats a span as [h:]mm:ss, dropping the hour part when it is zero. Traces: 1 h 5 min 7 s
    /// gives "1:05:07", and 3 min 9 s gives "03:09". Only the Hours, Minutes and Seconds components
    /// are read, so whole days are not shown: 26 h 0 min 4 s gives "2:00:04". Hours are never
    /// zero-padded.
    /// </summary>
    private string CreateTimeRemaning(TimeSpan timeSpan)
    {
        String timeString = string.Empty;
        if (timeSpan.Hours != 0)
        {
            timeString += timeSpan.Hours + ":";
        }
        if (timeSpan.Minutes < 10)
        {
            timeString += "0";
        }
        timeString += timeSpan.Minutes + ":";
        if (timeSpan.Seconds < 10)
        {
            timeString += "0";
        }
        timeString += timeSpan.Seconds;
        return timeString;
    }

    /// <summary>
    /// Shows the entry at index 24 with the event text. It then moves the passed GameObject under a
    /// slot of the popup and writes fixed local position, rotation and scale so the object sits in
    /// that slot. Setting transform.parent keeps the world position first; the local values written
    /// right after override it. The object stays a child of the popup until something else moves or
    /// destroys it.
    /// </summary>
    public void ShowStealFixedEventResult(string fixedEvent, GameObject sprajt, int val)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[24].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = fixedEvent;      

        sprajt.transform.parent = CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetChild(0);
        sprajt.transform.localPosition = new Vector3(-2.3f, -5.4f, -30);
        sprajt.transform.localRotation = Quaternion.EulerAngles(0, 0, -45);
        sprajt.transform.localScale = new Vector3(12, 12, 12);
    }

    /// <summary>
    /// Fills the entry at index 19 with the event line, a localized heading and OK label, and a
    /// reward row that shows val next to the given sprite.
    /// </summary>
    public void ShowFixedEventResult(string fixedEvent, Sprite sprajt, int val)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[19].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Text>().text = fixedEvent;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text = LanguageManager.eventText;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = LanguageManager.okText;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = val.ToString();
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetChild(0).GetComponent<Image>().sprite = sprajt;
    }

    /// <summary>
    /// Entry at index 18 with a heading, the event text and two buttons. textLeft and textRight
    /// become the labels of children 6 and 7; this method only sets their labels.
    /// </summary>
    public void ShowFixedEventPopUp(string tekst, string textLeft, string textRight)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[18].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = LanguageManager.eventText;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().text = tekst;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text = textLeft;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().text = textRight;
    }

    /// <summary>
    /// Unlike most switching methods, this one does not set IsOpen false on the previous
    /// CurrentMenu before replacing it with the entry at index 25. The earlier menu keeps whatever
    /// state it had.
    /// </summary>
    public void TellHimAboutTheRewards()
    {
        CurrentMenu = disabledObjects[25].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = LanguageManager.extraStarsText;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.unlockedText;
    }

    /// <summary>
    /// Same pattern as TellHimAboutTheRewards, for the entry at index 21: the tips heading plus the
    /// defeatedByEnemy text, without closing the previous menu first.
    /// </summary>
    public void TellHimAboutTheSword()
    {
        CurrentMenu = disabledObjects[21].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text = LanguageManager.tipsText;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().text = LanguageManager.defeatedByEnemy;
    }

    /// <summary>
    /// Builds the business popup (index 17) from the business's state and arms Update. It stores
    /// currentbusiness and clears refreshBusinessTexts, so Update can detect the change from not
    /// ready to ready. Children of the content node: 4 name, 5 production line, 6 timer or price, 7
    /// collect button, 8 resource cost, 9 build/upgrade button, 0 and 1 extra images. A locked
    /// business gets only the name and production line. An unlocked one branches on activated, then
    /// on step and collectReady.
    /// </summary>
    public void ShowBusinessPopUp(BusinessSingleScript skript)
    {
        refreshBusinessTexts = false;

        currentbusiness = skript;

        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[17].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().text = skript.FarmName;

        // Production is shown in coins here, so the side-reward sprite is looked up with the fixed
        // key "Coins".
        string sideReward = "Coins";
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnSideRewardSprite(sideReward);
        // Reads like "50/30min": GetCurrentStepProduction() before the slash, and
        // GetCurrentStepTime() with a min suffix after it.
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = skript.GetCurrentStepProduction() + "/" + skript.GetCurrentStepTime() + "min";



        if (skript.unlocked)
        {
            if (skript.activated)
            {
                // At step 5 and above, the cost and build/upgrade widgets (children 8 and 9) and
                // image child 1 are hidden. Below step 5 they are re-enabled and filled. This
                // matters because the same popup object is reused for every business and may still
                // hold widgets hidden by an earlier call.
                if (skript.currentStep >= 5)
                {
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetComponent<Image>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetComponent<Image>().enabled = false;
                }
                else
                {
                    // Owned amount of the resource that the next step costs. A negative count is
                    // shown as 0, so -3 against a price of 10 reads 0/10.
                    int res = ResourcesManager.activeObject.ResourceNumber(currentbusiness.GetCurrentStepType().ToString());

                    if (res < 0)
                    {
                        res = 0;
                    }

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetComponent<Image>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetComponent<Image>().enabled = true;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnGateSprite(currentbusiness.GetCurrentStepType().ToString());
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().text = res + "/" + currentbusiness.GetCurrentStepPrice();

                    if (!currentbusiness.activated)
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.buildText;
                    }
                    else
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.upgradeText;
                    }

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().enabled = true;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text = skript.GetCurrentStepPrice().ToString();

                    if (!currentbusiness.activated)
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.buildText;
                    }
                    else
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.upgradeText;
                    }
                }

                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().enabled = true;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().enabled = true;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().enabled = true;

                // When ready, the collect button turns white and enabled and shows the production
                // amount with its icon, the timer text is blanked, and image child 0 is hidden.
                // When not ready, the button is greyed and its Button component disabled, and
                // child 6 shows the remaining time, which Update then refreshes every frame.
                if (skript.collectReady)
                {
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().color = Color.white;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().text = LanguageManager.collectText;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(2).GetComponent<Image>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = skript.GetCurrentStepProduction().ToString();

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Button>().enabled = true;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text = string.Empty;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnSideRewardSprite(sideReward);
                }
                else
                {
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;                    
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().color = Color.gray;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(2).GetComponent<Image>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().text = LanguageManager.notReadyText;

                     CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Button>().enabled = false;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetComponent<Image>().enabled = false;
                    // Remaining time is timeOfReward minus DateTime.Now. A reward due in 4 min 5 s
                    // shows 04:05.
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text = CreateTimeRemaning(skript.timeOfReward - DateTime.Now);
                }  
            }
            else
            {
                // Not yet activated: the reward and collect widgets (children 0, 6 and 7) are
                // hidden. Only the cost (child 8) and the build/upgrade button (child 9) are
                // shown, with the cost read as owned/price and clamped at 0 as in the branch
                // above.
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().enabled = false;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetComponent<Image>().enabled = false;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().enabled = false;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().enabled = false;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Button>().enabled = false;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(2).GetComponent<Image>().enabled = false;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().enabled = false;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().enabled = false;

                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().enabled = true;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetComponent<Image>().enabled = true;

                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().enabled = true;
                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetComponent<Image>().enabled = true;

                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnGateSprite(skript.GetCurrentStepType().ToString());

                int res = ResourcesManager.activeObject.ResourceNumber(currentbusiness.GetCurrentStepType().ToString());

                if (res < 0)
                {
                    res = 0;
                }

                CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().text = res + "/" + currentbusiness.GetCurrentStepPrice();

                if (!currentbusiness.activated)
                {
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.buildText;
                }
                else
                {
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.upgradeText;
                }
            }
        }
    }

    /// <summary>
    /// Clears IsOpen on the Animator of the entry at index 23 directly, then returns to the map
    /// bottom with the default closeCurrent false. If CurrentMenu is still the entry NewCoins set,
    /// that call deactivates its GameObject right after the bool is cleared.
    /// </summary>
    public void CloseCoins()
    {
        disabledObjects[23].GetComponent<Animator>().SetBool("IsOpen", false);
        ShowMenuMapBottom();
    }

    /// <summary>
    /// Shows the entry at index 23 for an incoming request. Type 0, compared as an int, uses the
    /// gift text with # replaced by the sender's name. AskForHelp shows the sender, the help text
    /// with # replaced by req.extraData, and a second text. Any other type leaves the earlier
    /// message text in place. coinsToAdd is only displayed here; this method does not credit it.
    /// </summary>
    public void NewCoins(Request req, int coinsToAdd)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[23].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        if ((int)req.typeOfRequest == 0)
        {
            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text = LanguageManager.userSentAGiftText.Replace("#", req.senderName);
        }
        else if (req.typeOfRequest == RequestType.AskForHelp)
        {
            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text = req.senderName + ": " + LanguageManager.helpUnlockLevelText.Replace("#",req.extraData) + "? " + LanguageManager.comboLevel4Text;
        }

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = coinsToAdd.ToString();
    }

    /// <summary>
    /// Live refresh for the business popup, active only while currentbusiness is set. For an
    /// unlocked, activated business that is not ready, it rewrites the countdown text every frame
    /// and sets refreshBusinessTexts. Once collectReady turns true with that flag set, it calls
    /// ShowBusinessPopUp, which clears the flag, so the full rebuild happens once per change. It
    /// writes through CurrentMenu's child path, so CurrentMenu must be the business popup while
    /// currentbusiness is not null.
    /// </summary>
    private void Update()
    {
        if (currentbusiness != null)
        {
            if (currentbusiness.unlocked)
            {
                if (currentbusiness.activated)
                {
                    if (currentbusiness.collectReady == false)
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text = CreateTimeRemaning(currentbusiness.timeOfReward - DateTime.Now);
                        refreshBusinessTexts = true;
                    }
                    else if (refreshBusinessTexts == true)
                    {
                        ShowBusinessPopUp(currentbusiness);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts on currentbusiness, so it only works while a business is stored; after ShowMenu or
    /// ShowMenuMapBottom that field is null. No widget is redrawn here.
    /// </summary>
    public void CollectBusiness()
    {
        currentbusiness.Collect();
    }

    /// <summary>
    /// Spends the current step's resource price, upgrades, then redraws the popup for the new step.
    /// The price is read before Upgrade(), so the amount checked and the amount deducted are the
    /// same value. When the player owns fewer than price units, only the achievement step below
    /// runs; nothing is spent or redrawn.
    /// </summary>
    public void UpgradeBusiness()
    {
        int price = currentbusiness.GetCurrentStepPrice();

        // One-time achievement report. The first call sets biznsOpen, stores biznsOpen=1 in
        // PlayerPrefs and reports 100 for the business achievement; later calls skip this. It runs
        // before the price check, so a call without enough resources still triggers it.
        if (!GoogleManager.activeObject.biznsOpen)
        {
            GoogleManager.activeObject.biznsOpen = true;
            PlayerPrefs.SetInt("biznsOpen", 1);

            GoogleManager.activeObject.ReportProgress(GlobalVariables.googleBusinessManString, 100);
        }

        if (ResourcesManager.activeObject.ResourceNumber(currentbusiness.GetCurrentStepType().ToString()) >= price)
        {
            ResourcesManager.activeObject.ReduceResourceByNumber(currentbusiness.GetCurrentStepType().ToString(), price);
            currentbusiness.Upgrade();

            string sideReward = "Coins";

            // Production line rebuilt from the post-upgrade step values, for example 60/25min.
            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = currentbusiness.GetCurrentStepProduction() + "/" + currentbusiness.GetCurrentStepTime() + "min";

            if (currentbusiness.unlocked)
            {
                if (currentbusiness.activated)
                {
                    // Same step-5 cut-off as in ShowBusinessPopUp: at step 5 or above, the cost
                    // and upgrade widgets are hidden.
                    if (currentbusiness.currentStep >= 5)
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().enabled = false;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().enabled = false;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetComponent<Image>().enabled = false;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().enabled = false;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetComponent<Image>().enabled = false;
                    }
                    else
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().enabled = true;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetComponent<Image>().enabled = true;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().enabled = true;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetComponent<Image>().enabled = true;

                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnGateSprite(currentbusiness.GetCurrentStepType().ToString());

                        int res = ResourcesManager.activeObject.ResourceNumber(currentbusiness.GetCurrentStepType().ToString());

                        if (res < 0)
                        {
                            res = 0;
                        }

                        // Unlike ShowBusinessPopUp, the cost label here shows only the next price,
                        // for example 25, not owned/price.
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(8).GetChild(0).GetComponent<Text>().text = currentbusiness.GetCurrentStepPrice().ToString();

                        if (!currentbusiness.activated)
                        {
                            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.buildText;
                        }
                        else
                        {
                            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.upgradeText;
                        }
                    }

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().enabled = true;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().enabled = true;

                    // Ready and not-ready handling follows ShowBusinessPopUp. On the ready path,
                    // the side-reward sprite goes on collect child 2 instead of timer child 6.
                    if (currentbusiness.collectReady)
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().color = Color.white;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().text = LanguageManager.collectText;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Button>().enabled = true;

                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(2).GetComponent<Image>().enabled = true;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = currentbusiness.GetCurrentStepProduction().ToString();
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(2).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnSideRewardSprite(sideReward);
                    }
                    else
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().color = Color.gray;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(2).GetComponent<Image>().enabled = false;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().enabled = false;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().text = LanguageManager.notReadyText;

                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Button>().enabled = false;

                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetComponent<Image>().enabled = false;
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text = CreateTimeRemaning(currentbusiness.timeOfReward - DateTime.Now);
                    }  
                }
                else
                {
                    // For a business that is still not activated after Upgrade, children 4 and 5
                    // are hidden, and child 6 shows the next cost with its resource sprite.
                    // ShowBusinessPopUp's not-activated branch uses child 8 for the cost instead.
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Image>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().enabled = false;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Image>().enabled = false;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetComponent<Image>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetComponent<Image>().enabled = true;

                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnGateSprite(currentbusiness.GetCurrentStepType().ToString());
                    CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Text>().text = currentbusiness.GetCurrentStepPrice().ToString();

                    if (!currentbusiness.activated)
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.buildText;
                    }
                    else
                    {
                        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(0).GetComponent<Text>().text = LanguageManager.upgradeText;
                    }
                }
            }
        }
    }

    /// <summary>
    /// true switches to the entry at index 13; false switches back to index 9. Unlike
    /// ShowMenuMapBottom, the false path neither clears currentbusiness nor refreshes the star
    /// counter.
    /// </summary>
    public void ShowMenuPause(bool open)
    {
        if (open)
        {
            if (CurrentMenu != null)
            {
                CurrentMenu.IsOpen = false;
            }

            CurrentMenu = disabledObjects[13].GetComponent<Menu>();
            CurrentMenu.gameObject.SetActive(true);
            CurrentMenu.IsOpen = true;
        }
        else
        {
            if (CurrentMenu != null)
            {
                CurrentMenu.IsOpen = false;
            }
            CurrentMenu = disabledObjects[9].GetComponent<Menu>();
            CurrentMenu.gameObject.SetActive(true);
            CurrentMenu.IsOpen = true;
        }
    }

    /// <summary>
    /// Activates the panel before setting IsOpen, because an Animator on an inactive GameObject
    /// does not evaluate parameter changes.
    /// </summary>
    public void OpenFacebook()
    {
        if (facebookMenu != null)
        {
            facebookMenu.gameObject.SetActive(true);
            facebookMenu.SetBool("IsOpen",true);
        }
    }

    /// <summary>
    /// Stores SkipFB=1 on every call, even without a panel. The panel's GameObject stays active
    /// after its IsOpen bool is cleared.
    /// </summary>
    public void CloseFacebook()
    {
        PlayerPrefs.SetInt("SkipFB", 1);
        if (facebookMenu != null)
        {        
            facebookMenu.SetBool("IsOpen", false);
        }
    }

    /// <summary>
    /// Switches to the entry at index 10 but only activates it; IsOpen is not set on the new menu.
    /// </summary>
    public void ShowMenuStory()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[10].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);        
    }

    /// <summary>
    /// Same entry as ShowMenuStory, then fires the Story2 trigger on its Animator. A trigger stays
    /// set until a transition consumes it.
    /// </summary>
    public void ShowMenuStory2()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[10].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);

        disabledObjects[10].GetComponent<Animator>().SetTrigger("Story2");
    }

    /// <summary>
    /// Clears IsOpen on the story entry's Animator and returns to the map bottom. As in CloseCoins,
    /// the default closeCurrent false then deactivates CurrentMenu's GameObject, which is the story
    /// entry if no other menu opened in between.
    /// </summary>
    public void CloseMenuStory2()
    {
        disabledObjects[10].GetComponent<Animator>().SetBool("IsOpen", false);
        ShowMenuMapBottom();
    }

    /// <summary>
    /// Plain switch to the entry at index 22, with no content filled.
    /// </summary>
    public void ShowKingOfTheHill(string stuff)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[22].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;
    }

    /// <summary>
    /// Entry at index 31. A non-empty lockedWhy shows the requirement text and hides the buy
    /// button. An empty one shows the ticket price and the destination. IsOpen is set only at the
    /// end, after every widget is filled.
    /// </summary>
    public void ShowMenuTeleportPopUp(string name, string lockedWhy)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[31].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);

        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = LanguageManager.teleportText + " " + name;

        if (lockedWhy != string.Empty)
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = LanguageManager.completeLevelText.Replace("#", lockedWhy);

            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().text = string.Empty;
        }
        else
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.ticketText + " " + GlobalVariables.teleportPrice;

            // The destination is the next sibling after Teleport_<name> under the Teleports
            // object, taken from the part after the first underscore. With children Teleport_A and
            // Teleport_B and name A, i stops at 0 and the label becomes B. The lookup needs a
            // match that is not the last child; otherwise GetChild(i + 1) is past the end and
            // Unity throws. GameObject.Find only finds an active Teleports object.
            Transform teleports = GameObject.Find("Teleports").transform;
            int i = 0;
            for (; i < teleports.childCount; i++)
            {
                if (teleports.GetChild(i).name == "Teleport_" + name)
                {
                    break;
                }
            }   

            string telapotTo = teleports.GetChild(i + 1).name.Split('_')[1];

            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().text = LanguageManager.teleportToText.Replace("#",telapotTo).ToString();

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().enabled = false;
        }

        CurrentMenu.IsOpen = true;
    }

    /// <summary>
    /// Entry at index 4 with localized texts. disableWatchVideo swaps the offer text for
    /// noVideoText and deactivates the watch-button child.
    /// </summary>
    public void ShowMenuBuyLife(bool disableWatchVideo)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[4].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = LanguageManager.watchText;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = LanguageManager.outOfLivesText;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text = LanguageManager.watchAndGetText;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().text = LanguageManager.getText;

        // Replaces the substring 20 in whatever text the label holds at that moment. The text is
        // changed in place, so a later call finds 20 only if the earlier replacement produced it.
        // With buyLifePrice 30, the first call turns 20 into 30 and later calls leave 30
        // unchanged. Any other 20 in the label is replaced as well.
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Text>().text = CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Text>().text.Replace("20", GlobalVariables.buyLifePrice.ToString());

        if (disableWatchVideo)
        {
            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Text>().text = LanguageManager.noVideoText;
            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Redraws the three helper slots of a collaboration gate from PlayerPrefs without switching
    /// menus. CurrentMenu must therefore already be the popup opened by
    /// ShowMenuCollaborationGatePopUp, whose child layout this code writes into.
    /// </summary>
    public void RefreshCollaborationSlots(string name)
    {
        // Keys are Gate_<name>Slot1 to Slot3. PlayerPrefs.GetString returns an empty string for a
        // missing key, which counts as a free slot. A used slot holds either Merc or a friend's
        // objectID.
        string slot1 = PlayerPrefs.GetString("Gate_" + name + "Slot1");
        string slot2 = PlayerPrefs.GetString("Gate_" + name + "Slot2");
        string slot3 = PlayerPrefs.GetString("Gate_" + name + "Slot3");

        int usedSlots = 0;

        if (slot1 != string.Empty)
        {
            usedSlots++;
        }

        if (slot2 != string.Empty)
        {
            usedSlots++;
        }

        if (slot3 != string.Empty)
        {
            usedSlots++;
        }

        // Checked only when the friends list exists. If there are no more friends than used slots
        // (for example 2 friends and 2 filled slots), the add button either asks the player to log
        // in, when Facebook is not logged in or App42 is not in use, or shows noMoreFriendText and
        // is disabled. With spare friends, the button is left as it was.
        if (App42Manager.Instance.FriendsList != null)
        {
            if (App42Manager.Instance.FriendsList.Count <= usedSlots)
            {
                if (!FB.IsLoggedIn || !App42Manager.Instance.InUsage)
                {
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.loginText;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = true;
                }
                else
                {
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = true;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.noMoreFriendText;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
                }
            }
        }

        if (slot1 == string.Empty)
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
        }
        else if (slot1 == "Merc")
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.mercText;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.mercIcon;
        }
        else
        {
            // Linear search by objectID. A stored ID with no matching friend, or a null list,
            // gives a placeholder with an empty name and the empty-friend icon instead of failing.
            int number = -1;

            for (int i = 0; App42Manager.Instance.FriendsList != null && i < App42Manager.Instance.FriendsList.Count; i++)
            {
                if (App42Manager.Instance.FriendsList[i].objectID == slot1)
                {
                    number = i;
                    break;
                }
            }


            GameUser user = number >= 0 ? App42Manager.Instance.FriendsList[number] : new GameUser { name = string.Empty, sprite = MapSceneScript.activeObject.emptyFriendIcon };
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = user.name;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Image>().sprite = user.sprite;
        }

        // Slot 2 follows the same empty, Merc or friend rules, drawn into child 6.
        if (slot2 == string.Empty)
        {                        
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;            
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
        }
        else if (slot2 == "Merc")
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(1).GetComponent<Text>().text = LanguageManager.mercText;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.mercIcon;
        }
        else
        {
            int number = -1;

            for (int i = 0; App42Manager.Instance.FriendsList != null && i < App42Manager.Instance.FriendsList.Count; i++)
            {
                if (App42Manager.Instance.FriendsList[i].objectID == slot2)
                {
                    number = i;
                    break;
                }
            }


            GameUser user = number >= 0 ? App42Manager.Instance.FriendsList[number] : new GameUser { name = string.Empty, sprite = MapSceneScript.activeObject.emptyFriendIcon };
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(1).GetComponent<Text>().text = user.name;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().sprite = user.sprite;
        }

        // Slot 3 follows the same rules, drawn into child 7.
        if (slot3 == string.Empty)
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
        }
        else if (slot3 == "Merc")
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = LanguageManager.mercText;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.mercIcon;
        }
        else
        {
            int number = -1;

            for (int i = 0; App42Manager.Instance.FriendsList != null && i < App42Manager.Instance.FriendsList.Count; i++)
            {
                if (App42Manager.Instance.FriendsList[i].objectID == slot3)
                {
                    number = i;
                    break;
                }
            }


            GameUser user = number >= 0 ? App42Manager.Instance.FriendsList[number] : new GameUser { name = string.Empty, sprite = MapSceneScript.activeObject.emptyFriendIcon };
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = user.name;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Image>().sprite = user.sprite;
        }
    }

    /// <summary>
    /// Entry at index 20. The title is the localized gate kind plus the name: Gate, Portal and Cave
    /// are translated, and any other type is shown as passed. A non-empty lockedWhy hides the
    /// add-friend and hire buttons, shows the completion requirement, and draws all three slots as
    /// empty whatever PlayerPrefs holds. An empty lockedWhy enables both buttons and fills the
    /// slots from PlayerPrefs.
    /// </summary>
    public void ShowMenuCollaborationGatePopUp(string name, string type, string lockedWhy)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        string gateType = type;

        if (type == "Gate")
        {
            gateType = LanguageManager.gateText;
        }

        if (type == "Portal")
        {
            gateType = LanguageManager.portalText;
        }

        if (type == "Cave")
        {
            gateType = LanguageManager.caveText;
        }

        CurrentMenu = disabledObjects[20].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);

        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = gateType + " " + name;


        if (lockedWhy != string.Empty)
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(2).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(2).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = LanguageManager.completeLevelText.Replace("#", lockedWhy);

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
        }
        else
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = true;



            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.addFriendText;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Button>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = string.Empty;

            // The hire price comes from GlobalVariables.hireMercenary; its label from
            // hireMercenaryText.
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).GetComponent<Text>().text = GlobalVariables.hireMercenary.ToString();
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).GetComponent<Text>().text = LanguageManager.hireMercenaryText;


            // From here on, this repeats the slot logic of RefreshCollaborationSlots, so a change
            // to one should be mirrored in the other.
            string slot1 = PlayerPrefs.GetString("Gate_" + name + "Slot1");
            string slot2 = PlayerPrefs.GetString("Gate_" + name + "Slot2");
            string slot3 = PlayerPrefs.GetString("Gate_" + name + "Slot3");

            int usedSlots = 0;

            if (slot1 != string.Empty)
            {
                usedSlots++;
            }

            if (slot2 != string.Empty)
            {
                usedSlots++;
            }

            if (slot3 != string.Empty)
            {
                usedSlots++;
            }

            if (App42Manager.Instance.FriendsList != null)
            {
                if (App42Manager.Instance.FriendsList.Count <= usedSlots)
                {
                    if (!FB.IsLoggedIn || !App42Manager.Instance.InUsage)
                    {
                        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = true;
                        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.loginText;
                        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = true;
                    }
                    else
                    {
                        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = true;
                        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.noMoreFriendText;
                        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
                    }
                }
            }

            if (slot1 == string.Empty)
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
            }
            else if (slot1 == "Merc")
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.mercText;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.mercIcon;
            }
            else
            {
                int number = -1;

                for (int i = 0; App42Manager.Instance.FriendsList != null && i < App42Manager.Instance.FriendsList.Count; i++)
                {
                    if (App42Manager.Instance.FriendsList[i].objectID == slot1)
                    {
                        number = i;
                        break;
                    }
                }


                GameUser user = number >= 0 ? App42Manager.Instance.FriendsList[number] : new GameUser { name = string.Empty, sprite = MapSceneScript.activeObject.emptyFriendIcon };
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = user.name;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Image>().sprite = user.sprite;
            }

            if (slot2 == string.Empty)
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;                
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
            }
            else if (slot2 == "Merc")
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(1).GetComponent<Text>().text = LanguageManager.mercText;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.mercIcon;
            }
            else
            {
                int number = -1;

                for (int i = 0; App42Manager.Instance.FriendsList != null && i < App42Manager.Instance.FriendsList.Count; i++)
                {
                    if (App42Manager.Instance.FriendsList[i].objectID == slot2)
                    {
                        number = i;
                        break;
                    }
                }


                GameUser user = number >= 0 ? App42Manager.Instance.FriendsList[number] : new GameUser { name = string.Empty, sprite = MapSceneScript.activeObject.emptyFriendIcon };
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(1).GetComponent<Text>().text = user.name;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().sprite = user.sprite;
            }

            if (slot3 == string.Empty)
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = LanguageManager.emptyText;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.emptyFriendIcon;
            }
            else if (slot3 == "Merc")
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = LanguageManager.mercText;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.mercIcon;
            }
            else
            {
                int number = -1;

                for (int i = 0; App42Manager.Instance.FriendsList != null && i < App42Manager.Instance.FriendsList.Count; i++)
                {
                    if (App42Manager.Instance.FriendsList[i].objectID == slot3)
                    {
                        number = i;
                        break;
                    }
                }


                GameUser user = number >= 0 ? App42Manager.Instance.FriendsList[number] : new GameUser { name = string.Empty, sprite = MapSceneScript.activeObject.emptyFriendIcon };
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(1).GetComponent<Text>().text = user.name;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(7).GetChild(0).GetComponent<Image>().sprite = user.sprite;
            }


        }  

        CurrentMenu.IsOpen = true;
    }

    /// <summary>
    /// Entry at index 26 for gates whose progress is counted in plays per day. It reads
    /// Gate_&lt;name&gt;playedDate (DateTime ticks stored as a string) and
    /// Gate_&lt;name&gt;playedNumber from PlayerPrefs. It shows the play count as a row of marks,
    /// plus either a countdown or a guard/open button.
    /// </summary>
    public void ShowMenuDailyGatePopUp(string name, string type, string lockedWhy)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[26].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        string gateType = type;

        if (type == "Gate")
        {
            gateType = LanguageManager.gateText;
        }

        if (type == "Portal")
        {
            gateType = LanguageManager.portalText;
        }

        if (type == "Cave")
        {
            gateType = LanguageManager.caveText;
        }

        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = gateType + " " + name;

        if (lockedWhy == string.Empty)
        {
            // Here, unlocked means the last play was within 24 hours and the play count is still
            // below the price, which is the countdown case. Traces with price 5: played 10 h ago
            // with 2 plays gives true; played 30 h ago gives false; never played gives false;
            // played 10 h ago with 5 plays gives false. A gate whose type is not Daily keeps true.
            bool unlocked = true;

            if (LevelsManager.activeObject.gatePrices["Gate_" + name].type == "Daily")
            {
                if (PlayerPrefs.HasKey("Gate_" + name + "playedDate"))
                {
                    // The stored string is parsed as DateTime ticks; long.Parse throws if it is
                    // not a number.
                    DateTime played = new DateTime(long.Parse(PlayerPrefs.GetString("Gate_" + name + "playedDate")));

                    if (played.AddDays(1) > DateTime.Now)
                    {
                        int history = PlayerPrefs.GetInt("Gate_" + name + "playedNumber");

                        if (history >= LevelsManager.activeObject.gatePrices["Gate_" + name].price)
                        {
                            unlocked = false;
                        }
                        else
                        {
                            unlocked = true;
                        }
                    }
                    else
                    {
                        unlocked = false;
                    }
                }
                else
                {
                    unlocked = false;
                }
            }            

            // Open gate: the requirement area is deactivated, and the hire block is shown with the
            // regular side-quest price.
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).gameObject.SetActive(false);
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Button>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.getGuardText;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = GlobalVariables.sideQuestRegularPrice.ToString();
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;

            int number = PlayerPrefs.GetInt("Gate_" + name + "playedNumber");
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().enabled = true;
            // Days remaining is the price minus the plays so far, so price 7 with 3 plays shows 4.
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().text = LanguageManager.protectDaysText.Replace("#", (LevelsManager.activeObject.gatePrices["Gate_" + name].price - number).ToString());

            // In the countdown case, the button shows a CountDownScript ending 24 h after the last
            // play, and its Button component is disabled. Otherwise the countdown is stopped and
            // the button is pressable. It is labelled guardText while plays are below the price,
            // and openText once they reach it; at that point the hire block is also hidden and the
            // thank-you text is shown.
            if (unlocked)
            {
                DateTime day = DateTime.Now;

                if (PlayerPrefs.HasKey("Gate_" + name + "playedDate"))
                {
                    day = new DateTime(long.Parse(PlayerPrefs.GetString("Gate_" + name + "playedDate")));

                    if (day.AddDays(2) < DateTime.Now)
                    {
                        number = 0;
                        PlayerPrefs.SetInt("Gate_" + name + "playedNumber", number);
                    }
                }
                else
                {
                    number = 0;
                }

                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = true;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = true;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<CountDownScript>().ends = day.AddDays(1);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<CountDownScript>().enabled = true;
            }
            else
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = true;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = true;
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<CountDownScript>().enabled = false;

               

                if (number < LevelsManager.activeObject.gatePrices["Gate_" + name].price)
                {
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = true;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.guardText;
                }
                else
                {
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.openText;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = true;

                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Image>().enabled = false;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Button>().enabled = false;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = string.Empty;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = string.Empty;
                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

                    CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().text = LanguageManager.thankYouGoForwardText;
                }
            }

            // Picks which row of marks under child 4 to show, from the price: 7 uses child 4, 6
            // child 3, 5 child 2, 4 child 1, and any other price child 0. The rows listed in each
            // branch are deactivated, and the chosen row is activated after the branches.
            Transform s = CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0);

            if (LevelsManager.activeObject.gatePrices["Gate_" + name].price == 7)
            {
                s = CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(4);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(false);
            }
            else if (LevelsManager.activeObject.gatePrices["Gate_" + name].price == 6)
            {
                s = CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(3);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(false);
            }
            else if (LevelsManager.activeObject.gatePrices["Gate_" + name].price == 5)
            {
                s = CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(2);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(3).gameObject.SetActive(false);
            }
            else if (LevelsManager.activeObject.gatePrices["Gate_" + name].price == 4)
            {
                s = CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(3).gameObject.SetActive(false);
            }
            else
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(false);
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(3).gameObject.SetActive(false);
            }

            s.gameObject.SetActive(true);

            // Fills the first number marks. With 3 plays and a row of 5, marks 0 to 2 get their
            // inner image enabled, and marks 3 and 4 are cleared.
            for (int i = 0; i < s.childCount; i++)
            {
                if (number > i)
                {
                    s.GetChild(i).GetChild(0).GetComponent<Image>().enabled = true;
                }
                else
                {
                    s.GetChild(i).GetChild(0).GetComponent<Image>().enabled = false;
                }
            }
        }
        else
        {
            // Gate locked by another level: the mark rows, the hire block and the counter text are
            // hidden, and the requirement text shows completeLevelText with # replaced by
            // lockedWhy.
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(0).gameObject.SetActive(false);
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(1).gameObject.SetActive(false);
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(2).gameObject.SetActive(false);
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetChild(3).gameObject.SetActive(false);

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().text = string.Empty;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().text = string.Empty;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().text = string.Empty;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).gameObject.SetActive(true);
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = string.Empty;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = LanguageManager.completeLevelText.Replace("#", lockedWhy);
        }
    }

    /// <summary>
    /// Entry point for gate popups, chosen by gatePrices[Gate_&lt;name&gt;].type. Collaboration and
    /// Daily go to their own popups and return. Steal unlocks the gate and its first level, then
    /// continues to the standard popup at index 7. The standard popup has three modes: lockedWhy
    /// "tutorial", any other non-empty lockedWhy, and an empty lockedWhy, where the requirement is
    /// evaluated live.
    /// </summary>
    public void ShowMenuGatePopUp(string name, string type, string lockedWhy)
    {
        if (LevelsManager.activeObject.gatePrices["Gate_" + name].type == "Collaboration")
        {
            ShowMenuCollaborationGatePopUp(name, type, lockedWhy);
            return;
        }

        if (LevelsManager.activeObject.gatePrices["Gate_" + name].type == "Daily")
        {
            ShowMenuDailyGatePopUp(name, type, lockedWhy);
            return;
        }

        if (LevelsManager.activeObject.gatePrices["Gate_" + name].type == "Steal")
        {
            // Steal gates open without a price. The gate is marked unlocked; Level_<name>_1 is set
            // unlocked with 0 stars, stored back under its key and saved. If that level's map
            // object is in the scene, its SingleLevelInfo is enabled.
            LevelsManager.activeObject.unlockedGates["Gate_" + name] = true;

            LevelInfo l = LevelsManager.activeObject.levelsList["Level_" + name + "_1"];

            l.unlocked = true;
            l.starsNumber = 0;

            LevelsManager.activeObject.levelsList["Level_" + name + "_1"] = l;

            LevelsManager.activeObject.SaveLevel(l);

            GameObject o = GameObject.Find("Level_" + name + "_1");

            if (o != null)
            {
                o.GetComponent<SingleLevelInfo>().enabled = true;
            }

            MapSceneScript.activeObject.RealyOpenGate("Extra_Level_79_2#Portal");
        }

        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[7].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);

        string gateType = type;

        if (type == "Gate")
        {
            gateType = LanguageManager.gateText; 
        }

        if (type == "Portal")
        {
            gateType = LanguageManager.portalText;
        }

        if (type == "Cave")
        {
            gateType = LanguageManager.caveText;
        }

        CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = gateType + " " + name;

        // Tutorial mode: the buy and hire buttons and the counter are hidden, and the requirement
        // area shows get10StarsText.
        if (lockedWhy == "tutorial")
        {
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetComponent<Text>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

            Transform price = CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4);

            price.GetComponent<Text>().text = LevelsManager.activeObject.gatePrices["Gate_" + name].price.ToString();
            price.GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnGateSprite(LevelsManager.activeObject.gatePrices["Gate_" + name].type);

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().text = LanguageManager.get10StarsText;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;
        }
        else if (lockedWhy != string.Empty)
        {
            // Locked behind another level: the buy and hire buttons and the counter are hidden,
            // and the requirement text shows completeLevelText with # replaced by lockedWhy.
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

            if (LevelsManager.activeObject.gatePrices["Gate_" + name].type == "Login" || LevelsManager.activeObject.gatePrices["Gate_" + name].type == "Friends")
            {

            }
            else
            {
                CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().text = string.Empty;
            }

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(1).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetComponent<Button>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(1).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetComponent<Text>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetChild(0).GetComponent<Image>().enabled = false;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(6).GetComponent<Text>().enabled = false;

            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(0).GetComponent<Image>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().enabled = true;
            CurrentMenu.gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetChild(1).GetComponent<Text>().text = LanguageManager.completeLevelText.Replace("#", lockedWhy);
            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Text>().enabled = false;
        }
        else
        {
            // Open mode first decides whether the requirement is met. Star gates compare the price
            // with LevelsManager.totalStars. Resource gates compare it with the owned count, and
            // gate 16 counts as met whatever the count. collected keeps the owned amount for the
            // counter below.
            string requirement = LevelsManager.activeObject.gatePrices["Gate_" + name].type;
            int gatePrice = LevelsManager.activeObject.gatePrices["Gate_" + name].price;

            Transform content = CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0);
            Transform openButton = content.GetChild(2);

            bool locked = true;
            int collected = 0;

            if (requirement == "Star")
            {
                collected = LevelsManager.totalStars;

                if (gatePrice <= LevelsManager.totalStars)
                {
                    locked = false;
                }
            }
            else if (ResourcesManager.activeObject.IsResource(requirement))
            {
                collected = ResourcesManager.activeObject.ResourceNumber(requirement);

                if (ResourcesManager.activeObject.ResourceNumber(requirement) >= gatePrice || name == "16")
                {
                    locked = false;
                }
            }

            // A Daily requirement is locked only while the last play is under 24 h old and the
            // plays are below the price. With price 5, a play 6 h ago with 2 plays gives locked; a
            // play 30 h ago, or no play, gives unlocked.
            if (requirement == "Daily")
            {
                if (PlayerPrefs.HasKey("Gate_" + name + "playedDate"))
                {
                    DateTime played = new DateTime(long.Parse(PlayerPrefs.GetString("Gate_" + name + "playedDate")));

                    if (played.AddDays(1) > DateTime.Now)
                    {
                        int history = PlayerPrefs.GetInt("Gate_" + name + "playedNumber");

                        if (history >= gatePrice)
                        {
                            locked = false;
                        }
                        else
                        {
                            locked = true;
                        }
                    }
                    else
                    {
                        locked = false;
                    }
                }
                else
                {
                    locked = false;
                }
            }

            content.GetChild(6).GetChild(0).GetComponent<Image>().enabled = true;
            content.GetChild(6).GetComponent<Text>().enabled = true;

            content.GetChild(5).GetComponent<Image>().enabled = true;
            content.GetChild(5).GetComponent<Button>().enabled = true;
            content.GetChild(5).GetChild(1).GetComponent<Text>().enabled = true;
            content.GetChild(5).GetChild(0).GetComponent<Text>().enabled = true;
            content.GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;
            content.GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.ticketText;

            if (requirement == "Invite")
            {
                openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.inviteText;
            }

            content.GetChild(4).GetComponent<Text>().enabled = true;

            // When locked, Login, Friends and Invite gates still get an enabled button with an
            // action label. Every other requirement greys the button to 0.75 and makes it
            // non-interactable. EnableGateButton restores the white colours and the interactable
            // flag, because the popup object is reused and may still be grey from an earlier gate.
            if (locked)
            {
                if (requirement == "Login")
                {
                    EnableGateButton(openButton);

                    if (FB.IsLoggedIn)
                    {
                        openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.openText;
                        content.GetChild(4).GetComponent<Text>().text = string.Empty;
                    }
                    else
                    {
                        openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.loginText;
                    }
                }
                else if (requirement == "Friends")
                {
                    EnableGateButton(openButton);

                    if (!FB.IsLoggedIn)
                    {
                        openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.askForHelpText;
                    }
                }
                else if (requirement == "Invite")
                {
                    EnableGateButton(openButton);
                    openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.inviteText;
                }
                else
                {
                    openButton.GetComponent<Button>().interactable = false;
                    openButton.GetComponent<Image>().color = new Color(0.75f, 0.75f, 0.75f, 1f);
                }
            }
            else
            {
                EnableGateButton(openButton);
            }

            content.GetChild(5).GetChild(0).GetComponent<Text>().enabled = true;
            content.GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = true;

            // The hire price is the social price when GlobalVariables.socialTypeSideQuest contains
            // the requirement, and the regular price otherwise.
            int hirePrice = GlobalVariables.sideQuestRegularPrice;

            if (GlobalVariables.socialTypeSideQuest.Contains(requirement))
            {
                hirePrice = GlobalVariables.sideQuestSocialPrice;
            }

            content.GetChild(5).GetChild(0).GetComponent<Text>().text = hirePrice.ToString();
            content.GetChild(4).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnGateSprite(requirement);

            int playedNumber = 0;

            if (requirement == "Daily")
            {
                playedNumber = PlayerPrefs.GetInt("Gate_" + name + "playedNumber");

                DateTime day = DateTime.Now;

                if (PlayerPrefs.HasKey("Gate_" + name + "playedDate"))
                {
                    day = new DateTime(long.Parse(PlayerPrefs.GetString("Gate_" + name + "playedDate")));

                    if (day.AddDays(2) < DateTime.Now)
                    {
                        playedNumber = 0;
                        PlayerPrefs.SetInt("Gate_" + name + "playedNumber", playedNumber);
                    }
                }
                else
                {
                    playedNumber = 0;
                }

                if (locked)
                {
                    // Locked daily text shows the hours and minutes until 24 h after the last
                    // play. A play 20 h 15 min ago gives # = 3 and $ = 45.
                    TimeSpan timeSpan = day.AddDays(1) - DateTime.Now;
                    content.GetChild(4).GetComponent<Text>().text = LanguageManager.returnInText.Replace("#", timeSpan.Hours.ToString()).Replace("$", timeSpan.Minutes.ToString());
                }
                else
                {
                    content.GetChild(4).GetComponent<Text>().text = LanguageManager.sideQuestDailyText.Replace("#", gatePrice.ToString()).Replace("$", playedNumber.ToString());
                }
            }
            else
            {
                if (requirement == "Login" && FB.IsLoggedIn)
                {
                    openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.openText;
                    content.GetChild(4).GetComponent<Text>().text = LanguageManager.onlyForMembers;
                }
                else if (requirement == "Login")
                {
                    content.GetChild(4).GetComponent<Text>().text = LanguageManager.onlyForMembers;
                }
                else
                {
                    // The # slot is blank for a price of 1 and holds the number otherwise, so a
                    // price of 12 shows 12. The $ slot becomes the requirement's resource wording
                    // from MapSceneScript.
                    content.GetChild(4).GetComponent<Text>().text =

                       LanguageManager.toOpenGateText.Replace("#",

                       gatePrice == 1 ? string.Empty

                       : gatePrice.ToString())

                       .Replace("$",

                       MapSceneScript.activeObject.ReturnGateResourcesText(requirement));
                }

                content.GetChild(4).GetChild(0).GetComponent<Image>().enabled = false;

                // The counter shows owned/price with negatives clamped to 0, for example 3/10.
                // Gate 16 below its price shows owned/owned instead, for example 3/3, which
                // matches its always-met rule above.
                if (collected <= 0)
                {
                    collected = 0;
                }

                if (name == "16" && collected < gatePrice)
                {
                    content.GetChild(6).GetComponent<Text>().text = collected + "/" + collected;
                }
                else
                {
                    content.GetChild(6).GetComponent<Text>().text = collected + "/" + gatePrice.ToString();
                }

                content.GetChild(6).GetChild(0).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnGateSprite(requirement);
            }

            // Button label: Daily shows play until playedNumber equals the price, then open. Login
            // and Friends keep the label chosen above. Invite switches the texts to its invite
            // wording. All others read open.
            if (requirement == "Daily")
            {
                if (playedNumber != gatePrice)
                {
                    openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.playText;
                }
                else
                {
                    openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.openText;
                }
            }
            else if (requirement == "Login" || requirement == "Friends")
            {

            }
            else if (requirement == "Invite")
            {
                openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.inviteText;
                content.GetChild(4).GetComponent<Text>().text = LanguageManager.inviteNewText;
                content.GetChild(5).GetChild(1).GetComponent<Text>().text = LanguageManager.hireText;
            }
            else
            {
                openButton.GetChild(0).GetComponent<Text>().text = LanguageManager.openText;
            }

            // The button's components are enabled whatever the lock state. Enabling the Button
            // component does not reset interactable, so a greyed button stays unpressable.
            openButton.GetComponent<Image>().enabled = true;
            openButton.GetComponent<Button>().enabled = true;
            openButton.GetChild(1).GetComponent<Image>().enabled = true;
            openButton.GetChild(0).GetComponent<Text>().enabled = true;

            content.GetChild(3).GetComponent<Image>().enabled = false;
            content.GetChild(3).GetChild(0).GetComponent<Image>().enabled = false;
            content.GetChild(3).GetChild(1).GetComponent<Text>().enabled = false;

            // Gate 9 hides the hire block completely.
            if (name == "9")
            {
                content.GetChild(5).GetChild(0).GetComponent<Text>().enabled = false;
                content.GetChild(5).GetChild(0).GetChild(0).GetComponent<Image>().enabled = false;

                content.GetChild(5).GetComponent<Image>().enabled = false;
                content.GetChild(5).GetComponent<Button>().enabled = false;
                content.GetChild(5).GetChild(1).GetComponent<Text>().enabled = false;
                content.GetChild(5).GetChild(0).GetComponent<Text>().enabled = false;
            }
        }
        CurrentMenu.IsOpen = true;
    }

    /// <summary>
    /// Reverses the greyed state: sets interactable back on and turns the button, its label and its
    /// icon white.
    /// </summary>
    private void EnableGateButton(Transform button)
    {
        button.GetComponent<Button>().interactable = true;
        button.GetComponent<Image>().color = Color.white;
        button.GetChild(0).GetComponent<Text>().color = Color.white;
        button.GetChild(1).GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Plain switch to the entry at index 11. CloseMenuDaily also uses it for the ring reward.
    /// </summary>
    public void ShowMenuRewardCollect()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[11].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;
    }

    /// <summary>
    /// Entry at index 30 with the item sprite and text. The level line shows passLevelText with #
    /// replaced by name, except for the name 16/2, where it is blank.
    /// </summary>
    public void ShowItemInfo(string name, Sprite stuff, string text)
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[30].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Image>().sprite = stuff;

        if (name == "16/2")
        {
            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(2).GetComponent<Text>().text = string.Empty;
        }
        else
        {
            CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(2).GetComponent<Text>().text = LanguageManager.passLevelText.Replace("#", name);
        }

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = text;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(1).GetChild(0).GetComponent<Text>().text = LanguageManager.okText;

        CurrentMenu.GetComponent<Menu>().IsOpen = true;
    }

    /// <summary>
    /// Shows the reward popup at index 12 over CurrentMenu without changing it. what is split on
    /// spaces as "amount key": "150 Coins" shows 150 with the sprite for Coins. A string without a
    /// space makes index [1] fail. Coin particles start 1 s later through Invoke by method name.
    /// </summary>
    public void ShowSideRewardCoins(string what)
    {
        disabledObjects[12].gameObject.SetActive(true);

        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = what.Split(' ')[0];
        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnSideRewardSprite(what.Split(' ')[1]);

        disabledObjects[12].GetComponent<Menu>().IsOpen = true;

        Invoke("PlayCoinParticles", 1f);
    }

    /// <summary>
    /// Same as ShowSideRewardCoins, without the particles.
    /// </summary>
    public void ShowSideRewardRes(string what)
    {
        disabledObjects[12].gameObject.SetActive(true);

        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = what.Split(' ')[0];
        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnSideRewardSprite(what.Split(' ')[1]);

        disabledObjects[12].GetComponent<Menu>().IsOpen = true;
    }

    /// <summary>
    /// Reward popup with a plain number and the coins sprite; the heading text is blanked.
    /// </summary>
    public void ShowCoins(int number)
    {
        disabledObjects[12].gameObject.SetActive(true);

        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = number.ToString();
        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite = MapSceneScript.activeObject.coinsSprite;

        disabledObjects[12].GetComponent<Menu>().IsOpen = true;
    }

    /// <summary>
    /// Closes the daily panel (index 5) and picks the reward to display. dailyStep 2 to 7 selects
    /// daily2 to daily7; any other value, including 1, gives daily1. The usual path shows the coin
    /// amount in the popup at index 12, with particles after 1 s. The other path is taken when the
    /// amount equals daily7 and no ShuffleRing key is stored: it unlocks, reveals and equips the
    /// ShuffleRing and relabels the TreasureChest object.
    /// </summary>
    public void CloseMenuDaily()
    {
        disabledObjects[5].gameObject.GetComponent<Animator>().SetBool("IsOpen", false);
        disabledObjects[12].gameObject.SetActive(true);

        int coins = GlobalVariables.daily1;

        switch (DailyReward.activeObject.dailyStep)
        {
            case 2:
                coins = GlobalVariables.daily2;
                break;
            case 3:
                coins = GlobalVariables.daily3;
                break;
            case 4:
                coins = GlobalVariables.daily4;
                break;
            case 5:
                coins = GlobalVariables.daily5;
                break;
            case 6:
                coins = GlobalVariables.daily6;
                break;
            case 7:
                coins = GlobalVariables.daily7;
                break;
        }

        if (coins != GlobalVariables.daily7 || PlayerPrefs.HasKey("ShuffleRing"))
        {
            disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = LanguageManager.dailyRewardText;
            disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = coins.ToString();
            disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Image>().sprite = MapSceneScript.activeObject.ReturnSideRewardSprite("Coins");
            disabledObjects[12].gameObject.GetComponent<Animator>().SetBool("IsOpen", true);

            Invoke("PlayCoinParticles", 1f);
        }
        else
        {
            ShowMenuRewardCollect();

            ArmoryScript.activeObject.items["ShuffleRing"].unlocked = true;
            ArmoryScript.activeObject.items["ShuffleRing"].hidden = false;

            PlayerScript.activeObject.EquipRing(ArmoryScript.activeObject.items["ShuffleRing"]);

            Transform chest = GameObject.Find("TreasureChest").transform;

            chest.GetChild(1).GetComponent<Text>().text = LanguageManager.foundTheTreasureText;
            chest.GetChild(2).GetChild(0).GetChild(0).FindChild("ButtonClaim").GetChild(0).GetComponent<Text>().text = LanguageManager.equipText;
            // The prize icon is copied from the ring slot of the daily panel, so that image must
            // already be set there.
            chest.GetChild(2).GetChild(0).GetChild(0).FindChild("PrizeIcon").GetComponent<Image>().sprite = disabledObjects[5].transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(2).GetChild(0).GetComponent<Image>().sprite;
        }
    }

    /// <summary>
    /// Invoked by name from ShowSideRewardCoins and CloseMenuDaily, so its name must stay in step
    /// with those strings.
    /// </summary>
    private void PlayCoinParticles()
    {
        disabledObjects[12].transform.GetChild(1).GetChild(0).GetChild(2).GetComponent<ParticleSystem>().Play();
    }

    /// <summary>
    /// Opens the daily panel and highlights today's cell among the seven cells at children 3 to 9.
    /// For example, dailyStep 3 gives child 5 colour c1 and the other six cells c2.
    /// </summary>
    public void ShowMenuDaily()
    {
        disabledObjects[5].gameObject.SetActive(true);
        disabledObjects[5].gameObject.GetComponent<Animator>().SetBool("IsOpen", true);

        disabledObjects[5].gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetChild(0).GetComponent<Text>().text = LanguageManager.claimText;

        // Both colours are captured before the loop because the loop repaints children 3 and 4
        // themselves.
        var c1 = disabledObjects[5].gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3).GetComponent<Image>().color;
        var c2 = disabledObjects[5].gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(4).GetComponent<Image>().color;

        for (int i = 0; i < 7; i++)
        {
            if (DailyReward.activeObject.dailyStep - 1 == i)
            {
                disabledObjects[5].gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3 + i).GetComponent<Image>().color = c1;
            }
            else
            {
                disabledObjects[5].gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(3 + i).GetComponent<Image>().color = c2;
            }

        }

        // When ShuffleRing is already stored, the ring prize object in the last cell is hidden;
        // otherwise its label is filled.
        if (PlayerPrefs.HasKey("ShuffleRing"))
        {
            disabledObjects[5].gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(2).gameObject.SetActive(false);
        }
        else
        {
            disabledObjects[5].gameObject.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(9).GetChild(2).GetChild(1).GetComponent<Text>().text =  LanguageManager.shuffleRingText;
        }
    }

    /// <summary>
    /// Plain switch to the entry at index 2. The next four methods do the same for indices 27, 28,
    /// 32 and 33, with no content filled.
    /// </summary>
    public void ShowMenuLevelPopUp()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[2].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;
    }

    public void ShowMenuWeekEvent()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[27].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;
    }

    public void ShowMenuDayEvent()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[28].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;
    }

    public void ShowMenuDailyFinish()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[32].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;
    }

    public void ShowMenuWeeklyFinish()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[33].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;
    }

    /// <summary>
    /// Entry at index 34 with the coming-soon heading and body text.
    /// </summary>
    internal void ShowComingSoon()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[34].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = LanguageManager.comingSoonText;
        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = LanguageManager.comingSoonLongText;
        CurrentMenu.IsOpen = true;
    }

    /// <summary>
    /// Closes and forgets the current menu, so HasActiveMenu returns false until another menu is
    /// opened.
    /// </summary>
    public void CloseChest()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = null;
    }

    /// <summary>
    /// Toggles animated panels so that only one panel opened through this method is open at a time.
    /// Opening a second panel closes the first, and calling again with the open panel closes it.
    /// Trace: A opens A; then B closes A and opens B; then B again closes B and leaves openObject
    /// null.
    /// </summary>
    public void PlayOpenAnimation(Animator animator)
    {
        if (!animator.gameObject.activeSelf)
        {
            animator.gameObject.SetActive(true);
        }

        if (openObject != animator)
        {
            if (openObject != null)
            {
                PlayStopAnimation(openObject);
            }

            animator.SetBool("IsOpen", true);

            openObject = animator;
        }
        else
        {
            PlayStopAnimation(openObject);
        }
    }

    /// <summary>
    /// Clears openObject whichever animator is passed, so closing an unrelated panel also makes
    /// PlayOpenAnimation forget the panel it opened.
    /// </summary>
    public void PlayStopAnimation(Animator animator)
    {
        openObject = null;

        animator.SetBool("IsOpen", false);
    }

    /// <summary>
    /// Entry at index 36 showing noVideoText.
    /// </summary>
    public void NoVideo()
    {
        if (CurrentMenu != null)
        {
            CurrentMenu.IsOpen = false;
        }

        CurrentMenu = disabledObjects[36].GetComponent<Menu>();
        CurrentMenu.gameObject.SetActive(true);
        CurrentMenu.IsOpen = true;

        CurrentMenu.transform.GetChild(1).GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = LanguageManager.noVideoText;
    }

    /// <summary>
    /// True when a menu is current and it is not the entry at index 9 that ShowMenuMapBottom opens.
    /// GetComponent is called on every check.
    /// </summary>
    internal bool HasActiveMenu()
    {
        if (CurrentMenu != null && CurrentMenu != disabledObjects[9].GetComponent<Menu>())
        {
            return true;
        }

        return false;
    }
}
