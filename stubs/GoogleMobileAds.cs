// Stand-in for the ad service's API (GoogleMobileAds.Api). It shows no ad: a banner only keeps
// whether it would be shown, and LoadAd raises OnAdLoaded at once.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        /// <summary>
        /// Stand-in only: the banner made last, for the host to read.
        /// </summary>
        public static BannerView Last { get; private set; }

        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            Last = this;
        }

        public bool IsLoaded { get; private set; }
        public bool IsShown { get; private set; }
        public bool IsDestroyed { get; private set; }

        public void LoadAd(AdRequest request)
        {
            IsLoaded = true;
            IsShown = true;
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        public void Show() { IsShown = !IsDestroyed; }
        public void Hide() { IsShown = false; }
        public void Destroy() { IsDestroyed = true; IsShown = false; }
    }
}
