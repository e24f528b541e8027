/*
 * Static helpers for puzzle panels that are driven by config rows. ShowPuzzle looks up a
 * PuzzleCOData by key and, depending on its type, either draws a line through the puzzle's buttons
 * or sets each button to its RightValue state and locks it. Button values live in an int array: a
 * value's position in it picks the sprite or rotation, AdvanceValue steps to the next value, and
 * BuildNeighborString reads the array as a grid to collect the values around one cell.
 * ResolveTarget and SplitPair parse names of the form "Panel.Child".
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public partial class PuzzleUtil
{
    /// <summary>
    /// 解析类名.(出现点就是另一个面板或是当前面板)
    /// </summary>
    public static void ResolveTarget( ProjBasePanelCtrl panelCtrl,Button button, string panelName, out ProjBasePanelCtrl outPanelCtrl, out Transform targetTrans)
      {
        
          // The defaults are the calling panel and the button's own transform, and both are kept
          // when the name is empty.
          panelName = panelName.Trim();
          outPanelCtrl = panelCtrl;
          targetTrans = null;
   
        if(button)
        {
              targetTrans = button.transform;
        }

           if (string.IsNullOrEmpty(panelName)) return;

          // A bare name is searched in the current panel. "Bag.Slot1" instead looks up panel Bag
          // on the Message layer and finds Slot1 inside it; anything after a second dot is
          // ignored.
          if (!panelName.Contains("."))
          {
                  targetTrans = outPanelCtrl.FindComponent<Transform>(panelName);
                 return;
          }
          
          var sides = panelName.Split('.');
          outPanelCtrl = Singleton<PanelManager>.Instance.GetPanelByName(sides[0], UILayer.Message);
          targetTrans = outPanelCtrl.FindComponent<Transform>( sides[1]);
 
   }

   
   /// <summary>
   /// Removes parentheses and every whitespace character; for example, " Door (1) " becomes
   /// "Door1".
   /// </summary>
   public static string CleanKey(string name) {
       return System.Text.RegularExpressions.Regex.Replace(name.Replace("(","").Replace(")","").Trim(),"\\s",""); 
   }
     
    /// <summary>
    /// Name-only form of ResolveTarget. An empty target keeps both defaults, "Slot1" changes only
    /// targetName, and "Bag.Slot1" sets ctrlName to Bag and targetName to Slot1.
    /// </summary>
    public static void SplitPair(string panelName,string nonPanelName, string targetString,out string ctrlName,out string targetName) {
        targetString = targetString.Trim();
        ctrlName = panelName;
        targetName = nonPanelName;

        if(string.IsNullOrEmpty(targetString)) return;
        
          if (!targetString.Contains("."))
          {
                  targetName = targetString;
                 return;
          }
          
          var sides = targetString.Split('.');
          ctrlName = sides[0];
          targetName = sides[1];
    }

  
    public static string[] GetItemIds() {

        ItemCOData data;
        // No item selected, or one missing from the item table, gives no ids.
        if (!Singleton<ConfigCache>.Instance.TryGetItem(Singleton<ItemUseManager>.Instance.SelectedItem, out data)) return new string[0];
        return data.RelatedObjects;
    }
    


     /// <summary>
     /// Finds where the value index sits in valueRange, treats the array as rows of countsPerRow,
     /// and joins the values of up to eight surrounding cells, skipping cells outside the grid. A
     /// single row or fewer gives "". Example with 1 to 9 and three per row: index 5 is at position
     /// 4, the middle cell, giving "12346789"; index 1 is at position 0, giving "245".
     /// </summary>
     public static string BuildNeighborString(int index, int[] valueRange, int countsPerRow)
    {
        System.Text.StringBuilder valueStr = new System.Text.StringBuilder("");
        var rangeLen = valueRange.Length;
        if (rangeLen == 0 || countsPerRow == 0 || countsPerRow >= rangeLen) return "";

        var position = IndexOfValue(index, valueRange);
        var neighbors = GetNeighborIndices(position, countsPerRow, rangeLen);//邻居的索引，指代按钮

        foreach (var item in neighbors)
        {
            if (item < 0 || item >= rangeLen) continue;
            valueStr.Append(valueRange[item]);
        }
        return valueStr.ToString();
    }

       /// <summary>
       /// Linear search that returns the position of the first equal entry, or -1.
       /// </summary>
       public static int IndexOfValue(int index, int[] valueRange)
    {
        for (int i = 0; i < valueRange.Length; i++)
        {
            if (index == valueRange[i])
            {
                return i;
            }
        }

        return -1;


    }

     /// <summary>
     /// Neighbours come in the order top-left, top, top-right, left, right, bottom-left, bottom,
     /// bottom-right, with -1 for any cell off the grid. totalRow uses integer division, so a
     /// partly filled last row counts as off the grid.
     /// </summary>
     public static int[] GetNeighborIndices(int index, int rowCounts, int elementCounts)
    {
        var curRow = index / rowCounts;
        var column = index % rowCounts;

        var totalRow = elementCounts / rowCounts;

        int leftUp = Get3x3Cell(curRow - 1, column - 1, rowCounts, totalRow);
        int upCenter = Get3x3Cell(curRow - 1, column, rowCounts, totalRow);
        int rightUp = Get3x3Cell(curRow - 1, column + 1, rowCounts, totalRow);

        int leftCenter = Get3x3Cell(curRow, column - 1, rowCounts, totalRow);
        int rightCenter = Get3x3Cell(curRow, column + 1, rowCounts, totalRow);

        int leftDown = Get3x3Cell(curRow + 1, column - 1, rowCounts, totalRow);
        int downCenter = Get3x3Cell(curRow + 1, column, rowCounts, totalRow);
        int rightDown = Get3x3Cell(curRow + 1, column + 1, rowCounts, totalRow);

        return new int[] { leftUp, upCenter, rightUp,
                                leftCenter, rightCenter,
                                leftDown, downCenter, rightDown };
    }

    /// <summary>
    /// Maps a row and column back to a flat index, or -1 when either is out of range.
    /// </summary>
    static int Get3x3Cell(int row, int column, int rowCounts, int totalRow)
    {
        if (row >= 0 && row < totalRow && column >= 0 && column < rowCounts)
        {
            return row * rowCounts + column;
        }


        return -1;
    }


    //拼图专用。按钮的默认朝向和位置不可随意更改。要考虑偏移
      public static void ApplyButtonState(Button button,   int index, int[] valueRange , string spriteDir, string[] sprites,string pzlType="")
    {
        // RotateValue example with four values: position 2 turns the first child to -90 × 2 = -180
        // degrees about z. Other types show the sprite at that position instead.
        var realIndex = IndexOfValue(index, valueRange);
        if(!string.IsNullOrEmpty(pzlType) && pzlType == PzlType.RotateValue) {
            float anglePerBlock = 360f/valueRange.Length;
            button.transform.GetChild(0).eulerAngles = new Vector3(0,0,-anglePerBlock * realIndex);
            return;
        }
        SetButtonSprite(button,realIndex ,spriteDir,sprites);
      
    }

    /// <summary>
    /// Does nothing for a negative index, which covers a value missing from the range; otherwise
    /// Sprites must have an entry at that position.
    /// </summary>
    public static void SetButtonSprite(Button button,int index ,string spriteDir,string[]sprites) {

        if (index < 0) return;
        string path = spriteDir + sprites[index];
        var sprite = Singleton<AssetLoader>.Instance.Load<Sprite>(path);
        button.GetComponent<Image>().sprite = sprite;
    }

    /// <summary>
    /// Finds index in valueRange, then writes the following value to now and its position to
    /// nextIndex. At the last entry, isWrap true keeps both on that last entry, while false goes
    /// back to the first. If the value is absent, it returns false and leaves both untouched.
    /// Example with {0,1,2}: index 1 gives now 2 and nextIndex 2; index 2 without isWrap gives now
    /// 0 and nextIndex 0.
    /// </summary>
    public static bool AdvanceValue(int index,int[] valueRange,ref int now,ref  int nextIndex,bool isWrap =false){

           for (int i = 0; i < valueRange.Length; i++)
        {
            if (index == valueRange[i])
            {
                if(i == valueRange.Length -1)
                {
                    if(isWrap){
                         now = index;
                          nextIndex = i;

                    }
                    else{
                        now = valueRange[0];
                        nextIndex = 0;


                    }
                }
                else 
                {
                    now = valueRange[i+1];
                    nextIndex = i+1;
                }
                return true;
            }
        }
        return false;
    }

    public static void ShowPuzzle(BasePopupPanelCtrl ctrl,string key)
    {
        PuzzleCOData puzzleData;
        var configCache = Singleton<ConfigCache>.Instance;
        // An unknown key, or a type that matches none of the branches below, does nothing.
        if (!configCache.TryGetPuzzle(key, out puzzleData)) return;
        var pzlType = puzzleData.PzlType;
        if (pzlType == PzlType.ValueCombination)
        {
            ShowValueCombination(ctrl, puzzleData);
        }
        else if(pzlType == PzlType.SwapValue)
        {
            ShowSwapValue(ctrl, puzzleData);
        }
        else if(pzlType == PzlType.RotateValue)
        {
            ShowRotateValue(ctrl, puzzleData);
        }
        else if(pzlType == PzlType.OrderClick)
        {
            ShowOrderClick(ctrl, puzzleData);
        }
        else if(pzlType == PzlType.LineConnect)
        {
            ShowLineConnect(ctrl, puzzleData);
        }
        else if(pzlType == PzlType.OrderClickASwitchValue)
        {
            ShowOrderClickASwitchValue(ctrl, puzzleData);
        }

    }

    static void ShowLineConnect(BasePopupPanelCtrl ctrl, PuzzleCOData puzzleData)
    {
        // Points follow the order of the button rows returned for the puzzle, and every button is
        // locked.
        List<Vector3> linePoints = new List<Vector3>(9);
        //再绘制线段
        LineRenderer line = ctrl.transform.GetComponentInChildren<LineRenderer>();
        line.widthMultiplier = 50;
        var puzzleId = puzzleData.Id;
        List<PuzzleBtnCOData> btnDatas;
        Singleton<ConfigCache>.Instance.GetPuzzleButtonsByGroup(puzzleId,out btnDatas);

        for (int i = 0; i < btnDatas.Count; i++)
        {
            PuzzleBtnCOData puzzleBtnCOData= btnDatas[i]; 
            var button = ctrl.FindComponent<Button>(puzzleBtnCOData.BtnName );
            linePoints.Add(button.transform.position);
            button.interactable = false;
        }
        //最后才进行赋值
        line.positionCount = linePoints.Count;
        line.SetPositions(linePoints.ToArray());


    }


    static void ShowOrderClick(BasePopupPanelCtrl basePopupPanelCtrl, PuzzleCOData puzzleData)
    {
        ApplyInitState(basePopupPanelCtrl,puzzleData);
    }

    static void ShowOrderClickASwitchValue(BasePopupPanelCtrl ctrl, PuzzleCOData puzzleData)
    {
        ApplyInitState(ctrl,puzzleData);
    }

    static void ShowRotateValue(BasePopupPanelCtrl ctrl, PuzzleCOData puzzleData)
    {
        ApplyInitState(ctrl,puzzleData);
    }

    static void ShowSwapValue(BasePopupPanelCtrl ctrl, PuzzleCOData puzzleData)
    {
        ApplyInitState(ctrl,puzzleData);
    }

    static void ShowValueCombination(BasePopupPanelCtrl ctrl, PuzzleCOData puzzleData)
    {
        ApplyInitState(ctrl,puzzleData);
    }

    /// <summary>
    /// Shows every button of the puzzle as it looks at its RightValue and makes it non-interactive;
    /// the five non-line puzzle types all go through here.
    /// </summary>
    public static void ApplyInitState(BasePopupPanelCtrl ctrl, PuzzleCOData data)
    {
        List<PuzzleBtnCOData> btnCOs;
        Singleton<ConfigCache>.Instance.GetPuzzleButtonsByGroup(data.Id, out btnCOs);
        foreach (var btn in btnCOs)
        {
            var button = ctrl.FindComponent<Button>(btn.BtnName);
            ApplyButtonState(button, btn.RightValue, btn.ValueRange, btn.SpriteDir, btn.Sprites, data.PzlType);
            button.interactable = false;
        }
    }

    /// <summary>
    /// Locks the puzzle's buttons without changing how they look.
    /// </summary>
    public static void DisableButtonsOf(ProjBasePanelCtrl ctrl, PuzzleCOData  data)
    {
      var puzzleId = data.Id;
      List<PuzzleBtnCOData>btnCOs;
      Singleton<ConfigCache>.Instance.GetPuzzleButtonsByGroup(puzzleId, out btnCOs);
      foreach (var item in btnCOs)
      {
          ctrl.FindComponent<Button>(item.BtnName).interactable = false;
      }
    }
}
