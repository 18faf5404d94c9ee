/*
 * Runs a text search against a server and fills a scrolling list box with results. Each result
 * category gets a row, and so does each of its products; a product row holds an icon, a title and
 * an AR button. Editing the text starts CercaIPinta for page 0, which rebuilds the list from
 * scratch. Update raises DorvoraContent.page as the list scrolls and runs CercaIPintaUpdate, which
 * appends rows. Both coroutines set SyvolixContentSearch.isAllLoaded, so iniCatSearch or
 * updateCatSearch draws once and then clears it. State passes between scenes through static
 * DorvoraContent and SyvolixContent, and each scene change goes through loadLevel, which shows the
 * loader while the scene loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using iGUI;


public class iGUICode_Syvolix9Search : MonoBehaviour
{
	
	// ELEMENTS
	
	[HideInInspector]
	public iGUIMyTile myTile2;
	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIButton buttonMenuAtras;
	[HideInInspector]
	public iGUIImage loadingMark;
	[HideInInspector]
	public iGUILoadingIndicator loadingIndicatorMenuOnline;
	[HideInInspector]
	public iGUIContainer loader;
	[HideInInspector]
	public iGUIRoot root1;
	[HideInInspector]
	public iGUIButton buttonDelete;
	[HideInInspector]
	public iGUIImage image1;
	[HideInInspector]
	public iGUIGradient gradient2;
	[HideInInspector]
	public iGUIContainer container5;
	[HideInInspector]
	public iGUITextfield textfield1;
	[HideInInspector]
	public iGUILabel label1;
	[HideInInspector]
	public iGUIListBox listBox;
	public Texture2D favoriteOn;
	public Texture2D bgLinea;
	public Texture2D downloadOn;
	public Texture2D catalogoSearchOn;
	public Texture2D bg_non_icon;
	public Texture2D loadingIcon;
	public Material loadMat;
	


	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so getInstance returns null before Awake and after
	/// this object is destroyed.
	/// </summary>
	private static iGUICode_Syvolix9Search instance;
	#region MonoBehaviour functions

	void Awake() {
		instance = this;
	}
	
	// Use this for initialization
	void Start() {
		// Only the dpiScale of each condition is used: height over 2048 and width over 1536. The
		// width ratio is applied last; for example, a 1080-wide screen gives 1080/1536 ≈ 0.70.
		var screenScaleCondition = new ScreenScaleCondition();
		screenScaleCondition.name = "androidH";
		screenScaleCondition.device = iGUIDevice.Android;
		screenScaleCondition.resolutionCondition = iGUIResolutionCondition.height;
		screenScaleCondition.min = Screen.height-1;
		screenScaleCondition.max = Screen.height;
		screenScaleCondition.dpiScale = Screen.height / 2048f;
		var screenScaleConditionAndroidW = new ScreenScaleCondition();
		screenScaleConditionAndroidW.name = "androidW";
		screenScaleConditionAndroidW.device = iGUIDevice.Android;
		screenScaleConditionAndroidW.resolutionCondition = iGUIResolutionCondition.width;
		screenScaleConditionAndroidW.min = Screen.width-1;
		screenScaleConditionAndroidW.max = Screen.width;
		screenScaleConditionAndroidW.dpiScale = Screen.width / 1536f;
		iGUIRoot.setAllRootDpiScale( screenScaleCondition.dpiScale );
		iGUIRoot.setAllRootDpiScale( screenScaleConditionAndroidW.dpiScale );

	}

	public static iGUICode_Syvolix9Search getInstance() {
		return instance;
	}
	
	#endregion
	
	/// This function is called when the root1 is initialized
	/// root1 is the UI Root for the Hierarchy. initialize it 
	public void root1_Init(iGUIRoot caller) {
		// Starts at page 0 with the loader hidden and _Cutoff at 1, the same value loadLevel sets
		// before a load.
		DorvoraContent.isOnline = true;
		DorvoraContent.page = 0;
		loadMat.SetFloat("_Cutoff", 1);
		loader.enabled = false;
	}
	
	/// This function is called when the buttonMenuAtras is clicked
	public void buttonMenuAtras_Click(iGUIButton caller) {
		// loadFrom records which screen opened this one and picks the scene to go back to. A value
		// other than 6, 4 or 0 leaves the back button doing nothing.
		if(DorvoraContent.loadFrom == 6){
			loadLevel("Syvolix-8-Public");
		}
		if(DorvoraContent.loadFrom == 4){
			loadLevel("Syvolix-4-MainMenu");
		}
		if(DorvoraContent.loadFrom == 0){
			loadLevel("Syvolix-5-CatMenu");
		}
	}
	

	/// This function is called when the buttonDelete is clicked
	public void buttonDelete_Click(iGUIButton caller) {
		textfield1.value = string.Empty;
	}
	
	public void textfield1_Focus(iGUITextfield caller) {
		
		// Clears the field on focus only when the stored search is the literal placeholder
		// "Search".
		if(DorvoraContent.search.Equals("Search")){
			textfield1.value = string.Empty;
		}		
	}

	public void textfield1_Init(iGUITextfield caller) {
		// Clears updateSearch so Update does not fetch a further page at once. A previous real
		// search (not empty and not the placeholder) is restored and run again.
		DorvoraContent.updateSearch =false;
		if(!DorvoraContent.search.Equals( string.Empty ) && !DorvoraContent.search.Equals( "Search" )){
			textfield1.value = DorvoraContent.search;
			StartCoroutine(CercaIPinta(textfield1.value)); 
		}
		
	}
	
	public void textfield1_ValueChange(iGUITextfield caller) {
		// Each edit clears the list and resets to page 0 before the new request. Replies from
		// earlier keystrokes are dropped by the text check in CercaIPinta.
		listBox.removeAll();
		DorvoraContent.search = textfield1.value;
		DorvoraContent.page = 0;
		StartCoroutine(CercaIPinta(textfield1.value)); 
	}
	
	
	private void iniCatSearch(){
		// Draws only after a page-0 reply has set isAllLoaded. Passing 0 makes CarregaItems put
		// the separator line first.
		DorvoraContent.page = 0;
		if (SyvolixContentSearch.isAllLoaded) {
			listBox.removeAll();
			CarregaItems(0);	
			SyvolixContentSearch.isAllLoaded = false;
		}
	}
	
	private void updateCatSearch(){
		// Appends a later page without a separator and clears the flag, so one reply draws one
		// time.
		if (SyvolixContentSearch.isAllLoaded) {		
			CarregaItems(1);	
			SyvolixContentSearch.isAllLoaded = false;
		}
	}
	
	
	
	/// <summary>
	/// lb 0 means a fresh list that starts with the separator image; any other value only appends.
	/// Rows are named C_AT_ plus the category id and C_A_ plus the product id, and existe checks
	/// those names so results that come back again are not drawn twice.
	/// </summary>
	public void CarregaItems(int lb) {
		label1.label.text = "Search";
		if (lb==0){
			iGUIImage imgLinea = listBox.addElement <iGUIImage> ();
			imgLinea.setVariableName("myLinea");
			imgLinea.image = bgLinea;
			imgLinea.setPositionAndSize(new Rect(0,0,1536,14));	
		}
		
		foreach (SyvolixSearch categoria in SyvolixContentSearch.syvolixListSearch)
		{	
			// A category already drawn gets no new row, but its products are still checked below,
			// so new products for it can still be added.
			if (existe("C_AT_"+categoria.id.ToString())){
			}else{
				iGUIContainer menuCategoria = listBox.addElement <iGUIContainer> ();
				menuCategoria.setVariableName ("C_AT_"+categoria.id.ToString());
				menuCategoria.setPositionAndSize(new Rect(0,0,1536,216));
				menuCategoria.layout = iGUILayout.Horizontal;
				
				iGUIButton miCat = menuCategoria.addElement <iGUIButton> ();
				miCat.setCustomStyle("buttonCategoriaSearch");
				miCat.setVariableName(categoria.id.ToString());
				miCat.userData = categoria;
				miCat.setPositionAndSize(new Rect(0,0,1536,216));
				miCat.clickCallback += cargaCatalogoOnline;		
				string nom = categoria.name;
				// For example, if maxSizeLabelRows is 20, a 25-character name becomes its first 20
				// characters plus "...".
				if (categoria.name.Length > Config.maxSizeLabelRows){
					nom = categoria.name.Substring(0,Config.maxSizeLabelRows)+"...";
				}				
				miCat.label = new GUIContent(nom);
				// Only categories whose parent is DorvoraContent.categoriaIniciOnline get the
				// wider left padding and the download and favorite buttons.
				if (categoria.id_pare == DorvoraContent.categoriaIniciOnline){
					miCat.style.padding = new RectOffset (450,0,0,0);
				
					iGUIButton Downloadcat = menuCategoria.addElement <iGUIButton> ();
					bool bdownload = true;
					// If the category is already in the collection as a non-favorite, the download
					// button shows its "On" style and has no callback. Otherwise it calls
					// descargaCatalogo.
					foreach (Syvolix catalogo in SyvolixContent.syvolixCollection)
					{
						if(categoria.id == catalogo.id && catalogo.is_favorite == false)
						{
							Downloadcat.setCustomStyle("buttonDownloadSearchOn");
							Downloadcat.clickCallback = null;	
							bdownload = false;
							break;
						}
					}
					if(bdownload ==  true){
						Downloadcat.setCustomStyle("buttonDownloadSearch");					
						Downloadcat.clickCallback += descargaCatalogo;	
					
					}
					Downloadcat.setVariableName("Down"+categoria.id.ToString());
					Downloadcat.userData = categoria;
					Downloadcat.setPositionAndSize(new Rect(50,0.5f,170,140));
				
					iGUIButton Favcat = menuCategoria.addElement <iGUIButton> ();
					bool bfav = true;
					// Same test for favorites: a category already stored as a favorite shows "On"
					// with no callback, and any other category calls marcaFavorite.
					foreach (Syvolix catalogo in SyvolixContent.syvolixCollection)
					{
						if(categoria.id == catalogo.id && catalogo.is_favorite == true)
						{
							Favcat.setCustomStyle("buttonFavoriteSearchOn");
							Favcat.clickCallback = null;
							bfav = false;
							break;
						}
					}
					if(bfav == true){
						Favcat.setCustomStyle("buttonFavoriteSearch");
						Favcat.clickCallback += marcaFavorite;							
					}
					Favcat.setVariableName("Fav"+categoria.id.ToString());
					Favcat.userData = categoria;
					Favcat.setPositionAndSize(new Rect(250,0.5f,170,140));
				}
			}		
						
			if (categoria.productos.Length > 0){				
				for (int k = 0; k < categoria.productos.Length; k++) {
					Producto product = categoria.productos[k];					
					if (existe("C_A_"+product.id_prod.ToString())){
						continue;
						}else{
							iGUIContainer menuProducto = listBox.addElement <iGUIContainer> ();
							menuProducto.setVariableName ("C_A_"+product.id_prod.ToString());	
							menuProducto.setPositionAndSize(new Rect(0,0,1536,216));
							menuProducto.layout = iGUILayout.Horizontal;
						
							iGUIImage miImage = menuProducto.addElement <iGUIImage> ();
							miImage.setVariableName("I_A_"+product.id_prod.ToString());
							miImage.userData    = product;
							string pathIcon = product.foto_icono.Trim();
							// loadingIcon shows until LoadIcon puts in the downloaded texture, or
							// bg_non_icon if the download fails.
							miImage.image = loadingIcon;
							StartCoroutine(LoadIcon(pathIcon, miImage));
							miImage.setPositionAndSize(new Rect(0,0,300,205));	
							
							
							iGUIButton miProd = menuProducto.addElement <iGUIButton> ();
							miProd.setVariableName("b"+product.id_prod.ToString());
							miProd.userData    = product;
												
							miProd.setCustomStyle("buttonProducto");
							miProd.clickCallback += cargaDetalle;
							miProd.setPositionAndSize(new Rect(0,0,1,216));
							// This shortens titulo on the Producto object itself. That object is
							// the button's userData, so DorvoraContent.productoActual later holds
							// the shortened title.
							if (product.titulo.Length > Config.maxSizeLabelRows){
						 		product.titulo = product.titulo.Substring(0,Config.maxSizeLabelRows)+"...";
						 	}
						 	miProd.label.text = product.titulo;
						 
						 	iGUIButton miAr = menuProducto.addElement <iGUIButton> ();
						 	miAr.setVariableName("bAR"+product.id_prod.ToString());
						 	miAr.userData = product;
						 	miAr.setCustomStyle("buttonProductoAR");
						 	miAr.clickCallback += cargaAR;
						 	miAr.setPositionAndSize(new Rect(0,0,300,203));
						 	miAr.label.text = string.Empty;
						}
				}
			}
		}		
																				
		// Recomputes the list layout once, after all rows have been added.
		listBox.refreshRect();
	}
	
	/// <summary>
	/// Scans every iGUIContainer under the list box for a matching variableName. The cost grows
	/// with the list length and is paid once per category and once per product.
	/// </summary>
	private bool existe(string cat){
		if(listBox.GetComponentsInChildren<iGUIContainer>() != null) {
			iGUIElement[] hijos = listBox.GetComponentsInChildren<iGUIContainer>();
				foreach(iGUIElement child in hijos) {
					string nom  = child.GetComponent <iGUIContainer>().variableName;
					if (nom == cat){
						return true;
					}
				}
		}else{
			return false;
		}
		return false;
	}
	
	
	void Update(){		
		// Page p triggers the next fetch once the scroll goes past 800·(p+1). For example, page 0
		// fetches past 800; page becomes 1, so the next fetch waits for 1600.
		if (listBox.scrollPosition.y > 800*(DorvoraContent.page+1)){
			DorvoraContent.updateSearch = true;
		}			
		if(DorvoraContent.updateSearch == true){			
			// The page is raised before the request so the URL asks for the new page.
			DorvoraContent.page++;
			StartCoroutine(CercaIPintaUpdate(DorvoraContent.search));					
			DorvoraContent.updateSearch = false;
		}
		
	}	
	
	private IEnumerator CercaIPintaUpdate(string cerca){
		// enabled here is this component's own flag, which is true while it runs, so the indicator
		// is shown.
		loadingIndicatorMenuOnline.enabled = enabled;
		// A null search is sent as empty text, escaped for the URL. Page and platform go in as
		// query values.
		string urlOnline = Config.Servidor+"/services/getUnitatsSearch/null/en/null/null/TRUE/null/null?channel=&search="+WWW.EscapeURL(cerca ?? string.Empty)+"&page="+DorvoraContent.page+"&platform="+Application.platform;
		WWW www = new WWW(urlOnline); 
		yield return www;
		// A reply to a text that has since been changed is dropped.
		if (cerca != DorvoraContent.search) yield break;
		if (String.IsNullOrEmpty(www.error)) {
			// Merges the new page into the existing results instead of replacing them.
			SyvolixContainerSearch.UpdateToSyvolixContentSearch(www.text);
			SyvolixContentSearch.isAllLoaded = true;
			updateCatSearch();
			loadingIndicatorMenuOnline.enabled = false;
		}
		else{	
			// On an error the existing results stay as they are; existe then skips every row
			// already drawn.
			SyvolixContentSearch.isAllLoaded = true;
			updateCatSearch();
			loadingIndicatorMenuOnline.enabled = false;
		}
	}
	
	private IEnumerator CercaIPinta(string cerca){
		loadingIndicatorMenuOnline.enabled = enabled;
		string urlOnline = Config.Servidor+"/services/getUnitatsSearch/null/en/null/null/TRUE/null/null?channel=&search="+WWW.EscapeURL(cerca ?? string.Empty)+"&page="+DorvoraContent.page+"&platform="+Application.platform;
		WWW www = new WWW(urlOnline); 
		yield return www;
		// A reply to a text that has since been changed is dropped.
		if (cerca != DorvoraContent.search) yield break;
		if (String.IsNullOrEmpty(www.error)) {
			SyvolixContainerSearch.LoadToSyvolixContentSearch(www.text);
			SyvolixContentSearch.isAllLoaded = true;
			iniCatSearch();
			loadingIndicatorMenuOnline.enabled = false;
		}
		else{
			// A failed first page empties the results, so only the separator is drawn.
			SyvolixContentSearch.syvolixListSearch.Clear();
			SyvolixContentSearch.isAllLoaded = true;
			iniCatSearch();
			loadingIndicatorMenuOnline.enabled = false;
		}
	}
	
	public IEnumerator LoadIcon(string pathDesti, iGUIImage myImage)
	{
		WWW wwwimage = new WWW(pathDesti);
		yield return wwwimage;
		if (String.IsNullOrEmpty(wwwimage.error)) {
			Texture2D textura = wwwimage.texture;
			// Each icon is compressed once downloaded. The request is disposed on both the success
			// and the error path.
			textura.Compress(true);
			myImage.image = textura;
		}else{
			myImage.image = bg_non_icon;
		}
		wwwimage.Dispose();
	}
	
	public void descargaCatalogo(iGUIElement caller){
		caller.opacity = 2.0f;
		// Turns the search result into a Categoria (id, parent, name, actiu "si"), stores it as a
		// catalog and then returns to the main menu. marcaFavorite does the same through
		// AddFavorite.
		Categoria catN = new Categoria();
		SyvolixSearch cat = (SyvolixSearch)caller.userData;
		catN.id_cat = cat.id;
		catN.id_pare = cat.id_pare;
		catN.nom_es = cat.name;
		catN.actiu = "si";
		caller.GetComponent <iGUIButton> ().style.normal.background = downloadOn;
		SyvolixContent.AddCatalog(catN);
		loadLevel("Syvolix-4-MainMenu");
	}
	
	public void marcaFavorite(iGUIElement caller){
		caller.opacity = 2.0f;
		Categoria catN = new Categoria();
		SyvolixSearch cat = (SyvolixSearch)caller.userData;
		catN.id_cat = cat.id;
		catN.id_pare = cat.id_pare;
		catN.nom_es = cat.name;
		catN.actiu = "si";
		caller.GetComponent <iGUIButton> ().style.normal.background = favoriteOn;
		SyvolixContent.AddFavorite(catN);				
		loadLevel("Syvolix-4-MainMenu");
	}
		
	public void cargaDetalle(iGUIElement caller){
		Producto prod = (Producto)caller.userData;
		DorvoraContent.productoActual = prod;
		string pathFoto = DorvoraContent.productoActual.foto_producto.Trim();
		// The photo download starts before the scene change. fotoProductoActual is set only if it
		// finishes without error; otherwise the previous photo stays.
		StartCoroutine(LoadFoto(pathFoto));
		// 9 marks this search screen as the origin for the screens that open next.
		DorvoraContent.loadFrom = 9;
		loadLevel("Syvolix-6-ProdDetalleS");
	}
	
	public void cargaAR(iGUIElement caller){
		Producto prod = (Producto)caller.userData;
		DorvoraContent.productoActual = prod;
		DorvoraContent.loadFrom = 9;
		DorvoraContent.loadFromAR = 2;
		loadLevel("Syvolix-7-ProdAR");
	}
	
	public IEnumerator LoadFoto(string pathDesti)
	{
		WWW wwwimage = new WWW(pathDesti);
		yield return wwwimage;
		if (String.IsNullOrEmpty(wwwimage.error)) {
			Texture2D textura = wwwimage.texture;
			textura.Compress(true);
			DorvoraContent.fotoProductoActual = textura;
		}
	}
	
	public void cargaCatalogoOnline(iGUIElement caller){
		// Stores the chosen category id in categoriaActualOnline for the public catalog scene that
		// loads next.
		Categoria catN = new Categoria();
		SyvolixSearch cat = (SyvolixSearch)caller.userData;
		catN.id_cat = cat.id;
		catN.id_pare = cat.id_pare;
		catN.nom_es = cat.name;
		catN.actiu = "si";
		caller.GetComponent <iGUIButton> ().style.normal.background = catalogoSearchOn;
		caller.GetComponent <iGUIButton> ().style.active.background = catalogoSearchOn;
		DorvoraContent.categoriaActualOnline = cat.id;
		loadLevel("Syvolix-8-Public");
	}
	
	
	/// This function is called when the buttonQR is clicked
	public void buttonQR_Click(iGUIButton caller) {
	
		EasyCodeScanner.launchScanner(false,"Scanning Syvolix QR...", -1, true); 
	}

	/// This function is called when the buttonMain is clicked
	public void buttonMain_Click(iGUIButton caller) {
		// Does nothing when the main menu is already the loaded scene.
		if(Application.loadedLevelName == "Syvolix-4-MainMenu"){
		}
		else
		loadLevel("Syvolix-4-MainMenu");					
	}

	/// This function is called when the buttonMore is clicked
	public void buttonMore_Click(iGUIButton caller) {
		if(Application.loadedLevelName == "Syvolix-10-More"){
		}
		else{
			// This screen's back button maps 6 to Syvolix-8-Public.
			DorvoraContent.loadFrom = 6;
			loadLevel("Syvolix-10-More");			
		}
	}

	public void loadLevel(string name) {
		// Shows the loader with _Cutoff at 1 and frees unused assets and memory before the async
		// load starts. loadLevelAsync then lowers _Cutoff as progress rises; progress 0.4 gives
		// 0.6.
		loadMat.SetFloat("_Cutoff", 1);
		loader.enabled = true;
		Resources.UnloadUnusedAssets();
		GC.Collect();
		AsyncOperation async = Application.LoadLevelAsync(name);
		StartCoroutine(loadLevelAsync(async));
	}
	
	private IEnumerator loadLevelAsync(AsyncOperation async) {
		while(!async.isDone) {
			loadMat.SetFloat("_Cutoff", 1-async.progress);
			yield return null;
        }
    }
    
	void OnDestroy(){
		// Clears the static reference so getInstance does not return a destroyed object.
		instance = null;
	}

}
