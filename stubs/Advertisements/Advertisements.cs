// Stand-in for the ad service, which cannot be had here: no ad is ever ready.
using System;

public class Advertisements
{
    public static Advertisements Instance { get; } = new Advertisements();

    public bool IsInterstitialAvailable() => false;

    /// <summary>With no ad to show, the ad is over at once.</summary>
    public void ShowInterstitial(Action interstitialClosed) => interstitialClosed();

    public void HideBanner()
    {
    }
}
