/*
 * Serializable row for one puzzle; every property passes straight through to its private field.
 * PuzzleUtil.ShowPuzzle finds a row by key through ConfigCache, branches on PzlType, and passes Id
 * to GetPuzzleButtonsByGroup to get the puzzle's button rows. ApplyButtonState rotates the
 * button's first child instead of changing its sprite when PzlType equals PzlType.RotateValue.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PuzzleCOData {
    
    /// <summary>
    /// Unity serializes by field name, so renaming any field here loses the values stored in
    /// existing PuzzleCO assets.
    /// </summary>
    [SerializeField]
    string id;
    [SerializeField]
    string name;
    [SerializeField]
    string panelName;
    /// <summary>
    /// Compared with the PzlType constants by plain string equality, so case and spacing must match
    /// exactly.
    /// </summary>
    [SerializeField]
    string pzlType;
    [SerializeField]
    string answer;
    [SerializeField]
    int countsPerRow;

    [SerializeField]
    string rightBehaviors;

    [SerializeField]
    string wrongBehavior;
    [SerializeField]
    int[] valueRange = new int[]{};

    [SerializeField]
    string spriteDir;
    [SerializeField]
    string[] sprites = new string[]{};

    [SerializeField]
    string rightTip;
    [SerializeField]
    string wrongTip;

    [SerializeField]
    string rightSound;
    [SerializeField]
    string wrongSound;

    [SerializeField]
    bool keepOpen;
    public string Id {get => id; set => id = value; }
    public string Name {get => name; set => name = value; }
    public string PanelName {get => panelName; set => panelName = value; }
    public string PzlType {get => pzlType; set => pzlType = value; }
    public string Answer {get => answer; set => answer = value; }
    public int CountsPerRow {get => countsPerRow; set => countsPerRow = value; }
    public string RightBehaviors {get => rightBehaviors; set => rightBehaviors = value; }
    public string WrongBehavior {get => wrongBehavior; set => wrongBehavior = value; }
    public int[] ValueRange {get => valueRange; set => valueRange = value; }
    public string SpriteDir {get => spriteDir; set => spriteDir = value; }
    public string[] Sprites {get => sprites; set => sprites = value; }
    public string RightTip {get => rightTip; set => rightTip = value; }
    public string WrongTip {get => wrongTip; set => wrongTip = value; }
    public string RightSound {get => rightSound; set => rightSound = value; }
    public string WrongSound {get => wrongSound; set => wrongSound = value; }
    public bool KeepOpen {get => keepOpen; set => keepOpen = value; }
}
