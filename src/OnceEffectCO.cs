/*
 * Asset holding OnceEffectCOData rows. OnEnable swaps a null array for an empty one, so loops over
 * dataArray meet no null.
 */
using UnityEngine;

[System.Serializable]
public class OnceEffectCO : ScriptableObject
{
	public OnceEffectCOData[] dataArray;
	void OnEnable()
	{
		if (dataArray == null)
		{
		    dataArray = new OnceEffectCOData[0];
		}
	}

	[HideInInspector][SerializeField] public string SheetName = "";
	[HideInInspector][SerializeField] public string WorksheetName = "";

}
