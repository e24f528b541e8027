/*
 * Serializable row describing one response, with a button name, a panel name and an int state. It
 * has fields for targets to show, hide, destroy, change state on, replace images on, move, scale,
 * rotate and animate. It also holds needed items, tips, sounds, a panel to open, timing values and
 * a button value. Every property passes straight through to its private field with no checks.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ResponseCOData 
{
    /// <summary>
    /// Unity stores these by field name, so renaming a field drops its value from existing
    /// ResponseCO assets; property names are not stored in the asset.
    /// </summary>
    [SerializeField]
    string btnName;
    [SerializeField]
    string panelName;
    [SerializeField]
    int state;
    
    [SerializeField]
    string eventBatch;
    [SerializeField]
    string plotId;
   
    /// <summary>
    /// Array fields start empty, so a row built in code reports zero entries rather than null; a
    /// setter can still store null, because the properties do no checking.
    /// </summary>
    [SerializeField]
   string[] targetToShow = new string[] { };
    [SerializeField]
    string[] targetToHide = new string[] { };
    [SerializeField]
    string[] targetToDestroy = new string[] { };
    [SerializeField]
      string[] targetToChangeState = new string[] { };
    [SerializeField]
    string[] nextState = new string[] { };

    [SerializeField]
    string targetToGotItem;
    [SerializeField]
   string[] neededItem = new string[] { };
   [SerializeField]
   bool destroyNeededItem;
   [SerializeField]
   string tipUnusable;
    [SerializeField]
   string itemUsedSe;
   [SerializeField]
   string tipUsed;
    [SerializeField]
   float duration;
   [SerializeField]
   string tipText;

   [SerializeField]
   string panelToOpen;

   [SerializeField]
   string[] targetToReplaceImage = new string[] { };
[SerializeField]
   string[] newImage = new string[] { };

/// <summary>
/// The float arrays have no fixed length here. The move, scale and rotate targets are single
/// strings, while the show, hide, destroy and animate targets are arrays.
/// </summary>
[SerializeField]
   float[] moveDistance = new float[] { };

[SerializeField]
   string targetToMoveBy;

[SerializeField]
   float[] scale = new float[] { };

[SerializeField]
   string targetToScale;

   [SerializeField]
   float[] rotation = new float[] { };

[SerializeField]
   string targetToRotate;

   [SerializeField]
   string[] clipPath = new string[] { };

   [SerializeField]
   string[] targetToAnimate = new string[] { };

   /// <summary>
   /// second and duration are plain floats with no range check, so zero or negative values are kept
   /// as given.
   /// </summary>
   [SerializeField]
   float second;

   [SerializeField]
   int btnValue;

   [SerializeField]
   string btnSe;
    public string BtnName {get => btnName; set => btnName = value; }
    public string PanelName {get => panelName; set => panelName = value; }
    public int State {get => state; set => state = value; }
    public string EventBatch {get => eventBatch; set => eventBatch = value; }
    public string PlotId {get => plotId; set => plotId = value; }
    public string[] TargetToShow {get => targetToShow; set => targetToShow = value; }
    public string[] TargetToHide {get => targetToHide; set => targetToHide = value; }
    public string[] TargetToDestroy {get => targetToDestroy; set => targetToDestroy = value; }
    public string[] TargetToChangeState {get => targetToChangeState; set => targetToChangeState = value; }
    public string[] NextState {get => nextState; set => nextState = value; }
    public string TargetToGotItem {get => targetToGotItem; set => targetToGotItem = value; }
    public string[] NeededItem {get => neededItem; set => neededItem = value; }
    public bool DestroyNeededItem {get => destroyNeededItem; set => destroyNeededItem = value; }
    public string TipUnusable {get => tipUnusable; set => tipUnusable = value; }
    public string ItemUsedSe {get => itemUsedSe; set => itemUsedSe = value; }
    public string TipUsed {get => tipUsed; set => tipUsed = value; }
    public float Duration {get => duration; set => duration = value; }
    public string TipText {get => tipText; set => tipText = value; }
    public string PanelToOpen {get => panelToOpen; set => panelToOpen = value; }
    public string[] TargetToReplaceImage {get => targetToReplaceImage; set => targetToReplaceImage = value; }
    public string[] NewImage {get => newImage; set => newImage = value; }
    public float[] MoveDistance {get => moveDistance; set => moveDistance = value; }
    public string TargetToMoveBy {get => targetToMoveBy; set => targetToMoveBy = value; }
    public float[] Scale {get => scale; set => scale = value; }
    public string TargetToScale {get => targetToScale; set => targetToScale = value; }
    public float[] Rotation {get => rotation; set => rotation = value; }
    public string TargetToRotate {get => targetToRotate; set => targetToRotate = value; }
    public string[] ClipPath {get => clipPath; set => clipPath = value; }
    public string[] TargetToAnimate {get => targetToAnimate; set => targetToAnimate = value; }
    public float Second {get => second; set => second = value; }
    public int BtnValue {get => btnValue; set => btnValue = value; }
    public string BtnSe {get => btnSe; set => btnSe = value; }
}
