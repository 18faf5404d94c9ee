/*
 * Drives the player through the demo catalogue that the start installs, with the in-process server
 * receiving the hit counts. Starting from the Main menu, the tests open the demo, step into a
 * category and back, open a product detail, visit More and Help, and press QR on each screen. Each
 * step sends a click and then reads the show dump, checking the scene name and the elements
 * listed.
 */
using Xunit;

/// <summary>The demo catalogue as the start installs it: browsed offline, its products, More and QR.</summary>
public class OfflineTests
{
	[Fact]
	public void DemoOpensInCatMenuCategoriesGoForwardAndBackAndTheTopReturnsToMainMenu()
	{
		using CatalogueServer server = App.Server();
		Player player = App.AtMainMenu(server);
		player.Send("click 0Syvolix Demo");
		string top = player.Send("show");
		// The dump opens with the scene name, so StartsWith identifies the screen.
		Assert.StartsWith("scene Syvolix-5-CatMenu", top);
		Assert.Contains("iGUILabel label1 \"Syvolix Demo\"", top);
		Assert.Contains("iGUIButton 21 \"Mesas de comedor\"", top);
		Assert.Contains("iGUIImage I_A_101 image=sofa_brisa_icono", top);

		player.Send("click 21");
		string inner = player.Send("show");
		Assert.Contains("iGUILabel label1 \"Mesas de comedor\"", inner);
		Assert.Contains("iGUIButton b104 \"Mesa de comedor Roble\"", inner);
		// Inside a category only its own products are listed, so product 101 from the top level is
		// gone.
		Assert.DoesNotContain("b101", inner);

		// The first back returns to the demo's top; the second leaves the catalogue for the Main
		// menu.
		player.Send("click buttonMenuAtras");
		Assert.Contains("iGUIButton b101 \"Sofa Brisa\"", player.Send("show"));
		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-4-MainMenu", player.Send("show"));
	}

	[Fact]
	public void ProductDetailShowsTitleDescriptionAsRichTextAndPhotoThenBackToCatMenu()
	{
		using CatalogueServer server = App.Server();
		Player player = App.AtMainMenu(server);
		player.Send("click 0Syvolix Demo");
		player.Send("click b101");
		string detail = player.Send("show");
		Assert.StartsWith("scene Syvolix-6-ProdDetalleS", detail);
		Assert.Contains("iGUILabel label1 \"Sofa Brisa\"", detail);
		// The description must keep its bold and italic tags and its newlines, escaped as they
		// appear in the dump.
		Assert.Contains("value=\"Sofa de tres plazas con <b>tapizado de lino</b> lavable.\\nPatas de <i>haya natural</i>.\\n", detail);
		Assert.Contains("iGUIImage image2 image=sofa_brisa_foto", detail);
		// Opening a detail logs a view hit for its id on the server, even though the catalogue is
		// local.
		Assert.Contains("[stats] ficha id 101", server.Log.ToString());

		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-5-CatMenu", player.Send("show"));
	}

	[Fact]
	public void MoreGoesBackToWhereItCameFromAndEachButtonAsksTheHost()
	{
		using CatalogueServer server = App.Server();
		Player player = App.AtMainMenu(server);
		player.Send("click buttonMore");
		Assert.StartsWith("scene Syvolix-10-More", player.Send("show"));
		Assert.Contains("[host] review asked", player.Send("click buttonRate"));
		Assert.Contains("[host] open URL " + Config.moreInfo, player.Send("click buttonInfo"));
		Assert.Contains("[host] open URL " + Config.moreContact, player.Send("click buttonContact"));
		Assert.Contains("[host] open URL " + Config.morePrint, player.Send("click buttonPrint"));
		player.Send("click buttonHelp");
		Assert.StartsWith("scene Syvolix-11-HelpMore", player.Send("show"));
		// Help goes back to More, and More goes back to the Main menu it was opened from.
		player.Send("click buttonMenuAtras");
		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-4-MainMenu", player.Send("show"));

		// The same More screen opened from the catalogue menu must return there instead.
		player.Send("click 0Syvolix Demo");
		player.Send("click buttonMore");
		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-5-CatMenu", player.Send("show"));
	}

	[Fact]
	public void QrButtonOpensTheScannerOnEveryScreen()
	{
		using CatalogueServer server = App.Server();
		Player player = App.AtMainMenu(server);
		// QR is pressed before each move, so it is tried on the Main menu, the catalogue menu, the
		// detail and More; the last back only closes More.
		foreach (string next in new[] { "0Syvolix Demo", "b101", "buttonMore", "buttonMenuAtras" })
		{
			Assert.Contains("[host] scanner opens: Scanning Syvolix QR...", player.Send("click buttonQR"));
			player.Send("click " + next);
		}
	}
}
