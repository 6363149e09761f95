// Stand-in for the Google Mobile Ads plug-in's static GoogleMobileAd facade (interstitials only):
// loading succeeds at once, showing opens and closes at once. No ads are fetched or shown.
using System;

public static class GoogleMobileAd
{
    public static event Action OnInterstitialLoaded;
    public static event Action OnInterstitialOpened;
    public static event Action OnInterstitialClosed;

    // Stand-in only: how many interstitials were shown since the start or the last StandInReset.
    public static int StandInShownCount { get; private set; }

    // Stand-in only: clears the shown count and every subscribed handler.
    public static void StandInReset()
    {
        StandInShownCount = 0;
        OnInterstitialLoaded = null;
        OnInterstitialOpened = null;
        OnInterstitialClosed = null;
    }

    public static void Init()
    {
        Console.WriteLine("[ad] init");
    }

    public static void LoadInterstitialAd()
    {
        Console.WriteLine("[ad] interstitial loaded");
        Action handler = OnInterstitialLoaded;
        if (handler != null)
        {
            handler();
        }
    }

    public static void ShowInterstitialAd()
    {
        StandInShownCount++;
        Console.WriteLine("[ad] interstitial shown");
        Action opened = OnInterstitialOpened;
        if (opened != null)
        {
            opened();
        }
        Action closed = OnInterstitialClosed;
        if (closed != null)
        {
            closed();
        }
    }
}
