/*
 * A text tip panel that opens without fade and closes itself after two seconds; null or empty tips
 * are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipPanelCtrl : ProjBasePanelCtrl
{
    public Text txtTip;

    override public void Start()
    {
        txtTip = FindComponent<Text>("txtTip");
    }

    public void ShowTip(string tip)
    {
        if (string.IsNullOrEmpty(tip)) { return; }
        txtTip.text = tip;
        Open(false);
        CoroutineUtil.InvokeAfterDelay(2f, delegate
        {
            Close(false, false);
        }, null, null);
    }
}
