/*
 * Runs the help screen reached from More. At Start it sets the iGUI scale from the screen size,
 * and it offers only a back button. That button returns to Syvolix-10-More through the same
 * loader-overlay routine the other screens use. root1_Init resets the loader material's _Cutoff to
 * 1 and hides the overlay; loadLevel shows the overlay again while a coroutine lowers _Cutoff. The
 * static instance is valid between Awake and OnDestroy.
 */
using UnityEngine;
using System.Collections;
using iGUI;

public class iGUICode_Syvolix11HelpMore : MonoBehaviour {

	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIPanel panel0;
	[HideInInspector]
	public iGUIButton buttonMenuAtras;
	[HideInInspector]
	public iGUIContainer loader;
	[HideInInspector]
	public iGUIRoot root1;


	public Material loadMat;
	//-----------------------------------------------------
	static iGUICode_Syvolix11HelpMore instance;
	
	//-----------------------------------------------------
	void Awake()
	{
		instance = this;
	}
		
	//-----------------------------------------------------
	public static iGUICode_Syvolix11HelpMore getInstance()
	{
		return instance;
	}

	//-----------------------------------------------------
	void Start () {

		ScreenScaleCondition androidCondW = new ScreenScaleCondition();
		androidCondW.name = "androidW";
		androidCondW.device = iGUIDevice.Android;
		androidCondW.resolutionCondition = iGUIResolutionCondition.width;
		androidCondW.min = Screen.width-1;
		androidCondW.max = Screen.width;
		androidCondW.dpiScale = (float)Screen.width/1536; //dpiScale esta calculado con una de las resoluciones
		
		ScreenScaleCondition androidCondH = new ScreenScaleCondition();
		androidCondH.name = "androidH";
		androidCondH.device = iGUIDevice.Android;
		androidCondH.resolutionCondition = iGUIResolutionCondition.height;
		androidCondH.min = Screen.height-1;
		androidCondH.max = Screen.height;
		// Height is measured against 2048 and width against 1536, so a 1536x2048 screen gives 1
		// for both.
		androidCondH.dpiScale = (float)Screen.height/2048;
		iGUIRoot.setAllRootDpiScale(androidCondH.dpiScale);
		iGUIRoot.setAllRootDpiScale(androidCondW.dpiScale);
	}

	//-----------------------------------------------------
	public void root1_Init (iGUIRoot caller) {

		loadMat.SetFloat("_Cutoff",1);
		loader.enabled = false;
	}

	//-----------------------------------------------------
	public void buttonMenuAtras_Click (iGUIButton caller)
	{
		// Always goes back to More, whatever DorvoraContent.loadFrom holds.
		loadLevel("Syvolix-10-More");
	}

	//-----------------------------------------------------
	public void loadLevel(string name)
	{
		loadMat.SetFloat("_Cutoff",1);
		loader.enabled = true;
		// Memory is freed after the overlay is enabled and before the asynchronous load starts.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		AsyncOperation async = Application.LoadLevelAsync(name);
		StartCoroutine(loadLevelAsync(async));
	}
	
	//-----------------------------------------------------
	IEnumerator loadLevelAsync(AsyncOperation async)
	{
		while (!async.isDone)
		{			
			// For example, progress 0.5 sets _Cutoff to 0.5. The loop ends when isDone turns true.
			loadMat.SetFloat("_Cutoff",1-async.progress);
			yield return null;
		}
	}
	
	//-----------------------------------------------------
	void OnDestroy()
	{
		// After this, getInstance returns null until another help screen wakes.
		instance = null;
	}
}
