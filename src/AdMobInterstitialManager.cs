/*
 * Keeps one interstitial ad loading so it is ready to show. Start requests the first ad. Whenever
 * an ad is closed, it is destroyed and a new one is requested. ShowInterstitial does nothing until
 * the current request has finished loading.
 */
using UnityEngine;

using GoogleMobileAds.Api;

public class AdMobInterstitialManager : MonoBehaviour
{
	public InterstitialAd interstitial;
	bool is_close_interstitial = false;
	
	string AndroidInterstitialID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";// 正式用

	#region Unity lifecycle
	void Start()
	{
		RequestInterstitial();
		interstitial.AdClosed += (sender, args) =>
		{
			interstitial.Destroy();
			RequestInterstitial();
		};
	}
	#endregion

	#region Interstitial callback handlers

	public void RequestInterstitial()
	{
		// Each call replaces the field, so close handlers attached to the previous ad stay with
		// that old instance.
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

	void HandleAdClosed(object sender, System.EventArgs e)
	{
		is_close_interstitial = true;
	}

    public void ShowInterstitial()
    {
        // Showing is skipped, not queued, while the ad is still loading or has failed to load.
        if (interstitial.IsLoaded()) {
            interstitial.Show();
        }
    }

	#endregion
}
