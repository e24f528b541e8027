/*
 * Asset holding PanelCOData rows; OnEnable swaps a null array for an empty one, so loops over
 * dataArray need no null check.
 */
using UnityEngine;

[System.Serializable]
public class PanelCO : ScriptableObject
{
    public PanelCOData[] dataArray;

    private void OnEnable()
    {
        if(dataArray == null)
        {
            dataArray = new PanelCOData[0];
        }
    }
    [HideInInspector,SerializeField]
    public string SheetName = "";
    [HideInInspector,SerializeField]
    public string WorksheetName = "";
}
