/*
 * Contract for passing a consent string and a GDPR applicability flag to the Tapjoy mediation
 * client.
 */
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Common.Mediation.Tapjoy
{
    public interface ITapjoyClient
    {
        void SetUserConsent(string consentString);

        void SubjectToGDPR(bool gdprApplicability);
    }
}
