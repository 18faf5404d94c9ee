using UnityEngine;

/// <summary>
/// Which device the app runs on, in the names that the screens switch on.
/// </summary>
public class DeviceInfo
{
	public static string device
	{
		get
		{
			if (Application.platform != RuntimePlatform.IPhonePlayer) return "Android";
			if (Screen.width >= 1536 || Screen.height >= 1536) return "Ipad";
			if (Screen.height >= 1136 || Screen.width >= 1136) return "Iphone5";
			return "Iphone";
		}
	}
}
