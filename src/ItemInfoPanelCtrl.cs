/*
 * Shows an item's icon, name and clue in a popup, and hides the clue behind a reward-ad button
 * until an ad has been watched for that item. ShowItemInfoPanel fills the panel from the item
 * config and writes the item name onto the image object's name. SetIsPlayAdWatched later reads
 * that name to remember the item as unlocked. The set of unlocked items lives only in this panel
 * instance.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ItemInfoPanelCtrl : ProjBasePanelCtrl
{
    public Button btnClose;
    public Button btnAds;

    public Text txtTitle;
    public Text txtClue;
    public Image imgItem;
    /// <summary>
    /// Item names whose clue was unlocked by a watched ad; once an item is added, later openings of
    /// it show the clue directly.
    /// </summary>
    private HashSet<string> _hashItemWatchedAd = new HashSet<string>();

    public override void Start()
    {
        btnClose = this.FindComponent<Button>("btnClose");
        EventUtil.SetListener(btnClose.onClick, OnClick_btnClose);
        btnAds = this.FindComponent<Button>("btnAds");
        EventUtil.SetListener(btnAds.onClick, OnClick_btnAds);

        txtTitle = this.FindComponent<Text>("txtTitle");
        txtClue = this.FindComponent<Text>("txtClue");
        imgItem = this.FindComponent<Image>("item");
    }

    private void OnClick_btnClose()
    {
        Close(false, false);
    }
    private void OnClick_btnAds()
    {
        PlayAd();
    }
    public void ShowItemInfoPanel(string btnName)
    {
        imgItem.name = btnName;
        ItemCOData cfg;
        Singleton<ConfigCache>.Instance.TryGetItem(btnName, out cfg);
        Open(false);

        string iconFile = cfg.Icon2; // 图标
        txtTitle.text = cfg.Name; // 名字
        txtClue.text = cfg.Clue; // 线索

        imgItem.sprite = Singleton<AssetLoader>.Instance.Load<Sprite>(iconFile);

        // For an unlocked item the clue is shown and the ad button hidden; otherwise it is the
        // reverse.
        if (_hashItemWatchedAd.Contains(btnName))
        {
            btnAds.gameObject.SetActive(false);
            txtClue.gameObject.SetActive(true);
            return;
        }

        btnAds.gameObject.SetActive(true);
        txtClue.gameObject.SetActive(false);
    }

    public void PlayAd()
    {
        SingletonMono<RewardAdsMgr>.Instance.ShowRewardAd(this);
    }

    public void SetIsPlayAdWatched()
    {
        btnAds.gameObject.SetActive(false);
        txtClue.gameObject.SetActive(true);
        // Uses the name written by ShowItemInfoPanel, so this must follow an opening of the panel
        // for the same item.
        _hashItemWatchedAd.Add(imgItem.name);
    }
}
