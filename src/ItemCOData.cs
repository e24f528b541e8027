/*
 * Serializable row of strings Id, Name, Icon1, Icon2, Description, Clue and ComposedItem, plus the
 * string array RelatedObjects. Each is a private serialized field behind a plain get/set property.
 * ConfigCache keys items by Id, so Ids must be unique.
 */
using UnityEngine;

[System.Serializable]
public class ItemCOData {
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
	private string name;
	public string Name
	{
		get
		{
		    return name;
		}

		set
		{
		    name = value;
		}
	}

	[SerializeField]
	private string icon1;
	public string Icon1
	{
		get
		{
		    return icon1;
		}

		set
		{
		    icon1 = value;
		}
	}

	[SerializeField]
	private string icon2;
	public string Icon2
	{
		get
		{
		    return icon2;
		}

		set
		{
		    icon2 = value;
		}
	}

	/// <summary>
	/// Stored under the field name desc, not under the property name.
	/// </summary>
	[SerializeField]
	private string desc;
	public string Description
	{
		get
		{
		    return desc;
		}

		set
		{
		    desc = value;
		}
	}

	[SerializeField]
	private string clue;
	public string Clue
	{
		get
		{
		    return clue;
		}

		set
		{
		    clue = value;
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

	/// <summary>
	/// Starts as an empty array rather than null, though the setter accepts any value.
	/// </summary>
	[SerializeField]
	private string[] relatedObjs = new string[0];
	public string[] RelatedObjects
	{
		get
		{
		    return relatedObjs;
		}

		set
		{
		    relatedObjs = value;
		}
	}

}
