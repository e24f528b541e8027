/*
 * Loads, shows and reloads a reward video ad. LoadRewardAd keeps its ad slot so ReloadRewardVideo
 * can reuse it, which means LoadRewardAd must run first. The load callback stores the ad, and
 * ShowRewardAd plays it only if one is stored. The close callback clears the ad, runs
 * ResumeAfterReward and starts the next load. The panel passed to ShowRewardAd decides what the
 * reward unlocks.
 */
using ByteDance.Union;
using static Main;
using UnityEngine;
public class RewardAdsMgr : BaseAdsMgr<RewardAdsMgr>
{
    private RewardVideoAd mRewardVideoAd;
    private AdSlot mAdSlot;
    private ProjBasePanelCtrl curPanel;

    //激励视频广告
    public void LoadRewardAd()
    {
        string codeId = "YOUR_REWARD_CODE_ID";

        mAdSlot = new AdSlot.Builder()
            .SetCodeId(codeId) //穿山甲代码位id,替换为您自己的实际值
            .SetSupportDeepLink(true)
            .SetImageAcceptedSize(1080, 1920)
            .SetRewardName("线索提示信息") //激励视频的机会给用户的名称
            .SetRewardAmount(1)
            .SetUserID("user000")
            .SetMediaExtra("media_extra")
            .SetOrientation(default(AdOrientation)) //设置激励视频是横向还是竖版类型
            .Build();
        AdNative.LoadRewardVideoAd(mAdSlot, new RewardVideoListener(this));
    }

    public void ReloadRewardVideo()
    {
        AdNative.LoadRewardVideoAd(mAdSlot, new RewardVideoListener(this));
    }

    /// <summary>
    /// 开始激励视频广告
    /// </summary>
    public void ShowRewardAd(ProjBasePanelCtrl panel)
    {
        if (mRewardVideoAd == null)
        {
            return;
        }
        // The panel is stored for ResumeAfterReward; a null panel selects the popup-clue path.
        curPanel = panel;

        mRewardVideoAd.ShowRewardVideoAd();
    }

    public void ResumeAfterReward()
    {
        // This uses Unity's null check, so a null or destroyed panel falls through to
        // MarkClueShown. Any other panel is cast to ItemInfoPanelCtrl, and the cast throws for
        // other types.
        if (curPanel)
        {
            ((ItemInfoPanelCtrl)curPanel).SetIsPlayAdWatched();
        }
        else
        {
            BasePopupPanelCtrl.MarkClueShown();
        }
    }

    public void DisposeAds()
    {
        // This only drops the reference; no native release call is made here.
        mRewardVideoAd = null;
    }

    #region 类广告 Listener

    public sealed class RewardVideoListener : IRewardVideoAdListener
    {
        private RewardAdsMgr mSDKAdsMgr;
        private RewardInteractionListener mInteractionListener;
        private AppDownloadListener mDownloadListener;

        public RewardVideoListener(RewardAdsMgr sdkAdsMgr)
        {
            mSDKAdsMgr = sdkAdsMgr;
            mInteractionListener = new RewardInteractionListener(mSDKAdsMgr);
            mDownloadListener = new AppDownloadListener(mSDKAdsMgr);
        }
        //错误回调
        public void OnError(int code, string message)
        {
        }
        //视频加载回调
        public void OnRewardVideoAdLoad(RewardVideoAd ad)
        {
            //设置视频广告的展示监听，用于处理广告展示的回调事件
            ad.SetRewardAdInteractionListener(mInteractionListener);
            //设置下载类视频广告的下载监听，用于处理下载类视频广告的下载回调事件
            ad.SetDownloadListener(mDownloadListener);
            // The ad is stored only after its listeners are attached, so ShowRewardAd never plays
            // an ad without them.
            mSDKAdsMgr.mRewardVideoAd = ad;
        }
        //模板激励视频加载回调
        public void OnExpressRewardVideoAdLoad(ExpressRewardVideoAd ad)
        {
        }
        //视频缓存到本地的回调，本地有视频缓存之后触发该回调。
        public void OnRewardVideoCached()
        {
            if (mSDKAdsMgr.mRewardVideoAd != null)
            {
                // The cached flag is set only if an ad is stored when the cache callback arrives.
                mSDKAdsMgr.mRewardVideoAd.IsDownloaded = true;
            }
        }

    }

    private sealed class RewardInteractionListener : IRewardAdInteractionListener
    {
        private RewardAdsMgr mSDKAdsMgr;

        public RewardInteractionListener(RewardAdsMgr sdkAdsMgr)
        {
            mSDKAdsMgr = sdkAdsMgr;
        }

        //视频显示时回调
        public void OnAdShow()
        {
        }

        //点击视频条回调
        public void OnAdVideoBarClick()
        {
        }

        //视频关闭时回调
        public void OnAdClose()
        {
            // The resume step runs on close, not on OnRewardVerify. The ad is cleared first, so a
            // show call during the reload returns early.
            mSDKAdsMgr.mRewardVideoAd = null;
            mSDKAdsMgr.ResumeAfterReward();
            mSDKAdsMgr.ReloadRewardVideo();
        }

        //视频播放完成回调
        public void OnVideoComplete()
        {
        }

        //视频播放出现错误回调
        public void OnVideoError()
        {
        }

        //奖励验证回调
        public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
        {
        }
    }

    #endregion
}
