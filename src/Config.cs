using UnityEngine;

/// <summary>
/// The app's settings. Servidor is the catalogue server; the player's start may point it elsewhere.
/// </summary>
public class Config
{
	public static string Servidor = "http://127.0.0.1:8080";
	public static int maxSizeLabelRows = 30;
	public static int maxSizeLabelTitle = 20;
	public static string moreInfo = "http://www.catalogue.example/info";
	public static string moreContact = "http://www.catalogue.example/contact";
	public static string morePrint = "http://www.catalogue.example/marker";
}
