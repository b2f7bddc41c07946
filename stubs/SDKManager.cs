// Stand-in for the ad network and app store SDK wrapper: no ad or store is reached. The banner
// and video are flags, and the store answers unpaid; only a test may set testPays.
using System;
using UnityEngine;

public class SDKManager : MonoBehaviour
{
    public static SDKManager Instance;
    public bool bannerShown = true;
    public bool videoReady = true;
    public bool testPays = false;

    void Awake()
    {
        Instance = this;
    }

    public void HideBanner()
    {
        bannerShown = false;
    }

    public bool CanPlayVideoAd()
    {
        return videoReady;
    }

    // A paid purchase is reported as a store SDK does: PurchaseOK with the product id, sent to the panel.
    public void Purchase(string productId, bool nonConsumable)
    {
        if (!testPays)
        {
            Console.WriteLine("store: " + productId + " not bought (stand-in store, unpaid)");
            return;
        }
        GameObject.Find("CharacterPanel").SendMessage("PurchaseOK", productId);
    }
}
