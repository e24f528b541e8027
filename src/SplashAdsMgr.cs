/*
 * Loads a splash ad through ByteDance.Union when the component starts and has a Java-side
 * SplashAdManager show it over the Android activity. LoadSplashAd passes the activity and that
 * Java manager into a SplashAdListener. On load, the listener stores the ad, attaches an
 * interaction listener and, for download-type ads, a download listener, then calls showSplashAd.
 * Skip, time-out, close, or a non-download click removes the splash view and calls
 * Main.Instance.StartGame.
 */
using UnityEngine;
using ByteDance.Union;
using UnityEngine.UI;

public class SplashAdsMgr : MonoBehaviour
{
    private BUSplashAd splashAd;
    private AndroidJavaObject UnityPlayerActivity=null;//app的Activity
    private AndroidJavaObject SplashAdManager =null;
    
    private AdNative m_AdNative;

    // Start is called before the first frame update
    void Start()
    {
        LoadSplashAd();
    }
    
    
    /// <summary>
    /// Creates and caches the AdNative on first read, but calls SDK.RequestPermissionIfNecessary on
    /// every read.
    /// </summary>
    private AdNative mAdNative
    {
        get
        {
            if (m_AdNative == null)
            {
                m_AdNative = SDK.CreateAdNative();
            }

            SDK.RequestPermissionIfNecessary();
            return m_AdNative;
        }
    }
    
    //在 Android 上使用 Pangle Unity SDK 必读：
    //Unity 提供了访问 Pangle 原生 Android 广告／AD 接口的能力。
    //为了在 Pangle Unity SDK 与 Pangle 原生 Android SDK互动时，
    //关闭广告等操作焦点回到 Activity 保证正常运作，
    //需要获取 Android Activity 的实例。
    public AndroidJavaObject GetActivity()
    {
        // Fetches UnityPlayer.currentActivity through JNI once and reuses the cached object
        // afterwards.
        if (this.UnityPlayerActivity == null)
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            this.UnityPlayerActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        return this.UnityPlayerActivity;
    }

    public AndroidJavaObject GetSplashAdManager()
    {
        if (SplashAdManager != null)
        {
            return SplashAdManager;
        }
        // Fetched once from the static Java getSplashAdManager and cached in SplashAdManager.
        AndroidJavaClass SplashAdMgr = new AndroidJavaClass("com.bytedance.android.SplashAdManager");
        SplashAdManager = SplashAdMgr.CallStatic<AndroidJavaObject>("getSplashAdManager");
        return SplashAdManager;
    }
    
    public void LoadSplashAd()
    {
        string codeId = "YOUR_SPLASH_AD_CODE_ID";
        AdSlot slot = new AdSlot.Builder().SetCodeId(codeId).SetImageAcceptedSize(1080, 1920).Build();
        // The activity and Java manager are resolved here and captured by the listener, so later
        // load callbacks use these same objects.
        mAdNative.LoadSplashAd(slot, new SplashAdListener(this, GetActivity(), GetSplashAdManager()));
    }

    public void DisposeAds()
    {
        // Only clears the splashAd reference; no Java-side view is touched.
        splashAd = null;
    }

    private sealed class SplashAdListener : ISplashAdListener
    {
        private SplashAdsMgr mgr;
        private AndroidJavaObject MainContext;
        private AndroidJavaObject mSplashAd;
        /// <summary>
        /// Compared with GetInteractionType on load and with the click argument to pick download
        /// handling.
        /// </summary>
        private const int DownloadInteractionType = 4;
        
        /// <summary>
        /// With this constructor the Java objects stay null, so OnSplashAdLoad stores the ad but
        /// never shows it.
        /// </summary>
        public SplashAdListener(SplashAdsMgr mMgr)
        {
            mgr = mMgr;
        }
        
        public SplashAdListener(SplashAdsMgr mMgr, AndroidJavaObject mainContext, AndroidJavaObject splashAdManager)
        {
            mgr = mMgr;
            MainContext = mainContext;
            mSplashAd = splashAdManager;
        }

        public void OnError(int code, string message)
        {
            
        }

        public void OnSplashAdLoad(BUSplashAd splashAd)
        {
            // The ad is stored on the manager before showing, so DisposeAds can later drop it.
            if (splashAd != null)
            {
                mgr.splashAd = splashAd;
                splashAd.SetSplashInteractionListener(new SplashInteractionListener(mgr, MainContext, mSplashAd));
                if (splashAd.GetInteractionType() == DownloadInteractionType)
                {
                    splashAd.SetDownloadListener(new AppDownloadListener(mgr));
                }
            }
            // Showing needs the ad and both Java objects; this check is separate, so a missing
            // Java object still leaves the listeners attached.
            if (splashAd != null && mSplashAd != null && MainContext != null)
            {
                mSplashAd.Call("showSplashAd", MainContext, splashAd.getCurrentSplshAd());
            }
        }

        private sealed class SplashInteractionListener : ISplashAdInteractionListener
        {
            private SplashAdsMgr mgr;
            private AndroidJavaObject MainContext;
            private AndroidJavaObject mSplashAd;
            public SplashInteractionListener(SplashAdsMgr mMgr)
            {
                mgr = mMgr;
            }
            
            public SplashInteractionListener(SplashAdsMgr mMgr, AndroidJavaObject mainContext, AndroidJavaObject splashAdManager)
            {
                mgr = mMgr;
                MainContext = mainContext;
                mSplashAd = splashAdManager;
            }

            /// <summary>
            /// Skipped silently when either Java object is null.
            /// </summary>
            private void DestorySplashView()
            {
                if (mSplashAd != null && MainContext != null)
                {
                    mSplashAd.Call("destorySplashView", MainContext);
                }
            }

            public void OnAdClicked(int p0)
            {
                // A click on a download-type ad leaves the splash up; any other click ends it and
                // starts the game.
                if (p0 != DownloadInteractionType)
                {
                    DestorySplashView();
                    Main.Instance.StartGame();
                }
            }

            public void OnAdShow(int p0)
            {
            }

            /// <summary>
            /// Skip, time-out and close end the splash identically: remove the view first, then
            /// start the game.
            /// </summary>
            public void OnAdSkip()
            {
                DestorySplashView();
                Main.Instance.StartGame();
            }

            public void OnAdTimeOver()
            {
                DestorySplashView();
                Main.Instance.StartGame();
            }

            public void OnAdClose()
            {
                DestorySplashView();
                Main.Instance.StartGame();
            }
        }
    }

    /// <summary>
    /// Attached only to download-type ads; each callback is empty.
    /// </summary>
    private sealed class AppDownloadListener : IAppDownloadListener
    {
        private SplashAdsMgr mgr;

        public AppDownloadListener(SplashAdsMgr mMgr)
        {
            mgr = mMgr;
        }

        public void OnIdle()
        {
        }

        public void OnDownloadActive(long p0, long p1, string p2, string p3)
        {
        }

        public void OnDownloadPaused(long p0, long p1, string p2, string p3)
        {
        }

        public void OnDownloadFailed(long p0, long p1, string p2, string p3)
        {
        }

        public void OnDownloadFinished(long p0, string p1, string p2)
        {
        }

        public void OnInstalled(string p0, string p1)
        {
        }
    }

}
