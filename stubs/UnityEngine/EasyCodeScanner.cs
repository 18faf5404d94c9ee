// Stand-in for the EasyCodeScanner plug-in: the host prints that the QR scanner opens.
using UnityEngine;

public class EasyCodeScanner
{
	public static void launchScanner(bool showUI, string message, float orientation, bool autoFocus)
	{
		Host.Print("scanner opens: " + message);
	}
}
