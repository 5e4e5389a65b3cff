using System.Collections.Generic;
using GoogleMobileAds.Api;
using System.Linq;

namespace GoogleMobileAds.Common
{
    /// <summary>
    /// Asset keys for images and text come from the ad's template, and GetAvailableAssetNames lists
    /// the image keys.
    /// </summary>
    public interface ICustomNativeTemplateClient
    {
        // Returns the template id for the custom native ad.
        string GetTemplateId();

        // Gets an image by the given key from the custom native ad.
        byte[] GetImageByteArray(string key);
        
        // Returns the available asset names of image assets.
        List<string> GetAvailableAssetNames();

        // Gets the text from the custom native ad based on the given key.
        string GetText(string key);

        // Performs a click for a named asset.
        void PerformClick(string assetName);

        // Records an impression on the custom native ad.
        void RecordImpression();
    }
}
