/*
 * Checks the start and quit paths. A new folder opens on About, then Tutorial, then the Main menu
 * with the demo unpacked, and a second player on the same folder goes straight to the Main menu.
 * Quit on About is handed to the host.
 */
using System.IO;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstStartGoesThroughAboutAndTutorialThenLaterStartsOpenTheMainMenu()
	{
		using CatalogueServer server = App.Server();
		string folder = App.NewFolder();
		Player first = new Player(folder, server.Url);
		Assert.StartsWith("scene Syvolix-2-AboutScreen", first.Send("show"));
		first.Send("click button1");
		Assert.StartsWith("scene Syvolix-3-TutorialScreen", first.Send("show"));
		first.Send("click button1");
		string menu = first.Send("show");
		Assert.StartsWith("scene Syvolix-4-MainMenu", menu);
		Assert.Contains("iGUIButton 0Syvolix Demo \"Syvolix Demo\"", menu);
		Assert.True(File.Exists(Path.Combine(folder, "cache", "syvolix", "20", "syvolix.xml")));

		string again = new Player(folder, server.Url).Send("show");
		Assert.StartsWith("scene Syvolix-4-MainMenu", again);
		// Exactly one demo label shows that the second start does not add the demo again.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(again, "Syvolix Demo\""));
	}

	[Fact]
	public void AboutQuitAsksTheHostToQuit()
	{
		using CatalogueServer server = App.Server();
		Player player = new Player(App.NewFolder(), server.Url);
		Assert.Contains("[host] quit", player.Send("click button2"));
	}
}
