// Stand-in for the mobile ad service plug-in: ads load blank at once, a shown ad closes at once, and each step is logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdSize { Banner }

    public enum AdPosition { Top }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        string unitId;
        bool loaded;

        public event EventHandler<EventArgs> AdClosed;

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Debug.Log("[Ads] interstitial " + unitId + " loaded");
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            Debug.Log("[Ads] interstitial " + unitId + " shown and closed");
            // AdClosed fires inside Show here; the SDK raises it only once the user closes the ad.
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
            Debug.Log("[Ads] interstitial " + unitId + " destroyed");
        }
    }

    public class BannerView
    {
        string unitId;
        AdPosition position;

        public event EventHandler<EventArgs> AdLoaded;
        // 空の広告はかならず読み込めるので、失敗は起きない
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad { add { } remove { } }

        public BannerView(string unitId, AdSize size, AdPosition position)
        {
            this.unitId = unitId;
            this.position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[Ads] banner " + unitId + " loaded");
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Debug.Log("[Ads] banner shown at " + position);
        }

        public void Hide()
        {
            Debug.Log("[Ads] banner hidden");
        }

        public void Destroy()
        {
            Debug.Log("[Ads] banner " + unitId + " destroyed");
        }
    }
}
