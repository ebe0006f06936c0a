// Small working replacement for the NGUI widgets the game's menus use: widgets hold their values, and a
// value changed in code or by input sends the widget's message to the receiver object and method name
// the scene gives it. Buttons send their method name to their target on OnClick (UIButtonMessage).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>The object gamepad input acts on; the game sets it itself.</summary>
	public static GameObject selectedObject { get; set; }

	static UICamera() { Host.Resetting += () => selectedObject = null; }
}

public class UIWidget : MonoBehaviour
{
	public void MakePixelPerfect () { }
	public void MarkAsChanged () { }
	public void Update () { }
}

public class UILabel : UIWidget
{
	public string text = "";
	public string processedText { get { return text; } }
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

/// <summary>Sends functionName to target when clicked.</summary>
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick () { if (target) target.SendMessage(functionName); }
}

/// <summary>What the value widgets share: the receiver of their change message.</summary>
public class UIValueWidget : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;

	protected void Notify (object value)
	{
		if (eventReceiver && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, value);
	}
}

public class UICheckbox : UIValueWidget
{
	[SerializeField] bool checkedState;

	public bool isChecked
	{
		get { return checkedState; }
		set { if (value != checkedState) { checkedState = value; Notify(value); } }
	}

	void OnClick () { isChecked = !isChecked; }
}

public class UISlider : UIValueWidget
{
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { value = Mathf.Clamp01(value); if (value != rawValue) { rawValue = value; Notify(value); } }
	}
}

public class UIPopupList : UIValueWidget
{
	public List<string> items = new List<string>();
	public UILabel textLabel;
	[SerializeField] string chosen;
	int highlight;

	public bool isOpen { get; private set; }

	/// <summary>Setting it shows it on textLabel and, when it changes, sends it to the receiver.</summary>
	public string selection
	{
		get { return chosen; }
		set
		{
			if (value == chosen) return;
			chosen = value;
			if (textLabel) textLabel.text = value;
			Notify(value);
		}
	}

	void OnClick ()
	{
		isOpen = !isOpen;
		highlight = Mathf.Max(0, items.IndexOf(chosen));
	}

	void OnKey (KeyCode key)
	{
		if (!isOpen) return;
		if (key == KeyCode.UpArrow) highlight = Mathf.Max(0, highlight - 1);
		else if (key == KeyCode.DownArrow) highlight = Mathf.Min(items.Count - 1, highlight + 1);
	}

	/// <summary>Losing the selection closes the list on the highlighted item.</summary>
	void OnSelect (bool selected)
	{
		if (selected || !isOpen) return;
		isOpen = false;
		if (highlight < items.Count) selection = items[highlight];
	}
}
