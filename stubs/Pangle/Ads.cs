// Stand-in for the Pangle ad SDK (ByteDance.Union), with no network: the loaded ads. Each prints
// one line on standard output when shown.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class BUSplashAd
    {
        // 3 = opens a landing page; 4 would be a download ad.
        private const int InteractionType = 3;
        private ISplashAdInteractionListener interactionListener;

        internal BUSplashAd()
        {
        }

        public void SetSplashInteractionListener(ISplashAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        // Nothing is ever downloaded here, so the listener is not kept.
        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }

        public int GetInteractionType()
        {
            return InteractionType;
        }

        public AndroidJavaObject getCurrentSplshAd()
        {
            return new AndroidJavaObject("com.bytedance.sdk.openadsdk.TTSplashAd");
        }

        /// <summary>
        /// Shows the ad and lets it run out: OnAdShow, then OnAdTimeOver.
        /// </summary>
        internal void Show()
        {
            Console.WriteLine("[ad] splash");
            if (interactionListener != null)
            {
                interactionListener.OnAdShow(InteractionType);
                interactionListener.OnAdTimeOver();
            }
        }
    }

    public sealed class ExpressAd
    {
        public readonly int handle;
        internal readonly AdSlot Slot;

        internal ExpressAd(int handle, AdSlot slot)
        {
            this.handle = handle;
            Slot = slot;
        }

        // Nothing is ever downloaded here, so the listener is not kept.
        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }
    }

    public sealed class RewardVideoAd
    {
        private readonly AdSlot slot;
        private IRewardAdInteractionListener interactionListener;

        internal RewardVideoAd(AdSlot slot)
        {
            this.slot = slot;
        }

        public bool IsDownloaded { get; set; }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            interactionListener = listener;
        }

        // Nothing is ever downloaded here, so the listener is not kept.
        public void SetDownloadListener(IAppDownloadListener listener)
        {
        }

        /// <summary>
        /// Plays the video to the end: OnAdShow, OnVideoComplete, OnRewardVerify, OnAdClose.
        /// </summary>
        public void ShowRewardVideoAd()
        {
            Console.WriteLine("[ad] reward video: " + slot.RewardName);
            IRewardAdInteractionListener listener = interactionListener;
            if (listener != null)
            {
                listener.OnAdShow();
                listener.OnVideoComplete();
                listener.OnRewardVerify(true, slot.RewardAmount, slot.RewardName);
                listener.OnAdClose();
            }
        }
    }

    public sealed class ExpressRewardVideoAd
    {
    }
}
