/*
 * Defines a catalogue entry and its XML wrapper, and moves entries between that XML and the static
 * list SyvolixContent.syvolixCollection. LoadToSyvolixContent parses text into a SyvolixContainer,
 * appends its entries to the list and marks catalogues as loaded. SaveFromSyvolixContent copies
 * the list into a new container and writes it to a file as UTF-8.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Text;


/// <summary>
/// One catalogue entry as written to syvolixContent.xml.
/// </summary>
public class Syvolix
{
  public int id;
	public int id_pare;
  public string name;
  public bool is_favorite;
  public string data_last_update;
  public bool show_update;
	/// <summary>
	/// SaveFromSyvolixContent does not copy downloadNow, so every saved entry carries its default,
	/// false.
	/// </summary>
	public bool downloadNow;

}

// Para pasar a xml
[XmlRoot("syvolixContent")]
public class SyvolixContainer {

	// Linea per differenciar el nodep es ja que tinc losnodes iguals
	[XmlArray("syvolixList"),XmlArrayItem("syvolix")]
	public Syvolix[] syvolixList;

	#region Save/Load
	
	public void Save(string path)
	{

		XmlSerializer serializer = new XmlSerializer(typeof(SyvolixContainer));
		using(StreamWriter writer = new StreamWriter(new FileStream(path, FileMode.Create), Encoding.UTF8))
		{
			serializer.Serialize(writer, this);
		}
	}

	public static SyvolixContainer LoadFromText(string text) 
	{
		XmlSerializer serializer = new XmlSerializer(typeof(SyvolixContainer));

		using (StringReader reader = new StringReader(text))
		{
			return serializer.Deserialize(reader) as SyvolixContainer;
		}
	}
	#endregion


  public static void LoadToSyvolixContent(string text) {
    SyvolixContainer source = SyvolixContainer.LoadFromText(text);
		// Entries are appended without clearing the list, so loading the same text twice holds
		// each entry twice.
		for (int i = 0; i < source.syvolixList.Length; i++)
       {
			SyvolixContent.syvolixCollection.Add(source.syvolixList[i]);
       }
		SyvolixContent.catalogosCargados = true;
  }

  /// <summary>
  /// Writes to path. The whole collection is rewritten each time.
  /// </summary>
  public static void SaveFromSyvolixContent(string path) {
		int i = 0;
    SyvolixContainer aCont = new SyvolixContainer ();
    // The array is sized from the list's count before copying, and i fills it in the list's order.
    aCont.syvolixList = new Syvolix[SyvolixContent.syvolixCollection.Count];
    foreach (Syvolix c in SyvolixContent.syvolixCollection) {
			aCont.syvolixList[i] = new Syvolix();
      aCont.syvolixList[i].id = c.id;
      aCont.syvolixList[i].id_pare = c.id_pare;
      aCont.syvolixList[i].name = c.name;
      aCont.syvolixList[i].is_favorite = c.is_favorite;
      aCont.syvolixList[i].data_last_update = c.data_last_update;
      aCont.syvolixList[i].show_update = c.show_update;
      i++;
    }
    aCont.Save (path);
  }


}
