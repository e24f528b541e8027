/*
 * Title screen that starts a new game, resumes a saved one and toggles sound. Both buttons fall
 * back to a fresh game when no last stage is saved. Otherwise Start asks through the continue
 * prompt before wiping progress, and Continue reopens the saved stage panel and reapplies the
 * stored object and puzzle states. Opening the screen plays the title music and turns sound back
 * on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using static Main;
using DG.Tweening;

public class EnterPanelCtrl: ProjBasePanelCtrl
{
	private UnityEngine.UI.Button btnStart;
	private UnityEngine.UI.Button btnContinue;

	private UnityEngine.UI.Button btnSoundOn;
	private UnityEngine.UI.Button btnSoundOff;
	
	/// <summary>
	/// Shown by the start button when a saved stage exists; confirming clears progress before the
	/// new game begins.
	/// </summary>
	private readonly string textContinueConfirm = @"亲,您上次有尚未完成的进度，是否要从头开始进行游戏?";
	protected override void Awake()
	{
		base.Awake();
		btnStart = FindComponent<Button>("btnStart");
		EventUtil.SetListener(btnStart.onClick, OnBtnStartClicked);
		btnContinue = FindComponent<Button>("btnContinue");
		EventUtil.SetListener(btnContinue.onClick, OnBtnContinueClicked);

		btnSoundOn = FindComponent<Button>("btnSoundOn");
		EventUtil.SetListener(btnSoundOn.onClick, OnBtnSoundOn);
		btnSoundOff = FindComponent<Button>("btnSoundOff");
		EventUtil.SetListener(btnSoundOff.onClick, OnBtnSoundOff);

	}

	private void SetSoundOn()
    {
		btnSoundOn.gameObject.SetActive(true);
		btnSoundOff.gameObject.SetActive(false);
		
		Singleton<AudioManager>.Instance.SetMuted(false);
	}

	private void SetSoundOff()
    {
		btnSoundOn.gameObject.SetActive(false);
		btnSoundOff.gameObject.SetActive(true);
		
		Singleton<AudioManager>.Instance.SetMuted(true);
	}
		
	private void OnBtnStartClicked()
    {
		string stageID = ProgressData.GetLastStage();
		if (string.IsNullOrEmpty(stageID))
        {
			BeginGame();
			return;
        }

		ContinuePanelCtrl panel = Singleton<PanelManager>.Instance.GetPanel<ContinuePanelCtrl>(UILayer.Message);
		panel.Show(textContinueConfirm, delegate
		{
			panel.Close(true, false);
			ProgressData.ClearProgress();
			BeginGame();
		}, delegate
		{
			panel.Close(true, false);
		});
	}

	private void OnBtnContinueClicked()
    {
		string stageID = ProgressData.GetLastStage();
		if (string.IsNullOrEmpty(stageID))
        {
			BeginGame();
			return;
        }

		OnContinueClicked(stageID);
	}	

	/// <summary>
	/// The visible sound button shows the current state, so clicking it switches to the opposite
	/// one: btnSoundOn mutes audio and btnSoundOff unmutes it.
	/// </summary>
	private void OnBtnSoundOn()
    {
		SetSoundOff();
    }

	private void OnBtnSoundOff()
    {
		SetSoundOn();
    }

	/// <summary>
	/// Starts without saved state: LoadStateTable gets false, and play begins at the Next panel
	/// with the Opening plot and the item panel shown.
	/// </summary>
	private void BeginGame()
    {
		Singleton<AudioManager>.Instance.PlayBgm(GlobalVars.Path_Audio_Music02);
		
		Close(true, false);

		Singleton<ButtonActionController>.Instance.LoadStateTable(false);
		Next.Open(true);

		Singleton<PanelManager>.Instance.GetPanel<MessagePanelCtrl>(UILayer.Message).GotoPlot("Opening", string.Empty);
		Singleton<PanelManager>.Instance.GetPanel<ItemPanelCtrl>(UILayer.Message).Open(true);
	}

	/// <summary>
	/// Restores progress in this order: load the state table with saved states, open the panel
	/// named by stageID, refill the item panel, then reapply stored changes for every stage that
	/// has recorded objects and for each configured puzzle.
	/// </summary>
	private void OnContinueClicked(string stageID)
	{
		Singleton<AudioManager>.Instance.PlayBgm(GlobalVars.Path_Audio_Music02);
		
		Close(true, false);

		Singleton<ButtonActionController>.Instance.LoadStateTable(true);

		Singleton<PanelManager>.Instance.GetPanelByName(stageID, UILayer.Message).Open(true);
		ItemPanelCtrl pnCtrl = Singleton<PanelManager>.Instance.GetPanel<ItemPanelCtrl>(UILayer.Message);
		pnCtrl.Open(true);
		pnCtrl.ReloadItems();
		foreach (string stageName in ProgressData.GetChangedObjs().Keys)
		{
			Singleton<PanelManager>.Instance.GetPanelByName(stageName, UILayer.Message).ApplyPanelState();
		}
		foreach (PuzzleCOData puzzle in Singleton<ConfigCache>.Instance.GetPuzzles().Values)
		{
			ProjBasePanelCtrl pzlPanel = Singleton<PanelManager>.Instance.GetPanelByName(puzzle.PanelName, UILayer.Message);
			// Puzzles whose panel is missing or is not a BasePzlPanelCtrl are skipped.
			if (pzlPanel != null && pzlPanel is BasePzlPanelCtrl)
			{
				((BasePzlPanelCtrl)pzlPanel).ApplyPanelState();
			}
		}
	}

	/// <summary>
	/// Each opening unmutes audio and shows btnSoundOn, whatever was chosen before.
	/// </summary>
	public override void Open(bool isFade = true)
	{
		Singleton<AudioManager>.Instance.PlayBgm(GlobalVars.Path_Audio_Music01);
		SetSoundOn();
		
		base.Open(isFade);
	}
}
