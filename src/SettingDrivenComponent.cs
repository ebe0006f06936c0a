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
			// Any stored value other than 1 disables it.
			behaviour.enabled = (PlayerPrefs.GetInt(settingString) == 1);
		}
	}
}
