/*
 * Asset holding FormulaCOData rows. OnEnable swaps a null array for an empty one, so loops over
 * dataArray meet no null.
 */
using UnityEngine;

[System.Serializable]
public class FormulaCO : ScriptableObject
{
	public FormulaCOData[] dataArray;
	void OnEnable()
	{
		if (dataArray == null)
		{
		    dataArray = new FormulaCOData[0];
		}
	}

	[HideInInspector][SerializeField] public string SheetName = "";
	[HideInInspector][SerializeField] public string WorksheetName = "";

}
