/*
 * Confirmation prompt: Start finds the two buttons and tip text by name, and Show sets the text,
 * binds the given callbacks and opens the panel, which the callbacks must close themselves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static Main;
using DG.Tweening;

public class ContinuePanelCtrl: ProjBasePanelCtrl
{
	public Button btnConfirm;
	public Button btnCancel;
	public Text txtTip;

	public override void Start()
	{
		btnConfirm = FindComponent<Button>("btnConfirm");
		btnCancel = FindComponent<Button>("btnCancel");
		txtTip = FindComponent<Text>("txtTip");
	}

	public void Show(string tipStr, UnityAction confirmCall, UnityAction cancelCall)
    {
		txtTip.text = tipStr;
		EventUtil.SetListener(btnConfirm.onClick, confirmCall);
		EventUtil.SetListener(btnCancel.onClick, cancelCall);
		Open(true);
	}
}
