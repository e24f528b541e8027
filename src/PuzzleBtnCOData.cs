/*
 * Serializable row for one puzzle button; every property passes straight through to its field.
 * PuzzleUtil uses BtnName to find the button, RightValue and ValueRange to choose its shown state,
 * and SpriteDir plus Sprites to load its image.
 */
using System;
using UnityEngine;
[System.Serializable]
public class PuzzleBtnCOData 
{
    /// <summary>
    /// 按钮名称
    /// </summary>
    [SerializeField]
    string btnName;

    [SerializeField]
    string panelName;

    [SerializeField]
    string puzzleId;


    [SerializeField]
    int order =0 ;

    [SerializeField]
    int initValue;
    [SerializeField]
    int rightValue;

    [SerializeField]
    float[] scale = new float[]{};

    /// <summary>
    /// These are the values a button steps through; a value's position here also selects the entry
    /// at the same position in Sprites.
    /// </summary>
    [SerializeField]
   int[] valueRange = new int[]{};


    [SerializeField]
    string spriteDir;
    /// <summary>
    /// Names are appended directly to SpriteDir when the path is built, so any separator must
    /// already be part of SpriteDir or the names.
    /// </summary>
    [SerializeField]
    string[] sprites= new string[]{};

    [SerializeField]
    bool loopOnce;

    [SerializeField]
    string btnSe;

    public string BtnName {get => btnName; set => btnName = value; }
    public string PanelName {get => panelName; set => panelName = value; }
    public string PuzzleId {get => puzzleId; set => puzzleId = value; }
    public int Order {get => order; set => order = value; }
    public int InitValue {get => initValue; set => initValue = value; }
    public int RightValue {get => rightValue; set => rightValue = value; }
    public float[] Scale {get => scale; set => scale = value; }
    public int[] ValueRange {get => valueRange; set => valueRange = value; }
    public string SpriteDir {get => spriteDir; set => spriteDir = value; }
    public string[] Sprites {get => sprites; set => sprites = value; }
    public bool LoopOnce {get => loopOnce; set => loopOnce = value; }
    public string BtnSe {get => btnSe; set => btnSe = value; }


}
