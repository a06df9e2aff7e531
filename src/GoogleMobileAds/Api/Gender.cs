namespace GoogleMobileAds.Api
{
    using System;

    /// <summary>
    /// Enum containing different gender options for passing into targeting info.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// First, so default(Gender) is Unknown.
        /// </summary>
        Unknown,
        Male,
        Female
    }
}
