// Stand-in for the ad plug-in: no ads are shown; the interstitial prints a line.
using System;

public class SA_Singleton<T> where T : new()
{
    public static T instance { get; } = new T();
}

public class UM_AdManager
{
    public void StartInterstitialAd()
    {
        Console.WriteLine("Ad: interstitial");
    }
}
