/*
 * Defines the puzzle type codes and the click handling that solves puzzles of each type.
 * PuzzleCtrl.OnClick looks up the puzzle of the clicked button, plays the button sound and
 * dispatches on the type. Each handler updates shared state (per-button values keyed by panel and
 * button name, a click log string, or the selected and line buttons) and then calls TryAdvance. On
 * success TryAdvance disables the puzzle's buttons, shows the success tip, may close the panel,
 * runs the configured actions in a coroutine and records the puzzle as solved. Wrong answers show
 * the wrong tip, and the order and line types also reset their state.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Type codes are strings, matched exactly against PuzzleCOData.PzlType in OnClick and
/// CheckCondition; a puzzle with any other code only plays the button sound and never passes.
/// </summary>
[System.Serializable]
public class PzlType
{
    public const string ValueCombination = "101";// 本子数字组合(可乘法)
    public const string SwapValue = "102";// 本子数字交换
    public const string RotateValue = "103";// 本子数字旋转

    public const string OrderClick = "201";// 按指定顺序点击图标

    public const string LineConnect = "202";// 两个按钮链接
    public const string OrderClickASwitchValue = "203";// 按某个顺序点击图标
}
/// <summary>
/// - 解谜控制类，
/// - 分6个子类
/// - 1 数字组合，例如：123， 或者乘法 122*3
/// - 2 数字交换， 例如当前值是 123，通过交换第2位和第三位变成132
/// - 3 旋转，     按数字组合的方式处理
/// - 4 依次按正确顺序点击
/// - 5 连线类游戏，两个按钮可以链接
/// - 6 依次按正确顺序点击并切换按钮的值，点错后按钮恢复初始值
/// </summary>
public partial class PuzzleCtrl : Singleton<PuzzleCtrl>
{
    #region 字段
    /// <summary>
    /// 数字拼接的记录 key =  btnName，value = 值
    /// </summary>
    private Dictionary<string, int> _dicPuzzleNum = Registry.countMap;
    /// <summary>
    /// - 计数器
    /// </summary>
    private Dictionary<string, int> _dicCounter = new Dictionary<string, int>();
    #endregion
    #region 属性
    /// <summary>
    /// - 点击按钮的执行顺序
    /// </summary>
    private string _clickLog = "";
    /// <summary>
    /// Holds values appended in click order and compared as text with the answer; e.g. buttons with
    /// values 3, 1 and 2 give "312", and a multi-digit value is appended as its digits.
    /// </summary>
    public string ClickLog
    {
        get => _clickLog;
        private set => _clickLog = value;
    }
    /// <summary>
    /// 线的端点
    /// </summary>
    private List<Vector3> _linePoints = new List<Vector3>(9);
    /// <summary>
    /// 连线游戏 / 交换数字时第一个选中的按钮
    /// </summary>
    private Button _lLineBtn;
    /// <summary>
    /// 连线游戏
    /// </summary>
    private Button _RLineBtn;
    /// <summary>
    /// LineRenderer
    /// </summary>
    private LineRenderer _lineRenderer;
    #endregion
    #region 方法
    /// <summary>
    /// 按钮点击事件，在点击按钮的时候，该方法被调用
    /// </summary>
    public void OnClick(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleBtnCOData puzzleBtnCOData)
    {
        // An unknown puzzle id does nothing, not even the sound.
        string puzzleId = puzzleBtnCOData.PuzzleId;
        PuzzleCOData puzzleCOData;
        if (!Singleton<ConfigCache>.Instance.TryGetPuzzle(puzzleId, out puzzleCOData))
        {
            return;
        }
        Singleton<AudioManager>.Instance.PlaySe(puzzleBtnCOData.BtnSe);


        string type = puzzleCOData.PzlType;
        if (type == PzlType.ValueCombination)
        {
            OnClick_ValueCombination(btn, panelCtrl, puzzleCOData, puzzleBtnCOData);
            return;
        }

        if (type == PzlType.SwapValue)
        {
            OnClick_SwapValue(btn, panelCtrl, puzzleCOData, puzzleBtnCOData);
            return;
        }

        if (type == PzlType.RotateValue)
        {
            OnClick_RotateValue(btn, panelCtrl, puzzleCOData, puzzleBtnCOData);
            return;
        }

        if (type == PzlType.OrderClick)
        {
            OnClick_OrderClick(btn, panelCtrl, puzzleCOData, puzzleBtnCOData);
            return;
        }

        if (type == PzlType.LineConnect)
        {
            OnClick_LineConnect(btn, panelCtrl, puzzleCOData, puzzleBtnCOData);
            return;
        }
        if (type == PzlType.OrderClickASwitchValue)
        {
            OnClick_OrderClickASwitchValue(btn, panelCtrl, puzzleCOData, puzzleBtnCOData);
            return;
        }
    }

    private void OnClick_ValueCombination(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleCOData puzzleCOData, PuzzleBtnCOData puzzleBtnCOData)
    {
        // Values are stored under panel name + '_' + button name, the same key CheckValue and
        // RestoreState build from config, so button names must match the config.
        string btnName = panelCtrl.name + "_" + btn.name;

        // The first read stores the initial value from config.
        int puzzleOriginalValue = GetBtnValue(btnName, puzzleBtnCOData.InitValue);
        int puzzleNewValue = 0;
        int clickTimes = 0;

        // When PuzzleUtil.AdvanceValue gives no next value, the click changes nothing and no
        // answer check runs.
        if (!PuzzleUtil.AdvanceValue(puzzleOriginalValue, puzzleBtnCOData.ValueRange, ref puzzleNewValue, ref clickTimes, puzzleBtnCOData.LoopOnce))
        {
            return;
        }

        SetBtnValue(btnName, puzzleNewValue);
        PuzzleUtil.ApplyButtonState(btn, puzzleNewValue, puzzleBtnCOData.ValueRange, puzzleBtnCOData.SpriteDir, puzzleBtnCOData.Sprites, puzzleCOData.PzlType);

        TryAdvance(btn, panelCtrl, puzzleCOData);
    }

    private void OnClick_OrderClickASwitchValue(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleCOData puzzleCOData, PuzzleBtnCOData puzzleBtnCOData)
    {
        string btnName = panelCtrl.name + "_" + btn.name;

        int puzzleOriginalValue = GetBtnValue(btnName, puzzleBtnCOData.InitValue);
        int puzzleNewValue = 0;
        int clickTimes = 0;
        int[] correctableValue = puzzleBtnCOData.ValueRange;
        bool isLoop = puzzleBtnCOData.LoopOnce;

        if (!PuzzleUtil.AdvanceValue(puzzleOriginalValue, correctableValue, ref puzzleNewValue, ref clickTimes, isLoop))
        {
            return;
        }

        // With LoopOnce, a click that lands back on the starting value at the last position of
        // ValueRange is ignored: nothing is stored, logged or redrawn.
        if (isLoop)
        {
            if (puzzleNewValue == puzzleOriginalValue && clickTimes == correctableValue.Length - 1)
            {
                return;
            }
        }

        SetBtnValue(btnName, puzzleNewValue);
        // The new value is appended to the log that CheckOrderClickASwitchValue compares with the
        // answer.
        ClickLog = ClickLog + puzzleNewValue;

        PuzzleUtil.SetButtonSprite(btn, clickTimes, puzzleBtnCOData.SpriteDir, puzzleBtnCOData.Sprites);

        TryAdvance(btn, panelCtrl, puzzleCOData);
    }

    private void OnClick_LineConnect(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleCOData puzzleCOData, PuzzleBtnCOData puzzleBtnCOData)
    {
        // 不允许选中重复点击
        if (_lLineBtn == btn)
        {
            return;
        }
        // 不允许选中重复点击
        if (_RLineBtn == btn)
        {
            return;
        }
        // 如果不存在需要链接的按钮，则不允许点击
        if (!CanLink(puzzleCOData, puzzleBtnCOData))
        {
            return;
        }

        // The button's configured InitValue, not a stored value, is logged, so the answer lists
        // the buttons' values in linking order.
        ClickLog = ClickLog + puzzleBtnCOData.InitValue;
        AddLinePoint(btn);
        // This button becomes _lLineBtn and the previous one moves to _RLineBtn, so neither of the
        // two most recent buttons can be clicked again straight away.
        _RLineBtn = _lLineBtn;
        _lLineBtn = btn;
        TryAdvance(btn, panelCtrl, puzzleCOData);
    }
    /// <summary>
    /// 点击按钮后，查看该按钮是否可以和另外一个按钮链接
    /// - 1 首先，确定当前选中的按钮
    /// - 2 根据当前选中的按钮配置（特征码），来取得可以选择的按钮
    /// - 3 判断按钮点击后，选中的按钮是否是符合特征码
    /// - 4 如果符合，则允许画线
    /// </summary>
    private bool CanLink(PuzzleCOData puzzleCOData, PuzzleBtnCOData currClickedBtnData)
    {
        // The first button of a line has nothing to link to, so it is always accepted.
        if (!_lLineBtn)
        {
            return true;
        }

        // 1.
        int puzzleValue = currClickedBtnData.InitValue;
        // 2.
        string lBtnName = currClickedBtnData.PanelName + "_" + _lLineBtn.name;
        PuzzleBtnCOData lBtnDataFromCfg;
        Singleton<ConfigCache>.Instance.TryGetPuzzleButton(lBtnName, out lBtnDataFromCfg);

        // PuzzleUtil.BuildNeighborString turns the previous button's value, the puzzle's
        // ValueRange and its CountsPerRow into text; the clicked button's value, as text, must
        // occur in it.
        string canLinkTo = PuzzleUtil.BuildNeighborString(lBtnDataFromCfg.InitValue, puzzleCOData.ValueRange, puzzleCOData.CountsPerRow);
        if (string.IsNullOrEmpty(canLinkTo))
        {
            return false;
        }

        if (canLinkTo.Contains(puzzleValue.ToString()))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 链接按钮之间的LineRenderer
    /// </summary>
    private void AddLinePoint(Button btn)
    {
        if (!_lineRenderer)
        {
            // The renderer is looked up once, among the first clicked button's parents, and its
            // width multiplier is set then; later points reuse it.
            _lineRenderer = btn.transform.GetComponentInParent<LineRenderer>();
            _lineRenderer.widthMultiplier = 50;
        }
        // Points are world positions, and the whole list is copied into the renderer on each add.
        _linePoints.Add(btn.transform.position);
        _lineRenderer.positionCount = _linePoints.Count;
        _lineRenderer.SetPositions(_linePoints.ToArray());
    }

    private void OnClick_RotateValue(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleCOData puzzleCOData, PuzzleBtnCOData puzzleBtnCOData)
    {
        OnClick_ValueCombination(btn, panelCtrl, puzzleCOData, puzzleBtnCOData);
    }

    private void OnClick_SwapValue(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleCOData puzzleCOData, PuzzleBtnCOData puzzleBtnCOData)
    {
        // The first click only remembers the button in _lLineBtn, the field line puzzles also use.
        // A button whose value is 0 cannot be first, though it can be second.
        if (!_lLineBtn)
        {
            string btnName = panelCtrl.name + "_" + btn.name;

            var currBtnVal = GetBtnValue(btnName, puzzleBtnCOData.InitValue);
            if (currBtnVal == 0)
            {
                return;
            }
            _lLineBtn = btn;
            return;
        }

        // Clicking the selected button again keeps it selected.
        if (_lLineBtn == btn)
        {
            return;
        }

        string firstBtnName = panelCtrl.name + "_" + _lLineBtn.name;
        PuzzleBtnCOData lastBtnData;
        // The first button's config is looked up on the current panel by its object name.
        Singleton<ConfigCache>.Instance.TryGetPuzzleButton(firstBtnName, out lastBtnData);
        // Values swap in the store and sprites swap on screen, e.g. values 3 and 0 become 0 and 3;
        // the check then runs with the selection cleared.
        OrderValue(panelCtrl.name, lastBtnData, puzzleBtnCOData);
        Swap(_lLineBtn, btn);
        _lLineBtn = null;
        TryAdvance(btn, panelCtrl, puzzleCOData);
    }

    private void OrderValue(string panelName, PuzzleBtnCOData lastBtnData, PuzzleBtnCOData currBtnData)
    {
        string lastBtnName = panelName + "_" + lastBtnData.BtnName;
        var fVal = GetBtnValue(lastBtnName, lastBtnData.InitValue);
        string currBtnName = panelName + "_" + currBtnData.BtnName;
        var sVal = GetBtnValue(currBtnName, currBtnData.InitValue);
        // Both values are read, seeding defaults, before either is written, so the exchange keeps
        // both.
        SetBtnValue(currBtnName, fVal);
        SetBtnValue(lastBtnName, sVal);
    }


    private void Swap(Button fBtn, Button sBtn)
    {
        // Exchanges only the sprites of the buttons' own Images, not those of any child icons.
        var fImg = sBtn.GetComponent<Image>().sprite;
        sBtn.GetComponent<Image>().sprite = fBtn.GetComponent<Image>().sprite;
        fBtn.GetComponent<Image>().sprite = fImg;
    }

    private void OnClick_OrderClick(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleCOData puzzleCOData, PuzzleBtnCOData puzzleBtnCOData)
    {
        // The counter is keyed by puzzle id, so it counts clicks on all buttons of the puzzle
        // together.
        string puzzleId = puzzleBtnCOData.PuzzleId;

        AddBtnClickTimes(puzzleId);
        ClickLog = ClickLog + puzzleBtnCOData.InitValue;

        TryAdvance(btn, panelCtrl, puzzleCOData);
    }

    private void AddBtnClickTimes(string btnName)
    {
        if (!_dicCounter.ContainsKey(btnName))
        {
            _dicCounter[btnName] = 1;
            return;
        }
        _dicCounter[btnName] = _dicCounter[btnName] + 1;
    }

    private int GetBtnClickTimes(string btnName)
    {
        // Throws for a key never counted, so AddBtnClickTimes must run first.
        return _dicCounter[btnName];
    }

    private void RotateImgByClicked(Button btn, int clickedTimes)
    {
        // Turns the first child clockwise by 360/clickedTimes degrees, e.g. 90 for 4.
        float r = 360f / clickedTimes;
        var angles = btn.transform.GetChild(0).eulerAngles;
        btn.transform.GetChild(0).eulerAngles = angles - new Vector3(0, 0, r);
    }

    private void SwitchImgByClicked(Button btn, int clickedTimes, string spriteDir, string[] sprites)
    {
        PuzzleUtil.SetButtonSprite(btn, clickedTimes, spriteDir, sprites);
    }

    private void SetBtnValue(string btnName, int btnVal)
    {
        _dicPuzzleNum[btnName] = btnVal;
    }

    private int GetBtnValue(string btnName, int btnVal)
    {
        int value;
        // A missing key stores and returns the given default, so later reads see the same value.
        if (!_dicPuzzleNum.TryGetValue(btnName, out value))
        {
            _dicPuzzleNum[btnName] = btnVal;
            value = btnVal;
        }
        return value;
    }

    private int GetBtnValue(string btnName)
    {
        // Has no default, so the key must already be stored.
        return _dicPuzzleNum[btnName];
    }

    public void TryAdvance(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleCOData puzzleCOData)
    {
        string puzzleId = puzzleCOData.Id;
        if (CheckCondition(puzzleId, puzzleCOData))// 正确，进入下一关
        {
            CorrectCallback(btn, panelCtrl, puzzleCOData);
        }
    }
    private void CorrectCallback(Button btn, ProjBasePanelCtrl panelCtrl, PuzzleCOData puzzleCOData)
    {
        string puzzleId = puzzleCOData.Id;
        string behaviors = puzzleCOData.RightBehaviors;
        // Buttons are disabled first, so no further click changes state while the success response
        // runs.
        PuzzleUtil.DisableButtonsOf(panelCtrl, puzzleCOData);
        ShowTipPanel(puzzleCOData.RightTip, puzzleCOData.RightSound);
        // KeepOpen puzzles stay on screen after success.
        if (!puzzleCOData.KeepOpen)
        {
            panelCtrl.Close(false, false);
        }

        // ProgressData records the solve straight after the action coroutine is started, not after
        // it ends.
        Singleton<MonoLizer>.Instance.StartRoutine(ExecuteResponse(btn, panelCtrl, behaviors));
        ProgressData.AddSolvePzl(puzzleId);
    }

    /// <summary>
    /// - 解谜成功后，返回一个协程IE，在该IE里依次执行配置的动作
    /// </summary>
    private IEnumerator ExecuteResponse(Button btn, ProjBasePanelCtrl panelCtrl, string behaviors)
    {
        // Actions are separated by '-' and each is awaited before the next, e.g. "a-b" runs a then
        // b; an empty string still gives one empty action. FlagSecond stays set until after the
        // last action.
        string[] actions = behaviors.Split('-');
        StateFlags.AddFlags(StateFlags.FlagSecond);
        for (int i = 0; i < actions.Length; i++)
        {
            string action = actions[i];
            yield return Singleton<ButtonActionController>.Instance.RunSingleAction(btn, panelCtrl, action);
        }
        StateFlags.Clear(StateFlags.FlagSecond);
    }

    /// <summary>
    /// 直接完成指定的谜题
    /// </summary>
    public void CompleteByName(string puzzleId, ProjBasePanelCtrl panelCtrl)
    {
        PuzzleCOData puzzleCOData;
        if (!Singleton<ConfigCache>.Instance.TryGetPuzzle(puzzleId, out puzzleCOData))
        {
            return;
        }
        // No button is passed, so the success actions run with a null button.
        CorrectCallback(null, panelCtrl, puzzleCOData);
    }

    public bool CheckCondition(string puzzleId, PuzzleCOData puzzleCOData)
    {
        string puzzleType = puzzleCOData.PzlType;
        string answer = puzzleCOData.Answer;
        // RotateValue shares the value check with ValueCombination, and unknown types never pass.
        switch (puzzleType)
        {
            case PzlType.ValueCombination:
            case PzlType.RotateValue:
                return CheckValue(puzzleId, answer, puzzleCOData.WrongTip, puzzleCOData.WrongSound);
            case PzlType.OrderClick:
                return CheckOrderClick(puzzleId, answer, puzzleCOData.WrongTip, puzzleCOData.WrongSound);
            case PzlType.OrderClickASwitchValue:
                return CheckOrderClickASwitchValue(puzzleId, answer, puzzleCOData.WrongTip, puzzleCOData.WrongSound);
            case PzlType.SwapValue:
                return CheckSwapValue(puzzleId, answer, puzzleCOData.WrongTip, puzzleCOData.WrongSound);
            case PzlType.LineConnect:
                return CheckLineConnect(puzzleId, answer, puzzleCOData.WrongTip, puzzleCOData.WrongSound);
        }
        return false;
    }

    private bool CheckSwapValue(string puzzleId, string answer, string wrongTip, string wrongSound)
    {
        // Swap puzzles pass when every button holds its right value, as value puzzles do.
        return CheckValue(puzzleId, answer, wrongTip, wrongSound);
    }

    private bool CheckOrderClick(string puzzleId, string answer, string wrongTip, string wrongSound)
    {
        // A log shorter than the answer waits for more clicks. Once the log is long enough, a
        // mismatch resets it and shows the wrong tip; e.g. with answer "312", "31" waits and "321"
        // resets.
        if (ClickLog.Length < answer.Length) // 避免多余的点击
        {
            return false;
        }
        if (ClickLog != answer)
        {
            ResetClickLog();
            ShowTipPanel(wrongTip, wrongSound);
            return false;
        }
        return true;
    }

    private bool CheckOrderClickASwitchValue(string puzzleId, string answer, string wrongTip, string wrongSound)
    {
        if (ClickLog.Length < answer.Length) // 避免多余的点击
        {
            return false;
        }
        if (ClickLog != answer)
        {
            // A wrong order also puts every button of the group back to its initial value and
            // look.
            RestoreState(puzzleId);
            ShowTipPanel(wrongTip, wrongSound);
            return false;
        }
        return true;
    }

    /// <summary>
    /// 检查两个连线物体
    /// </summary>
    private bool CheckLineConnect(string puzzleId, string answer, string wrongTip, string wrongSound)
    {
        if (ClickLog.Length < answer.Length) // 避免多余的点击
        {
            return false;
        }
        if (ClickLog != answer)
        {
            // A wrong line clears the log, both remembered buttons and all drawn points.
            ResetAll();
            ShowTipPanel(wrongTip, wrongSound);
            return false;
        }
        return true;
    }

    /// <summary>
    /// - 重置顺序记录器中的按钮
    /// </summary>
    public void RestoreState(string puzzleId)
    {
        ResetClickLog();
        List<PuzzleBtnCOData> puzzleBtnCOAry;
        Singleton<ConfigCache>.Instance.GetPuzzleButtonsByGroup(puzzleId, out puzzleBtnCOAry);
        foreach (var item in puzzleBtnCOAry)
        {
            var puzzleBtnName = item.PanelName + "_" + item.BtnName;
            var puzzleInitVal = item.InitValue;
            SetBtnValue(puzzleBtnName, puzzleInitVal);
            // Each button is found by name on its panel from the config, and an empty type string
            // is passed to ApplyButtonState.
            PuzzleUtil.ApplyButtonState(Singleton<PanelManager>.Instance.GetPanelByName(item.PanelName, UILayer.Message).FindComponent<Button>(item.BtnName), puzzleInitVal, item.ValueRange, item.SpriteDir, item.Sprites, "");
        }
    }

    public void ResetClickLog()
    {
        ClickLog = "";
    }

    public void ClearFirstButton()
    {
        _lLineBtn = null;
    }

    public void ResetAll()
    {
        ClickLog = "";
        _lLineBtn = null;
        _RLineBtn = null;
        _linePoints.Clear();
        // The renderer is found only when the first point is drawn, so before that there is
        // nothing to clear.
        if (!_lineRenderer)
        {
            return;
        }
        _lineRenderer.positionCount = 0;
    }

    /// <summary>
    /// 检查数字是否正确
    /// </summary>
    private bool CheckValue(string puzzleId, string answer, string wrongTip, string wrongSound)
    {
        List<PuzzleBtnCOData> btnDatas;
        Singleton<ConfigCache>.Instance.GetPuzzleButtonsByGroup(puzzleId, out btnDatas);
        // Every button of the group must hold its right value, and the first mismatch shows the
        // wrong tip; so each click that leaves a value or swap puzzle unsolved shows it.
        foreach (var puzzleBtnData in btnDatas)
        {
            var btnName = puzzleBtnData.PanelName + "_" + puzzleBtnData.BtnName;
            int puzzleCurrValue = GetBtnValue(btnName, puzzleBtnData.InitValue);
            int puzzleCorrectValue = puzzleBtnData.RightValue;
            if (puzzleCurrValue != puzzleCorrectValue)
            {
                ShowTipPanel(wrongTip, wrongSound);
                return false;
            }
        }
        return true;
    }

    private void ShowTipPanel(string tip, string sound)
    {
        Singleton<PanelManager>.Instance.GetPanel<TipPanelCtrl>(UILayer.Message).ShowTip(tip);
        Singleton<AudioManager>.Instance.PlaySe(sound);
    }
    #endregion
}
