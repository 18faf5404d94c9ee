using UnityEngine;

/// <summary>
/// On the marker's target: keeps DorvoraContentAR.isTracking as the tracker reports the target found
/// or lost, and carries out the user-marker steps the AR screen asks for.
/// </summary>
public class ARTrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{
	private UserDefinedTargetBuildingBehaviour constructorTarget;
	private GameObject modelo;

	void Start()
	{
		constructorTarget = GetComponent<UserDefinedTargetBuildingBehaviour>();
		modelo = GetComponent<ARController>().modelo;
		GetComponent<TrackableBehaviour>().RegisterTrackableEventHandler(this);
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
	{
		DorvoraContentAR.isTracking = newStatus == TrackableBehaviour.Status.TRACKED;
	}

	void Update()
	{
		if (DorvoraContentAR.startUserTracker)
		{
			constructorTarget.StartScanning();
			DorvoraContentAR.startUserTracker = false;
		}

		if (DorvoraContentAR.takeImageUserTracker && DorvoraContentAR.creatingUserTracker)
		{
			// el model passa al nou target, que es el que segueix la camera
			TrackableBehaviour nouTarget = constructorTarget.BuildNewTarget("UserTarget");
			nouTarget.RegisterTrackableEventHandler(this);
			modelo.transform.parent = nouTarget.transform;
			DorvoraContentAR.creatingUserTracker = false;
			iGUICode_Syvolix7ProdAR.getInstance().containerUserTracker.enabled = false;
			iGUICode_Syvolix7ProdAR.getInstance().container4.enabled = true;
			DorvoraContentAR.takeImageUserTracker = false;
		}

		if (DorvoraContentAR.cancelUserTracker)
		{
			constructorTarget.StopScanning();
			DorvoraContentAR.creatingUserTracker = false;
			DorvoraContentAR.cancelUserTracker = false;
		}
	}
}
