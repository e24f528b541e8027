/*
 * Serializable row holding one string, exposed through the Text property.
 */
using UnityEngine;

[System.Serializable]
public class MessageCOData {
	[SerializeField]
	private string text;
	public string Text
	{
		get
		{
		    return text;
		}

		set
		{
		    text = value;
		}
	}

}
