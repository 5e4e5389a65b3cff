using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Load results arrive only through the two events, not through LoadAd itself.
    /// </summary>
    public interface IAdLoaderClient
    {
        // Raised when an ad fails to load into the AdLoader.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        // Raised when a custom native ad is loaded into the AdLoader.
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an ad using the AdLoader.
        void LoadAd(AdRequest request);
    }
}
