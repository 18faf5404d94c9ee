/*
 * Drives the product detail scene for the product already chosen in shared state. On init it shows
 * the title and turns the HTML description into rich text sized to fit the scroll area. It also
 * sends a statistics request and shows the photo: the preloaded texture when offline, or a
 * download with a loading indicator when online. Buttons navigate through loadLevel, where the
 * back target depends on loadFrom, and the loader material is animated while the level loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;

/// <summary>
/// Summary description for iGUICode_Syvolix6ProdDetalleS
/// </summary>
public class iGUICode_Syvolix6ProdDetalleS : MonoBehaviour
{
	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIButton buttonMenuAtras;
	[HideInInspector]
	public iGUILoadingIndicator loadingIndicatorImatgeDetall;
	[HideInInspector]
	public iGUITextarea textarea1;
	[HideInInspector]
	public iGUIScrollView scrollView1;
	[HideInInspector]
	public iGUIButton button1;
	[HideInInspector]
	public iGUIImage image3;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIContainer container8;
	[HideInInspector]
	public iGUIContainer container7;
	[HideInInspector]
	public iGUIButton buttonAR;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIImage imageLGray;
	[HideInInspector]
	public iGUIImageWithShader imageLRed;
	[HideInInspector]
	public iGUIImage imageL_A;
	[HideInInspector]
	public iGUIContainer loader;
	[HideInInspector]
	public iGUIContainer container3;
	[HideInInspector]
	public iGUIButton buttonQR;
	[HideInInspector]
	public iGUIButton buttonMain;
	[HideInInspector]
	public iGUIButton buttonMore;
	[HideInInspector]
	public iGUIRoot root1;
	public Material loadMat;
	public Texture2D bg_non_image;

	static iGUICode_Syvolix6ProdDetalleS instance;

	void Awake()
	{
		instance = this;
	}

	public static iGUICode_Syvolix6ProdDetalleS getInstance()
	{
		return instance;
	}

	// Use this for initialization

	void Start()
	{
		// Uses the same 1536 x 2048 design-space scaling as the category menu; e.g. a
		// 1536-pixel-wide screen gives a scale of 1.
		ScreenScaleCondition androidH = new ScreenScaleCondition();
		ScreenScaleCondition androidW = new ScreenScaleCondition();
		androidW.name = "androidW";
		androidW.device = iGUIDevice.Android;
		androidW.resolutionCondition = iGUIResolutionCondition.width;
		androidW.min = Screen.width - 1;
		androidW.max = Screen.width;
		androidW.dpiScale = Screen.width / 1536f;
		androidH.name = "androidH";
		androidH.device = iGUIDevice.Android;
		androidH.resolutionCondition = iGUIResolutionCondition.height;
		androidH.min = Screen.height - 1;
		androidH.max = Screen.height;
		androidH.dpiScale = Screen.height / 2048f;
		iGUIRoot.setAllRootDpiScale(androidH.dpiScale);
		iGUIRoot.setAllRootDpiScale(androidW.dpiScale);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
	}

	/// <summary>
	/// Requires productoActual to be set, since every step below reads it.
	/// </summary>
	public void root1_Init(iGUIRoot caller)
	{
		loadMat.SetFloat("_Cutoff", 1);
		loader.enabled = false;
		label1.label.text = DorvoraContent.productoActual.titulo;
		if (label1.label.text.Length > Config.maxSizeLabelTitle) label1.label.text = label1.label.text.Substring(0, Config.maxSizeLabelTitle) + "...";
		string descripcio = DorvoraContent.productoActual.descripcion;
		// Maps paragraph and line-break tags to newlines and strong/em to the <b>/<i> rich text
		// tags; any other tags pass through unchanged. E.g. "<p>A <strong>B</strong></p>" becomes
		// "A <b>B</b>\n".
		descripcio = descripcio.Replace("<p>", string.Empty);
		descripcio = descripcio.Replace("</p>", "\n");
		descripcio = descripcio.Replace("<br>", "\n");
		descripcio = descripcio.Replace("<br />", "\n");
		descripcio = descripcio.Replace("&nbsp;", " ");
		descripcio = descripcio.Replace("<strong>", "<b>");
		descripcio = descripcio.Replace("</strong>", "</b>");
		descripcio = descripcio.Replace("<em>", "<i>");
		descripcio = descripcio.Replace("</em>", "</i>");

		// The trailing newlines add space below the text. CalcHeight then measures the padded text
		// at the area's current width, and both the textarea and the fixed scroll area height take
		// that value.
		textarea1.value = descripcio + "\n\n\n\n\n";
		GUIContent content = new GUIContent(textarea1.value);
		float width = textarea1.rect.width;
		float height = textarea1.style.CalcHeight(content, width);
		textarea1.setHeight(height);
		scrollView1.isAreaHeightRelative = false;
		scrollView1.setAreaHeight(height);

		//Estadístiques		
		string ruta = Config.Servidor + "/estadis/ficha/?id_unitat_o_cat=" + DorvoraContent.productoActual.id_prod.ToString() + "&platform=" + Application.platform + "&resolucion=" + Screen.currentResolution.width.ToString() + "-" + Screen.currentResolution.height.ToString() + "&so=" + SystemInfo.operatingSystem + "&devuid=" + SystemInfo.deviceUniqueIdentifier + "&devmodel=" + SystemInfo.deviceModel + "&app=syvolix";
		// Spaces in values such as the OS string become underscores, so the query string has none;
		// the request is created and not waited on.
		ruta = ruta.Replace(" ", "_");
		WWW estadis = new WWW(ruta);

		// The category menu sets isOnline false, so products opened from it use
		// fotoProductoActual.
		if (!DorvoraContent.isOnline)
		{
			loadingIndicatorImatgeDetall.enabled = false;
			image2.image = DorvoraContent.fotoProductoActual;
		}
		else
		{
			loadingIndicatorImatgeDetall.enabled = true;
			string url = null;
			if (DorvoraContent.productoActual.foto_producto == null) { url = null; } else { url = DorvoraContent.productoActual.foto_producto.Trim(); }
			StartCoroutine(LoadFoto(url, image2));
		}

	}

	/// <summary>
	/// Downloads into myImage, falls back to bg_non_image on a null path or an error, and hides the
	/// loading indicator on every path.
	/// </summary>
	IEnumerator LoadFoto(string pathDesti, iGUIImage myImage)
	{
		if (pathDesti != null)
		{
			WWW wwwimage = new WWW(pathDesti);
			yield return wwwimage;
			if (string.IsNullOrEmpty(wwwimage.error))
			{
				Texture2D textura = wwwimage.texture;
				textura.Compress(true);
				myImage.image = textura;
			}
			else
			{
				myImage.image = bg_non_image;
			}
		}
		else
		{
			myImage.image = bg_non_image;
		}
		Resources.UnloadUnusedAssets();
		loadingIndicatorImatgeDetall.enabled = false;
	}

	public void buttonMenuAtras_Click(iGUIButton caller)
	{
		// loadFrom records which scene opened this one: 0 and 2 return to the category menu, 9
		// returns to search, and any other value goes to the public scene.
		switch (DorvoraContent.loadFrom)
		{
			case 0: case 2: loadLevel("Syvolix-5-CatMenu"); break;
			case 9: loadLevel("Syvolix-9-Search"); break;
			default: loadLevel("Syvolix-8-Public"); break;
		}
	}

	public void button1_Click(iGUIButton caller)
	{
		// An empty URL falls back to a fixed catalogue address.
		if (DorvoraContent.productoActual.URL != string.Empty)
		{
			Application.OpenURL(DorvoraContent.productoActual.URL.ToString());
		}
		else
		{
			Application.OpenURL("http://www.catalogue.example");
		}
	}

	public void buttonAR_Click(iGUIButton caller)
	{
		// loadFromAR 1 marks the AR scene as opened from this detail scene.
		DorvoraContent.loadFromAR = 1;
		loadLevel("Syvolix-7-ProdAR");
	}

	public void buttonQR_Click(iGUIButton caller)
	{
		EasyCodeScanner.launchScanner(false, "Scanning Syvolix QR...", -1, true);
	}

	public void buttonMain_Click(iGUIButton caller)
	{
		if (Application.loadedLevelName == "Syvolix-4-MainMenu")
		{
		}
		else
		{
			loadLevel("Syvolix-4-MainMenu");
		}
	}

	public void buttonMore_Click(iGUIButton caller)
	{
		if (Application.loadedLevelName == "Syvolix-10-More")
		{
		}
		else
		{
			DorvoraContent.loadFrom = 1;
			loadLevel("Syvolix-10-More");
		}
	}

	/// <summary>
	/// Same loader sequence as in the category menu: reset _Cutoff, show the loader, free memory,
	/// start the asynchronous load.
	/// </summary>
	public void loadLevel(string name)
	{
		loadMat.SetFloat("_Cutoff", 1);
		loader.enabled = true;
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		AsyncOperation async = Application.LoadLevelAsync(name);
		StartCoroutine(loadLevelAsync(async));
	}

	private IEnumerator loadLevelAsync(AsyncOperation async)
	{
		while (!async.isDone)
		{
			// _Cutoff falls from 1 toward 0 as progress rises; e.g. progress 0.5 gives 0.5.
			loadMat.SetFloat("_Cutoff", 1 - async.progress);
			yield return null;
		}
	}

	/// <summary>
	/// Tapping image3 does the same as buttonAR.
	/// </summary>
	public void image3_Click(iGUIImage caller)
	{
		DorvoraContent.loadFromAR = 1;
		loadLevel("Syvolix-7-ProdAR");

	}

	/// <summary>
	/// Clears the static reference so getInstance does not return a destroyed object after a scene
	/// change.
	/// </summary>
	void OnDestroy()
	{
		instance = null;
	}
}
