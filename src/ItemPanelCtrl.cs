/*
 * Runs the inventory bar, a row of slot buttons whose first child shows an item icon. An active
 * child marks an occupied slot, and the button's name holds the item id. A first click on an
 * occupied slot swaps the button's sprite for a highlight frame and remembers the slot as the
 * selection; a second click on the same slot opens ItemInfoPanelCtrl for that item. Other code
 * reads the selection through GetSelectedItemName and removes it with ConsumeSelectedItem, which
 * also deletes it from ProgressData.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ItemPanelCtrl : ProjBasePanelCtrl
{
    /// <summary>
    /// Default slot name and name prefix; a slot gets this name back when its item is consumed.
    /// </summary>
    private readonly string _btnItemName = "btnItem";
    private readonly string _chooseFrameSpritePath = "Sprites/UI/frame_choose";
    public Button[] btnItems;

    /// <summary>
    /// - key = 按钮，存储按钮的点击事件，
    /// -  配合 _preImg、_preBtn 配合工作，
    /// - 用于查看详情
    /// </summary>
    private Dictionary<Button, int> _dicBtnClickTimes = new Dictionary<Button, int>();
    private Sprite _chooseFrameSprite; // 选中包的光效
    private Sprite _preImg; // 记录设置光效前的原物品图片
    private Button _preBtn; // 记录上个选中的包
    public override void Start()
    {
        // Slots are the children whose names start with the prefix; each one starts empty, with
        // its icon child hidden and a click count of zero.
        btnItems = EventUtil.FindComponentsByNamePrefix<Button>(transform, _btnItemName).ToArray();
        foreach (var item in btnItems)
        {
            // The lambda captures the loop's own item, so each listener gets its own button.
            EventUtil.SetListener(item.onClick, () => OnBtnClick(item));
            _dicBtnClickTimes[item] = 0;
            BtnIcon_Hide(item);
        }
        _chooseFrameSprite = Singleton<AssetLoader>.Instance.Load<Sprite>(_chooseFrameSpritePath);
    }

    public void ReloadItems()
    {
        // Refills slots from the saved item list; each item takes the next free slot.
        var items = ProgressData.GetItems();
        foreach (var item in items)
        {
            AddItem(item, true);
        }
    }

    #region BtnClick
    /// <summary>
    /// 点击按钮
    /// 第一次点击选中，再次点击查看详情
    /// </summary>
    private void OnBtnClick(Button item)
    {
        // Selecting a different slot first restores the old slot's sprite and resets its count, so
        // at most one slot is highlighted.
        if (_preBtn && _preBtn != item) // 先释放光效
        {
            ClearSelection();
        }

        // Empty slots cannot be selected, but clicking one still clears any earlier selection
        // above.
        if (!CheckIsExistItem(item)) // 只有存在物品
        {
            return;
        }

        var times = _dicBtnClickTimes[item];
        _dicBtnClickTimes[item] = ++times;
        // A count of 1 selects and 2 or more opens the info panel; e.g. clicking the same slot
        // three times opens the panel on clicks two and three.
        if (times == 1)
        {
            SetChosenEff(item);
            return;
        }
        if (times >= 2)
        {
            Singleton<PanelManager>.Instance.GetPanel<ItemInfoPanelCtrl>(UILayer.Message).ShowItemInfoPanel(item.name);
        }
    }

    /// <summary>
    /// 检查按钮上是不是挂载了道具
    /// </summary>
    private bool CheckIsExistItem(Button item)
    {
        return item.transform.GetChild(0).gameObject.activeInHierarchy;
    }
    /// <summary>
    /// 设置光效选中
    /// </summary>
    private void SetChosenEff(Button item)
    {
        // The original sprite is kept so ClearSelection can put it back.
        _preImg = item.image.sprite; // 记录前面图片
        item.image.sprite = _chooseFrameSprite;

        _preBtn = item; // 记录前面按钮
    }
    /// <summary>
    /// 释放选中的按钮光效
    /// </summary>
    public void ClearSelection()
    {
        // Assumes a slot is selected.
        _preBtn.image.sprite = _preImg;
        _dicBtnClickTimes[_preBtn] = 0;
        _preBtn = null;
    }
    #endregion

    #region 设置物品
    private void BtnIcon_Show(Button target)
    {
        target.transform.GetChild(0).gameObject.SetActive(true);
    }
    private void BtnIcon_Hide(Button target)
    {
        target.transform.GetChild(0).gameObject.SetActive(false);
    }
    /// <summary>
    /// 获取选中的物品名字
    /// </summary>
    public string GetSelectedItemName()
    {
        if (!_preBtn)
        {
            return null;
        }
        return _preBtn.name;
    }

    /// <summary>
    /// 删除选中的物品
    /// </summary>
    public void ConsumeSelectedItem()
    {
        // Assumes a slot is selected. The id is read before the name is reset, and ClearSelection
        // restores the sprite before the save entry is removed.
        BtnIcon_Hide(_preBtn);
        var itemName = _preBtn.name;
        _preBtn.name = _btnItemName;
        ClearSelection();
        ProgressData.RemoveItem(itemName);
    }

    /// <summary>
    /// 设置物品
    /// </summary>
    public void AddItem(string itemName, bool isSerial)
    {
        ItemCOData itemCOData;
        if (!Singleton<ConfigCache>.Instance.TryGetItem(itemName, out itemCOData))
        {
            return;
        }

        // FindEmptySlot gives -1 when every slot holds an item, so a full bar drops the new item;
        // an index of 6 or more is also refused.
        var emptyIndex = FindEmptySlot();
        if (emptyIndex < 0 || emptyIndex >= 6)
        {
            return;
        }
        var sprite = Singleton<AssetLoader>.Instance.Load<Sprite>(itemCOData.Icon1);
        BtnIcon_Show(btnItems[emptyIndex]);
        btnItems[emptyIndex].transform.GetChild(0).GetComponent<Image>().sprite = sprite;
        // The button name becomes the item id, which the selection and the info panel read back.
        btnItems[emptyIndex].name = itemCOData.Id;
    }

    private int FindEmptySlot()
    {
        for (var i = 0; i < btnItems.Length; i++)
        {
            if (!btnItems[i].transform.GetChild(0).gameObject.activeInHierarchy)
            {
                return i;
            }
        }
        return -1;
    }
    #endregion
}
