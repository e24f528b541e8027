/*
 * Asset holding MessageCOData rows. OnEnable swaps a null array for an empty one, so loops over
 * dataArray meet no null.
 */
using UnityEngine;

[System.Serializable]
public class MessageCO : ScriptableObject
{
	public MessageCOData[] dataArray;
	void OnEnable()
	{
		if (dataArray == null)
		{
		    dataArray = new MessageCOData[0];
		}
	}

	[HideInInspector][SerializeField] public string SheetName = "";
	[HideInInspector][SerializeField] public string WorksheetName = "";

}
