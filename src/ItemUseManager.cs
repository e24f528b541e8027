/*
 * Adds items to the inventory and saves them, and decides whether the selected inventory item may
 * be used on a puzzle button. UseItem takes its rules from a response config or, when a param
 * string is given, from that string. It reads the selection from ItemPanelCtrl and shows a tip
 * through TipPanelCtrl for each outcome. On success it may consume the item and plays a sound.
 * This singleton also keeps a per-button count of successful uses.
 */
using System.Collections.Generic;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class ItemUseManager : Singleton<ItemUseManager>
{
    #region 字段
    /// <summary>
    /// 按钮点击次数
    /// </summary>
    private Dictionary<Button, int> _dicBtnClickTimes = new Dictionary<Button, int>();
    /// <summary>
    /// 当前选中的物品名字
    /// </summary>
    private string _chosenItemName = "";
    #endregion
    #region 属性
    /// <summary>
    /// 当前选中的物品名字
    /// </summary>
    public string SelectedItem
    {
        get => _chosenItemName;
        private set => _chosenItemName = value;
    }
    #endregion
    #region 方法
    /// <summary>
    /// 把物品放进背包
    /// </summary>
    public void ShowItem(string itemName)
    {
        AddItemToPanel("", itemName);
    }

    /// <summary>
    /// 把物品放进背包，并记录到存档
    /// </summary>
    public void AddItemToPanel(string btnName, string param)
    {
        // A non-empty param replaces btnName; ShowItem relies on this by passing an empty name and
        // the item as param.
        if (!string.IsNullOrEmpty(param))
        {
            btnName = PuzzleUtil.CleanKey(param);
        }
        // The slot is filled before the save entry is written; when the bar is full or the id is
        // unknown, the slot stays empty but the item is still saved.
        Singleton<PanelManager>.Instance.GetPanel<ItemPanelCtrl>(UILayer.Message).AddItem(btnName, false);
        ProgressData.AddItem(btnName);
    }

    /// <summary>
    /// - 使用物品
    /// - 目前由三部分组成，分别是： 
    /// - 1 背包操作
    /// - 2 弹窗提示
    /// - 3 播放音效
    /// </summary>
    public bool UseItem(Button btnPuzzle, ResponseCOData response, string param)
    {
        var neededItems = response.NeededItem;
        var destroyItem = response.DestroyNeededItem;
        var itemTips = response.TipText;
        var itemFailTips = response.TipUnusable;
        var puzzleTips = response.TipUsed;
        var usedSe = response.ItemUsedSe;
        if (!string.IsNullOrEmpty(param))
        {
            // After PuzzleUtil.CleanKey the param splits on ';' into four parts. The first is the
            // needed items, comma separated. The second is a bool for consuming the item. The
            // third is three comma-separated tips: no selection, wrong item, success. The fourth
            // is a sound. E.g. "key,box;true;Pick something,Wrong,Opened;se_open" accepts key or
            // box and consumes it.
            var arr = PuzzleUtil.CleanKey(param).Split(';');
            neededItems = arr[0].Split(',');
            destroyItem = bool.Parse(arr[1].Trim());
            var arrTips = arr[2].Split(',');
            itemTips = arrTips[0].Trim();
            itemFailTips = arrTips[1].Trim();
            puzzleTips = arrTips[2].Trim();
            usedSe = arr[3];
        }
        // Trims each entry in the array itself, so matching ignores spaces around the commas.
        Trim(neededItems);
        var itemPanelCtrl = Singleton<PanelManager>.Instance.GetPanel<ItemPanelCtrl>(UILayer.Message);
        var item = itemPanelCtrl.GetSelectedItemName();
        var tipPanelCtrl = Singleton<PanelManager>.Instance.GetPanel<TipPanelCtrl>(UILayer.Message);
        // No selection shows the first tip, and a selected item missing from the list shows the
        // fail tip; neither case changes any state.
        if (string.IsNullOrEmpty(item))
        {
            tipPanelCtrl.ShowTip(itemTips);
            return false;
        }
        if (!IsMatched(neededItems, item))
        {
            tipPanelCtrl.ShowTip(itemFailTips);
            return false;
        }
        SelectedItem = item;

        // Consuming clears the inventory selection, so the next use needs a fresh selection.
        if (destroyItem)
        {
            itemPanelCtrl.ConsumeSelectedItem();
        }


        // Counts successful uses per puzzle button; once the count reaches the number of needed
        // items the entry is removed and counting restarts from zero, e.g. with two needed items
        // the second success clears it.
        var clickTimes = GetBtnClickTimes(btnPuzzle);
        _dicBtnClickTimes[btnPuzzle] = ++clickTimes;
        if (clickTimes >= neededItems.Length)
        {
            _dicBtnClickTimes.Remove(btnPuzzle);
        }

        Singleton<AudioManager>.Instance.PlaySe(usedSe);
        tipPanelCtrl.ShowTip(puzzleTips);

        return true;
    }

    private void Trim(string[] neededItems)
    {
        for (int i = 0; i < neededItems.Length; i++)
        {
            neededItems[i] = neededItems[i].Trim();
        }
    }

    /// <summary>
    /// 获取按钮点击次数
    /// </summary>
    private int GetBtnClickTimes(Button btnPuzzle)
    {
        int times;
        if (!_dicBtnClickTimes.TryGetValue(btnPuzzle, out times))
        {
            _dicBtnClickTimes[btnPuzzle] = 0;
            times = 0;
        }
        return times;
    }

    private bool IsMatched(string[] arr, string item)
    {
        foreach (var key in arr)
        {
            // Exact, case-sensitive comparison with each trimmed entry.
            if (key == item)
                return true;
        }
        return false;
    }
    #endregion
}
