using UnityEngine;

/// <summary>
/// One category as the server's XML gives it (DorvoraContainer and the search results).
/// </summary>
public class Categoria
{
	public int id_cat;
	public int id_pare;
	public string nom_es;
	public string actiu;
}
