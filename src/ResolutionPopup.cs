/*
 * Fills a popup list with the screen's supported resolutions as "WxH" strings and applies the
 * chosen one. A selection change applies at once unless the control mode is GamePad; in that mode
 * the "ResHit" message applies it instead. PerformResChange parses the text, stores width and
 * height in PlayerPrefs and sets the resolution, keeping the current full-screen state.
 */
using UnityEngine;
using System.Collections;

public class ResolutionPopup : MonoBehaviour {
	public UIPopupList popuplist;
	
	private Resolution[] resolutions;
	
	private void OnEnable () {
		MessageManager.RegisterReceiver("ResHit",new MessageManager.ReceiveMessage(ResHit));
		
		resolutions = Screen.resolutions;
		
		string[] items = new string[resolutions.Length];
		for(int i = 0; i < resolutions.Length; i++){
			items[i] = resolutions[i].width + "x" + resolutions[i].height;
		}
		
		popuplist.items.Clear();
		popuplist.items.AddRange(items);
		popuplist.textLabel.text = Screen.width + "x" + Screen.height;
		popuplist.textLabel.MarkAsChanged();
		popuplist.textLabel.Update();
		
		string text = popuplist.textLabel.processedText;
		text = popuplist.textLabel.text;
		text = popuplist.selection;
	}
	
	private void OnDisable () {
		MessageManager.UnregisterReceiver("ResHit",new MessageManager.ReceiveMessage(ResHit));
	}
	
	private IEnumerator Start () {
		// Waits one second, then writes the current screen size into the label again.
		yield return new WaitForSeconds(1.0f);
		
		popuplist.textLabel.text = Screen.width + "x" + Screen.height;
		popuplist.textLabel.MarkAsChanged();
		popuplist.textLabel.Update();
		
		string meh = popuplist.selection;
	}
	
	private void ResHit () {
		PerformResChange(popuplist.selection);
	}
	
	public void OnResolutionSelectionChange (string selectedText) {
		if (ControlManager.controlMode == ControlManager.ControlMode.GamePad) {
			return;
		}

		PerformResChange(selectedText);
	}
	
	private void PerformResChange (string selectedText) {
		// For "1280x720" the split gives "1280" and "720"; if either part fails to parse, nothing
		// is stored or changed.
		string[] resText = selectedText.Split('x');
		
		int w;
		if (!int.TryParse(resText[0],out w)) {
			return;
		}
		
		int h;
		if (!int.TryParse(resText[1],out h)) {
			return;
		}
		
		PlayerPrefs.SetInt("ResWidth",w);
		PlayerPrefs.SetInt("ResHeight",h);
		
		Screen.SetResolution(w,h,Screen.fullScreen);
	}
}
