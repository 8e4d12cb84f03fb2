// Stand-in for Google's mobile ads plugin: there is no ad network. A load completes within the
// call, Show opens and closes the ad at once (a rewarded one rewarding first), and the host's
// AdNetwork lets a test make the next load fail or the next rewarded ad close before its reward.
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }
    public class Reward : EventArgs { public string Type { get; set; } public double Amount { get; set; } }
    public class CustomNativeEventArgs : EventArgs { }

    public static class MobileAds
    {
        /// <summary>
        /// Only logs the id; the real call starts the ad SDK.
        /// </summary>
        public static void Initialize(string appId) { UnityEngine.Debug.Log("MobileAds initialized for " + appId); }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            string failure = StandIn.AdNetwork.TakeFailure();
            // Unlike the real plugin's interstitial, a successful load raises no loaded event, so
            // callers here can only poll IsLoaded.
            if (failure != null) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = failure });
            else loaded = true;
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!StandIn.AdNetwork.Show(ref loaded, adUnitId)) return;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        string adUnitId;
        bool loaded;
        public static RewardBasedVideoAd Instance { get { return instance ?? (instance = new RewardBasedVideoAd()); } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            this.adUnitId = adUnitId;
            string failure = StandIn.AdNetwork.TakeFailure();
            if (failure != null) { OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = failure }); return; }
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            if (!StandIn.AdNetwork.Show(ref loaded, adUnitId)) return;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // Every reward is one of type "coins", whatever the ad unit; the real plugin reports
            // the type and amount set up for that unit.
            if (!StandIn.AdNetwork.TakeSkip()) OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        internal static void Reset() { instance = null; }
    }
}

namespace StandIn
{
    /// <summary>The host's side of the ad stand-ins: what was shown, and what a test asks of the next ad.</summary>
    public static class AdNetwork
    {
        static string nextFailure;
        static bool skipNextReward;
        public static readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();

        public static void FailNextLoad(string message) { nextFailure = message; }
        public static void CloseNextRewardedEarly() { skipNextReward = true; }

        /// <summary>Shows a loaded ad: it is no longer loaded, and is counted as shown.</summary>
        internal static bool Show(ref bool loaded, string adUnitId)
        {
            if (!loaded) return false;
            loaded = false;
            Shown.Add(adUnitId);
            return true;
        }

        internal static string TakeFailure() { string f = nextFailure; nextFailure = null; return f; }
        internal static bool TakeSkip() { bool s = skipNextReward; skipNextReward = false; return s; }

        public static void Reset()
        {
            nextFailure = null; skipNextReward = false; Shown.Clear();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            Vungle.Reset();
        }
    }
}
