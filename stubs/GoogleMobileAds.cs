// Stand-in for the Google Mobile Ads plug-in: no network and no account. A request loads at once, and each ad shown prints a line.
using System;

namespace GoogleMobileAds.Api {
    public static class MobileAds {
        /// <summary>
        /// The call does nothing in this stub, whereas the real plug-in starts the SDK before any
        /// ad can load.
        /// </summary>
        public static void Initialize(string appId) { }
    }

    public class AdRequest {
        public class Builder {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class AdFailedToLoadEventArgs : EventArgs {
        public string Message { get; set; }
    }

    public class Reward : EventArgs {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    /// <summary>Shown when its request loads, removed by Destroy.</summary>
    public class BannerView {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) => Console.WriteLine("Ad: banner " + adUnitId + " shown");
        public void Destroy() => Console.WriteLine("Ad: banner " + adUnitId + " removed");
    }

    /// <summary>Shows once per load.</summary>
    public class InterstitialAd {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) {
            this.adUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show() {
            if (loaded) {
                loaded = false;
                Console.WriteLine("Ad: interstitial " + adUnitId + " shown");
            }
        }
    }

    /// <summary>One object for the whole process. Show plays a loaded video through, rewards it and clears the load.</summary>
    public class RewardBasedVideoAd {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;

        string loadedAdUnitId;

        RewardBasedVideoAd() { }

        public void LoadAd(AdRequest request, string adUnitId) {
            loadedAdUnitId = adUnitId;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => loadedAdUnitId != null;

        public void Show() {
            if (loadedAdUnitId == null) {
                return;
            }
            Console.WriteLine("Ad: rewarded video " + loadedAdUnitId + " shown");
            loadedAdUnitId = null;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            // The reward is always 1 of type coins here, while the real plug-in reports the type
            // and amount set for the ad unit. All four events run synchronously inside Show
            // instead of following the user's viewing.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
