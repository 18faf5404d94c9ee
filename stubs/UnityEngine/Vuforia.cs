// Stand-in for the Vuforia (QCAR) plug-in: the camera device, the targets it tracks (each tells the
// handlers registered on it when the camera finds or loses it), the user-defined target builder, and
// the types the editor interfaces name. The camera sees the printed marker from the moment the AR
// scene starts; a user target built from the camera frame is then the tracked one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
	public interface IEditorTrackableBehaviour { }

	public class Marker { }

	public class MultiTarget { }
}

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

/// <summary>A target on a GameObject: each frame it tells its handlers when the camera finds or loses it.</summary>
public class TrackableBehaviour : MonoBehaviour
{
	public enum Status { NOT_FOUND, TRACKED }

	/// <summary>The target before the camera: the newest laid, so the printed marker, then a user target once built.</summary>
	static TrackableBehaviour inView;

	readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
	Status status = Status.NOT_FOUND;

	void Awake()
	{
		inView = this;
	}

	void Update()
	{
		Report(inView == this ? Status.TRACKED : Status.NOT_FOUND);
	}

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
	{
		handlers.Add(handler);
	}

	internal void Report(Status now)
	{
		if (now == status) return;
		Status before = status;
		status = now;
		Host.Print("camera: " + name + (now == Status.TRACKED ? " tracked" : " lost"));
		foreach (ITrackableEventHandler handler in handlers.ToArray()) handler.OnTrackableStateChanged(before, now);
	}
}

/// <summary>Builds a target from the camera frame while scanning.</summary>
public class UserDefinedTargetBuildingBehaviour : MonoBehaviour
{
	public void StartScanning()
	{
		Host.Print("camera: scanning starts");
	}

	public void StopScanning()
	{
		Host.Print("camera: scanning stops");
	}

	/// <summary>A new target object built from the camera frame; the camera tracks it from now on.</summary>
	public TrackableBehaviour BuildNewTarget(string targetName)
	{
		TrackableBehaviour target = new GameObject(targetName).AddComponent<TrackableBehaviour>();
		Host.Print("camera: user target " + targetName + " built from the camera frame");
		return target;
	}
}

public class QCARRuntimeUtilities
{
	/// <summary>Stops tracking: every target of the scene is lost and tracked no more.</summary>
	public static void ForceDisableTrackables()
	{
		foreach (TrackableBehaviour target in Host.Objects.SelectMany(o => o.components.OfType<TrackableBehaviour>()).ToArray())
		{
			target.Report(TrackableBehaviour.Status.NOT_FOUND);
			target.enabled = false;
		}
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
