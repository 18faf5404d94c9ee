/*
 * Maps a catalogue document rooted at <dorvora> onto plain fields and two arrays, categorias of
 * Categoria and productos of Producto, whose item elements are named by the attributes. Save
 * writes the object to a file, Load reads one back, and LoadFromText parses XML already held in a
 * string.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;


[XmlRoot("dorvora")]
public class DorvoraContainer
{

	public string data_last_update;
	public string categoria_actual;
	public int categoria_actual_id;

  //categories
  [XmlArray("categorias"),XmlArrayItem("categoria")]
  public Categoria[] categorias;

  //products
  [XmlArray("productos"),XmlArrayItem("producto")]
  public Producto[] productos;


  #region Save/Load

  public void Save(string path)
  {
    XmlSerializer serializer = new XmlSerializer(typeof(DorvoraContainer));
    // FileMode.Create replaces any existing file at path.
    using (FileStream stream = new FileStream(path, FileMode.Create))
    {
      serializer.Serialize(stream, this);
    }
  }

  public static DorvoraContainer Load(string path)
  {
    XmlSerializer serializer = new XmlSerializer(typeof(DorvoraContainer));
    using (FileStream stream = new FileStream(path, FileMode.Open))
    {
      return serializer.Deserialize(stream) as DorvoraContainer;
    }
  }

  public static DorvoraContainer LoadFromText(string text)
  {
    XmlSerializer serializer = new XmlSerializer(typeof(DorvoraContainer));
    return serializer.Deserialize(new StringReader(text)) as DorvoraContainer;
  }
  #endregion

}
