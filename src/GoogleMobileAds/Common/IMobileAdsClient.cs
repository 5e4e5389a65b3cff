namespace GoogleMobileAds.Common
{
    /// <summary>
    /// App-wide ad settings, with each platform supplying its own implementation of this interface.
    /// </summary>
    public interface IMobileAdsClient
    {
        // Initializes ads based on the ad application id.
        void Initialize(string appId);

        // Sets the app's volume.
        void SetApplicationVolume(float volume);

        // Mute the device.
        void SetApplicationMuted(bool muted);

        // Sets whether the app pauses when the device goes into the background.
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
