/*
 * Popup panels close with a sound. When a popup's tip text is non-empty, it hosts one shared
 * reward-ad button that reveals the tip once an ad has been watched. The ad object, its button and
 * its clue text are static. The first popup to run Start loads them, and each popup that opens
 * moves them under itself. On each Open, a static set of popup names decides whether the popup
 * shows the ad button or the clue it already earned. MarkClueShown adds the popup opened last to
 * that set.
 */
using DG.Tweening;
using static Main;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BasePopupPanelCtrl : ProjBasePanelCtrl
{
    public Button btnClose;

    [Header("观看广告后的提示信息")]
    public string tipInfo;

    [Header("谜题类型,为 OrderClick 时会清理点击顺序的记录")]
    public PuzzleType pzlType;

    override public void Start()
    {
        btnClose = FindComponent<Button>("btnClose");
        EventUtil.SetListener(btnClose.onClick, BtnCloseOnClick);

        if (panelData != null)
        {
            // Config tip text replaces any Inspector value; a panel without config data keeps its
            // Inspector string.
            tipInfo = panelData.TipInfo.Trim();
        }

        // This uses Unity's null check. The prefab loads only while no ad object exists, so later
        // popups reuse the one set up first.
        if (!go_btnRewardAds)
        {
            PreLoadBtnRewardAds();
        }
    }

    private void BtnCloseOnClick()
    {
        Close(false, false);

        Singleton<AudioManager>.Instance.PlaySe(GlobalVars.Path_Audio_Close, null);
    }

    //已显示线索的界面名
    private static HashSet<string> shownCluePanels = new HashSet<string>();
    //广告按钮容器Prefab,广告按钮,线索文本,当前界面名
    private static GameObject go_btnRewardAds;
    private static Button btnRewardAds;
    private static Text txtClue;
    private static string cluePanelName;

    override public void Open(bool isFade = true)
    {
        ShowAndSetBtnRewardAds();
        base.Open(isFade);
        Singleton<AudioManager>.Instance.PlaySe(GlobalVars.Path_Audio_Popup, null);
    }

    /// <summary>
    /// 预先加载 BtnRewardAd 对象,后续保持它是存在的,不用反复预制
    /// </summary>
    private void PreLoadBtnRewardAds()
    {
        string path = "Prefabs/UI/ads";
        go_btnRewardAds = Singleton<AssetLoader>.Instance.LoadPrefab(path);
        // If the prefab fails to load, the static button and text stay unset and
        // ShowAndSetBtnRewardAds keeps returning early.
        if (!go_btnRewardAds)
        {
            return;
        }

        go_btnRewardAds.transform.localPosition = Vector3.zero;
        go_btnRewardAds.transform.localScale = Vector3.one;
        btnRewardAds = EventUtil.GetChildComponent<Button>(go_btnRewardAds, "btnAds");
        EventUtil.SetListener(btnRewardAds.onClick, delegate
        {
            // The null panel makes RewardAdsMgr.ResumeAfterReward take the MarkClueShown path once
            // the ad closes.
            SingletonMono<RewardAdsMgr>.Instance.ShowRewardAd(null);
        });
        txtClue = EventUtil.GetChildComponent<Text>(go_btnRewardAds, "txtClue");
    }

    /// <summary>
    /// 显示/隐藏 广告按钮,显示/隐藏 线索文本,在 base.Open() 之前运行
    /// </summary>
    private void ShowAndSetBtnRewardAds()
    {
        // Popups without a tip, or with no ad button loaded, leave it wherever it was last attached.
        if (string.IsNullOrEmpty(tipInfo) || !go_btnRewardAds)
        {
            return;
        }
        //明确挂接父类以及文本信息
        go_btnRewardAds.transform.SetParent(transform, false);
        // The shared object has just been moved under this popup with its local layout kept. The
        // clue text is rewritten for this popup on every open.
        txtClue.text = tipInfo;

        // This records which popup MarkClueShown should credit; the popup opened last with a tip
        // wins.
        cluePanelName = gameObject.name;
        // Example: once a popup named A is in the set, reopening A shows the clue text and hides
        // the ad button.
        if (shownCluePanels.Contains(gameObject.name))
        {
            btnRewardAds.gameObject.SetActive(false);
            txtClue.gameObject.SetActive(true);
        }
        else
        {
            btnRewardAds.gameObject.SetActive(true);
            txtClue.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 观看广告后显示线索提示信息,并记录该界面已显示过线索
    /// </summary>
    public static void MarkClueShown()
    {
        // The ad object must have loaded, because btnRewardAds and txtClue are used without
        // checks. Adding a name already in the HashSet changes nothing.
        btnRewardAds.gameObject.SetActive(false);
        txtClue.gameObject.SetActive(true);
        shownCluePanels.Add(cluePanelName);
    }
}

/// <summary>
/// 所有Item类的子Class,处理 线索提示信息,打开 Item 界面的显示/隐藏按钮,用于点击按钮认领线索
/// </summary>
public class Item013Ctrl : BasePopupPanelCtrl
{
}

public class Item014Ctrl : BasePopupPanelCtrl
{
}

public class Item114Ctrl : BasePopupPanelCtrl
{
}

public class Item115Ctrl : BasePopupPanelCtrl
{
}

public class Item116Ctrl : BasePopupPanelCtrl
{
}

public class Item122Ctrl : BasePopupPanelCtrl
{
}

public class Item124Ctrl : BasePopupPanelCtrl
{
}

public class Item131Ctrl : BasePopupPanelCtrl
{
}

public class Item132Ctrl : BasePopupPanelCtrl
{
}

public class Item134Ctrl : BasePopupPanelCtrl
{
}

public class Item218Ctrl : BasePopupPanelCtrl
{
}

public class Item219Ctrl : BasePopupPanelCtrl
{
}

public class Item221Ctrl : BasePopupPanelCtrl
{
}

public class Item222Ctrl : BasePopupPanelCtrl
{
}

public class Item223Ctrl : BasePopupPanelCtrl
{
}

public class Item233Ctrl : BasePopupPanelCtrl
{
}

public class Item234Ctrl : BasePopupPanelCtrl
{
}

public class Item235Ctrl : BasePopupPanelCtrl
{
}

public class Item311Ctrl : BasePopupPanelCtrl
{
}

public class Item313Ctrl : BasePopupPanelCtrl
{
}

public class Item321Ctrl : BasePopupPanelCtrl
{
}

public class Item323Ctrl : BasePopupPanelCtrl
{
}

public class Item341Ctrl : BasePopupPanelCtrl
{
}

public class Item342Ctrl : BasePopupPanelCtrl
{
}

public class Item343Ctrl : BasePopupPanelCtrl
{
}

public class Item345Ctrl : BasePopupPanelCtrl
{
}
