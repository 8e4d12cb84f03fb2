using System;
using GoogleMobileAds.Api;

namespace GoogleMobileAds.Common
{
    // Interface for Google Mobile Ads clients.
    public interface IAdLoaderClient
    {
        // FailedToReceive is invoked when an ad fails to load.
        event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        /// <summary>
        /// Raised with CustomNativeEventArgs once a custom native template ad has loaded.
        /// </summary>
        event EventHandler<CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        void LoadAd(AdRequest request);
    }
}
