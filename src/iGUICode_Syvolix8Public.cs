/*
 * Builds a scrolling browser for an online category tree: each level is fetched from the server as
 * text, parsed into shared static lists, and drawn as rows of category and product buttons. The
 * first fetch starts when the GUI root initializes. Clicking a category fetches its children, and
 * the back button fetches the parent level. Two list boxes take turns as the visible page, so each
 * change of level slides the old page out, slides the new one in, and then clears the old one.
 * Download, favorite, detail, AR, search and menu buttons hand off to other scenes through
 * loadLevel, which drives the same material's cutoff as a progress bar.
 */
using System;
using System.Collections;
using UnityEngine;
using iGUI;

public class iGUICode_Syvolix8Public : MonoBehaviour
{
	
	#region iGUIAutoVars
	[HideInInspector]
	public iGUIMyTile myTile1;
	[HideInInspector]
	public iGUIButton buttonSearch; 
	[HideInInspector]
	public iGUIImage loadingInfoMark; 
	[HideInInspector]
	public iGUIButton button9; 
	[HideInInspector]
	public iGUIContainer container5; 
	[HideInInspector]
	public iGUIButton button8; 
	[HideInInspector]
	public iGUILoadingIndicator loadingIndicatorMenuOnline; 
	[HideInInspector]
	public iGUIButton buttonMenuAtras; 
	[HideInInspector]
	public iGUIButton buttonMenuIni; 
	/// <summary>
	/// Visible page while it sits at x = 0, y = 0; movemAvant and movemAtras read that position to
	/// decide which box receives the next level.
	/// </summary>
	[HideInInspector]
	public iGUIListBox listBox; 
	/// <summary>
	/// Second page that alternates with listBox; CarregaItems fills it when its argument is not 0.
	/// </summary>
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
	public iGUIRoot root1; 
	#endregion
	
    #region Variables de Inspector
	/// <summary>
	/// Material whose "_Cutoff" float serves as a progress display: 1 at the start of a load,
	/// falling as 1 - progress.
	/// </summary>
	public Material loadMat;
    public Texture2D favoriteOn;
    public Texture2D bgLinea;
    public Texture2D downloadOn;
    public Texture2D bg_non_icon;
    public Texture2D bg_non_image;
    public Texture2D loadingIcon;
    #endregion
	#region Variables GUI
	#endregion
	#region Variables Private
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so getInstance returns null before Awake and after
    /// the object is destroyed.
    /// </summary>
    private static iGUICode_Syvolix8Public instance;
	#endregion
	#region Porpiedades
	#endregion
	#region Funciones Unity
    private void Awake()
    {
        instance = this;
    }
    public static iGUICode_Syvolix8Public getInstance()
    {
        return instance;
    }

    private void Start()
    {

        // Only the dpiScale of these two conditions is read below; the other fields are assigned
        // but not used in this file.
        iGUI.ScreenScaleCondition scaleAW = new iGUI.ScreenScaleCondition();
        iGUI.ScreenScaleCondition scaleAH = new iGUI.ScreenScaleCondition();

        scaleAW.name = "androidW" ;
        scaleAW.device = iGUIDevice.Android;
        scaleAW.resolutionCondition = iGUI.iGUIResolutionCondition.width;
        scaleAW.min = (Screen.width - 1);
        scaleAW.max = Screen.width ;
        // Example: a 768-pixel-wide screen gives 768 / 1536 = 0.5, matching the 1536-unit row
        // width used in CarregaItems.
        scaleAW.dpiScale = Screen.width / 1536f ;


        scaleAH.name = "androidH" ;
        scaleAH.device = iGUIDevice.Android ;
        scaleAH.resolutionCondition = iGUI.iGUIResolutionCondition.height;
        scaleAH.min = (Screen.height - 1);
        scaleAH.max = Screen.height ;
        scaleAH.dpiScale = Screen.height / 2048f ;

        iGUI.iGUIRoot.setAllRootDpiScale(scaleAH.dpiScale);											// Seteo del factor de escala a aplicar en el DPI global de la GUI
        // The width-based factor is applied after the height-based one, so it is the last value
        // passed to the roots.
        iGUI.iGUIRoot.setAllRootDpiScale(scaleAW.dpiScale);
    }

