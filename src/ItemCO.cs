/*
 * Asset holding ItemCOData rows. OnEnable swaps a null array for an empty one, so loops over
 * dataArray meet no null.
 */
using UnityEngine;

[System.Serializable]
public class ItemCO : ScriptableObject
{
	public ItemCOData[] dataArray;
	void OnEnable()
	{
		if (dataArray == null)
		{
		    dataArray = new ItemCOData[0];
		}
	}

	[HideInInspector][SerializeField] public string SheetName = "";
	[HideInInspector][SerializeField] public string WorksheetName = "";

}
