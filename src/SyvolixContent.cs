/*
 * Keeps the catalogue entries in one static list shared by every caller, and names the files they
 * are read from and saved to. AddFavorite and AddCatalog append an entry built from a Categoria,
 * and updateData stamps matching entries with the current time. Each of the three then rewrites
 * the whole list to pathDestiAList.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;

public class SyvolixContent : MonoBehaviour {
  public static List<Syvolix> syvolixCollection = new List<Syvolix>();

	public static string pathOrig = System.IO.Path.Combine (Application.streamingAssetsPath, "syvolixdemo.zip");
	public static string pathDesti = System.IO.Path.Combine (Application.temporaryCachePath, "syvolix/20/syvolixdemo.zip");

	public static string pathOrigAList = System.IO.Path.Combine (Application.streamingAssetsPath, "syvolixContent.xml");
	public static string pathDestiAList = System.IO.Path.Combine (Application.temporaryCachePath, "syvolixContent.xml");
	public static bool catalogosCargados = false;
	public static bool revisaUpdates = false;

  public static void Debuga() {

    foreach (Syvolix item in syvolixCollection)
    {
      Debug.Log("ID Syvolix:" + item.id);
      Debug.Log("ID PARE Syvolix:" + item.id_pare);
      Debug.Log("Name Syvolix:" + item.name);
      Debug.Log("Data Syvolix:" + item.data_last_update);
      Debug.Log("Isfavorite Syvolix:" + item.is_favorite);
      Debug.Log("upload Syvolix:" + item.show_update);
			Debug.Log("doewnload now:" + item.downloadNow);
    }
  }

	/// <summary>
	/// Favorites and catalogues differ only in is_favorite and downloadNow. Nothing checks for an
	/// entry with the same id, so adding one twice stores two entries.
	/// </summary>
	public static void AddFavorite(Categoria catUserData){
		Syvolix syvolixNew = new Syvolix();
		syvolixNew.id = catUserData.id_cat;
		syvolixNew.id_pare = catUserData.id_pare;
		syvolixNew.name = catUserData.nom_es;
		syvolixNew.is_favorite = true;
		// The fixed starting stamp uses the same yyyy/MM/dd HH:mm:ss layout that updateData
		// writes.
		syvolixNew.data_last_update = "1970/01/01 10:10:10";
		syvolixNew.show_update= false;
		syvolixNew.downloadNow= false;
		syvolixCollection.Add(syvolixNew);
		SyvolixContainer.SaveFromSyvolixContent(pathDestiAList);
	}

	public static void AddCatalog(Categoria catUserData)
  {
    Syvolix syvolixNew = new Syvolix();
    syvolixNew.id = catUserData.id_cat;
		syvolixNew.id_pare = catUserData.id_pare;
    syvolixNew.name = catUserData.nom_es;
    syvolixNew.is_favorite = false;
    syvolixNew.data_last_update = "1970/01/01 10:10:10";
    syvolixNew.show_update= false;
		syvolixNew.downloadNow = true;
    syvolixCollection.Add(syvolixNew);
		SyvolixContainer.SaveFromSyvolixContent(pathDestiAList);
  }

	/// <summary>
	/// Every entry with a matching id is updated, not just the first. i follows the foreach
	/// position, so the list indexer reaches the same item. Changing an item's fields inside the
	/// loop is allowed because the list itself is not modified. DateTime.Now gives local time.
	/// </summary>
	public static void updateData(int itemUpdate){
		int i=0;
		string format = "yyyy/MM/dd HH:mm:ss";
		foreach (Syvolix item in syvolixCollection) {
			if(item.id == itemUpdate)
			{
				syvolixCollection[i].show_update = false;
				syvolixCollection[i].data_last_update = System.DateTime.Now.ToString(format);
			}
			i++;
		}
		SyvolixContainer.SaveFromSyvolixContent(pathDestiAList);

	}


  public static void Add(Producto prodUserData)
  {
  }
}
