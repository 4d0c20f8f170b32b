using System;
using UnityEngine;

// Stand-in for Google Play billing (OpenIAB): a purchase request is logged and answered unpaid, so
// nothing is credited. Only CompletePurchase marks a pack paid; nothing in the game calls it (a
// test does), and it runs the game's own success path: ResolveCoins of the screen that sells coins.
public class OpenIABGoogleInappManager : MonoBehaviour
{
    public static OpenIABGoogleInappManager activeObject;

    // the coin packs on sale, named as GlobalVariables names them, smallest first
    private static readonly string[] skus = { "smallcoinpack", "mediumcoinpack", "largecoinpack", "megacoinpack", "gigacoinpack", "teracoinpack" };
    private static readonly int[] packs = { GlobalVariables.smallCoinPack, GlobalVariables.mediumCoinPack, GlobalVariables.largeCoinPack, GlobalVariables.megaCoinPack, GlobalVariables.gigaCoinPack, GlobalVariables.teraCoinPack };

    private void Awake()
    {
        activeObject = this;
        name = GetType().ToString();
        DontDestroyOnLoad(gameObject);
    }

    // the pack is the one that gives this many coins
    public void MakePurchase(int coins)
    {
        Debug.Log("Purchase " + skus[Array.IndexOf(packs, coins)] + ": not paid");
    }

    public void CompletePurchase(string sku)
    {
        int coins = CoinsForSku(sku);
        Debug.Log("Purchase " + sku + ": paid");
        CoinsManager.activeObject.BoughtInApp(coins);
        ResolveCoins(coins);
    }

    internal static int CoinsForSku(string sku)
    {
        return packs[Array.IndexOf(skus, sku)];
    }

    // the game scene sells coins through InGameManager, every other scene through its MenuManager
    internal static void ResolveCoins(int coins)
    {
        MyNamespace.InGameManager game = FindObjectOfType<MyNamespace.InGameManager>();
        if (game != null)
        {
            game.ResolveCoins(coins);
        }
        else
        {
            FindObjectOfType<MenuManager>().ResolveCoins(coins);
        }
    }
}
