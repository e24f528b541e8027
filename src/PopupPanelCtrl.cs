/*
 * A close-button popup that opens without fade to show a sprite loaded by path, and closes without
 * fade.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PopupPanelCtrl : ProjBasePanelCtrl
{
    public Button btnClose;
    public Image itme;
    private Image bg;

    public override void Start()
    {
        btnClose = FindComponent<Button>("btnClose");
        EventUtil.SetListener(btnClose.onClick, BtnCloseOnClick);

        itme = FindComponent<Image>("item");
        bg = FindComponent<Image>("bg");
    }

    public void ShowSprite(string itemSpPath)
    {
        base.Open(false);
        Sprite img = Singleton<AssetLoader>.Instance.Load<Sprite>(itemSpPath);
        // The panel is opened before loading, so a failed load leaves it open showing its previous
        // sprite.
        if (!img) { return; }
        itme.sprite = img;
    }

    private void BtnCloseOnClick()
    {
        Close(false, false);
    }
}
