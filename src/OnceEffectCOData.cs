/*
 * Serializable row pairing PanelName and ObjName, which ConfigCache joins as PanelName_ObjName in
 * its once-effect key list.
 */
using UnityEngine;

[System.Serializable]
public class OnceEffectCOData {
	[SerializeField]
	private string panelName;
	public string PanelName
	{
		get
		{
		    return panelName;
		}

		set
		{
		    panelName = value;
		}
	}

	[SerializeField]
	private string objName;
	public string ObjName
	{
		get
		{
		    return objName;
		}

		set
		{
		    objName = value;
		}
	}

}
