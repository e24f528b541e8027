/*
 * Serializable row describing one panel: its name, its previous, next and parent panels, its UI
 * layer, group and tip text, and arrays of object names and int states. Each property only reads
 * or writes its private serialized field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PanelCOData 
{
    [SerializeField]
      
    string  panelName;
    [SerializeField]
    string   pre;
    [SerializeField]
    string   next;
    [SerializeField]
    string   parent;
    [SerializeField]
    string   uILayer;

    [SerializeField]
    string  az;
    [SerializeField]
    string  tipInfo;


    public string PanelName {get => panelName; set => panelName = value; }
    public string PrePanel {get => pre; set => pre = value; }
    public string NextPanel {get => next; set => next = value; }
    public string ParentPanel {get => parent; set => parent = value; }
    public string UILayer {get => uILayer; set => uILayer = value; }
    /// <summary>
    /// Group is stored in the field az; Unity serializes by field name, so renaming az or any other
    /// field drops its value from existing assets.
    /// </summary>
    public string Group {get => az; set => az = value; }
    public string[] ResetObjs {get => resetObjs; set => resetObjs = value; }
    public int[] ResetToStates {get => resetToStates; set => resetToStates = value; }
    public string TipInfo {get => tipInfo; set => tipInfo = value; }

    [SerializeField]
    string[] resetObjs = new string[]{};
    [SerializeField]
    int[] resetToStates = new int[]{};
}
