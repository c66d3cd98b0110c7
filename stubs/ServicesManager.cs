// Stand-in for the ad networks and the store: it shows no ad and sells nothing. Each ad call
// prints its name, and a purchase answers unpaid unless a test has set paid.
using System;
using System.Runtime.CompilerServices;

public class ServicesManager
{
    public static ServicesManager instance { get; } = new ServicesManager();

    public bool paid;

    public void InitializeAdmob() => Ad();
    public void InitializeUnityAds() => Ad();
    public void ShowBannerAdmob() => Ad();
    public void ShowBannerUnityAds() => Ad();
    public void ShowInterstitialAdmob() => Ad();
    public void ShowInterstitialUnityAds() => Ad();
    public void ShowRewardedVideoAdAdmob() => Ad();
    public void ShowRewardedVideoUnityAds() => Ad();

    public bool Purchase(string product)
    {
        Console.WriteLine("purchase " + product + ": " + (paid ? "paid" : "unpaid"));
        return paid;
    }

    static void Ad([CallerMemberName] string call = null) => Console.WriteLine("ad: " + call);
}
