/*
 * Plays dialogue lines from the message config one click at a time with a typewriter tween. Lines
 * whose text starts with the start prefix act as labels. GotoPlot jumps to the line after a label,
 * opens the panel and shows the first line. Each background click then either completes the line
 * being typed or starts the next one. A line reading the end marker closes the panel; after the
 * ending label it also closes the stage, inventory and navigation panels, clears saved progress
 * and opens the enter panel.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class MessagePanelCtrl : ProjBasePanelCtrl
{
    [Header("每秒出几个字")]
    public int speed = 20;

    public Button btnBg;

    public Text txtTitle;
    public Text txtMsg;

    /// <summary>
    /// Index of the next line to type; the line on screen is the one before it.
    /// </summary>
    private int _msgPlayingIndex;
    private MessageCOData[] _messageCOs;
    private Dictionary<string, int> dicStartMessageIdx = new Dictionary<string, int>();
    private readonly string LabelStartPrefix = "Start_";
    private readonly string LabelEnd = "End";
    private readonly string LabelEnding = "Ending";
    private bool _isFinished;
    private string _currentLabel;
    private DG.Tweening.Tween _tween;
    public override void Start()
    {
        // The label table is built once from the config at start, so GotoPlot needs Start to have
        // run.
        _messageCOs = Singleton<ConfigCache>.Instance.GetMessages();
        UpdateLabelDic();
        btnBg = this.FindComponent<Button>("");
        EventUtil.SetListener(btnBg.onClick, OnClick_btnBg);
        txtMsg = this.FindComponent<Text>("");
    }

    private void UpdateLabelDic()
    {
        for (int i = 0; i < _messageCOs.Length; i++)
        {
            var text = _messageCOs[i].Text;
            if (text.StartsWith(LabelStartPrefix))
            {
                // Maps the label text with the prefix removed to the index after the label line;
                // e.g. a label at index 4 maps to 5, so the label itself is never shown. A
                // duplicate label makes Add throw.
                dicStartMessageIdx.Add(text.Replace(LabelStartPrefix, ""), i + 1);
            }
        }
    }

    /// <summary>
    /// 添加一行对话
    /// </summary>
    private void OnClick_btnBg()
    {
        var isPlaying = _tween != null ? _tween.IsPlaying() : false;
        if (isPlaying)
        {
            _tween.Pause();
            txtMsg.text = _messageCOs[_msgPlayingIndex - 1].Text;
            return;
        }
        if (_isFinished)
        {
            return;
        }
        // Running past the last line only marks the dialogue finished; the panel stays open.
        if (_messageCOs != null && _msgPlayingIndex > _messageCOs.Length - 1)
        {
            _isFinished = true;
            return;
        }
        txtMsg.text = "";
        string str = _messageCOs[_msgPlayingIndex].Text.Trim();
        if (str == LabelEnd)
        {
            _isFinished = true;
            Close(false, false);
            if (_currentLabel == LabelEnding)
            {
                Singleton<PanelManager>.Instance.GetPanelByName(ProgressData.GetLastStage(), UILayer.Message).Close(true, false);
                Singleton<PanelManager>.Instance.GetPanel<ItemPanelCtrl>(UILayer.Message).Close(true, false);
                Singleton<PanelManager>.Instance.GetPanel<NavPanelCtrl>(UILayer.Message).Close(true, false);
                ProgressData.ClearProgress();
                Singleton<PanelManager>.Instance.GetPanel<EnterPanelCtrl>(UILayer.Message).Open(true);
            }
            return;
        }
        // The duration is length divided by speed; e.g. 40 characters at 20 per second type in 2
        // seconds.
        float time = (float)str.Length / speed;
        _tween = txtMsg.DOText(str, time, false); // 每秒 speed 个字
        _msgPlayingIndex++;
    }

    public void GotoPlot(string targetLabel)
    {
        GotoPlot("", targetLabel);
    }

    public void GotoPlot(string label, string targetLabel)
    {
        if (!string.IsNullOrEmpty(targetLabel))
        {
            label = PuzzleUtil.CleanKey(targetLabel);
        }

        // An unknown label does nothing, and the panel stays as it was.
        if (!dicStartMessageIdx.TryGetValue(label, out int startIndex))
        {
            return;
        }
        _msgPlayingIndex = startIndex;

        Open(true);
        _isFinished = false;
        _currentLabel = label;
        // Any tween still running is killed before the label's first line starts, so the next
        // click is not taken as a skip.
        _tween?.Kill();
        OnClick_btnBg();
    }
}
