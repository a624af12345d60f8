// Stands in for NGUI's UIPopupList: a drop-down of text items; choosing one tells the event receiver through its function name.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	private string _selection;

	public List<string> items = new List<string>();

	public GameObject eventReceiver;

	public string functionName = "OnSelectionChange";

	public string selection
	{
		get { return _selection; }
		set
		{
			if (_selection == value)
			{
				return;
			}
			_selection = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, _selection, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
