// The stand-in for the catalogue server: serves the data next to the executable until killed.
using System;
using System.IO;
using System.Threading;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(AppContext.BaseDirectory, "data");
		if (args.Length == 2 && args[0] == "--make-demo-zip")
		{
			// Writes the demo catalogue (channel 20) as the server answers it, for src/StreamingAssets.
			File.WriteAllBytes(args[1], new CatalogueServer(data).Zip(20));
			return 0;
		}
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		using (CatalogueServer server = CatalogueServer.Start(port, data))
		{
			Console.WriteLine(server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
		return 0;
	}
}
