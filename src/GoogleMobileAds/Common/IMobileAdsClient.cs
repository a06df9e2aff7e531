/*
 * Contract for app-wide ad settings: initialization with an app id, audio volume and mute, and iOS
 * pause on background.
 */
namespace GoogleMobileAds.Common
{
    public interface IMobileAdsClient
    {
        void SetApplicationVolume(float volume);

        void SetApplicationMuted(bool muted);

        void SetiOSAppPauseOnBackground(bool pause);

        void Initialize(string appId);
    }
}
