using UnityEngine;

/// <summary>
/// Enables or disables a behaviour from a saved 0/1 preference.
/// </summary>
public class SettingDrivenComponent : MonoBehaviour
{
	public Behaviour behaviour;
	public string settingString = string.Empty;

	public void OnEnable()
	{
		MessageManager.RegisterReceiver("SettingChanged", new MessageManager.ReceiveMessage(CheckSetting));

		CheckSetting();
	}

	public void OnDisable()
	{
		MessageManager.UnregisterReceiver("SettingChanged", new MessageManager.ReceiveMessage(CheckSetting));
	}

	private void CheckSetting()
	{
		// With no saved value the behaviour keeps its current state.
		if(PlayerPrefs.HasKey(settingString))
		{
			// A stored 1, as an int or as the settings manager's string, enables it; anything else
			// disables it.
			behaviour.enabled = (PlayerPrefs.GetInt(settingString) == 1 || PlayerPrefs.GetString(settingString) == "1");
		}
	}
}
