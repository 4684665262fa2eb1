/*
 * Owns one banner and one interstitial ad, and survives scene loads. Awake keeps only the
 * singleton instance and marks its object to persist across scenes. It then requests the
 * interstitial, whose closed ads are destroyed and replaced by new requests, and then the banner.
 * The banner show and hide calls and Exit all assume Awake has already created both ads.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class AdMobManager : SingletonMonoBehaviour<AdMobManager>
{
	InterstitialAd interstitial;
	BannerView bannerView;
	
	bool is_close_interstitial = false;

	string AndroidBannerID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";//正式用
	string AndroidInterstitialID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";// 正式用

	#region Unity lifecycle
	void Awake ()
	{
		// A duplicate removes only this component and returns before any ad is requested, so ads
		// are created once per game.
		if (this != SingletonMonoBehaviour<AdMobManager>.Instance) {
			Destroy (this);
			return;
		}
		DontDestroyOnLoad (gameObject);
		
		//Inerstitialの初期化
		RequestInterstitial();
		interstitial.AdClosed += (sender, args) =>
		{
			interstitial.Destroy();
			RequestInterstitial();
		};
		
		//Bannerの初期化
		RequestBanner();
	}
	#endregion
	
	#region Banner callback handlers
	public void RequestBanner()
	{
		// The banner uses the standard banner size and is placed at the top of the screen.
		bannerView = new BannerView(AndroidBannerID, AdSize.Banner, AdPosition.Top);
		AdRequest request = new AdRequest.Builder().Build();

		bannerView.AdLoaded += HandleAdLoaded;
		bannerView.AdFailedToLoad += HandleAdFailedToLoad;
		bannerView.LoadAd(request);
	}
	
	public void ShowBanner()
	{
		bannerView.Show ();
	}
	public void HideBanner()
	{
		bannerView.Hide ();
	}
	#endregion
	
	#region Interstitial callback handlers
	
	public void RequestInterstitial()
	{
		// The previous ad is destroyed here only when is_close_interstitial is set. The flag is
		// cleared again once the new ad has been requested.
		if (is_close_interstitial) {
			interstitial.Destroy();
		}
		interstitial = new InterstitialAd (AndroidInterstitialID);
		AdRequest request = new AdRequest.Builder().Build();
		interstitial.LoadAd(request);
		
		interstitial.AdClosed += (sender, args) =>
		{
			interstitial.Destroy();
			RequestInterstitial();
		};
		is_close_interstitial = false;
	}

    public void ShowInterstitial()
    {
        // Nothing is shown when no ad has finished loading, and the call gives no sign of that.
        if (interstitial.IsLoaded()) {
            interstitial.Show();
        }
    }

	
	public void HandleAdClosed(object sender, System.EventArgs e)
	{
		is_close_interstitial = true;
	}
	#endregion
	
	/// <summary>
	/// Both ads must already exist, as Awake creates them, before this is called.
	/// </summary>
	public void Exit()
	{
		interstitial.Destroy();
		bannerView.Destroy();
	}

	#region Banner callback handlers
	
	public void HandleAdLoaded (object sender, System.EventArgs args)
	{
		print("HandleAdLoaded event received.");
	}
	
	public void HandleAdFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		print("Interstitial Failed to load: " + args.Message);
	}
	#endregion
}
