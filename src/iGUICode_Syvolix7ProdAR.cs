/*
 * Runs the GUI for an augmented-reality product view. Button, init and slider callbacks show or
 * hide panels, swap button backgrounds between On/Off texture pairs, and set static flags and
 * values on DorvoraContentAR for other code to act on. A static instance is set in Awake and
 * cleared in OnDestroy. Scene changes go through loadLevel, which shows the loader and sets
 * loadMat's _Cutoff from the async load progress. Update uses the same material to show download
 * progress read from DorvoraContentAR.porcientodescarga.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using iGUI;

public class iGUICode_Syvolix7ProdAR : MonoBehaviour
{
	[HideInInspector] public iGUIButton buttonTakeMarker;
	[HideInInspector] public iGUIContainer containerUserTracker;
	[HideInInspector] public iGUIButton buttonHelpMarker;
	[HideInInspector] public iGUIContainer containerHelpMarker;
	[HideInInspector] public iGUIImage image3;
	[HideInInspector] public iGUIContainer container5;
	[HideInInspector] public iGUILabel label3;
	[HideInInspector] public iGUILabel label2;
	[HideInInspector] public iGUIIntHorizontalSlider intHorizontalSlider1;
	[HideInInspector] public iGUIFloatHorizontalSlider floatHorizontalSlider1;
	[HideInInspector] public iGUIImage image2;
	[HideInInspector] public iGUIContainer containerRepeat;
	[HideInInspector] public iGUIButton buttonConfig;
	[HideInInspector] public iGUIButton buttonRepeat;
	[HideInInspector] public iGUIButton buttonFlash;
	[HideInInspector] public iGUIButton buttonAxis;
	[HideInInspector] public iGUIButton buttonMarker;
	[HideInInspector] public iGUIButton buttonCancel;
	[HideInInspector] public iGUIButton button2;
	[HideInInspector] public iGUIButton buttonFons;
	[HideInInspector] public iGUIImage imagefondocaptura;
	[HideInInspector] public iGUIContainer descargaMod;
	[HideInInspector] public iGUIImage image1;
	[HideInInspector] public iGUIButton buttonReset;
	[HideInInspector] public iGUILoadingIndicator loadingIndicator1;
	[HideInInspector] public iGUIContainer containerCapturing;
	[HideInInspector] public iGUIButton buttonCamera;
	[HideInInspector] public iGUIButton buttonShow;
	[HideInInspector] public iGUIButton buttonScale;
	[HideInInspector] public iGUIButton buttonRotate;
	[HideInInspector] public iGUIImage marcoBotones;
	[HideInInspector] public iGUIButton buttonMove;
	[HideInInspector] public iGUIButton buttonMenuAtras;
	[HideInInspector] public iGUILabel label1;
	[HideInInspector] public iGUIButton buttonAR;
	[HideInInspector] public iGUIContainer container2;
	[HideInInspector] public iGUIContainer container3;
	[HideInInspector] public iGUIContainer container4;
	[HideInInspector] public iGUIButton buttonQR;
	[HideInInspector] public iGUIButton buttonMain;
	[HideInInspector] public iGUIButton buttonMore;
	[HideInInspector] public iGUIContainer loader;
	[HideInInspector] public iGUIRoot root1;
	public Material loadMat;
	/// <summary>
	/// The click handlers compare style.normal.background by reference against these textures, so
	/// the texture a button currently shows is its toggle state. Each On texture must be a
	/// different asset from its Off partner.
	/// </summary>
	public Texture2D moveOn;
	public Texture2D moveOff;
	public Texture2D rotateOn;
	public Texture2D rotateOff;
	public Texture2D scaleOn;
	public Texture2D scaleOff;
	public Texture2D showOn;
	public Texture2D showOff;
	public Texture2D resetOn;
	public Texture2D resetOff;
	public Texture2D configOn;
	public Texture2D configOff;
	public Texture2D repeatOn;
	public Texture2D repeatOff;
	public Texture2D flashOn;
	public Texture2D flashOff;
	public Texture2D axisOn;
	public Texture2D axisOff;
	public Texture2D markerOn;
	public Texture2D markerOff;
	public Texture2D cancelOn;
	public Texture2D cancelOff;
	/// <summary>
	/// Its collider is turned off while a slider is dragged and turned back on at drag end or on a
	/// background tap. The model needs a collider, or those handlers throw.
	/// </summary>
	public GameObject model;

	/// <summary>
	/// Awake overwrites this, so the last instance to wake wins. OnDestroy resets it to null, so
	/// getInstance returns null once the scene is unloaded.
	/// </summary>
	private static iGUICode_Syvolix7ProdAR instance;
	
	private void Awake() {
		instance = this;
	}
	
	public static iGUICode_Syvolix7ProdAR getInstance() {
		return instance;
	}
	private void Start()
	{
		// Both conditions cover only the current screen size (min is one pixel less, max is the
		// size itself). Only their dpiScale values are passed on, height first and then width. For
		// example, a 768x1024 screen gives 768/1536 = 0.5 and 1024/2048 = 0.5.
		ScreenScaleCondition androidHeight = new ScreenScaleCondition();
		ScreenScaleCondition androidWidth = new ScreenScaleCondition();
		androidWidth.name = "androidW";
		androidWidth.device = iGUIDevice.Android;
		androidWidth.resolutionCondition = iGUIResolutionCondition.width;
		androidWidth.min = Screen.width - 1;
		androidWidth.max = Screen.width;
		androidWidth.dpiScale = Screen.width / 1536f;
		
		androidHeight.name = "androidH";
		androidHeight.device = iGUIDevice.Android;
		androidHeight.resolutionCondition = iGUIResolutionCondition.height;
		androidHeight.min = Screen.height - 1;
		androidHeight.max = Screen.height;
		androidHeight.dpiScale = Screen.height / 2048f;

		iGUIRoot.setAllRootDpiScale(androidHeight.dpiScale);	
		iGUIRoot.setAllRootDpiScale(androidWidth.dpiScale);	
	}
	public void root1_Init(iGUIRoot caller)
	{
		// A cutoff of 1.0 matches the hidden loader. loadLevel later lowers the cutoff as loading
		// progresses.
		loadMat.SetFloat("_Cutoff", 1.0f);
		loader.enabled = false;
		
		// Only the two iPhone values get restyled. "Ipad" and any other value keep the default
		// styles. The refresh that follows applies these changes.
		switch(DeviceInfo.device)
		{
			case "Iphone":	
			case "Iphone5":
				buttonAR.setCustomStyle("buttonFichaIphone");
				buttonMenuAtras.setCustomStyle("buttonVolverIphone");
				buttonMenuAtras.setX(0.025f);
				break;
			case "Ipad":
				break;
		}
		
		root1.refresh();
			
		ApagaButtons();
		
		label1.label.text = DorvoraContent.productoActual.titulo;
		// Long titles are cut to the limit and "..." is added. For example, with a limit of 20, a
		// 25-character title becomes 20 characters plus "...", 23 in total.
		if(label1.label.text.Length>Config.maxSizeLabelTitle)
		{
			label1.label.text = label1.label.text.Substring(0,Config.maxSizeLabelTitle)+"...";
		}
		
		// This flag and the ten-second Invoke work as a pair. AmagaMenuGeneral hides the menu only
		// if the flag is still true, and a tap handled by buttonFons clears it first.
		DorvoraContentAR.firstTimeAmagaMenu = true;
		Invoke("AmagaMenuGeneral",10f);
		string url = String.Empty;
		// loadQR picks the qr statistics path over the modelo path. It is reset to false here, so
		// only the first entry after a QR scan counts as qr.
		if(DorvoraContent.loadQR == true)
		{
			url =Config.Servidor+"/estadis/qr/?id_unitat_o_cat="+DorvoraContent.productoActual.id_prod+"&platform="+Application.platform+"&resolucion="+Screen.currentResolution.width+"-"+Screen.currentResolution.height+"&so="+SystemInfo.operatingSystem+"&devuid="+SystemInfo.deviceUniqueIdentifier+"&devmodel="+SystemInfo.deviceModel+"&app=syvolix";
			DorvoraContent.loadQR = false;
		}
		else
		{
			url =Config.Servidor+"/estadis/modelo/?id_unitat_o_cat="+DorvoraContent.productoActual.id_prod+"&platform="+Application.platform+"&resolucion="+Screen.currentResolution.width+"-"+Screen.currentResolution.height+"&so="+SystemInfo.operatingSystem+"&devuid="+SystemInfo.deviceUniqueIdentifier+"&devmodel="+SystemInfo.deviceModel+"&app=syvolix";
		}


		// Only spaces are replaced, for example in the operating-system string. The WWW request
		// starts when it is constructed, and its response is not read here.
		url = url.Replace(" ","_");
		WWW estadis = new WWW(url);
	}
	
	public void buttonMenuAtras_Click(iGUIButton caller)
	{
		// Trackables are disabled and every object tagged "aparentia" is destroyed before the
		// scene changes. loadFromAR picks the target scene: 0 goes to a different scene online and
		// offline, 1 and 2 go to the same scenes either way, and any other value loads nothing.
		QCARRuntimeUtilities.ForceDisableTrackables();
		
		GameObject[] objectos = GameObject.FindGameObjectsWithTag("aparentia");                 
		foreach (GameObject objeto in objectos) { 
			Destroy(objeto); 
		} 
		
		if(DorvoraContent.isOnline){
			if(DorvoraContent.loadFromAR == 0){
				loadLevel("Syvolix-8-Public");
			}		
			if(DorvoraContent.loadFromAR == 1){
				loadLevel("Syvolix-6-ProdDetalleS");	
			}	
			if(DorvoraContent.loadFromAR == 2){
				loadLevel("Syvolix-9-Search");	
			}
		}
		else{
			if(DorvoraContent.loadFromAR == 0){
				loadLevel("Syvolix-5-CatMenu");
			}		
			if(DorvoraContent.loadFromAR == 1){
				loadLevel("Syvolix-6-ProdDetalleS");	
			}	
			if(DorvoraContent.loadFromAR == 2){
				loadLevel("Syvolix-9-Search");	
			}
		}
	}
	
	public void buttonAR_Click(iGUIButton caller)
	{
		QCARRuntimeUtilities.ForceDisableTrackables();
		
		GameObject[] objectos = GameObject.FindGameObjectsWithTag("aparentia");                 
		foreach (GameObject objeto in objectos) { 
			Destroy(objeto); 
		} 
		
		loadLevel("Syvolix-6-ProdDetalleS");
	}
	public void buttonCamera_Click(iGUIButton caller)
	{
		// Turning off the GUI before capture keeps it out of the screenshot. One second later,
		// MostraBotonsIPregunta saves the file to the gallery and turns the GUI back on.
		containerCapturing.enabled = false;
		root1.enabled = false;
		CridaRetardadaDesaImatge();
		Invoke("MostraBotonsIPregunta", 1f); 
	}
	
	public void CridaRetardadaDesaImatge()
	{
		// CaptureScreenshot gets only the GUID file name. ARFotoName stores the full
		// persistentDataPath path, which is what the gallery save reads.
		string imageName = System.Guid.NewGuid()+".png";
		DorvoraContentAR.ARFotoName = Application.persistentDataPath+"/"+imageName;
		
		StartCoroutine(DesaImatge(imageName));
	}
	public IEnumerator DesaImatge(string tempName) {
	 	containerCapturing.enabled = false;
		root1.enabled = false;
		// Waiting one frame lets a frame draw without the GUI before the capture is requested.
		yield return null;
		
		Application.CaptureScreenshot(tempName);
	}
	
	public void MostraBotonsIPregunta() 
	{
		EtceteraAndroid.saveImageToGallery(DorvoraContentAR.ARFotoName, "Syvolix");
		root1.enabled = true;
		
		EtceteraAndroid.showAlert("Image saved in Gallery", "Do you want to send it by email?", "Yes", "No");
	}
	public void loadingIndicator1_Init(iGUILoadingIndicator caller)
	{
		caller.label.text = "Capturing...\n Don't move until \n menu appears again.";
	}
	public void buttonReset_Click(iGUIButton caller)
	{
		// Sets the reset flag and returns the config and repeat buttons to their Off textures. It
		// also hides the repeat panel, sets both sliders and the count label to zero, and closes
		// the config buttons.
		DorvoraContentAR.reset = true;
		buttonConfig.style.normal.background = configOff;
		
		buttonRepeat.style.normal.background = repeatOff;
		containerRepeat.enabled = false;
		label2.label.text = "NUMBER: 0";
		intHorizontalSlider1.value = 0;
		floatHorizontalSlider1.value = 0f;
		
		AmagaConfig();
		root1.refresh();
	}
	
	public void buttonShow_Click(iGUIButton caller)
	{
        // With showOn as the background, the menu is hidden. The button then slides up to y=430
        // over 0.4 s, and MostraMenu is invoked after the same 0.4 s so the panels appear when the
        // slide ends. Otherwise the panels are hidden at once and the button slides down to y=696.
        if(caller.style.normal.background == showOn)
		{
			caller.style.normal.background = showOff;
			caller.moveTo(new Rect(0.05f,430,230,190),0.4f);
			Invoke("MostraMenu",0.4f);
		}
		else
		{
			ApagaButtons();
			AmagaMenu();
			caller.style.normal.background = showOn;
			caller.moveTo(new Rect(0.05f,696,230,190),0.4f);
		}
	}
	public void AmagaMenu()
	{		
		container2.enabled = false;
		buttonReset.enabled = false;
		container3.enabled = false;
	}
	public void MostraMenu()
	{
		container2.enabled = true;		
		buttonReset.enabled = true;
		container3.enabled = true;
	}
	/// <summary>
	/// Hides the button frame and sets the move, rotate, scale and reset buttons to their Off
	/// textures.
	/// </summary>
	public void ApagaButtons()
	{
		marcoBotones.enabled = false;
		
		buttonMove.style.normal.background = moveOff;
		buttonRotate.style.normal.background = rotateOff;
		buttonScale.style.normal.background = scaleOff;
		buttonReset.style.normal.background = resetOff;	
	}
	
	public void buttonQR_Click(iGUIButton caller)
	{
		QCARRuntimeUtilities.ForceDisableTrackables();
		EasyCodeScanner.launchScanner( false, "Scanning Syvolix QR...",  -1, true);
	}	
	
	public void buttonMain_Click(iGUIButton caller)
	{
		QCARRuntimeUtilities.ForceDisableTrackables();
		
		// Trackables are disabled even when the main menu is already loaded and nothing else
		// happens.
		if(Application.loadedLevelName =="Syvolix-4-MainMenu")
		{
			
		}else{
			loadLevel("Syvolix-4-MainMenu");
		}
	}
	public void buttonMore_Click(iGUIButton caller)
	{
		QCARRuntimeUtilities.ForceDisableTrackables();
		
		if(Application.loadedLevelName =="Syvolix-10-More")
		{
			
		}else{
			
			// loadFrom is set before the scene load starts.
			DorvoraContent.loadFrom = 2;
			loadLevel("Syvolix-10-More");
		}
	}
	public void loadLevel(string name)
    {
		// The loader appears at cutoff 1.0. Unused assets are unloaded and a collection runs
		// before the async load begins. The coroutine then lowers the cutoff each frame; for
		// example, progress 0.25 gives 0.75.
		loadMat.SetFloat("_Cutoff", 1.0f);
		loader.enabled = true;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
        AsyncOperation async = Application.LoadLevelAsync(name);
		StartCoroutine(loadLevelAsync(async));
    }
	private IEnumerator loadLevelAsync(AsyncOperation async) 
	{
		while (!async.isDone) {
			
			loadMat.SetFloat("_Cutoff", 1.0f-async.progress);
			yield return null;	
		}
	}
	
	public void descargaMod_Init(iGUIContainer caller)
	{
		if(DorvoraContent.isOnline){//Load screen
			// The download panel is shown only when online and the progress is exactly 0.0.
			if(DorvoraContentAR.porcientodescarga == 0.0f)
			{
				descargaMod.enabled = true;
				loadMat.SetFloat("_Cutoff", 1.0f-DorvoraContentAR.porcientodescarga);
			}
		}
	}
	
	void Update ()
	{
		// Below 0.97, a visible panel follows the progress; for example, 0.4 gives a cutoff of
		// 0.6. At 0.97 or above, the panel is hidden on every frame.
		if (DorvoraContentAR.porcientodescarga < 0.97f) {
			if (descargaMod.enabled) {	
				loadMat.SetFloat ("_Cutoff", 1.0f - DorvoraContentAR.porcientodescarga);
			}
		}
		else
			descargaMod.enabled = false;
	}
	
	void OnDestroy()
    {
		instance = null;
	}
	
    public void buttonConfig_Click(iGUIButton caller)
	{
		// MostraConfig shows the repeat panel only if repeat is already on. The Off branch hides
		// the buttons and the panel.
		if(caller.style.normal.background == configOff)
		{
			caller.style.normal.background = configOn;
			MostraConfig();
		}
		else
		{
			AmagaConfig();
			caller.style.normal.background = configOff;
		}
	}
	public void AmagaConfig()
	{
		containerRepeat.enabled = false;
		buttonRepeat.enabled = false;
		buttonFlash.enabled = false;
		buttonAxis.enabled = false;
		buttonMarker.enabled = false;
	}
	public void MostraConfig()
	{
		buttonRepeat.enabled = true;
		buttonFlash.enabled = true;
		buttonAxis.enabled = true;
		buttonMarker.enabled = true;
		
		if(DorvoraContentAR.repeat){
			containerRepeat.enabled = true;
		}
		else
		{
			containerRepeat.enabled = false;
		}
	}	
	
	public void buttonRepeat_Click(iGUIButton caller)
	{
		// Turning repeat on sets updateRepeat to true, and turning it off sets it to false, along
		// with the panel and texture.
		if(!DorvoraContentAR.repeat)
		{		
			containerRepeat.enabled = true;
			DorvoraContentAR.repeat = true;
			DorvoraContentAR.updateRepeat = true;
			caller.style.normal.background = repeatOn;
		}
		else{
			DorvoraContentAR.repeat = false;
			containerRepeat.enabled = false;
			DorvoraContentAR.updateRepeat = false;
			caller.style.normal.background = repeatOff;
		}
	
	}
	
	public void intHorizontalSlider1_ValueChange(iGUIIntHorizontalSlider caller)
	{
		// The collider is turned off here as well, since a value change can come without a drag;
		// intHorizontalSlider1_DragEnd turns it back on. Each change sets updateRepeat to true.
		model.collider.enabled = false;
		DorvoraContentAR.numrepeat = caller.value;
		DorvoraContentAR.updateRepeat = true;		
		label2.label.text = "NUMBER: "+caller.value;
	}	
	
	public void floatHorizontalSlider1_ValueChange(iGUIFloatHorizontalSlider caller)
	{
		// Stores the slider value as the repeat distance and sets updateRepeat to true.
		DorvoraContentAR.distancerepeat = caller.value;
		DorvoraContentAR.updateRepeat = true;		
	}
	
	public void floatHorizontalSlider1_DragStart(iGUIFloatHorizontalSlider caller)
	{
		// The collider stays off from drag start to the matching DragEnd.
		model.collider.enabled = false;
	}
	
	public void intHorizontalSlider1_DragStart(iGUIIntHorizontalSlider caller)
	{
		model.collider.enabled = false;
	}
	public void intHorizontalSlider1_DragEnd(iGUIIntHorizontalSlider caller)
	{
		model.collider.enabled = true;
	}
	
	public void floatHorizontalSlider1_DragEnd(iGUIFloatHorizontalSlider caller)
	{
		model.collider.enabled = true;
	}
	public void buttonFlash_Click(iGUIButton caller)
	{
		// Keeps the flash flag, the button texture and the camera torch in step.
		if(!DorvoraContentAR.flash)
		{
			caller.style.normal.background = flashOn;
			DorvoraContentAR.flash = true;
			
			CameraDevice.Instance.SetFlashTorchMode(true);
		}else{
			caller.style.normal.background = flashOff;
			DorvoraContentAR.flash = false;
			CameraDevice.Instance.SetFlashTorchMode(false);
		}
	}
	public void buttonAxis_Click(iGUIButton caller)
	{
		// Only ever sets axis to true; a second click does nothing.
		if(!DorvoraContentAR.axis)
		{
			DorvoraContentAR.axis = true;
		}
	}
	
	public void buttonFons_Click(iGUIButton caller)
	{		
		model.collider.enabled = true;
		// Only single-touch taps act, though the collider is turned on for every tap. Both
		// branches trigger autofocus. While a user tracker is being created, nothing else happens.
		// Otherwise the pending auto-hide is cancelled, config is closed, and container2 and
		// container3 switch according to showMenu.
		if(Input.touchCount == 1)
		{
			if(DorvoraContentAR.creatingUserTracker)
			{
				CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
			}
			else
			{
				CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
				DorvoraContentAR.firstTimeAmagaMenu = false;
				if(DorvoraContentAR.showMenu)
				{
					AmagaConfig();
					buttonConfig.style.normal.background = configOff;
					model.collider.enabled = true;
					container3.enabled = false;
					container2.enabled = false;
					DorvoraContentAR.showMenu = false;
				}
				else
				{
					AmagaConfig();
					buttonConfig.style.normal.background = configOff;
					model.collider.enabled = true;
					container3.enabled = true;
					container2.enabled = true;
					DorvoraContentAR.showMenu = true;
				}
			}
		}
	}
	
	public void AmagaMenuGeneral()
	{
		// Runs ten seconds after init. It hides the menu only if no background tap has cleared the
		// flag by then.
		if(DorvoraContentAR.firstTimeAmagaMenu){
			container3.enabled = false;
			container2.enabled = false;	
			DorvoraContentAR.showMenu = false;	
		}	
	}
	
	public void buttonMarker_Click(iGUIButton caller)
	{
		// Starts the user-marker steps. This click shows the help panel. buttonHelpMarker then
		// sets startUserTracker and shows the tracker panel. buttonTakeMarker requests an image,
		// and buttonCancel sets cancelUserTracker and shows container4 again.
		DorvoraContentAR.creatingUserTracker = true;
		container3.enabled = false;
		container2.enabled = false;
		DorvoraContentAR.showMenu = false;		
		container4.enabled = false;
		MostraAjudaUserMarker();
	}
	
	public void buttonCancel_Click(iGUIButton caller)
	{
		DorvoraContentAR.cancelUserTracker = true;
		containerUserTracker.enabled = false;
		container4.enabled = true;
	}
	
	private void MostraAjudaUserMarker()
	{
		containerHelpMarker.enabled = true;
	}
	
    public void buttonHelpMarker_Click(iGUIButton caller)
    {
        containerHelpMarker.enabled = false;
		DorvoraContentAR.startUserTracker = true;
		containerUserTracker.enabled = true;
    }
	
	public void buttonTakeMarker_Click(iGUIButton caller)
	{
		// A take request counts only while creatingUserTracker is set.
		if(DorvoraContentAR.creatingUserTracker)
		{
			DorvoraContentAR.takeImageUserTracker = true;
		}
	}
}
