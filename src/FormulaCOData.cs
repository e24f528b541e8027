/*
 * Serializable row of strings Id, SubItem1 to SubItem3 and ComposedItem, each kept in a private
 * serialized field behind a plain get/set property. ConfigCache keys formulas by ComposedItem, so
 * a repeated ComposedItem makes loading throw.
 */
using UnityEngine;

[System.Serializable]
public class FormulaCOData {
	[SerializeField]
	private string id;
	public string Id
	{
		get
		{
		    return id;
		}

		set
		{
		    id = value;
		}
	}

	[SerializeField]
	private string subItem1;
	public string SubItem1
	{
		get
		{
		    return subItem1;
		}

		set
		{
		    subItem1 = value;
		}
	}

	[SerializeField]
	private string subItem2;
	public string SubItem2
	{
		get
		{
		    return subItem2;
		}

		set
		{
		    subItem2 = value;
		}
	}

	[SerializeField]
	private string subItem3;
	public string SubItem3
	{
		get
		{
		    return subItem3;
		}

		set
		{
		    subItem3 = value;
		}
	}

	[SerializeField]
	private string composedItem;
	public string ComposedItem
	{
		get
		{
		    return composedItem;
		}

		set
		{
		    composedItem = value;
		}
	}

}
