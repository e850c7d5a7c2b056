// Stands in for the NGUI plug-in: UIPopupList, a list of choices with the chosen one as its value.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	string mSelectedItem;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			EventDelegate.Execute(onChange);
		}
	}

	public void Clear()
	{
		items.Clear();
	}

	public void AddItem(string text)
	{
		items.Add(text);
	}
}
