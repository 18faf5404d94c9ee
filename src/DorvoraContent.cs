using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// State shared by the catalogue screens: the loaded catalogue, where the user is in it and where
/// each screen was opened from.
/// </summary>
public class DorvoraContent
{
	public static List<Categoria> dorvoraCategorias = new List<Categoria>();
	public static List<Producto> dorvoraProductos = new List<Producto>();
	public static bool isAllLoaded = false;
	public static bool isOnline = false;
	public static bool loadQR = false;
	public static bool updateSearch = false;

	public static Producto productoActual;
	public static Texture2D fotoProductoActual;
	public static int loadFrom = 0;
	public static int loadFromAR = 0;

	public static int categoriaActual = 0;
	public static int categoriaInici = 0;
	public static int categoriaPare = 0;
	public static int categoriaActualOnline = 0;
	public static int categoriaIniciOnline = 0;
	public static string categoriaOnlineNom = string.Empty;
	public static string categoriaOnlineNomPare = string.Empty;

	public static string dataLastUpdate = string.Empty;
	public static string rutaChannel = string.Empty;
	public static string lastModel = string.Empty;
	public static string search = "Search";
	public static int page = 0;

	/// <summary>
	/// Empties the loaded catalogue so that the next one is loaded in its place.
	/// </summary>
	public static void Neteja()
	{
		dorvoraCategorias.Clear();
		dorvoraProductos.Clear();
		isAllLoaded = false;
	}

	public static string getNomCategoria(int id)
	{
		foreach (Categoria cat in dorvoraCategorias)
		{
			if (cat.id_cat == id) return cat.nom_es;
		}
		return string.Empty;
	}

	public static int getPadre(int id)
	{
		foreach (Categoria cat in dorvoraCategorias)
		{
			if (cat.id_cat == id) return cat.id_pare;
		}
		return 0;
	}
}