    #endregion
	#region Callback functions
    public void root1_Init(iGUIRoot caller)
    {
        // Shows the loader and starts the first fetch with mode 0, which ends in iniCat.
        DorvoraContent.isOnline = true;
		// A cutoff of 1 is the empty end of the progress scale; LoadDorvoraOnline lowers it as the
		// request advances.
		loadMat.SetFloat("_Cutoff", 1);
        loader.enabled = false;
        loadingIndicatorMenuOnline.enabled = true;
        loadingInfoMark.enabled = true;
        StartCoroutine(LoadDorvoraOnline(0));
    }

    void iniCat()
    {
        // Runs only right after a completed fetch, and sets the flag back to false at the end so
        // the same result is not built twice.
        if (DorvoraContent.isAllLoaded == true)
        {
            listBox.removeAll();
            listBoxTemp.removeAll();
            // CarregaItems first writes the parent name into the title; the line below replaces it
            // with the current category name.
            CarregaItems(0);
            label1.label.text = DorvoraContent.categoriaOnlineNom;
            if (label1.label.text.Length > Config.maxSizeLabelTitle)
            {
                // Example: with a limit of 10, a 15-character name keeps its first 10 characters
                // plus "...", giving 13 characters.
                label1.label.text = label1.label.text.Substring(0, Config.maxSizeLabelTitle) + "...";
            }
            buttonMenuAtras.clickCallback = slideEndarrera;
            DorvoraContent.isAllLoaded = false;
        }
    }

