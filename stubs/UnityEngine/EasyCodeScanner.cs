// Stand-in for the EasyCodeScanner plug-in: the host prints that the QR scanner opens; the player's
// `scan TEXT` raises OnScannerMessage with the text the scanner read.
using UnityEngine;

public class EasyCodeScanner
{
	public static event System.Action<string> OnScannerMessage;

	public static void Initialize()
	{
	}

	public static void launchScanner(bool showUI, string message, float orientation, bool autoFocus)
	{
		Host.Print("scanner opens: " + message);
	}
}
