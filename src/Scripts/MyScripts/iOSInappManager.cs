using UnityEngine;

// Stand-in for the App Store billing that ZenvirixCMS's native side reports to. No store answers
// here: the prices stay as they are unless a price list arrives, and a pack is credited only when
// PurchaseSucceeded is called with its product id (nothing in the game does; a test may).
public class iOSInappManager : MonoBehaviour
{
    public static iOSInappManager activeObject;

    private void Awake()
    {
        activeObject = this;
        name = GetType().ToString();
        DontDestroyOnLoad(gameObject);
    }

    // the store's prices, '#'-separated, smallest pack first
    public void GetPrices(string message)
    {
        string[] prices = message.Split('#');
        GlobalVariables.smallCoinPackPrice = prices[0];
        GlobalVariables.mediumCoinPackPrice = prices[1];
        GlobalVariables.largeCoinPackPrice = prices[2];
        GlobalVariables.megaCoinPackPrice = prices[3];
        GlobalVariables.gigaCoinPackPrice = prices[4];
        GlobalVariables.teraCoinPackPrice = prices[5];
    }

    // the message is the product id of the pack bought, named as OpenIABGoogleInappManager names them
    public void PurchaseSucceeded(string message)
    {
        int coins = OpenIABGoogleInappManager.CoinsForSku(message);
        Debug.Log("Purchase " + message + ": paid");
        CoinsManager.activeObject.BoughtInApp(coins);
        OpenIABGoogleInappManager.ResolveCoins(coins);
    }
}
