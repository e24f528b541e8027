/*
 * Provides previous, next and parent navigation for whichever panel was last attached. Attach
 * records the panel and shows only the buttons whose target exists. Each click plays the
 * navigation sound, closes the current panel with a fade and opens the target. Attach must run
 * before any click, since the handlers read the recorded panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavPanelCtrl : ProjBasePanelCtrl
{
    #region 属性
    public Button btnGotoPre;
    public Button btnGotoNext;
    public Button btnGotoParent;
    public ProjBasePanelCtrl _currPanel;
    #endregion
    #region 方法
    public override void Start()
    {
        btnGotoPre = this.FindComponent<Button>("btnGotoPre");
        EventUtil.SetListener(btnGotoPre.onClick, OnClick_btnGotoPre);
        btnGotoNext = this.FindComponent<Button>("btnGotoNext");
        EventUtil.SetListener(btnGotoNext.onClick, OnClick_btnGotoNext);
        btnGotoParent = this.FindComponent<Button>("btnGotoParent");
        EventUtil.SetListener(btnGotoParent.onClick, OnClick_btnGotoParent);
    }
    public void Attach(ProjBasePanelCtrl panel)
    {
        _currPanel = panel;
        EventUtil.ShowObject(gameObject);
        // Each button shows only where the panel has somewhere to go, and hides where it has not.
        btnGotoPre.gameObject.SetActive(_currPanel.PreviousPanel != null);
        btnGotoNext.gameObject.SetActive(_currPanel.Next != null);
        btnGotoParent.gameObject.SetActive(_currPanel.Parent != null);
    }

    public override void Close(bool isFade = true, bool isDestroy = false)
    {
        EventUtil.HideObject(gameObject);
    }

    public override void DisableButtons()
    {
        // Only interactivity changes; the buttons stay visible.
        btnGotoPre.interactable = false;
        btnGotoNext.interactable = false;
        btnGotoParent.interactable = false;
    }
    public override void EnableButtons()
    {
        btnGotoPre.interactable = true;
        btnGotoNext.interactable = true;
        btnGotoParent.interactable = true;
    }

    private void OnClick_btnGotoPre()
    {
        Singleton<AudioManager>.Instance.PlaySe(Main.GlobalVars.Path_Audio_Se_Nav);
        // This button is visible only when Attach found a previous panel, so the target was
        // present when the panel was attached.
        _currPanel.Close(true, false);
        _currPanel.PreviousPanel.Open(true);
    }
    private void OnClick_btnGotoNext()
    {
        Singleton<AudioManager>.Instance.PlaySe(Main.GlobalVars.Path_Audio_Se_Nav);
        _currPanel.Close(true, false);
        _currPanel.Next.Open(true);
    }
    private void OnClick_btnGotoParent()
    {
        Singleton<AudioManager>.Instance.PlaySe(Main.GlobalVars.Path_Audio_Se_Nav);
        _currPanel.Close(true, false);
        _currPanel.Parent.Open(true);
    }
    #endregion
}
