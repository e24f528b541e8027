// Stand-in for the Pangle ad SDK (ByteDance.Union), with no network: every load answers at once
// through its listener with a ready ad.
using System.Collections.Generic;

namespace ByteDance.Union
{
    public static class SDK
    {
        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }

        public static void RequestPermissionIfNecessary()
        {
        }
    }

    public sealed class AdNative
    {
        /// <summary>
        /// Hands over a splash ad that is not a download ad; once OnSplashAdLoad returns, the ad shows
        /// and times out through its interaction listener.
        /// </summary>
        public void LoadSplashAd(AdSlot adSlot, ISplashAdListener listener)
        {
            BUSplashAd ad = new BUSplashAd();
            listener.OnSplashAdLoad(ad);
            ad.Show();
        }

        /// <summary>
        /// Answers with a list of one express ad, registered by its handle with NativeAdManager.
        /// </summary>
        public void LoadExpressInterstitialAd(AdSlot adSlot, IExpressAdListener listener)
        {
            ExpressAd ad = NativeAdManager.Instance().Register(adSlot);
            listener.OnExpressAdLoad(new List<ExpressAd> { ad });
        }

        /// <summary>
        /// Answers with OnRewardVideoAdLoad, then OnRewardVideoCached.
        /// </summary>
        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot));
            listener.OnRewardVideoCached();
        }
    }

    public sealed class NativeAdManager
    {
        private static readonly NativeAdManager instance = new NativeAdManager();
        private readonly Dictionary<int, ExpressAd> ads = new Dictionary<int, ExpressAd>();
        private int nextHandle = 1;

        public static NativeAdManager Instance()
        {
            return instance;
        }

        internal ExpressAd Register(AdSlot adSlot)
        {
            ExpressAd ad = new ExpressAd(nextHandle++, adSlot);
            ads[ad.handle] = ad;
            return ad;
        }

        /// <summary>
        /// Shows the ad with this handle: OnAdShow, OnAdViewRenderSucc, OnAdClose. An unknown
        /// (or destroyed) handle shows nothing.
        /// </summary>
        public void ShowExpressInterstitialAd(UnityEngine.AndroidJavaObject activity, int handle,
            IExpressAdInteractionListener listener)
        {
            ExpressAd ad;
            if (!ads.TryGetValue(handle, out ad))
            {
                return;
            }
            System.Console.WriteLine("[ad] interstitial");
            if (listener != null)
            {
                listener.OnAdShow(ad);
                listener.OnAdViewRenderSucc(ad, ad.Slot.ExpressViewWidth, ad.Slot.ExpressViewHeight);
                listener.OnAdClose(ad);
            }
        }

        public void DestoryExpressAd(int handle)
        {
            ads.Remove(handle);
        }
    }
}
