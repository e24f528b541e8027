/*
 * Asset holding PuzzleCOData rows; OnEnable swaps a null array for an empty one, so loops over
 * dataArray need no null check.
 */
using UnityEngine;

[System.Serializable]
public class PuzzleCO : ScriptableObject
{
    public PuzzleCOData[] dataArray;

    private void OnEnable()
    {
        if(dataArray == null)
        {
            dataArray = new PuzzleCOData[0];
        }
    }
     [HideInInspector,SerializeField]
    public string SheetName = "";
    [HideInInspector,SerializeField]
    public string WorksheetName = "";
}
