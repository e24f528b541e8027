using System;
using UnityEngine;

public class Main : MonoBehaviour
{
    public static GlobalVarsSO GlobalVars;
    public static Main Instance;
    
    [SerializeField]
    GlobalVarsSO globalVars;

    public event Action GlobalOnce;
    
    void Start()
    {
        GlobalVars = globalVars;
        
        // Logging is enabled only in debug builds.
        Debug.unityLogger.logEnabled = Debug.isDebugBuild;
        
        Instance = this;
        // Persists across scene loads, so the splash callbacks can still reach Instance.
        DontDestroyOnLoad(this);

        StartGame();
    }

    /// <summary>
    /// Runs at launch and again from the splash listener. It preloads interstitial and reward ads
    /// before opening the entry panel.
    /// </summary>
    public void StartGame()
    {
        SingletonMono<InterstitialAdMgr>.Instance.LoadExpressInterstitialAd();
        SingletonMono<RewardAdsMgr>.Instance.LoadRewardAd();
        Singleton<PanelManager>.Instance.GetPanel<EnterPanelCtrl>(UILayer.Message).Open(true);
    }
    

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            InvokeOnce();
        }
    }

    /// <summary>
    /// Handlers fire once on the next click and are cleared before they run, so a subscriber that
    /// re-adds itself runs again on the click after.
    /// </summary>
    private void InvokeOnce()
    {
        if (null != GlobalOnce)
        {
            var handlers = GlobalOnce;
            GlobalOnce = null;
            handlers();
        }
    }
    
    void OnApplicationFocus(bool focus)
    {
        
    }

    void OnApplicationQuit()
    {
        // With saving off, progress is wiped on exit so each launch starts fresh.
        if (!globalVars.enableSave)
        {
            ProgressData.ClearProgress();
        }
    }
}
