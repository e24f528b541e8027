/*
 * Asset holding PuzzleBtnCOData rows; OnEnable swaps a null array for an empty one, so loops over
 * dataArray need no null check.
 */
using UnityEngine;

[System.Serializable]
public class PuzzleBtnCO : ScriptableObject
{
    public PuzzleBtnCOData[] dataArray;

    private void OnEnable()
    {
        if(dataArray == null)
        {
            dataArray = new PuzzleBtnCOData[0];
        }
    }
   [HideInInspector,SerializeField]
    public string SheetName = "";
    [HideInInspector,SerializeField]
    public string WorksheetName = "";
}
