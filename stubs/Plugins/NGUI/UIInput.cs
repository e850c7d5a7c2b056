// Stands in for the NGUI plug-in: UIInput, a text field that keeps its value, shows it on its label and calls onChange/onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	static public UIInput current;
	static public UIInput selection;

	public UILabel label;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";

	/// <summary>The text typed in; a change shows it on the label and runs onChange.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			UIInput before = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = before; }
		}
	}

	/// <summary>Whether the field has the keyboard focus.</summary>
	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) selection = this;
			else if (selection == this) selection = null;
		}
	}

	/// <summary>Ends the input: runs onSubmit.</summary>
	public void Submit()
	{
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = before; }
	}
}
