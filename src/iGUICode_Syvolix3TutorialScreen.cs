/*
 * Runs the tutorial screen that About's accept button opens, where button1 leaves for the main
 * menu. Start sets the iGUI scale from the screen size. root1_Init resets the loader material's
 * _Cutoff to 1 and hides the overlay. loadLevel shows the overlay while a coroutine lowers _Cutoff
 * as the next scene loads. Awake sets the static instance and OnDestroy clears it.
 */
using UnityEngine;
using System.Collections;
using iGUI;

public class iGUICode_Syvolix3TutorialScreen : MonoBehaviour {
	[HideInInspector]
	public iGUIMyTile myTile2;
	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIPanel panel0;
	[HideInInspector]
	public iGUIButton button2;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIPanel panel7;
	[HideInInspector]
	public iGUIPanel panel6;
	[HideInInspector]
	public iGUIPanel panel5;
	[HideInInspector]
	public iGUIPanel panel4;
	[HideInInspector]
	public iGUIPanel panel3;
	[HideInInspector]
	public iGUIPanel panel2;
	[HideInInspector]
	public iGUIPanel panel1;
	[HideInInspector]
	public iGUISlidePanel slidePanel1;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUIContainer loader;
	[HideInInspector]
	public iGUIRoot root1;


	public Material loadMat;
	//-----------------------------------------------------
	static iGUICode_Syvolix3TutorialScreen instance;
	
	//-----------------------------------------------------
	void Awake()
	{
		instance = this;
	}
		
	//-----------------------------------------------------
	public static iGUICode_Syvolix3TutorialScreen getInstance()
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
		androidCondH.dpiScale = (float)Screen.height/2048;
		
		iGUIRoot.setAllRootDpiScale(androidCondH.dpiScale);
		// The width ratio is passed after the height ratio. For example, a 1200x1920 screen gives
		// 0.9375, then 0.78125.
		iGUIRoot.setAllRootDpiScale(androidCondW.dpiScale);
	}

	//-----------------------------------------------------
	public void root1_Init (iGUIRoot caller) {

		loadMat.SetFloat("_Cutoff",1);
		loader.enabled = false;
	}

	//-----------------------------------------------------
	public void button1_Click (iGUIButton caller) 
	{		
		// The tutorial always ends on the main menu.
		loadLevel("Syvolix-4-MainMenu");
	}

	//-----------------------------------------------------
	public void loadLevel(string name)
	{
		loadMat.SetFloat("_Cutoff",1);
		loader.enabled = true;
		// Unused assets are released and garbage collected while the overlay is already enabled,
		// before the load starts.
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
			// For example, progress 0.8 gives _Cutoff 0.2.
			loadMat.SetFloat("_Cutoff",1-async.progress);
			yield return null;
		}
	}
	
	//-----------------------------------------------------
	void OnDestroy()
	{
		// Clearing the static reference makes getInstance return null after this screen is
		// destroyed.
		instance = null;
	}
}
