/*
 * Wraps the Google Mobile Ads banner, interstitial and rewarded video for the game, and turns a
 * finished rewarded video into coins stored in PlayerPrefs. Start initializes the SDK, creates the
 * banner, loads the interstitial and the first rewarded video, then hooks the rewarded events. The
 * two public rewarded Show methods only set the doubleCoins flag and show the video. The reward
 * itself is paid later, in the OnAdRewarded handler, which reads that flag. Closing a video loads
 * the next one, so the shared RewardBasedVideoAd instance always has a request pending.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour {

    public Text coinTextDouble;
    public Text coinTextShop;
    public Button btnDoubleCoins;
    public Text debugText;


    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    /// <summary>
    /// Set by whichever rewarded Show method ran last and read only in
    /// HandleRewardBasedVideoRewarded to pick which reward to pay.
    /// </summary>
    private bool doubleCoins;

    private void Start() {
        string appId = "ca-app-pub-0000000000000000~0000000000";
        MobileAds.Initialize(appId);

        // A single shared instance, so the handlers added below stay on it until OnDestroy removes
        // them.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        // The banner is only created here and is not loaded until ShowBanner is called.
        this.RequestBanner();
        this.RequestInterstitial();
        this.RequestRewardedAd();
        this.InitializeRewardedCallbacks();

        if(debugText != null) {
           debugText.text = "OVO RADI!";
        }
        
    }

    private void RequestBanner() {
        string adUnitID = "ca-app-pub-0000000000000000/0000000001";

        // SmartBanner sizes itself to the screen width and is anchored to the bottom edge.
        bannerView = new BannerView(adUnitID, AdSize.SmartBanner, AdPosition.Bottom);
    }

    public void ShowBanner() {
        AdRequest request = new AdRequest.Builder().Build();
        bannerView.LoadAd(request);
    }

    private void RequestInterstitial() {
        string adUnitID = "ca-app-pub-0000000000000000/0000000002";

        interstitial = new InterstitialAd(adUnitID);

        AdRequest request = new AdRequest.Builder().Build();

        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Shows the interstitial only if it has finished loading. Otherwise it asks for another load,
    /// so a later call may succeed.
    /// </summary>
    public void ShowInterstital() {
        if (interstitial.IsLoaded()) {
            interstitial.Show();
        }
        else {
            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        }
    }



    private void RequestRewardedAd() {
        string adUnitID = "ca-app-pub-0000000000000000/0000000003";

        AdRequest request = new AdRequest.Builder().Build();

        rewardBasedVideo.LoadAd(request, adUnitID);
    }

    /// <summary>
    /// The flag is set even when no video is loaded, and then nothing is shown and no reward
    /// follows.
    /// </summary>
    public void ShowRewardedAdDoubleCoins() {
        if (debugText != null) {
            debugText.text = "OVO RADI double!";
        }
        doubleCoins = true;
        if (rewardBasedVideo.IsLoaded()) { 
            rewardBasedVideo.Show();
        }
    }

    public void ShowRewardedAd() {
        if (debugText != null) {
            debugText.text = "OVO single!";
        }
        doubleCoins = false;
        if (rewardBasedVideo.IsLoaded()) {
            rewardBasedVideo.Show();
        }
    }

    public void DestroyAds() {
        bannerView.Destroy();
    }


    private void InitializeRewardedCallbacks() {
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
    }


    /// <summary>
    /// RewardBasedVideoAd.Instance outlives the scene, so a destroyed AdManager takes its handlers off it.
    /// </summary>
    private void OnDestroy() {
        rewardBasedVideo.OnAdLoaded -= HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad -= HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening -= HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted -= HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed -= HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication -= HandleRewardBasedVideoLeftApplication;
    }


    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args) {
        MonoBehaviour.print("HandleRewardBasedVideoLoaded event received");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
        MonoBehaviour.print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args) {
        MonoBehaviour.print("HandleRewardBasedVideoOpened event received");
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args) {
        MonoBehaviour.print("HandleRewardBasedVideoStarted event received");
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args) {
        MonoBehaviour.print("HandleRewardBasedVideoClosed event received");
        // Asks for the next rewarded video as soon as one closes, so the next Show call can find
        // it loaded.
        this.RequestRewardedAd();
    }

    /// <summary>
    /// Pays the reward from the game's own numbers, not from args.Amount, which is only printed.
    /// </summary>
    public void HandleRewardBasedVideoRewarded(object sender, Reward args) {
        string type = args.Type;
        double amount = args.Amount;
        MonoBehaviour.print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
        if (debugText != null) {
            debugText.text = "CALLBACK HAPPENED!";
        }



        try {
            // EndGame has already added score to the coins once, so adding it again doubles the
            // run's earnings. For example, coins 40 and score 25 become 65 at game over and 90
            // after this reward, and the label shows " x 50". The button is then disabled so the
            // reward can't be claimed twice.
            if (doubleCoins) {
                PlayerPrefs.SetInt(PPKeys.keyCoins, PlayerPrefs.GetInt(PPKeys.keyCoins) + GameController.instance.score);
                coinTextDouble.text = " x " + (GameController.instance.score * 2); 
                btnDoubleCoins.interactable = false;

            if (debugText != null) {
                debugText.text = "OVO RADI za double definitivno!";
            }
            }
            else {
                // A single rewarded video always grants a flat 100 coins, and the shop label is
                // refreshed from the stored total.
                PlayerPrefs.SetInt(PPKeys.keyCoins, PlayerPrefs.GetInt(PPKeys.keyCoins) + 100);
                coinTextShop.text = "x" + PlayerPrefs.GetInt(PPKeys.keyCoins).ToString(); 
            if (debugText != null) {
                debugText.text = "OVO RADI2222222222!";
            }
            }
        }
        catch (Exception) {

            if (debugText != null) {
                debugText.text += "exception!";
            }
        }


    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args) {
        MonoBehaviour.print("HandleRewardBasedVideoLeftApplication event received");
    }
}
