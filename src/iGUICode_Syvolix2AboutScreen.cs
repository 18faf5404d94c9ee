/*
 * Shows the About text and asks the user to accept or quit. root1_Init sizes the text area and its
 * scroll view to the measured height of the text, so the whole text can be scrolled. Accepting
 * stores the mostraQualcomm preference that the splash screen reads, saves settings through
 * SettingApa, and moves to the tutorial through the loader overlay. Refusing closes the
 * application. The static instance lives from Awake to OnDestroy.
 */
using UnityEngine;
using System.Collections;
using iGUI;

public class iGUICode_Syvolix2AboutScreen : MonoBehaviour {
	[HideInInspector]
	public iGUIMyTile myTile2;
	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIContainer container5;
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer container4;
	[HideInInspector]
	public iGUIGradient gradient1;
	[HideInInspector]
	public iGUITextarea textarea1;
	[HideInInspector]
	public iGUIScrollView scrollView1;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIContainer container2;
	[HideInInspector]
	public iGUIButton button2;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUIPanel panel1;
	[HideInInspector]
	public iGUIContainer container1;
	[HideInInspector]
	public iGUIContainer loader;
	[HideInInspector]
	public iGUIRoot root1;


	public Material loadMat;
	//-----------------------------------------------------
	static iGUICode_Syvolix2AboutScreen instance;
	
	//-----------------------------------------------------
	void Awake()
	{
		instance = this;
	}
		
	//-----------------------------------------------------
	public static iGUICode_Syvolix2AboutScreen getInstance()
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
		// For example, a 768x1024 screen gives 0.5 from both ratios.
		androidCondH.dpiScale = (float)Screen.height/2048;

		iGUIRoot.setAllRootDpiScale(androidCondH.dpiScale);
		iGUIRoot.setAllRootDpiScale(androidCondW.dpiScale);
	}

	//-----------------------------------------------------
	public void root1_Init (iGUIRoot caller) {
		
		loadMat.SetFloat("_Cutoff",1);

		GUIContent contentText = new GUIContent(textarea1.value);
		float width = textarea1.rect.width;
		// CalcHeight wraps the text at the area's current width, so a narrower area yields a
		// taller height.
		float heightText = textarea1.style.CalcHeight(contentText, width);
		
		textarea1.setHeight(heightText);
		// Relative area height is turned off before the measured height is applied to the scroll
		// area.
		scrollView1.isAreaHeightRelative = false;

		scrollView1.setAreaHeight(heightText);
	}

	//-----------------------------------------------------
	public void button1_Click (iGUIButton caller) 
	{
		// With "false" stored, the splash screen goes straight to the main menu on later runs.
		PlayerPrefs.SetString("mostraQualcomm","false");
		// A new SettingApa component is added to this object on each press, and then its Save is
		// called.
		SettingApa SA = gameObject.AddComponent<SettingApa>();
		SA.Save();
		loadLevel("Syvolix-3-TutorialScreen");

	}

	//-----------------------------------------------------
	public void button2_Click (iGUIButton caller) 
	{
		// Nothing is stored, so the next start shows this screen again. Application.Quit has no
		// effect in the editor.
		Application.Quit();
	}

	//-----------------------------------------------------
	public void loadLevel(string name)
	{
		loadMat.SetFloat("_Cutoff",1);
		loader.enabled = true;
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
			// For example, progress 0.6 gives _Cutoff 0.4, and a finished load stops the loop.
			loadMat.SetFloat("_Cutoff",1-async.progress);
			yield return null;
		}
	}
	
	//-----------------------------------------------------
	void OnDestroy()
	{
		instance = null;
	}
}
