using UnityEngine;

/// <summary>
/// Stores the app's settings (PlayerPrefs) so that the next start reads them.
/// </summary>
public class SettingApa : MonoBehaviour
{
	public void Save()
	{
		PlayerPrefs.Save();
	}
}
