/*
 * Every field is static, so all the scripts of the AR scene read and write one shared copy. The
 * user-marker flags act as requests that the tracking handler's Update polls each frame and clears
 * once it has acted on them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State of the AR screen, shared by its screen code, ARController and the tracking handler.
/// </summary>
public class DorvoraContentAR
{
	public static float porcientodescarga = 0.0f;
	public static int tipusModel = 0;
	public static bool isTracking = false;

	public static bool showMenu = true;
	public static bool firstTimeAmagaMenu = true;
	public static bool reset = false;
	public static bool flash = false;

	public static bool axis = false;
	public static int stateAxis = 1;
	public static Vector3[] rotacions = new Vector3[6];

	public static bool repeat = false;
	public static bool updateRepeat = false;
	public static int numrepeat = 0;
	public static float distancerepeat = 0f;

	public static bool isRotateChilds = false;
	public static Quaternion rotateIniModel = Quaternion.identity;
	public static List<Quaternion> rotateChilds = new List<Quaternion>();
	public static Vector3 escalaIniModel = new Vector3(1, 1, 1);

	/// <summary>
	/// creatingUserTracker gates takeImageUserTracker: a picture request is acted on and cleared
	/// only while creation is on, and both a built target and a cancel turn creation off.
	/// </summary>
	public static bool creatingUserTracker = false;
	public static bool startUserTracker = false;
	public static bool takeImageUserTracker = false;
	public static bool cancelUserTracker = false;

	public static string ARFotoName = string.Empty;
}
