/*
 * Wraps the Google Mobile Ads plugin for one banner, one interstitial and one rewarded video, and
 * loads all three from Start after the SDK is initialized. Banners are hidden as soon as they load
 * and appear only when ShowBanner is called. Interstitials and rewarded videos load again each
 * time one closes, so the next Show call usually finds an ad ready. A reward is not passed on when
 * the plugin reports it. It is stored in a flag and raised through RewardBasedVideoRewarded only
 * when the application next regains focus.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Selvovex
{
  public class AdsService : MonoSingleton<AdsService>
  {
    private BannerView bannerView;

    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Set by the reward callback and cleared when a video starts. OnApplicationFocus reads and
    /// clears it, so one earned reward is announced at most once.
    /// </summary>
    private bool rewarded;

    /// <summary>
    /// The SDK is initialized first and the rewarded-video handlers are attached before any load is
    /// requested, so the first load result reaches the handlers. RewardBasedVideoAd.Instance is a
    /// shared object, so these subscriptions are made once here rather than on each reload.
    /// </summary>
    private void Start()
    {
      string appId = "YOUR_ADMOB_APP_ID";

      MobileAds.Initialize(appId);

      rewardBasedVideo = RewardBasedVideoAd.Instance;

      // Called when an ad request has successfully loaded.
      rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
      // Called when an ad request failed to load.
      rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
      // Called when an ad is opened
      rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
      // Called when an ad starting to play
      rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
      // Called when the user should be rewarded for watching a video.
      rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
      // Called when the ad is closed.
      rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
      // Called when the ad click caused the user to leave the application.
      rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

      RequestBanner();
      RequestInterstitial();
      RequestRewardBasedVideo();
    }

    /// <summary>
    /// Runs when focus returns after a full-screen ad, for example after a rewarded video closes.
    /// The flag is cleared before the event is raised, so a later focus change cannot announce the
    /// same reward again.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
      if (hasFocus && rewarded)
      {
        rewarded = false;

        if (RewardBasedVideoRewarded != null)
        {
          RewardBasedVideoRewarded();
        }
      }
    }

    #region Banner

    /// <summary>
    /// Any previous banner is destroyed before its replacement is built, so only one native banner
    /// is ever held. The new banner uses the standard size at the bottom of the screen.
    /// </summary>
    public void RequestBanner()
    {
      string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

      if (this.bannerView != null)
      {
        this.bannerView.Destroy();
      }

      this.bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);

      // Register for ad events.
      this.bannerView.OnAdLoaded += this.HandleBannerAdLoaded;
      this.bannerView.OnAdFailedToLoad += this.HandleBannerAdFailedToLoad;
      this.bannerView.OnAdOpening += this.HandleBannerAdOpened;
      this.bannerView.OnAdClosed += this.HandleBannerAdClosed;
      this.bannerView.OnAdLeavingApplication += this.HandleBannerAdLeftApplication;

      // Create an empty ad request.
      AdRequest request = new AdRequest.Builder().Build();

      // Load the banner with the request.
      this.bannerView.LoadAd(request);
    }

    /// <summary>
    /// Needs the banner that Start creates. If Start has not run, bannerView is null and this call
    /// throws.
    /// </summary>
    public void ShowBanner()
    {
      bannerView.Show();
    }

    public void HideBanner()
    {
      bannerView.Hide();
    }
    #endregion

    #region Interstial Ad

    /// <summary>
    /// An interstitial object is used for a single showing. This method destroys the old one and
    /// builds a fresh one with new handlers, and it runs from Start and again after each close.
    /// </summary>
    private void RequestInterstitial()
    {
      string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

      if (this.interstitial != null)
      {
        this.interstitial.Destroy();
      }

      this.interstitial = new InterstitialAd(adUnitId);

      // Called when an ad request has successfully loaded.
      this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
      // Called when an ad request failed to load.
      this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
      // Called when an ad is shown.
      this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
      // Called when the ad is closed.
      this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
      // Called when the ad click caused the user to leave the application.
      this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

      AdRequest request = new AdRequest.Builder().Build();

      this.interstitial.LoadAd(request);
    }

    /// <summary>
    /// If no ad is loaded, the call only logs the frame number and class name. It does not request
    /// a new ad.
    /// </summary>
    public void ShowInterstitial()
    {
      if (this.interstitial.IsLoaded())
      {
        this.interstitial.Show();
      }
      else
      {
        Debug.LogFormat("#{0} [{1}] Interstitial is not ready yet.", Time.frameCount, GetType().Name);
      }
    }
    #endregion

    #region Reward Based Video Ad

    /// <summary>
    /// The shared rewarded-video instance is not destroyed. The same object is simply loaded again
    /// with a new request.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
      string adUnitId = "YOUR_REWARDED_VIDEO_AD_UNIT_ID";

      AdRequest request = new AdRequest.Builder().Build();
      this.rewardBasedVideo.LoadAd(request, adUnitId);
    }

    /// <summary>
    /// Like ShowInterstitial, this only logs when nothing is loaded. It does not request a new ad.
    /// </summary>
    public void ShowRewardBasedVideo()
    {
      if (this.rewardBasedVideo.IsLoaded())
      {
        this.rewardBasedVideo.Show();
      }
      else
      {
        Debug.LogFormat("#{0} [{1}] Reward based video ad is not ready yet.", Time.frameCount, GetType().Name);
      }
    }

    /// <summary>
    /// Lets callers check whether a rewarded video is ready, for example to enable a button, before
    /// they call ShowRewardBasedVideo.
    /// </summary>
    public bool IsRewardBasedVideoLoaded { get { return rewardBasedVideo.IsLoaded(); } }

    /// <summary>
    /// Raised only from OnApplicationFocus and never directly from the plugin's reward callback.
    /// </summary>
    public event Action RewardBasedVideoRewarded;
    #endregion

    #region Banner callback handlers

    public void HandleBannerAdLoaded(object sender, EventArgs args)
    {
      print("HandleAdLoaded event received");

      // Hides the banner on every successful load, so it stays hidden until ShowBanner is called.
      bannerView.Hide();
    }

    public void HandleBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
      print("HandleFailedToReceiveAd event received with message: " + args.Message);
    }

    public void HandleBannerAdOpened(object sender, EventArgs args)
    {
      print("HandleAdOpened event received");
    }

    public void HandleBannerAdClosed(object sender, EventArgs args)
    {
      print("HandleAdClosed event received");
    }

    public void HandleBannerAdLeftApplication(object sender, EventArgs args)
    {
      print("HandleAdLeftApplication event received");
    }
    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
      print("HandleInterstitialLoaded event received");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
      print("HandleInterstitialFailedToLoad event received with message: " + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
      print("HandleInterstitialOpened event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
      print("HandleInterstitialClosed event received");

      // Loads the next interstitial as soon as the current one closes.
      RequestInterstitial();
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
      print("HandleInterstitialLeftApplication event received");
    }
    #endregion

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
      print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
      print("HandleRewardBasedVideoFailedToLoad event received with message: " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
      print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
      print("HandleRewardBasedVideoStarted event received");

      // Drops any reward flag left from an earlier video, so only a reward earned during this
      // playback counts.
      rewarded = false;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
      print("HandleRewardBasedVideoClosed event received");

      // Starts loading the next video as soon as this one closes.
      RequestRewardBasedVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
      string type = args.Type;
      double amount = args.Amount;
      print("HandleRewardBasedVideoRewarded event received for " + amount.ToString() + " " + type);

      // Only records the reward here. Subscribers are told later, when the application regains
      // focus.
      rewarded = true;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
      print("HandleRewardBasedVideoLeftApplication event received");
    }
    #endregion
  }
}