    /// <summary>
    /// Fills listBox when lb is 0 and listBoxTemp for any other value, first emptying that box.
    /// Rows go in this order: a separator line, the child categories of categoriaActualOnline, then
    /// every product in dorvoraProductos.
    /// </summary>
    public void CarregaItems(int lb)
    {
        label1.label.text = DorvoraContent.categoriaOnlineNomPare;
        if (label1.label.text.Length > Config.maxSizeLabelTitle)
        {
            label1.label.text = label1.label.text.Substring(0, Config.maxSizeLabelTitle) + "...";
        }

        if (lb == 0)
        {
            listBox.removeAll();
        }
        else
        {
            listBoxTemp.removeAll();
        }

        iGUIImage imgLinea;
        if (lb == 0)
        {
            imgLinea = listBox.addElement<iGUIImage>();
        }
        else
        {
            imgLinea = listBoxTemp.addElement<iGUIImage>();
        }
        imgLinea.setVariableName("myLinea");
        imgLinea.image = bgLinea;
        imgLinea.setPositionAndSize(new Rect(0f, 0f, 1536f, 14f));

        foreach (Categoria item in DorvoraContent.dorvoraCategorias)
        {
            // Only categories whose parent is the current category are drawn, so each fetch shows
            // a single level of the tree.
            if (item.id_pare == DorvoraContent.categoriaActualOnline)
            {

                #region Titol
                iGUIContainer categoriaContainer;
                if (lb == 0)
                {
                    categoriaContainer = listBox.addElement<iGUIContainer>();
                }
                else
                {
                    categoriaContainer = listBoxTemp.addElement<iGUIContainer>();
                }
                categoriaContainer.setVariableName("C_AT_" + item.id_cat.ToString());
                categoriaContainer.setPositionAndSize(new Rect(0f, 0f, 1536f, 216f));
                categoriaContainer.layout = iGUILayout.FreeLayout;

                iGUIButton button = categoriaContainer.addElement<iGUIButton>();
                button.setCustomStyle("buttonCategoria");
                button.setVariableName(item.id_cat.ToString());
                // The Categoria travels in userData; slideAvant reads its id_cat and id_pare from
                // there.
                button.userData = item;
                button.clickCallback += slideAvant;
                button.setPositionAndSize(new Rect(0, 0, 1536, 216));
                string nom = item.nom_es;
                if (item.nom_es.Length > Config.maxSizeLabelRows)
                {
                    nom = item.nom_es.Substring(0, Config.maxSizeLabelRows) + "...";
                }
                button.label = new GUIContent(nom);
                // Top-level rows also get download and favorite buttons. The 450-unit left padding
                // keeps the label clear of them: the favorite button starts at x 250 and is 170
                // wide, so it ends at 420.
                if (item.id_pare == DorvoraContent.categoriaIniciOnline)
                {
                    button.style.padding = new RectOffset(450, 0, 0, 0);

                    //boto DownLoad
                    iGUIButton buttonDownload = categoriaContainer.addElement<iGUIButton>();
                	
                    // Trobat stays true unless the collection already holds this id as a
                    // non-favorite. In that case the button shows its "On" style and has no click
                    // handler, which blocks a second download.
                    bool Trobat = true;
                    foreach (Syvolix itemAur in SyvolixContent.syvolixCollection)
                    {
                        if ((item.id_cat == itemAur.id) && (itemAur.is_favorite == false))
                        {
                            buttonDownload.setCustomStyle("buttonDownloadOn");
                            buttonDownload.clickCallback = null;
                            Trobat = false;
                            break;
                        }
                    }
                    if (Trobat)
                    {
                        buttonDownload.setCustomStyle("buttonDownload");
                        buttonDownload.clickCallback += descargaCatalogo;
                    }					
                    buttonDownload.setVariableName("Down" + item.id_cat.ToString());
                    buttonDownload.userData = item;
                    buttonDownload.setPositionAndSize(new Rect(50f, .5f, 170f, 140f));


                    //boto Favorit
                    iGUIButton buttonFavorite = categoriaContainer.addElement<iGUIButton>();
                    // Same check for favorites: a matching entry with is_favorite true shows the
                    // "On" style and removes the handler.
                    Trobat = true;
                    foreach (Syvolix itemAur in SyvolixContent.syvolixCollection)
                    {
                        if ((item.id_cat == itemAur.id) && (itemAur.is_favorite == true))
                        {
                            buttonFavorite.setCustomStyle("buttonFavoriteOn");
                            buttonFavorite.clickCallback = null;
                            Trobat = false;
                            break;
                        }
                    }
                    if (Trobat)
                    {
                        buttonFavorite.setCustomStyle("buttonFavorite");
                        buttonFavorite.clickCallback += marcaFavorite;
                    }
                    buttonFavorite.setVariableName("Fav" + item.id_cat.ToString());
                    buttonFavorite.userData = item;
                    buttonFavorite.setPositionAndSize(new Rect(250f, .5f, 170f, 140f));


                }
                #endregion
            }
        }

        if (DorvoraContent.dorvoraProductos.Count > 0)
        {
            foreach (Producto item in DorvoraContent.dorvoraProductos)
            {
                iGUIContainer fotoContainer;
                if (lb == 0)
                {
                    fotoContainer = listBox.addElement<iGUIContainer>();
                }
                else
                {
                    fotoContainer = listBoxTemp.addElement<iGUIContainer>();
                }
                fotoContainer.setVariableName("C_A_" + item.id_prod.ToString());
                fotoContainer.setPositionAndSize(new Rect(0f, 0f, 1536f, 216f));
                fotoContainer.layout = iGUILayout.FreeLayout;

                iGUIImage imageProducto = fotoContainer.addElement<iGUIImage>();
                imageProducto.setVariableName("I_A_" + item.id_prod.ToString());
                // The placeholder image shows until LoadIcon finishes; a null icon path goes
                // straight to bg_non_icon.
                imageProducto.image = loadingIcon;
                imageProducto.userData = item;
                string tryIconProducto;
                if (item.foto_icono == null) { tryIconProducto = null; } else { tryIconProducto = item.foto_icono.Trim(); }
                StartCoroutine(LoadIcon(tryIconProducto, imageProducto));
                imageProducto.setPositionAndSize(new Rect(0f, 0f, 300f, 205f));

                iGUIButton buttonProducto = fotoContainer.addElement<iGUIButton>();
                buttonProducto.setVariableName("b" + item.id_prod.ToString());
                buttonProducto.userData = item;
                buttonProducto.setCustomStyle("buttonProducto");
                buttonProducto.clickCallback += cargaDetalle;
                // A 1-unit-wide hit area that only carries the title label and the detail click.
                buttonProducto.setPositionAndSize(new Rect(0f, 0f, 1f, 216f));

                if (item.titulo.Length > Config.maxSizeLabelRows)
                {
                    // The truncation is written back into the product object, so the shortened
                    // title is what later scenes read through productoActual.
                    item.titulo = item.titulo.Substring(0, Config.maxSizeLabelRows) + "...";
                }
                buttonProducto.label.text = item.titulo;

                //Botó de realitat augmentada
                iGUIButton buttonProductoAR = fotoContainer.addElement<iGUIButton>();
                buttonProductoAR.setVariableName("bAR" + item.id_prod.ToString());
                buttonProductoAR.userData = item;
                buttonProductoAR.setCustomStyle("buttonProductoAR");
                buttonProductoAR.clickCallback += cargaAR;
                // Sits over the 300×205 product image, so tapping the picture opens AR and does
                // not open the detail view.
                buttonProductoAR.setPositionAndSize(new Rect(0f, 0f, 300f, 203f));
                buttonProductoAR.label.text = string.Empty;
            }
        }
        // Both boxes are refreshed whichever one was filled, so the new rows get their layout.
        listBox.refreshRect();
        listBoxTemp.refreshRect();
    }

