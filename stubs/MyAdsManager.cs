// Stand-in for the ad SDK wrapper: no ad network is reached; a rewarded ad counts as watched at once.
using System;
using UnityEngine;

public enum MyAdsTypes
{
    ADS_REWARDED_1
}

public class MyAdsManager : MonoBehaviour
{
    public static MyAdsManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public void LogError(string message)
    {
        Console.Error.WriteLine(message);
    }

    public void ShowAd(MyAdsTypes type, string placement, Action<bool> onFinished)
    {
        Console.WriteLine("ad " + type + " " + placement + " watched");
        onFinished(true);
    }
}
