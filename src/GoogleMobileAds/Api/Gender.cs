namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the gender used for ad targeting.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Unknown = 0 is the default when no gender is set.
        /// </summary>
        Unknown,
        Male,
        Female,
    }
}