    /// <summary>
    /// Downloads an image into myImage. A null path or a request error shows bg_non_icon. On
    /// success the texture is compressed before it is assigned, and the request is disposed in both
    /// outcomes.
    /// </summary>
    public IEnumerator LoadIcon(string pathDesti, iGUIImage myImage)
    {
        if (pathDesti != null)
        {
            WWW wwwimage = new WWW(pathDesti);
            yield return wwwimage;
            if (String.IsNullOrEmpty(wwwimage.error))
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
    }


    /// <summary>
    /// Marks the button passive and shows the downloadOn background. It then adds the clicked
    /// category to the local collection and returns to the main menu scene.
    /// </summary>
    public void descargaCatalogo(iGUIElement caller)
    {
        caller.passive = true;
        Categoria cAur = (Categoria)caller.userData;
        caller.GetComponent<iGUIButton>().style.normal.background = downloadOn;
        SyvolixContent.AddCatalog(cAur);
        loadLevel("Syvolix-4-MainMenu");
    }

    /// <summary>
    /// Same sequence as descargaCatalogo, but it records a favorite and shows favoriteOn.
    /// </summary>
    public void marcaFavorite(iGUIElement caller)
    {
        caller.passive = true;
        Categoria cAur = (Categoria)caller.userData;
        caller.GetComponent<iGUIButton>().style.normal.background = favoriteOn;
        SyvolixContent.AddFavorite(cAur);
        loadLevel("Syvolix-4-MainMenu");
    }

    /// <summary>
    /// Moves one level down: the clicked category becomes current and its parent is kept for the
    /// way back. Mode 1 makes the fetch finish in movemAvant.
    /// </summary>
    public void slideAvant(iGUIElement caller)
    {
        DorvoraContent.isAllLoaded = false;
        Categoria cat = (Categoria)caller.userData;
        DorvoraContent.categoriaActualOnline = cat.id_cat;
        DorvoraContent.categoriaPare = cat.id_pare; 

        // The flag was set to false just above, so the fetch always starts here.
        if (DorvoraContent.isAllLoaded == false)
        {
            DorvoraContent.categoriaOnlineNom = cat.nom_es;
            StartCoroutine(LoadDorvoraOnline(1));
        }

    }
    /// <summary>
    /// Called after a downward fetch. Whichever box is at the origin is the visible page. The other
    /// box is filled, slid in from the right, and the old one slides out to the left.
    /// </summary>
    public void movemAvant()
    {
        float width = listBox.positionAndSize.width;
        float height = listBox.positionAndSize.height;
        float x = listBox.positionAndSize.x;
        float y = listBox.positionAndSize.y;

        if (x == 0 && y == 0)
        {
            CarregaItems(1);
            // Screen.width / dpiScale converts pixels to GUI units. Example: 768 pixels at scale
            // 0.5 gives 1536, exactly one page width off screen.
            listBox.moveTo(new Rect(0, 0, width, height), new Rect(- (Screen.width / root1.dpiScale), 0, width, height), 0.5f);
            listBoxTemp.moveTo(new Rect(Screen.width / root1.dpiScale, 0, width, height), new Rect(0, 0, width, height), 0.5f);
            // The 0.6 s delay outlasts the 0.5 s slide, so the outgoing box is only cleared once
            // it is off screen.
            Invoke("esborraItemsLB", 0.6f);
            
        }
        else
        {
            CarregaItems(0);  
            listBoxTemp.moveTo(new Rect(0, 0, width, height), new Rect(-(Screen.width / root1.dpiScale), 0, width, height), 0.5f);
            listBox.moveTo(new Rect(Screen.width / root1.dpiScale, 0, width, height), new Rect(0, 0, width, height), 0.5f);
            Invoke("esborraItemsLBT", 0.6f);
        }
    }

    /// <summary>
    /// At the start category, back leaves this scene: isAllLoaded is set to true, which skips the
    /// fetch below. Otherwise the parent becomes current and getPadre supplies the next parent up.
    /// </summary>
    public void slideEndarrera(iGUIElement caller)
    {
        DorvoraContent.isAllLoaded = false;
        if (DorvoraContent.categoriaActualOnline == DorvoraContent.categoriaIniciOnline)
        {
            DorvoraContent.isAllLoaded = true;
            DorvoraContent.categoriaActualOnline = DorvoraContent.categoriaIniciOnline;
			loadLevel("Syvolix-4-MainMenu");
			// The parent is reset after loadLevel has started the scene change.
			DorvoraContent.categoriaPare = 0;
        }
        else
        {
            DorvoraContent.categoriaActualOnline = DorvoraContent.categoriaPare;
            DorvoraContent.categoriaPare = DorvoraContent.getPadre(DorvoraContent.categoriaPare);            
        }

        if (DorvoraContent.isAllLoaded == false) 
        { 
            StartCoroutine(LoadDorvoraOnline(2));
        }

    }
    /// <summary>
    /// Mirror of movemAvant: the new page comes in from the left and the old one leaves to the
    /// right, followed by the same delayed clear.
    /// </summary>
    public void movemAtras()
    {
        float width = listBox.positionAndSize.width;
        float height = listBox.positionAndSize.height;
        float x = listBox.positionAndSize.x;
        float y = listBox.positionAndSize.y;

        if (x == 0 && y == 0)
        {
            CarregaItems(1);
            listBox.moveTo(new Rect(0, 0, width, height), new Rect(Screen.width / root1.dpiScale, 0, width, height), 0.5f);
            listBoxTemp.moveTo(new Rect(-(Screen.width / root1.dpiScale), 0, width, height), new Rect(0, 0, width, height), 0.5f);
            Invoke("esborraItemsLB", 0.6f);
        }
        else
        {
            CarregaItems(0);  
            listBoxTemp.moveTo(new Rect(0, 0, width, height), new Rect(Screen.width / root1.dpiScale, 0, width, height), 0.5f);
            listBox.moveTo(new Rect(-(Screen.width / root1.dpiScale), 0, width, height), new Rect(0, 0, width, height), 0.5f);
            Invoke("esborraItemsLBT", 0.6f);
        }
    }

    /// <summary>
    /// Invoked by name through Invoke, so renaming these two methods means updating those string
    /// arguments too.
    /// </summary>
    void esborraItemsLB() { listBox.removeAll(); }
    void esborraItemsLBT() { listBoxTemp.removeAll(); }

    public void cargaDetalle(iGUIElement caller)
    {
        Producto prod = (Producto)caller.userData;

        DorvoraContent.productoActual = prod;
        // loadFrom 6 tells the destination scenes which screen opened them.
        DorvoraContent.loadFrom = 6;
        loadLevel("Syvolix-6-ProdDetalleS");
    }
    public void cargaAR(iGUIElement caller)
    {
        Producto prod = (Producto)caller.userData;

        DorvoraContent.productoActual = prod;
        DorvoraContent.loadFrom = 6;
        // loadFromAR is reset to 0 for the AR scene in addition to the shared loadFrom origin.
        DorvoraContent.loadFromAR = 0;
        loadLevel("Syvolix-7-ProdAR");
    }

    /// <summary>
    /// Fetches the current category's level, replaces the shared category and product lists, and
    /// sets isAllLoaded. avantAtras then chooses the follow-up: 0 iniCat, 1 movemAvant, 2
    /// movemAtras.
    /// </summary>
    private IEnumerator LoadDorvoraOnline(int avantAtras)
    {
        // The current category id is part of the path and the platform is sent as a query
        // parameter, so the server returns only that level.
        string urlOnline = Config.Servidor + "/services/getEstructuraUnitatsOnline/" + DorvoraContent.categoriaActualOnline + "/en/null/null/null/null/null" + "?platform=" + Application.platform;
        loadingIndicatorMenuOnline.enabled = true;
        loadingInfoMark.enabled = true;
        WWW www = new WWW(urlOnline);

        while (!www.isDone)
        {
            loadMat.SetFloat("_Cutoff", 1 - www.progress);
            // Yielding the WWW object itself suspends until the request completes, so the cutoff
            // is mainly updated before that wait.
            yield return www;
        }
        loadMat.SetFloat("_Cutoff", 0.01f);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            DorvoraContainer _dorvoraCollection = DorvoraContainer.LoadFromText(www.text);
            DorvoraContent.dorvoraCategorias.Clear();
            DorvoraContent.dorvoraCategorias.TrimExcess();
            DorvoraContent.dorvoraProductos.Clear();
            DorvoraContent.dorvoraProductos.TrimExcess();
            DorvoraContent.categoriaOnlineNom = _dorvoraCollection.categoria_actual;
            // Both names get the server's current category name, so the title does not change when
            // CarregaItems overwrites it.
            DorvoraContent.categoriaOnlineNomPare = _dorvoraCollection.categoria_actual;

            for (int i = 0; i < _dorvoraCollection.categorias.Length; i++)
            {
                DorvoraContent.dorvoraCategorias.Add(_dorvoraCollection.categorias[i]);
            }
            // Products are replaced along with categories, so each level shows only the products
            // the server returned for it.
            for (int i = 0; i < _dorvoraCollection.productos.Length; i++)
            {
                DorvoraContent.dorvoraProductos.Add(_dorvoraCollection.productos[i]);
            }

            DorvoraContent.isAllLoaded = true;
            if (avantAtras == 0) { iniCat(); }
            if (avantAtras == 1) { movemAvant(); }
            if (avantAtras == 2) { movemAtras(); }
            loadingIndicatorMenuOnline.enabled = false;
            loadingInfoMark.enabled = false;
        }
        else
        {
            // On error both lists are emptied and the title shows the failure text. The same
            // follow-up still runs, so the page slides in with only the separator.
            DorvoraContent.dorvoraCategorias.Clear();
            DorvoraContent.dorvoraCategorias.TrimExcess();
            DorvoraContent.dorvoraProductos.Clear();
            DorvoraContent.dorvoraProductos.TrimExcess();
            DorvoraContent.categoriaOnlineNom = "not connection";
            DorvoraContent.categoriaOnlineNomPare = "not connection";

            DorvoraContent.isAllLoaded = true;

            if (avantAtras == 0) { iniCat(); }
            if (avantAtras == 1) { movemAvant(); }
            if (avantAtras == 2) { movemAtras(); }
            loadingIndicatorMenuOnline.enabled = false;
            loadingInfoMark.enabled = false;
        }
    }

