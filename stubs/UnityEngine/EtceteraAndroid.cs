// Stand-in for Prime31's EtceteraAndroid plug-in: alerts and the review prompt print; an image saved
// to the gallery is copied into <data>/Gallery/<album>/.
using System.IO;
using UnityEngine;

public class EtceteraAndroid
{
	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Host.Print("alert: " + title + " | " + message + " [" + positiveButton + "] [" + negativeButton + "]");
	}

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		Host.Print("review asked: " + title + " | " + message);
	}

	public static bool saveImageToGallery(string pathToPhoto, string title)
	{
		string album = Path.Combine(Host.DataPath, "Gallery", title);
		Directory.CreateDirectory(album);
		if (!File.Exists(pathToPhoto))
		{
			Host.Print("gallery: no file " + pathToPhoto);
			return false;
		}
		File.Copy(pathToPhoto, Path.Combine(album, Path.GetFileName(pathToPhoto)), true);
		Host.Print("gallery: saved " + Path.GetFileName(pathToPhoto) + " in " + title);
		return true;
	}
}
