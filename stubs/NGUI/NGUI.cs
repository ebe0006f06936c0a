// Small working replacement for the NGUI widgets the game's menus use: widgets hold their values.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject selectedObject { get; set; }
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

public class UICheckbox : MonoBehaviour
{
	public bool isChecked { get; set; }
}

public class UISlider : MonoBehaviour
{
	public float sliderValue { get; set; }
}

public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public string selection;
	public UILabel textLabel;
	public bool isOpen { get; private set; }
}
