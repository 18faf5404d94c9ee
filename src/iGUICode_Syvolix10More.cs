/*
 * Drives the More screen. Its buttons open a page from Config, start the QR scanner, ask for a
 * store review, or go to another scene through loadLevel. loadLevel shows the loader overlay, and
 * a coroutine lowers the loader material's _Cutoff as the load advances, so root1_Init resets
 * _Cutoff and hides the overlay when the scene opens. The back button chooses its target from
 * DorvoraContent.loadFrom, a value that other screens also write. Awake sets the static instance
 * and OnDestroy clears it, so getInstance returns null once the screen is gone.
 */
using UnityEngine;
using System.Collections;
using iGUI;

public class iGUICode_Syvolix10More : MonoBehaviour {

	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIButton buttonMenuAtras;
	[HideInInspector]
	public iGUIContainer loader;
	[HideInInspector]
	public iGUIRoot root1;

	public Material loadMat;
	//-----------------------------------------------------
	static iGUICode_Syvolix10More instance;
	
	//-----------------------------------------------------
	void Awake()
	{
		instance = this;
	}
		
	//-----------------------------------------------------
	public static iGUICode_Syvolix10More getInstance()
	{
		return instance;
	}

	//-----------------------------------------------------
	void Start () {

		ScreenScaleCondition androidCondW = new ScreenScaleCondition();
		androidCondW.name = "androidW";
		androidCondW.device = iGUIDevice.Android;
		androidCondW.resolutionCondition = iGUIResolutionCondition.width;
		// The min and max bracket the current width. For example, a 1080-wide screen gives 1079 to
		// 1080 and a scale of 1080/1536 = 0.703125.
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

		// The height ratio is passed first and the width ratio last. On a 1080x1920 screen that is
		// 1920/2048 = 0.9375, then 0.703125.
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
		// The values 0, 1, 2, 4, 6 and 9 each pick a screen to return to. Any other value, such as
		// 3, lands on the main menu just like 4.
		switch(DorvoraContent.loadFrom)
		{
		case 0:
			loadLevel("Syvolix-5-CatMenu");
			break;
		case 1:
			loadLevel("Syvolix-6-ProdDetalleS");
			break;
		case 2:
			DorvoraContent.loadFrom=10;//temporal para el ProductLoader aqui simulamos loadFrom
			loadLevel("Syvolix-7-ProdAR");
			break;
		case 4:
			loadLevel("Syvolix-4-MainMenu");
			break;
		case 6:
			loadLevel("Syvolix-8-Public");
			break;
		case 9:
			loadLevel("Syvolix-9-Search");
			break;
		default:
			loadLevel("Syvolix-4-MainMenu");
			break;
		}
	}

	public void buttonQR_Click (iGUIButton caller)
	{
		// The scan result is handled by the static onScannerMessage that the splash screen
		// subscribed, not by this class.
		EasyCodeScanner.launchScanner( false, "Scanning Syvolix QR...", -1, true);
	}

	//-----------------------------------------------------
	public void buttonMain_Click(iGUIButton caller)
	{
		// Returns early so that pressing Main while already on the main menu does not reload it.
		if (Application.loadedLevelName == "Syvolix-4-MainMenu")
			return;
		loadLevel("Syvolix-4-MainMenu");
	}
	
	//-----------------------------------------------------
	public void buttonMore_Click(iGUIButton caller)
	{
		// The same guard keeps the More button from reloading this screen.
		if (Application.loadedLevelName == "Syvolix-10-More")
			return;
		loadLevel("Syvolix-10-More");
	}
	
	//-----------------------------------------------------

	public void buttonRate_Click(iGUIButton caller)
	{
		EtceteraAndroid.askForReviewNow ("Syvolix review","Do you like this app? Give us a good review...",false);
	}
	
	//-----------------------------------------------------
	public void buttonInfo_Click(iGUIButton caller)
	{
		Application.OpenURL(Config.moreInfo);
	}
	
	//-----------------------------------------------------
	public void buttonContact_Click(iGUIButton caller)
	{
		Application.OpenURL(Config.moreContact);
	}
	
	//-----------------------------------------------------
	public void buttonHelp_Click(iGUIButton caller)
	{
		// The help screen's back button always returns here.
		loadLevel("Syvolix-11-HelpMore");
	}
	
	//-----------------------------------------------------
	public void buttonPrint_Click(iGUIButton caller)
	{
		Application.OpenURL(Config.morePrint);
	}
	
	//-----------------------------------------------------
	public void loadLevel(string name)
	{
		// _Cutoff is reset to 1 and the overlay shown before the load begins, and unused assets
		// are released and garbage collected first.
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
		// Each frame sets _Cutoff to 1 minus progress until the load reports done. For example,
		// progress 0.25 gives 0.75.
		while (!async.isDone)
		{			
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
