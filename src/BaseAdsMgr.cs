using UnityEngine;
using ByteDance.Union;

/// <summary>
/// Shared pieces of the Pangle ad managers: the AdNative, the Android activity, the loaded
/// interstitials and a download listener.
/// </summary>
public class BaseAdsMgr<T> : SingletonMono<T> where T : MonoBehaviour
{
    private AndroidJavaObject UnityPlayerActivity = null;//app的Activity

    private AdNative m_AdNative;

    protected ExpressAd mExpressInterstitialAd;

    protected ExpressAd mInterstitialAd;

    /// <summary>
    /// The AdNative is created once and reused, but the permission request runs on every read of
    /// this property.
    /// </summary>
    protected AdNative AdNative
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
        // The activity is looked up only on the first call and cached after that.
        if (this.UnityPlayerActivity == null)
        {
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            this.UnityPlayerActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        }

        return this.UnityPlayerActivity;
    }

    /// <summary>
    /// Every download event is received and ignored.
    /// </summary>
    protected sealed class AppDownloadListener : IAppDownloadListener
    {
        private T mgr;

        public AppDownloadListener(T mMgr)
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
