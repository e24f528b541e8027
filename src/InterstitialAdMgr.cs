/*
 * Requests a single express interstitial ad and shows it as soon as the load callback arrives. The
 * load passes an ExpressAdListener tagged 2. Its callback stores the first returned ad in the
 * inherited mExpressInterstitialAd, then calls ShowExpressInterstitialAd, which returns early if
 * nothing is stored. DisposeAds releases the native ad by its handle and clears both inherited ad
 * fields.
 */
using UnityEngine;
using ByteDance.Union;
using System.Collections.Generic;
using static Main;
public class InterstitialAdMgr : BaseAdsMgr<InterstitialAdMgr>
{
    public void LoadExpressInterstitialAd()
    {
        //创建插屏广告请求参数AdSlot,具体参数含义参考文档
        AdSlot slot = new AdSlot.Builder()
            .SetCodeId("YOUR_INTERSTITIAL_CODE_ID")
            .SetExpressViewAcceptedSize(300, 0)
            .SetSupportDeepLink(true)
            .SetAdCount(1)
            .SetImageAcceptedSize(1080, 1920)
            .Build();
        //调用loadNativeExpressAd请求广告
        AdNative.LoadExpressInterstitialAd(slot, new ExpressAdListener(this, 2));
    }

    public void ShowExpressInterstitialAd()
    {
        if (mExpressInterstitialAd == null)
        {
            return;
        }
        // The download listener is attached to the stored ad on each show, just before the native
        // show call.
        mExpressInterstitialAd.SetDownloadListener(new AppDownloadListener(this));
        NativeAdManager.Instance().ShowExpressInterstitialAd(GetActivity(), mExpressInterstitialAd.handle,
            new ExpressInteractionListener(this, 1));
    }

    public void DisposeAds()
    {
        if (mInterstitialAd != null)
        {
            mInterstitialAd = null;
        }

        if (mExpressInterstitialAd != null)
        {
            // The native express ad is destroyed by its handle before the reference is dropped;
            // the plain interstitial field is only cleared.
            NativeAdManager.Instance().DestoryExpressAd(mExpressInterstitialAd.handle);
            mExpressInterstitialAd = null;
        }
    }

    #region 类广告 Listener

    class ExpressAdListener : IExpressAdListener
    {
        private InterstitialAdMgr mSDKAdsMgr;
        private int mLoadType; //加载类型

        public ExpressAdListener(InterstitialAdMgr sdkAdsMgr, int type)
        {
            this.mSDKAdsMgr = sdkAdsMgr;
            this.mLoadType = type;
        }

        //错误回调
        public void OnError(int code, string message)
        {
        }

        //广告加载成功回调
        public void OnExpressAdLoad(List<ExpressAd> ads)
        {
            //展示广告
            using (var enumerator = ads.GetEnumerator())
            {
                // Only the first ad in the list is taken. An empty list leaves any earlier stored
                // ad in place, and the show call below then uses it.
                if (enumerator.MoveNext())
                {
                    // Only loads tagged 2 store the ad; the interaction listener's tag 1 is kept
                    // but never read.
                    if (mLoadType == 2)
                    {
                        mSDKAdsMgr.mExpressInterstitialAd = enumerator.Current;
                    }
                }
            }

            mSDKAdsMgr.ShowExpressInterstitialAd();
        }
    }

    class ExpressInteractionListener : IExpressAdInteractionListener
    {
        private InterstitialAdMgr mSDKAdsMgr;
        private int mLoadType; //加载类型

        public ExpressInteractionListener(InterstitialAdMgr sdkAdsMgr, int type)
        {
            mSDKAdsMgr = sdkAdsMgr;
            this.mLoadType = type;
        }


        //广告被点击
        public void OnAdClicked(ExpressAd ad)
        {
        }

        //广告展示
        public void OnAdShow(ExpressAd ad)
        {
        }

        //广告展示失败
        public void OnAdViewRenderError(ExpressAd ad, int code, string message)
        {
        }

        //广告展示成功
        public void OnAdViewRenderSucc(ExpressAd ad, float width, float height)
        {
        }

        //广告关闭
        public void OnAdClose(ExpressAd ad)
        {
        }
    }

    #endregion
}
