// Stand-in for the Google Mobile Ads SDK: an interstitial is loaded at once and its showing is written to the console.
using System;

namespace GoogleMobileAds.Api
{
    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public sealed class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public sealed class CustomNativeEventArgs : EventArgs
    {
    }

    public sealed class InterstitialAd
    {
        private readonly string adUnitId;
        private bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            Console.WriteLine("Ad: interstitial " + adUnitId + " shown");
            loaded = false;
        }
    }
}
