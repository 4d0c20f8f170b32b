using UnityEngine;

// Stand-in for the Tapjoy offer wall: opening it is logged and no offer is ever completed, so
// nothing is credited. Only CompleteOffer credits coins; nothing in the game calls it (a test does),
// and it runs the game's own success path, ResolveCoins, as a bought pack does.
public class TapjoyManager : MonoBehaviour
{
    public static TapjoyManager activeObject;

    private void Awake()
    {
        activeObject = this;
        name = GetType().ToString();
        DontDestroyOnLoad(gameObject);
    }

    public void ShowWall()
    {
        Debug.Log("Offer wall: no offers");
    }

    public void CompleteOffer(int coins)
    {
        Debug.Log("Offer completed: " + coins + " coins");
        OpenIABGoogleInappManager.ResolveCoins(coins);
    }
}
