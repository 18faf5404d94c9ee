// Stand-in for the Vuforia (QCAR) plug-in: the camera device, and the types the editor interfaces
// name. The camera sees the printed marker from the moment the AR scene starts.
using UnityEngine;

namespace Vuforia
{
	public interface IEditorTrackableBehaviour { }

	public class Marker { }

	public class MultiTarget { }
}

public class QCARRuntimeUtilities
{
	public static void ForceDisableTrackables()
	{
		Host.Print("tracking stopped");
	}
}

public class CameraDevice
{
	public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

	static readonly CameraDevice instance = new CameraDevice();

	public static CameraDevice Instance { get { return instance; } }

	public bool SetFlashTorchMode(bool on)
	{
		Host.Print("torch " + (on ? "on" : "off"));
		return true;
	}

	public bool SetFocusMode(FocusMode mode)
	{
		Host.Print("focus " + mode);
		return true;
	}
}
