/*
 * Puzzle popups first run the popup setup. They then read their puzzle type from config by
 * GameObject name, and show the solved state if saved progress lists the puzzle. On close, they
 * reset the matching PuzzleCtrl state. Start fixes this order (base setup, then type lookup, then
 * state) because both ApplyPanelState and Close branch on pzlType.
 */
using static Main;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class BasePzlPanelCtrl : BasePopupPanelCtrl
{
    override public void Start()
    {
        base.Start();
        GetPzlType();
        ApplyPanelState();
    }

    private void GetPzlType()
    {
        string puzzleId = gameObject.name;
        PuzzleCOData data;
        if (!Singleton<ConfigCache>.Instance.TryGetPuzzle(puzzleId, out data))
        {
            // No config entry means None, which makes ApplyPanelState a no-op and makes Close skip
            // every reset.
            pzlType = PuzzleType.None;
            return;
        }
        // Enum.Parse is case-sensitive here and throws if the config string names no PuzzleType
        // member.
        pzlType = (PuzzleType)System.Enum.Parse(typeof(PuzzleType), data.PzlType);
    }

    /// <summary>
    /// 谜题已解开时显示解开后的状态
    /// </summary>
    override public void ApplyPanelState()
    {
        // This replaces the base version, so the recorded object changes from ProjBasePanelCtrl
        // are not replayed for puzzles.
        if (pzlType == PuzzleType.None) { return; }
        string panelId = gameObject.name;

        List<string> solvedPzls = ProgressData.GetSolvePzls();
        if (solvedPzls.Contains(panelId))
        {
            PuzzleUtil.ShowPuzzle(this, panelId);
        }
    }

    override public void Close(bool isFade = false, bool isDestroy = false)
    {
        // Each puzzle type clears its own PuzzleCtrl input before the base close runs; other types
        // close with no reset.
        if (pzlType == PuzzleType.OrderClick)
        {
            Singleton<PuzzleCtrl>.Instance.ResetClickLog();
        }
        else if (pzlType == PuzzleType.SwapValue)
        {
            Singleton<PuzzleCtrl>.Instance.ClearFirstButton();
        }
        else if (pzlType == PuzzleType.LineConnect)
        {
            Singleton<PuzzleCtrl>.Instance.ResetAll();
        }
        else if (pzlType == PuzzleType.OrderClickASwitchValue)
        {
            string panelId = gameObject.name;
            Singleton<PuzzleCtrl>.Instance.RestoreState(panelId);
        }

        base.Close(isFade, isDestroy);
    }
}

/// <summary>
/// 所有Puzzle类的子Class
/// </summary>
public class Puzzle101Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle111Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle121Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle217Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle218Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle221Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle223Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle231Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle234Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle311Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle313Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle321Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle322Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle341Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle342Ctrl : BasePzlPanelCtrl
{
}

public class Puzzle345Ctrl : BasePzlPanelCtrl
{
}
