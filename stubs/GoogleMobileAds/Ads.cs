// Stand-in for the ads SDK (Google Mobile Ads), which this machine lacks; no ad service is reached.
// A load succeeds on the next frame. A full-screen ad takes the app's focus while it shows, then gives it back.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId)
        {
            Console.WriteLine("[ads] initialized");
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs { }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>The load, show and events that every kind of ad shares.</summary>
    public class Ad
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private bool loaded;

        /// <summary>Loaded until it is shown.</summary>
        public bool IsLoaded() { return loaded; }

        protected void Load()
        {
            Engine.Later(() =>
            {
                loaded = true;
                if (OnAdLoaded != null)
                {
                    OnAdLoaded(this, EventArgs.Empty);
                }
            });
        }

        /// <summary>Takes the focus, opens, plays, closes and gives the focus back.</summary>
        protected void ShowFullScreen(string what, Action playing)
        {
            loaded = false;
            Console.WriteLine("[ads] {0} shows", what);
            Engine.Focus(false);
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
            playing();
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
            Engine.Focus(true);
        }
    }

    public class BannerView : Ad
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        public void LoadAd(AdRequest request) { Load(); }
        public void Show() { Console.WriteLine("[ads] banner shown"); }
        public void Hide() { Console.WriteLine("[ads] banner hidden"); }
        public void Destroy() { }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { Load(); }
        public void Show() { ShowFullScreen("interstitial", () => { }); }
        public void Destroy() { }
    }

    /// <summary>One shared instance for the life of the app.</summary>
    public class RewardBasedVideoAd : Ad
    {
        internal static RewardBasedVideoAd instance;

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId) { Load(); }

        public void Show()
        {
            ShowFullScreen("rewarded video", () =>
            {
                if (OnAdStarted != null)
                {
                    OnAdStarted(this, EventArgs.Empty);
                }
                if (OnAdRewarded != null)
                {
                    OnAdRewarded(this, new Reward { Type = "coins", Amount = 10 });
                }
            });
        }
    }
}
