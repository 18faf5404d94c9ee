/*
 * Drives the category browser scene: it builds a scrolling list of the current category's
 * subcategories and products from shared static content, and moves between scenes. Two list boxes
 * take turns: the one at (0,0) is on screen, the other is filled by CarregaItems and slid in, and
 * the outgoing box is emptied after the animation. Row clicks update the shared current category
 * or product first. Scene changes then go through loadLevel, which shows the loader and animates
 * its material while the level loads asynchronously.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using iGUI;

/// <summary>
/// Summary description for iGUICode_Syvolix5CatMenu
/// </summary>
public class iGUICode_Syvolix5CatMenu : MonoBehaviour
{
	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIButton button3;
	[HideInInspector]
	public iGUIButton buttonMenuAtras;
	[HideInInspector]
	public iGUIButton buttonMenuIni;
	[HideInInspector]
	public iGUIListBox listBox;
	[HideInInspector]
	public iGUIListBox listBoxTemp;
	[HideInInspector]
	public iGUIButton button7;
	[HideInInspector]
	public iGUIImage image2;
	[HideInInspector]
	public iGUIButton button6;
	[HideInInspector]
	public iGUIContainer container7;
	[HideInInspector]
	public iGUIButton button2;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIContainer loader;
	[HideInInspector]
	public iGUIRoot rootCat;
	public Material loadMat;
	public Texture2D bg_non_icon;
	public Texture2D bg_non_image;
	public Texture2D bgLinea;
	public Texture2D loadingIcon;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so getInstance returns this scene's menu, or null
	/// once it has been destroyed.
	/// </summary>
	static iGUICode_Syvolix5CatMenu instance;

	void Awake()
	{
		instance = this;
	}

	public static iGUICode_Syvolix5CatMenu getInstance()
	{
		return instance;
	}

	// Use this for initialization

	void Start()
	{
		// Only the dpiScale values of these two conditions are used below, passed to
		// setAllRootDpiScale height first and width second.
		ScreenScaleCondition androidH = new ScreenScaleCondition();
		ScreenScaleCondition androidW = new ScreenScaleCondition();
		androidW.name = "androidW";
		androidW.device = iGUIDevice.Android;
		androidW.resolutionCondition = iGUIResolutionCondition.width;
		androidW.min = Screen.width - 1;
		androidW.max = Screen.width;
		// Both scales map the screen onto a 1536 x 2048 design space; e.g. a 1080-pixel-wide
		// screen gives 1080 / 1536 = 0.703125.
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

	public void rootCat_Init(iGUIRoot caller)
	{
		// The detail scene reads this flag: when it is false, that scene shows the photo preloaded
		// by LoadFoto instead of downloading it.
		DorvoraContent.isOnline = false;
		// _Cutoff 1 is the value loadLevelAsync starts from; the loader stays hidden until
		// loadLevel enables it.
		loadMat.SetFloat("_Cutoff", 1);
		loader.enabled = false;

		listBox.removeAll();
		listBoxTemp.removeAll();
		// At start listBox is the box at (0,0), so it receives the first set of rows.
		CarregaItems(0);

		label1.label.text = DorvoraContent.getNomCategoria(DorvoraContent.categoriaActual);
		if (label1.label.text.Length > Config.maxSizeLabelTitle) label1.label.text = label1.label.text.Substring(0, Config.maxSizeLabelTitle) + "...";
		// The back button is wired here so it runs slideEndarrera, which either steps up one
		// category or leaves the scene.
		buttonMenuAtras.clickCallback = slideEndarrera;

		DorvoraContent.isAllLoaded = true;

	}

	/// <summary>
	/// Rebuilds one list box for the shared categoriaActual: 0 targets listBox and any other value
	/// targets listBoxTemp. The rows are a separator image, then one button per child category
	/// (id_pare equal to the current id), then the product rows. The caller must set
	/// categoriaActual first, because the title and every filter read it.
	/// </summary>
	public void CarregaItems(int lb) //0 carregar llistbox, 1 carregar listboxTemp
	{
		label1.label.text = DorvoraContent.getNomCategoria(DorvoraContent.categoriaActual);
		if (label1.label.text.Length > Config.maxSizeLabelTitle) label1.label.text = label1.label.text.Substring(0, Config.maxSizeLabelTitle) + "...";

		if (lb == 0) { listBox.removeAll(); } else { listBoxTemp.removeAll(); }
		iGUIImage myLinea;
		if (lb == 0) { myLinea = listBox.addElement<iGUIImage>(); } else { myLinea = listBoxTemp.addElement<iGUIImage>(); }
		myLinea.setVariableName("myLinea");
		myLinea.image = bgLinea;
		myLinea.setPositionAndSize(new Rect(0, 0, 1536, 14));
		foreach (Categoria item in DorvoraContent.dorvoraCategorias)
		{
			if (item.id_pare == DorvoraContent.categoriaActual)
			{
				iGUIButton myButton;
				if (lb == 0) { myButton = listBox.addElement<iGUIButton>(); } else { myButton = listBoxTemp.addElement<iGUIButton>(); }
				myButton.setCustomStyle("buttonCategoria");
				myButton.setVariableName(item.id_cat.ToString());
				myButton.userData = item;
				myButton.clickCallback += slideAvant;
				myButton.setPositionAndSize(new Rect(0, 0, 1536, 216));
				// Truncation writes back into the shared Categoria, but it is stable: truncating
				// the shortened name again gives the same string.
				if (item.nom_es.Length > Config.maxSizeLabelRows) item.nom_es = item.nom_es.Substring(0, Config.maxSizeLabelRows) + "...";
				myButton.label = new GUIContent(item.nom_es);
			}
		}
		foreach (Producto item in DorvoraContent.dorvoraProductos)
		{
			// Each matching entry adds a row, so a product that lists the same category twice in
			// categorias_asignadas gets two rows.
			for (int i = 0, c = item.categorias_asignadas.Length; i < c; i++)
			{
				if (item.categorias_asignadas[i] == DorvoraContent.categoriaActual)
				{
					iGUIContainer container1;
					if (lb == 0) { container1 = listBox.addElement<iGUIContainer>(); } else { container1 = listBoxTemp.addElement<iGUIContainer>(); }
					container1.setVariableName("C_A_" + item.id_prod.ToString());
					container1.setPositionAndSize(new Rect(0, 0, 1536, 216));
					container1.layout = iGUILayout.Horizontal;

					iGUIImage image1 = container1.addElement<iGUIImage>();
					image1.setVariableName("I_A_" + item.id_prod.ToString());
					image1.userData = item;
					image1.image = loadingIcon;
					string url = null;
					// Icons are local files under rutaChannel; a null foto_icono leaves url null,
					// which LoadIcon turns into the placeholder.
					if (item.foto_icono == null) { url = null; } else { url = DorvoraContent.rutaChannel + item.foto_icono.Trim(); }
					// Each icon loads in its own coroutine, and the row shows loadingIcon until
					// that coroutine finishes.
					StartCoroutine(LoadIcon(url, image1));
					image1.setPositionAndSize(new Rect(0, 0, 300, 205));

					iGUIButton button1 = container1.addElement<iGUIButton>();
					button1.setVariableName("b" + item.id_prod.ToString());
					button1.userData = item;
					button1.setCustomStyle("buttonProducto");
					button1.clickCallback += cargaDetalle;
					button1.setPositionAndSize(new Rect(0, 0, 1, 216));
					if (item.titulo.Length > Config.maxSizeLabelRows) item.titulo = item.titulo.Substring(0, Config.maxSizeLabelRows) + "...";
					button1.label.text = item.titulo;
					iGUIButton buttonAR = container1.addElement<iGUIButton>();
					buttonAR.setVariableName("bAR" + item.id_prod.ToString());
					buttonAR.userData = item;
					buttonAR.setCustomStyle("buttonProductoAR");
					buttonAR.clickCallback += cargaAR;
					buttonAR.setPositionAndSize(new Rect(0, 0, 312, 216));
					buttonAR.label.text = string.Empty;
				}
			}
		}
		listBox.refreshRect();
		listBoxTemp.refreshRect();
	}

	public IEnumerator LoadIcon(string pathDesti, iGUIImage myImage)
	{
		if (pathDesti != null)
		{
			WWW wwwimage = new WWW("file://" + pathDesti);
			yield return wwwimage;
			if (string.IsNullOrEmpty(wwwimage.error))
			{
				Texture2D textura = wwwimage.texture;
				textura.Compress(true);
				myImage.image = textura;
			}
			else
			{
				myImage.image = bg_non_icon;
			}
			wwwimage.Dispose();
		}
		else
		{
			myImage.image = bg_non_icon;
		}
		// Runs on every path and releases textures that nothing references any more.
		Resources.UnloadUnusedAssets();
	}

	//SLIDE ANIMATIONS

	public void slideAvant(iGUIElement caller)
	{
		// Only category buttons use this callback, so userData is a Categoria here; the clicked
		// category becomes current and its parent becomes categoriaPare before the rows are
		// rebuilt.
		Categoria myCat = (Categoria)caller.userData;
		DorvoraContent.categoriaActual = myCat.id_cat;
		DorvoraContent.categoriaPare = myCat.id_pare;
		float width = listBox.positionAndSize.width;
		float height = listBox.positionAndSize.height;
		float x = listBox.positionAndSize.x;
		float y = listBox.positionAndSize.y;
		// Position (0,0) means listBox is visible; the hidden box is filled and slides in from the
		// right while the visible one leaves to the left.
		if (x == 0 && y == 0)
		{ //listBox1 en posicio 0,0 --> faig slide listBoxTemp
			CarregaItems(1);
			// Screen.width / dpiScale is the screen width in root units; with the 1080-pixel
			// example, 1080 / 0.703125 = 1536, exactly one screen.
			listBox.moveTo(new Rect(0, 0, width, height), new Rect(-Screen.width / rootCat.dpiScale, 0, width, height), 0.5f);
			listBoxTemp.moveTo(new Rect(Screen.width / rootCat.dpiScale, 0, width, height), new Rect(0, 0, width, height), 0.5f);
			// The outgoing box is emptied 0.6 s later, after the 0.5 s slide has ended, so its
			// rows are not removed while still on screen.
			Invoke("esborraItemsLB", 0.6f);
		}
		else
		{ //listBoxTemp en posicio 0,0 --> faig slide listBox1
			CarregaItems(0);
			listBoxTemp.moveTo(new Rect(0, 0, width, height), new Rect(-Screen.width / rootCat.dpiScale, 0, width, height), 0.5f);
			listBox.moveTo(new Rect(Screen.width / rootCat.dpiScale, 0, width, height), new Rect(0, 0, width, height), 0.5f);
			Invoke("esborraItemsLBT", 0.6f);
		}
	}

	public void slideEndarrera(iGUIElement caller)
	{
		// At the entry category there is no level above it, so back leaves for the main menu scene
		// instead of sliding.
		if (DorvoraContent.categoriaActual == DorvoraContent.categoriaInici)
		{
			DorvoraContent.categoriaActual = DorvoraContent.categoriaInici;
			DorvoraContent.categoriaPare = 0;
			loadLevel("Syvolix-4-MainMenu");
		}
		else
		{
			// Steps up one level: the parent becomes current and getPadre supplies that category's
			// parent, so repeated presses walk back toward categoriaInici.
			DorvoraContent.categoriaActual = DorvoraContent.categoriaPare;
			DorvoraContent.categoriaPare = DorvoraContent.getPadre(DorvoraContent.categoriaPare);
			float width = listBox.positionAndSize.width;
			float height = listBox.positionAndSize.height;
			float x = listBox.positionAndSize.x;
			float y = listBox.positionAndSize.y;
			if (x == 0 && y == 0)
			{ //listBox1 en posicio 0,0 --> faig slide listBoxTemp
				CarregaItems(1);
				// Mirror of slideAvant: the visible box leaves to the right and the new one enters
				// from the left.
				listBox.moveTo(new Rect(0, 0, width, height), new Rect(Screen.width / rootCat.dpiScale, 0, width, height), 0.5f);
				listBoxTemp.moveTo(new Rect(-Screen.width / rootCat.dpiScale, 0, width, height), new Rect(0, 0, width, height), 0.5f);
				Invoke("esborraItemsLB", 0.6f);
			}
			else
			{ //listBoxTemp en posicio 0,0 --> faig slide listBox1
				CarregaItems(0);
				listBoxTemp.moveTo(new Rect(0, 0, width, height), new Rect(Screen.width / rootCat.dpiScale, 0, width, height), 0.5f);
				listBox.moveTo(new Rect(-Screen.width / rootCat.dpiScale, 0, width, height), new Rect(0, 0, width, height), 0.5f);
				Invoke("esborraItemsLBT", 0.6f);
			}
		}
	}

	/// <summary>
	/// Called by name through Invoke after a slide.
	/// </summary>
	void esborraItemsLB()
	{
		listBox.removeAll();
	}

	void esborraItemsLBT()
	{
		listBoxTemp.removeAll();
	}

	//END SLIDE ANIMATIONS

	public void cargaDetalle(iGUIElement caller)
	{
		// The clicked row's Producto becomes productoActual, and LoadFoto stores its photo in
		// fotoProductoActual, which the detail scene shows when isOnline is false.
		Producto myProd = (Producto)caller.userData;
		DorvoraContent.productoActual = myProd;
		string url = null;
		if (DorvoraContent.productoActual.foto_producto == null) { url = null; } else { url = DorvoraContent.rutaChannel + DorvoraContent.productoActual.foto_producto.Trim(); }
		StartCoroutine(LoadFoto(url));
		// loadFrom 0 makes the detail scene's back button return to this scene.
		DorvoraContent.loadFrom = 0;
		loadLevel("Syvolix-6-ProdDetalleS");
	}

	/// <summary>
	/// Like LoadIcon, but the texture goes to shared state, and bg_non_image is the fallback for a
	/// null path or a load error.
	/// </summary>
	public IEnumerator LoadFoto(string pathDesti)
	{
		if (pathDesti != null)
		{
			WWW wwwimage = new WWW("file://" + pathDesti);
			yield return wwwimage;
			if (string.IsNullOrEmpty(wwwimage.error))
			{
				Texture2D textura = wwwimage.texture;
				textura.Compress(true);
				DorvoraContent.fotoProductoActual = textura;
			}
			else
			{
				DorvoraContent.fotoProductoActual = bg_non_image;
			}
		}
		else
		{
			DorvoraContent.fotoProductoActual = bg_non_image;
		}
		Resources.UnloadUnusedAssets();
	}

	public void button3_Click(iGUIButton caller)
	{
		DorvoraContent.loadFrom = 0;
		loadLevel("Syvolix-9-Search");
	}

	public void cargaAR(iGUIElement caller)
	{
		Producto myProd = (Producto)caller.userData;
		DorvoraContent.productoActual = myProd;
		string url = null;
		if (DorvoraContent.productoActual.foto_producto == null) { url = null; } else { url = DorvoraContent.rutaChannel + DorvoraContent.productoActual.foto_producto.Trim(); }
		StartCoroutine(LoadFoto(url));
		DorvoraContent.loadFrom = 0;
		// loadFromAR 0 marks the AR scene as opened from this list; the detail scene sets 1
		// instead.
		DorvoraContent.loadFromAR = 0;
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
			DorvoraContent.loadFrom = 0;
			loadLevel("Syvolix-10-More");
		}
	}

	/// <summary>
	/// Shows the loader with _Cutoff at 1 and frees memory. It then starts the asynchronous load
	/// and passes the operation to loadLevelAsync, which animates the progress.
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
			// _Cutoff falls as loading advances: progress 0.25 gives 0.75, and progress 0.9 gives
			// 0.1.
			loadMat.SetFloat("_Cutoff", 1 - async.progress);
			yield return null;
		}
	}


	void OnDestroy()
	{
		instance = null;
	}
}
