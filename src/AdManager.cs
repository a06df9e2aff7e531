/*
 * Loads an interstitial ad on Start and counts plays in UserStateManager. ShowInterstitial shows
 * the ad only past the thresholds below. After showing, it resets the count and loads the next ad.
 */
using GoogleMobileAds.Api;
using UnityEngine;

public sealed class AdManager : MonoBehaviour
{
    public string interstitialUnitId = "interstitial";

    private UserStateManager userStateManager;
    private InterstitialAd interstitial;

    private void Awake()
    {
        // This is fetched in Awake so it is ready before Start and before any call from another
        // component.
        userStateManager = ServiceLocator.GetService<UserStateManager>();
    }

    private void Start()
    {
        LoadInterstitial();
    }

    private void LoadInterstitial()
    {
        interstitial = new InterstitialAd(interstitialUnitId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void IncreasePlayCount()
    {
        userStateManager.AdPlayCount++;
    }

    public bool ShowInterstitial(int lastRank, float timeElapsed)
    {
        // After 3 games or more of over 15 s, never right after a win.
        if (userStateManager.AdPlayCount < 3 || timeElapsed <= 15f || lastRank == 1 || !interstitial.IsLoaded())
            return false;

        // Resetting the count makes three more qualifying games needed. Loading again right away
        // readies the next ad.
        interstitial.Show();
        userStateManager.AdPlayCount = 0;
        LoadInterstitial();
        return true;
    }
}
