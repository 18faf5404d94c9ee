using UnityEngine;

/// <summary>
/// One product as the server's XML gives it. File fields are relative to the catalogue's folder
/// offline and absolute URLs online.
/// </summary>
public class Producto
{
	public int id_prod;
	public string titulo;
	public string descripcion;
	public string foto_icono;
	public string foto_producto;
	public string modelo_3d;
	public string modelo_2d;
	public string anchura;
	public string altura;
	public int tipo_prod;
	public int[] categorias_asignadas;
	public string URL;
}
