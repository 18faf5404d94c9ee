/*
 * Prepares the app on launch and hands off to the first real screen. root1_Init starts the QR
 * scanner, subscribes the static onScannerMessage handler and runs the Inicia coroutine. Inicia
 * copies bundled data on first run, loads the collection list into SyvolixContent, flags
 * collections that have newer server data and saves the list again. The next scene is chosen from
 * the mostraQualcomm preference, which the About screen writes. Unlike the other screens, this one
 * has no loader overlay and loads scenes directly.
 */
using UnityEngine;
using System.Collections;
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
	public void root1_Init (iGUIRoot caller) {

		EasyCodeScanner.Initialize();
		// The handler is static and is not removed in OnDestroy. Scans started later from other
		// screens, such as More's QR button, still reach it.
		EasyCodeScanner.OnScannerMessage += onScannerMessage;
		StartCoroutine(Inicia());
	}

	//-----------------------------------------------------
	// The QR scanner's answer: the id of a product of the catalogue being browsed opens it in AR, its
	// model taken as that list's AR button takes it (Public: from the server; Cat menu: from the cache).
	static void onScannerMessage(string id)
	{
		foreach (Producto prod in DorvoraContent.dorvoraProductos)
		{
			// Ids are compared as text. An id that matches no product leaves the current screen as
			// it is.
			if (prod.id_prod.ToString() != id) continue;
			DorvoraContent.productoActual = prod;
			DorvoraContent.loadQR = true;
			// 6 and 0 are the values More's back button maps to the Public and Cat menu screens.
			DorvoraContent.loadFrom = DorvoraContent.isOnline ? 6 : 0;
			DorvoraContent.loadFromAR = 0;
			Application.LoadLevelAsync("Syvolix-7-ProdAR");
			return;
		}
	}

	//-----------------------------------------------------
	// First run: installs the saved list and the demo. Then loads the list, asks the server whether
	// each downloaded catalogue has newer data, and goes on to About (first run) or the Main menu.
	IEnumerator Inicia()
	{
		// A missing saved list marks the first run. Once the list exists, this whole copy is
		// skipped.
		if (!System.IO.File.Exists(SyvolixContent.pathDestiAList))
		{
			WWW llista = new WWW(Url(SyvolixContent.pathOrigAList));
			yield return llista;
			System.IO.File.WriteAllBytes(SyvolixContent.pathDestiAList, llista.bytes);

			WWW demo = new WWW(Url(SyvolixContent.pathOrig));
			yield return demo;
			string carpeta = System.IO.Path.GetDirectoryName(SyvolixContent.pathDesti);
			System.IO.Directory.CreateDirectory(carpeta);
			System.IO.File.WriteAllBytes(SyvolixContent.pathDesti, demo.bytes);
			// The demo archive is unpacked into the same folder it was written to.
			new ICSharpCode.SharpZipLib.Zip.FastZip().ExtractZip(SyvolixContent.pathDesti, carpeta, null);
		}

		WWW desat = new WWW("file://" + SyvolixContent.pathDestiAList);
		yield return desat;
		SyvolixContainer.LoadToSyvolixContent(desat.text);

		foreach (Syvolix item in SyvolixContent.syvolixCollection)
		{
			// Favourites are not checked against the server.
			if (item.is_favorite) continue;
			WWW www = new WWW(Config.Servidor + "/services/getEstructuraUnitatsOnline/" + item.id + "/en/null/null/null/null/null?platform=" + Application.platform);
			yield return www;
			// A failed request leaves show_update as it was.
			if (string.IsNullOrEmpty(www.error))
			{
				DorvoraContainer dades = DorvoraContainer.LoadFromText(www.text);
				// Ordinal comparison goes character by character, so timestamps must share one
				// fixed-width format; otherwise "9" ranks above "10".
				if (string.CompareOrdinal(dades.data_last_update, item.data_last_update) > 0) item.show_update = true;
			}
		}
		// Saving here keeps the show_update flags for later screens.
		SyvolixContainer.SaveFromSyvolixContent(SyvolixContent.pathDestiAList);

		// An unset preference reads as "true", so About is shown until its accept button stores
		// "false".
		if (PlayerPrefs.GetString("mostraQualcomm", "true") == "false")
			Application.LoadLevelAsync("Syvolix-4-MainMenu");
		else
			Application.LoadLevelAsync("Syvolix-2-AboutScreen");
	}

	//-----------------------------------------------------
	static string Url(string path)
	{
		return path.Contains("://") ? path : "file://" + path;
	}

	//-----------------------------------------------------
	void OnDestroy()
	{
		instance = null;
	}
}
