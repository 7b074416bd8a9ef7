// Stand-in for the Google Mobile Ads script, whose ad service cannot be reached here: a request
// loads a pretend interstitial for the ad unit, and showing it prints that it was shown.
using System;
using UnityEngine;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    string loadedAdUnit;

    public void RequestInterstitial()
    {
        loadedAdUnit = Ads_Script.Android_Interstitial_Id;
        Console.WriteLine("Interstitial requested for " + loadedAdUnit);
    }

    public void ShowInterstitial()
    {
        if (loadedAdUnit == null) return;
        Console.WriteLine("Interstitial shown for " + loadedAdUnit);
        loadedAdUnit = null;
        Ads_Script.Interstitial_Shown = true;
    }
}
