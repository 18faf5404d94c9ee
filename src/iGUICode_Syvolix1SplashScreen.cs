using UnityEngine;
using iGUI;

public class iGUICode_Syvolix1SplashScreen : MonoBehaviour {

	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUIRoot root1;

	//-----------------------------------------------------
	static iGUICode_Syvolix1SplashScreen instance;
	
	//-----------------------------------------------------
	void Awake()
	{
		instance = this;
	}
		
	//-----------------------------------------------------
	public static iGUICode_Syvolix1SplashScreen getInstance()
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
		iGUIRoot.setAllRootDpiScale(androidCondW.dpiScale);
	}

	//-----------------------------------------------------
	void OnDestroy()
	{
		instance = null;
	}
}
