/*
 * Turns button clicks on puzzle panels into scripted action sequences and carries out each action
 * on the scene, the saved progress and other managers. OnClick forms a "panel_button" key, reads
 * its state number from panelBtnStates and fetches the response row stored under "key_state"; a
 * click with no such row goes to PuzzleCtrl instead. The row's EventBatch is split on dashes, and
 * RunActionSequence hands the pieces one by one to DispatchAction, which picks a handler by
 * command prefix. Each handler merges fields of the response row with an inline argument, or uses
 * only the argument while RunFailActions holds a StateFlags flag. The state table decides which
 * row the next click reads, so LoadStateTable must fill it before the first click.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Holds two tables keyed by "panel_button": states that choose response rows, and counts kept in
/// the same dictionary object as Registry.countMap.
/// </summary>
public class ButtonActionController : Singleton<ButtonActionController>
{
    /// <summary>
    /// Replaces the whole state table, so state changes made before this call are no longer seen by
    /// later clicks.
    /// </summary>
    public void LoadStateTable(bool isContinue)
    {
        panelBtnStates = ProgressData.GetBtnStates(isContinue);
    }


    #region [PuzzleButton]
    /// <summary>
    /// Coroutine run for one click; the caller must yield it to get the waits and animations that
    /// the sequence contains.
    /// </summary>
    public IEnumerator OnClick(Button button, ProjBasePanelCtrl basePanel)
    {
        string buttonName = button.name;
        // This key is shared with ConfigCache, both tables and ChangeState, which builds the same
        // "panel_button" form.
        string panelBtnKey = basePanel.name + "_" + buttonName;
        // A fail block that threw or was stopped never cleared flag 1; a new click starts without it.
        StateFlags.Clear(StateFlags.FlagFirst);


        // A button never seen before gets state 1, so its first click looks up "key_1".
        int index = GetPanelBtnState(panelBtnKey);
        ResponseCOData response = null;
        // A ChangeState in an earlier sequence changes the state number and so the row read here;
        // "Room_Box" in state 2 reads "Room_Box_2".
        if (!Singleton<ConfigCache>.Instance.TryGetResponse(panelBtnKey + "_" + index, out response))
        {
            PuzzleBtnCOData puzzleBtn;
            // With neither a response row nor a puzzle button entry, the click does nothing and
            // plays no sound.
            if (!Singleton<ConfigCache>.Instance.TryGetPuzzleButton(panelBtnKey, out puzzleBtn))
            {
                yield break;
            }
            Singleton<PuzzleCtrl>.Instance.OnClick(button, basePanel, puzzleBtn);
            yield break;
        }
        // The sound plays even when the row has an empty EventBatch.
        Singleton<AudioManager>.Instance.PlaySe(response.BtnSe, null);

        // Its return value is discarded; the call only seeds a count of 0 so that
        // IncreasePanelBtnValue finds the key later.
        GetPanelBtnCount(panelBtnKey);

        string command = response.EventBatch;
        if (command.Length == 0)
        {
            yield break;
        }

        yield return RunActionSequence(button, basePanel, command, response);
    }
    /// <summary>
    /// Handles the Wait and UseItem steps here and sends every other command to DispatchAction, so
    /// these two are never dispatched as actions.
    /// </summary>
    public IEnumerator RunActionSequence(Button button, ProjBasePanelCtrl basePanel, string cmd, ResponseCOData answer)
    {
        // "ShowA-Wait(1)-HideA" gives three commands; the Wait piece runs as a step too, but
        // DispatchAction has no branch for it, so it does nothing.
        string[] cmdList = cmd.Split(new char[] { '-' });
        bool isUsedItem = false;
        for (int i = 0; i < cmdList.Length; i++)
        {
            var curCmd = cmdList[i];
            string preCmd = "";
            // A Wait delays the command after it and is read only when the loop reaches that next
            // command, so a Wait that ends the list has no effect.
            if (i - 1 >= 0)
            {
                preCmd = cmdList[i - 1];
                if (preCmd.StartsWith(PlotCommand.Wait.ToString()))
                {
                    // "Wait0.5" becomes 0.5 seconds after the brackets are cleaned, whatever the
                    // device's locale; a value that is not a number throws and aborts the coroutine.
                    var value = float.Parse(PuzzleUtil.CleanKey(preCmd.Replace("Wait", "")), System.Globalization.CultureInfo.InvariantCulture);
                    yield return new WaitForSeconds(value);
                }
                else if (preCmd.StartsWith("UseItem") && !isUsedItem)
                {
                    yield break;
                }
            }
            string useItemArg = "";

            if (curCmd.StartsWith("UseItem"))
            {
                // "UseItemFail[...]" keeps the bracketed fail list and passes an empty success
                // argument; any other suffix goes to ItemUseManager as the success argument.
                useItemArg = curCmd.Replace("UseItem", "");
                string success = "";
                string fail = "";
                if (useItemArg.Contains("Fail"))
                {
                    fail = useItemArg.Replace("Fail", "");
                }
                else
                {
                    success = useItemArg;
                }
                // The result stays in isUsedItem until the next UseItem, and the check above reads
                // it only right after a UseItem command.
                isUsedItem = Singleton<ItemUseManager>.Instance.UseItem(button, answer, success);
                if (!isUsedItem)
                {
                    // Runs the fail list before the loop goes on to the command that ends the
                    // sequence.
                    yield return RunFailActions(fail, button, basePanel, answer);
                }
            }
            else
            {
                yield return DispatchAction(button, basePanel, curCmd, answer);
            }
        }
    }
    /// <summary>
    /// Passes no response row, so it is only useful while a flag is set and DispatchAction takes
    /// the argument-only branches.
    /// </summary>
    public IEnumerator RunSingleAction(Button button, ProjBasePanelCtrl basePanel, string command)
    {
        yield return DispatchAction(button, basePanel, command, null);
    }
    /// <summary>
    /// Every branch takes the text after its prefix as an inline argument; "ShowText" is tested
    /// before "Show" and must stay first, or tip commands would be read as show commands.
    /// </summary>
    public IEnumerator DispatchAction(Button button, ProjBasePanelCtrl basePanel, string command, ResponseCOData answer)
    {
        string btnName = "";
        // A null button leaves the name empty for ChangeState.
        if (button)
        {
            btnName = button.name;
        }
        string panelName = basePanel.name;
        if (command.StartsWith("PopupPanel"))
        {
            // With no flags set, the answer row must be present, since its fields are read
            // directly.
            if (StateFlags.IsEmpty)
            {
                PopupPanel(answer.PanelToOpen, command.Replace("PopupPanel", ""));
            }
            else
            {
                PopupPanel(command.Replace("PopupPanel", ""));
            }
        }
        else if (command.StartsWith("ShowText"))
        {
            if (StateFlags.IsEmpty)
            {
                ShowText(answer.TipText, answer.TipUnusable, answer.TipUsed, command.Replace("ShowText", ""));
            }
            else
            {
                ShowText(command.Replace("ShowText", ""));
            }
        }
        else if (command.StartsWith("Show"))
        {
            if (StateFlags.IsEmpty)
            {
                ShowObjectList(basePanel, button, answer.TargetToShow, command.Replace("Show", ""));
            }
            else
            {
                ShowObjects(basePanel, button, command.Replace("Show", ""));
            }
        }
        else if (command.StartsWith("Hide"))
        {
            if (StateFlags.IsEmpty)
            {
                HideObjectList(basePanel, button, answer.TargetToHide, command.Replace("Hide", ""));
            }
            else
            {
                HideObjects(basePanel, button, command.Replace("Hide", ""));
            }
        }
        else if (command.StartsWith("Destroy"))
        {
            if (StateFlags.IsEmpty)
            {
                DestroyObjectList(basePanel, button, answer.TargetToDestroy, command.Replace("Destroy", ""));
            }
            else
            {
                DestroyObjects(basePanel, button, command.Replace("Destroy", ""));
            }
        }
        else if (command.StartsWith("ReplaceImage"))
        {
            if (StateFlags.IsEmpty)
            {
                ReplaceImage(basePanel, button, answer.TargetToReplaceImage, answer.NewImage, command.Replace("ReplaceImage", ""));
            }
            else
            {
                ReplaceImage(basePanel, button, command.Replace("ReplaceImage", ""));
            }
        }
        else if (command.StartsWith("ChangeColor"))
        {
            // Takes no row fields, so it runs the same way with or without flags.
            ChangeColor(basePanel, button, command.Replace("ChangeColor", ""));
        }
        else if (command.StartsWith("DoAnimation"))
        {
            if (StateFlags.IsEmpty)
            {
                // The only action that is yielded, so the sequence waits until the animations
                // finish before its next command.
                yield return DoAnimation(basePanel, answer.TargetToAnimate, answer.ClipPath, command.Replace("DoAnimation", ""));
            }
            else
            {
                yield return DoAnimation(basePanel, command.Replace("DoAnimation", ""));
            }
        }
        else if (command.StartsWith("ChangeState"))
        {
            if (StateFlags.IsEmpty)
            {
                ChangeState(panelName, btnName, answer.TargetToChangeState, answer.NextState, command.Replace("ChangeState", ""));
            }
            else
            {
                ChangeState(panelName, btnName, command.Replace("ChangeState", ""));
            }
        }
        else if (command.StartsWith("GotoPlot"))
        {
            if (StateFlags.IsEmpty)
            {
                Singleton<PanelManager>.Instance.GetPanel<MessagePanelCtrl>(UILayer.Message).GotoPlot(answer.PlotId, command.Replace("GotoPlot", ""));
            }
            else
            {
                Singleton<PanelManager>.Instance.GetPanel<MessagePanelCtrl>(UILayer.Message).GotoPlot(command.Replace("GotoPlot", ""));
            }
        }
        else if (command.StartsWith("GetItem"))
        {
            if (StateFlags.IsEmpty)
            {
                Singleton<ItemUseManager>.Instance.AddItemToPanel(answer.TargetToGotItem, command.Replace("GetItem", ""));
            }
            else
            {
                Singleton<ItemUseManager>.Instance.ShowItem(command.Replace("GetItem", ""));
            }
        }
        else if (command.StartsWith("GotoStage"))
        {
            GotoStage(basePanel, command.Replace("GotoStage", ""));
        }
        else if (command.StartsWith("SetBtnValue"))
        {
            // Reads button.name directly and not the guarded btnName.
            SetBtnValue(basePanel.name, button.name, command.Replace("SetBtnValue", ""));
        }
        else if (command.StartsWith("MoveBy"))
        {
            if (StateFlags.IsEmpty)
            {
                Singleton<PanelTweenCtrl>.Instance.MoveBy(basePanel, answer.TargetToMoveBy, answer.MoveDistance, answer.Duration, command.Replace("MoveBy", ""));
            }
            else
            {
                Singleton<PanelTweenCtrl>.Instance.MoveBy(basePanel, command.Replace("MoveBy", ""));
            }
        }
        else if (command.StartsWith("Rotate"))
        {
            if (StateFlags.IsEmpty)
            {
                Singleton<PanelTweenCtrl>.Instance.Rotate(basePanel, answer.TargetToRotate, answer.Rotation, answer.Duration, command.Replace("Rotate", ""));
            }
            else
            {
                Singleton<PanelTweenCtrl>.Instance.Rotate(basePanel, command.Replace("Rotate", ""));
            }
        }
        else if (command.StartsWith("Scale"))
        {
            if (StateFlags.IsEmpty)
            {
                Singleton<PanelTweenCtrl>.Instance.Scale(basePanel, answer.TargetToScale, answer.Scale, answer.Duration, command.Replace("Scale", ""));
            }
            else
            {
                Singleton<PanelTweenCtrl>.Instance.Scale(basePanel, command.Replace("Scale", ""));
            }
        }
    }
    /// <summary>
    /// The fail list is one whitespace-free string wrapped in one character on each side, such as
    /// "[HideA,ShowB]", giving the actions "HideA" and "ShowB".
    /// </summary>
    public IEnumerator RunFailActions(string command, Button button, ProjBasePanelCtrl basePanel, ResponseCOData answer)
    {
        // Removes all whitespace, including spaces inside the arguments of the actions.
        var newCommand = System.Text.RegularExpressions.Regex.Replace(command, @"\s", "");
        if (string.IsNullOrEmpty(newCommand))
        {
            yield break;
        }
        // Drops the first and last characters, which wrap the list.
        var content = newCommand.Substring(1, newCommand.Length - 2);
        if (string.IsNullOrEmpty(content))
        {
            yield break;
        }
        // Commas split actions, so an action in this list cannot carry commas of its own.
        var commands = content.Split(new char[] { ',' });
        // Flag 1 marks that actions run without a response row, which routes DispatchAction to its
        // argument-only overloads; it is cleared after the last action, or by the next click.
        StateFlags.AddFlags(StateFlags.FlagFirst);
        for (int i = 0; i < commands.Length; i++)
        {
            yield return RunSingleAction(button, basePanel, commands[i]);
        }
        StateFlags.Clear(StateFlags.FlagFirst);
    } 
    #endregion


    #region [PrintText]
    public void ChangeColor(ProjBasePanelCtrl basePanel, Button button, string param)
    {
        // Expects "target,R,G,B"; the target goes through PuzzleUtil.ResolveTarget, which may pick
        // a panel other than basePanel.
        string[] args = PuzzleUtil.CleanKey(param).Split(new char[] { ',' });
        ProjBasePanelCtrl storagePanel;
        Transform targetGo;
        PuzzleUtil.ResolveTarget(basePanel, button, args[0].Trim(), out storagePanel, out targetGo);
        Image image = targetGo.GetComponent<Image>();
        // The values run from 0 to 255 and are scaled to Color's 0 to 1; "255,128,0" yields orange.
        int R = int.Parse(args[1].Trim());
        int G = int.Parse(args[2].Trim());
        int B = int.Parse(args[3].Trim());
        // This Color constructor sets alpha to 1, so any transparency the image had is lost.
        image.color = new Color(R / 255f, G / 255f, B / 255f);
    }
    /// <summary>
    /// The initializer stores a reference, so writes here show up in Registry.countMap and the
    /// other way round.
    /// </summary>
    private Dictionary<string, int> panelBtnCounts = Registry.countMap;
    /// <summary>
    /// Reads the count for a key and adds it with 0 the first time the key is seen.
    /// </summary>
    int GetPanelBtnCount(string key)
    {
        int index;
        if (!panelBtnCounts.TryGetValue(key, out index))
        {
            panelBtnCounts[key] = 0;
            index = 0;
        }
        return index;
    }
    #endregion

    #region [元件]
    /// <summary>
    /// Parameter is entries separated by ";" of the form "target,value"; each entry overwrites the
    /// count for its "panel_button" key.
    /// </summary>
    public void SetBtnValue(string panelName, string btnName, string param)
    {
        string[] targetStrings = PuzzleUtil.CleanKey(param).Split(new char[] { ';' });
        string targetPanelName = panelName;
        string targetBtnName = btnName;
        foreach (var str in targetStrings)
        {
            string[] targetValues = str.Split(new char[] { ',' });
            // The target part goes through PuzzleUtil.SplitPair together with the current panel
            // and button names to give the key's two halves.
            if (targetValues.Length == 2)
            {
                PuzzleUtil.SplitPair(panelName, btnName, targetValues[0].Trim(), out targetPanelName, out targetBtnName);
            }
            string pbName = targetPanelName + "_" + targetBtnName;
            // The count is always read from the second comma piece, so each entry needs at least
            // two pieces.
            int value = int.Parse(targetValues[1].Trim());
            panelBtnCounts[pbName] = value;
        }
    }
    /// <summary>
    /// Same entry format as SetBtnValue, but adds the value to the present count, for example 2
    /// plus "…,3" gives 5.
    /// </summary>
    private void IncreasePanelBtnValue(string panelName, string btnName, string param)
    {
        string[] targetStrings = PuzzleUtil.CleanKey(param).Split(new char[] { ';' });
        string targetPanelName = panelName;
        string targetBtnName = btnName;
        foreach (var str in targetStrings)
        {
            string[] targetValues = str.Split(new char[] { ',' });
            if (targetValues.Length == 2)
            {
                PuzzleUtil.SplitPair(panelName, btnName, targetValues[0].Trim(), out targetPanelName, out targetBtnName);
            }
            string pbName = targetPanelName + "_" + targetBtnName;
            int value = int.Parse(targetValues[1].Trim());
            // The indexer throws if the key was never seeded, by GetPanelBtnCount or SetBtnValue.
            int preValue = panelBtnCounts[pbName];
            panelBtnCounts[pbName] = preValue + value;
        }
    }
    #endregion

    #region [介面]
    public void PopupPanel(string msg)
    {
        PopupPanel("", msg);
    }
    /// <summary>
    /// The inline argument, once cleaned, wins over the title from the response row; with neither,
    /// the empty name is passed to GetPanelByName.
    /// </summary>
    public void PopupPanel(string textTitle, string msg)
    {
        if (!string.IsNullOrEmpty(msg))
        {
            textTitle = PuzzleUtil.CleanKey(msg);
        }
        Singleton<PanelManager>.Instance.GetPanelByName(textTitle, UILayer.Message).Open(true);
    }
    public void GotoStage(ProjBasePanelCtrl basePanel, string targetId)
    {
        // The current panel is closed before the target is looked up and opened on the Message
        // layer.
        basePanel.Close(true, false);
        var id = PuzzleUtil.CleanKey(targetId);
        Singleton<PanelManager>.Instance.GetPanelByName(id, UILayer.Message).Open(true);
    }
    #endregion

    #region [UI狀態]
    /// <summary>
    /// Filled only by LoadStateTable; until then every click fails on the null table.
    /// </summary>
    Dictionary<string, int> panelBtnStates;
    /// <summary>
    /// Reads a state and stores the default 1 for a new key, which also becomes part of what
    /// SaveBtnStates writes.
    /// </summary>
    int GetPanelBtnState(string key)
    {
        int index;
        if (!panelBtnStates.TryGetValue(key, out index))
        {
            panelBtnStates[key] = 1;
            index = 1;
        }
        return index;
    }

    public void ChangeState(string panelName, string btnName, string param)
    {
        ChangeState(panelName, btnName, null, null, param);
    }
    /// <summary>
    /// The argument has the form "targets;values" and replaces the row's arrays; "A,B;2,3" sets A
    /// to 2 and B to 3 after SplitPair resolves each name.
    /// </summary>
    public void ChangeState(string panelName, string btnName, string[] targetStrings, string[] targetValuesStrings,string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            var splitedTargets = PuzzleUtil.CleanKey(param).Split(new char[] { ';' });
            // Any other number of ";" parts returns without changing or saving anything.
            if (splitedTargets.Length != 2)
            {
                return;
            }
            // A "?" in the target half uses the ids from PuzzleUtil.GetItemIds as targets, each
            // matched with the value at the same position.
            if (splitedTargets[0].Contains("?"))
            {
                targetStrings = PuzzleUtil.GetItemIds();
                targetValuesStrings = splitedTargets[1].Split(new char[] { ',' });
            }
            else
            {
                targetStrings = splitedTargets[0].Split(new char[] { ',' });
                targetValuesStrings = splitedTargets[1].Split(new char[] { ',' });
            }
        }

        // There must be at least as many values as targets, since each target reads the value at
        // its own index.
        for (int i = 0; i < targetStrings.Length; i++)
        {
            var parentPanelBtnName = targetStrings[i];
            string targetPanelName, targetBtnName;
            PuzzleUtil.SplitPair(panelName, btnName, parentPanelBtnName, out targetPanelName, out targetBtnName);
            string key = targetPanelName + "_" + targetBtnName;
            int value = int.Parse(targetValuesStrings[i]);
            panelBtnStates[key] = value;
        }
        // Saves once after all targets have been written.
        ProgressData.SaveBtnStates();
    }
    /// <summary>
    /// 更改界面物件狀態
    /// </summary>
    /// <param name="key">界面與物件的Key，ex: Panel_Button</param>
    /// <param name="state">狀態值</param>
    public void SetState(string key, int state)
    {
        panelBtnStates[key] = state;
        ProgressData.SaveBtnStates();
    } 
    #endregion

    #region [動畫]
    /// <summary>
    /// Returns one entry for each name, in the same order, so the entries line up with clip paths
    /// by index.
    /// </summary>
    Transform[] GetTargets(ProjBasePanelCtrl basePanel, string[] split)
    {
        var targetArray = new Transform[split.Length];
        for (int i = 0; i < targetArray.Length; i++)
        {
            targetArray[i] = basePanel.FindComponent<Transform>(split[i].Trim());
        }
        return targetArray;
    }
    public IEnumerator DoAnimation(ProjBasePanelCtrl basePanel, string param)
    {
        yield return DoAnimation(basePanel, null, null, param);
    }

    /// <summary>
    /// The argument "targets;clips" replaces the row's arrays; a "?" anywhere in the argument, even
    /// in the clip half, switches the targets to item ids.
    /// </summary>
    public IEnumerator DoAnimation(ProjBasePanelCtrl basePanel, string[] targetStrings, string[] targetValuesStrings, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            var splitedTargets = PuzzleUtil.CleanKey(param).Split(new char[] { ';' });
            if (splitedTargets.Length != 2)
            {
                yield break;
            }
            if (param.Contains("?"))
            {
                targetStrings = PuzzleUtil.GetItemIds();
            }
            else
            {
                targetStrings = splitedTargets[0].Split(new char[] { ',' });
            }
            targetValuesStrings = splitedTargets[1].Split(new char[] { ',' });
            // Split never returns an empty array, so after an argument this always compares the
            // counts, and a mismatch plays nothing.
            if (targetValuesStrings.Length != 0 && targetStrings.Length != targetValuesStrings.Length)
            {
                yield break;
            }
        }
        var animationList = new List<Animation>();
        Transform[] targets = GetTargets(basePanel, targetStrings);
        // With no clip list, each target must already have an Animation component; it plays its
        // default clip or, without one, a clip named after the object.
        if (targetValuesStrings == null || targetValuesStrings.Length == 0)
        {
            foreach (var target in targets)
            {
                var ani = target.GetComponent<Animation>();
                if (!ani.clip)
                {
                    // The return value is not used; the clip is checked again right after.
                    ani.GetClipCount();
                }
                if (ani.clip)
                {
                    ani.Play();
                }
                else
                {
                    ani.Play(target.name);
                }
                animationList.Add(ani);
            }
        }
        else
        {
            for (int i = 0; i < targets.Length; i++)
            {
                var target = targets[i];
                var ani = target.GetComponent<Animation>();
                // With clip paths, a missing Animation component is added and kept from starting
                // on its own, so it only plays here.
                if (!ani)
                {
                    ani = target.gameObject.AddComponent<Animation>();
                    ani.playAutomatically = false;
                }
                // A clip already on the component is kept, and the path for that target is
                // ignored.
                if (!ani.clip)
                {
                    ani.clip = Singleton<AssetLoader>.Instance.Load<AnimationClip>(targetValuesStrings[i].Trim());
                }
                ani.Play();
                animationList.Add(ani);
            }
        }

        // One wait object is reused for every poll of 0.05 seconds.
        var wait = new WaitForSeconds(0.05f);
        foreach (var ani in animationList)
        {
            // The animations play at the same time, so waiting on each in turn ends when the
            // longest one ends; a destroyed component counts as done.
            while (ani && ani.isPlaying)
            {
                yield return wait;
            }
        }
    }
    #endregion

    #region [圖片]

    public void ShowText(string msg)
    {
        ShowText("", "", "", msg);
    }
    /// <summary>
    /// Takes the first of the three row texts that is not blank, and a cleaned inline argument
    /// overrides all three; the texts must not be null, since each is trimmed.
    /// </summary>
    public void ShowText(string text1, string text2, string text3, string msg)
    {
        string showText = "";
        if (text1.Trim().Length > 0)
        {
            showText = text1;
        }
        else if (text2.Trim().Length > 0)
        {
            showText = text2;
        }
        else if (text3.Trim().Length > 0)
        {
            showText = text3;
        }
        if (!string.IsNullOrEmpty(msg))
        {
            showText = PuzzleUtil.CleanKey(msg).Trim();
        }
        // If all sources are blank, an empty tip is still shown.
        Singleton<PanelManager>.Instance.GetPanel<TipPanelCtrl>(UILayer.Message).ShowTip(showText);
    }


    public void ShowObjects(ProjBasePanelCtrl basePanel, Button button, string param)
    {
        ShowObjectList(basePanel, button, null, param);
    }
    /// <summary>
    /// An inline argument replaces the row's list: "?" selects the item ids, otherwise a comma list
    /// of targets for PuzzleUtil.ResolveTarget.
    /// </summary>
    public void ShowObjectList(ProjBasePanelCtrl basePanel, Button button, string[] targetStrings, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            if (param.Contains("?"))
            {
                targetStrings = PuzzleUtil.GetItemIds();
            }
            else
            {
                targetStrings = PuzzleUtil.CleanKey(param).Split(new char[] { ',' });
            }
        }
        foreach (var targetString in targetStrings)
        {
            ProjBasePanelCtrl targetPanel;
            Transform targetTrans;
            PuzzleUtil.ResolveTarget(basePanel, button, targetString.Trim(), out targetPanel, out targetTrans);
            targetTrans.gameObject.SetActive(true);
            // Records the change under the resolved panel's name, which can differ from basePanel
            // when the target names another panel.
            ProgressData.SetChangedObj(targetPanel.name, targetTrans.name, StateCodes.Shown);
        }
    }

    public void HideObjects(ProjBasePanelCtrl basePanel, Button button, string param)
    {
        HideObjectList(basePanel, button, null, param);
    }
    /// <summary>
    /// Same target rules as ShowObjectList, but deactivates each target and records it as hidden.
    /// </summary>
    public void HideObjectList(ProjBasePanelCtrl basePanel, Button button, string[] targetStrings, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            if (param.Contains("?"))
            {
                targetStrings = PuzzleUtil.GetItemIds();
            }
            else
            {
                targetStrings = PuzzleUtil.CleanKey(param).Split(new char[] { ',' });
            }
        }
        foreach (var targetString in targetStrings)
        {
            ProjBasePanelCtrl targetPanel;
            Transform targetTrans;
            PuzzleUtil.ResolveTarget(basePanel, button, targetString.Trim(), out targetPanel, out targetTrans);
            targetTrans.gameObject.SetActive(false);
            ProgressData.SetChangedObj(targetPanel.name, targetTrans.name, StateCodes.Hidden);
        }
    }

    public void DestroyObjects(ProjBasePanelCtrl basePanel, Button button, string param)
    {
        DestroyObjectList(basePanel, button, null, param);
    }
    /// <summary>
    /// Same target rules as ShowObjectList; the first target that does not resolve ends the method,
    /// and the targets after it are left alone.
    /// </summary>
    public void DestroyObjectList(ProjBasePanelCtrl basePanel, Button button, string[] targetStrings, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            if (param.Contains("?"))
            {
                targetStrings = PuzzleUtil.GetItemIds();
            }
            else
            {
                targetStrings = PuzzleUtil.CleanKey(param).Split(new char[] { ',' });
            }
        }
        foreach (var targetString in targetStrings)
        {
            ProjBasePanelCtrl targetPanel;

            Transform targetTrans;
            PuzzleUtil.ResolveTarget(basePanel, button, targetString.Trim(), out targetPanel, out targetTrans);
            if (!targetTrans)
            {
                return;
            }
            // Unity destroys the object at the end of the frame, so its name can still be read for
            // the record on the next line.
            GameObject.Destroy(targetTrans.gameObject);
            ProgressData.SetChangedObj(targetPanel.name, targetTrans.name, StateCodes.Destroyed);
        }
    }

    public void ReplaceImage(ProjBasePanelCtrl basePanel, Button button, string param)
    {
        ReplaceImage(basePanel, button, null, null, param);
    }
    /// <summary>
    /// The argument "targets;sprites" pairs each target with the sprite path at the same index; if
    /// the counts differ, nothing changes.
    /// </summary>
    public void ReplaceImage(ProjBasePanelCtrl basePanel, Button button, string[] targetStrings, string[] spriteStrings, string param)
    {
        if (!string.IsNullOrEmpty(param))
        {
            var targets = PuzzleUtil.CleanKey(param).Split(new char[] { ';' });
            if (targets.Length != 2)
            {
                return;
            }
            // As in DoAnimation, a "?" anywhere in the argument switches the targets to item ids.
            if (param.Contains("?"))
            {
                targetStrings = PuzzleUtil.GetItemIds();
            }
            else
            {
                targetStrings = targets[0].Split(new char[] { ',' });
            }
            spriteStrings = targets[1].Split(new char[] { ',' });
            if (targetStrings.Length != spriteStrings.Length)
            {
                return;
            }
        }

        // Arrays from the response row are not compared, so there must be at least as many sprite
        // paths as targets.
        for (int i = 0; i < targetStrings.Length; i++)
        {
            ProjBasePanelCtrl targetPanel;
            Transform targetTrans;
            string targetString = targetStrings[i].Trim();
            string spritePath = spriteStrings[i].Trim();
            PuzzleUtil.ResolveTarget(basePanel, button, targetString, out targetPanel, out targetTrans);
            Image image = targetTrans.GetComponent<Image>();
            image.sprite = Singleton<AssetLoader>.Instance.Load<Sprite>(spritePath);
            // The state code is stored with the sprite path joined by "-", which keeps the path so
            // it can be reloaded.
            ProgressData.SetChangedObj(targetPanel.name, targetTrans.name, StateCodes.ImageReplaced + "-" + spritePath);
        }
    }


    #endregion
}
