/*
 * Parses search results rooted at <syvolixContentSearch> into the static list
 * SyvolixContentSearch.syvolixListSearch. Each result is a SyvolixSearch with an id, a parent id,
 * a name and an array of Producto. LoadToSyvolixContentSearch replaces the list's contents,
 * UpdateToSyvolixContentSearch adds to them, and both set catalogosCargados.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;


[XmlRoot("syvolixContentSearch")]
public class SyvolixContainerSearch
{

  // Linea per differenciar el nodep es ja que tinc losnodes iguals
  [XmlArray("syvolixListSearch"), XmlArrayItem("syvolixSearch")]
  public SyvolixSearch[] syvolixListSearch;


  public static SyvolixContainerSearch LoadFromText(string text)
  {
    XmlSerializer serializer = new XmlSerializer(typeof(SyvolixContainerSearch));
    return serializer.Deserialize(new StringReader(text)) as SyvolixContainerSearch;
  }

  public static void LoadToSyvolixContentSearch(string text)
  {
    SyvolixContainerSearch source = SyvolixContainerSearch.LoadFromText(text);
    // Clear followed by TrimExcess empties the list and releases its spare capacity before the new
    // results are added.
    SyvolixContentSearch.syvolixListSearch.Clear();
    SyvolixContentSearch.syvolixListSearch.TrimExcess();
    for (int i = 0; i < source.syvolixListSearch.Length; i++)
    {
      SyvolixContentSearch.syvolixListSearch.Add(source.syvolixListSearch[i]);
    }
    SyvolixContentSearch.catalogosCargados = true;
  }

	public static void UpdateToSyvolixContentSearch(string text)
	{
		SyvolixContainerSearch source = SyvolixContainerSearch.LoadFromText(text);
		// The list is not cleared here: new results follow the existing ones, and a result already
		// present is added again.
		for (int i = 0; i < source.syvolixListSearch.Length; i++)
		{
			SyvolixContentSearch.syvolixListSearch.Add(source.syvolixListSearch[i]);
		}
		SyvolixContentSearch.catalogosCargados = true;
  }
}

public class SyvolixContentSearch : MonoBehaviour
{
  public static List<SyvolixSearch> syvolixListSearch = new List<SyvolixSearch>();
  public static bool catalogosCargados = false;
  public static bool isAllLoaded = false;

  public static void Debuga()
  {
    foreach (SyvolixSearch item in syvolixListSearch)
    {
      Debug.Log("ID Syvolix:" + item.id);
      Debug.Log("ID PARE Syvolix:" + item.id_pare);
      Debug.Log("Name Syvolix:" + item.name);
      // Each result must have a productos array; a result without one makes this loop throw.
      for (int i = 0; i < item.productos.Length; i++)
      {
        Debug.Log("tit prod-" + i + ":" + item.productos[i].titulo);
        Debug.Log("Desc prod-" + i + ":" + item.productos[i].descripcion);
      }
    }
  }
}

public class SyvolixSearch
{
  public int id;
  public int id_pare;
  public string name;

  [XmlArray("productos"), XmlArrayItem("producto")]
  public Producto[] productos;
}
