using System;
using System.IO;

/// <summary>Starts the app in the player on a fresh data folder, with the server stand-in in-process.</summary>
static class App
{
	public static string ServerData { get { return Path.Combine(AppContext.BaseDirectory, "data"); } }

	public static string NewFolder()
	{
		return Directory.CreateTempSubdirectory("syvolix-").FullName;
	}

	public static CatalogueServer Server()
	{
		CatalogueServer server = CatalogueServer.Start(0, ServerData);
		server.Log = new StringWriter();
		return server;
	}

	/// <summary>A started app already past About and Tutorial, on the Main menu.</summary>
	public static Player AtMainMenu(CatalogueServer server, string folder = null)
	{
		Player player = new Player(folder ?? NewFolder(), server.Url);
		player.Send("click button1");
		player.Send("click button1");
		return player;
	}
}
