namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the types of native ads.
    /// </summary>
    public enum NativeAdType
    {
        /// <summary>
        /// This is the only member, so it is also the type's default value.
        /// </summary>
        CustomTemplate,
    }
}