    public void buttonQR_Click(iGUIButton caller)
    {
        // Opens the code scanner with the prompt text shown; the result is not handled in this
        // file.
        EasyCodeScanner.launchScanner(false,"Scanning Syvolix QR...",-1.0F,true);
    }

    public void buttonMain_Click(iGUIButton caller)
    {
        // Returns without reloading when the main menu is already the loaded scene.
        if (Application.loadedLevelName == "Syvolix-4-MainMenu")
        {
            return;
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
            return;
        }
        else
        {
            DorvoraContent.loadFrom = 6;
            loadLevel("Syvolix-10-More");
        }
    }

    public void buttonSearch_Click(iGUIButton caller)
    {
        DorvoraContent.loadFrom = 6;
        loadLevel("Syvolix-9-Search");
    }

    /// <summary>
    /// Resets the cutoff to 1 and shows the loader. It frees unused assets and runs a garbage
    /// collection before the scene load begins, then follows the async load's progress in a
    /// coroutine.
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
		while(!async.isDone)
		{
			// Example: progress 0.25 sets the cutoff to 0.75; the loop checks once per frame until
			// the operation is done.
			loadMat.SetFloat("_Cutoff", 1 - async.progress);
			yield return null;
		}
	}

    private void OnDestroy()
    {
        // Clears the static reference so callers of getInstance do not reach a destroyed object.
        instance = null;
    }

	#endregion
	#region Funciones Public
	#endregion
	#region Funciones Static
	#endregion
	#region Funciones Private
	#endregion
}
