using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

/// <summary>The online jobs, through the player with the server stand-in started in-process.</summary>
public class OnlineTests
{
	/// <summary>Types the commands one after the other; none may miss its element or throw in the app.</summary>
	static string Do(Player p, params string[] commands)
	{
		// Concatenating the replies lets one pair of checks cover every command; the final show's
		// dump comes back within the result.
		string all = string.Concat(commands.Select(p.Send));
		Assert.DoesNotContain("no element", all);
		Assert.DoesNotContain("[host] exception", all);
		return all;
	}

	/// <summary>
	/// The saved-catalogue list that the tests parse with XDocument, placed relative to the
	/// player's data folder.
	/// </summary>
	static string List(string folder)
	{
		return Path.Combine(folder, "cache", "syvolixContent.xml");
	}

	[Fact]
	public void PublicBrowsesForwardAndBackWithIconsAndLeavesFromTheTopToTheMainMenu()
	{
		using CatalogueServer server = App.Server();
		Player p = App.AtMainMenu(server);
		// Each top-level catalogue appears as a name button followed by download and favourite
		// buttons keyed by its id.
		string top = Do(p, "click buttonPublic", "show");
		Assert.Contains("iGUILabel label1 \"Online Public\"", top);
		Assert.Contains("iGUIButton 30 \"Jardin y Terraza\"\n        iGUIButton Down30\n        iGUIButton Fav30", top);
		string demo = Do(p, "click 20", "show");
		Assert.Contains("iGUILabel label1 \"Syvolix Demo\"", demo);
		Assert.Contains("iGUIButton 21 \"Mesas de comedor\"", demo);
		// A product's icon sits directly before its button, and the inner levels carry no download
		// buttons.
		Assert.Contains("iGUIImage I_A_101 image=sofa_brisa_icono\n        iGUIButton b101 \"Sofa Brisa\"", demo);
		Assert.DoesNotContain("Down", demo);
		string inner = Do(p, "click 21", "show");
		Assert.Contains("iGUIButton 23 \"Mesas extensibles\"", inner);
		Assert.Contains("iGUIImage I_A_104 image=mesa_comedor_roble_icono", inner);
		Assert.DoesNotContain("b101", inner);
		// Backs climb the same path: first to the demo's top, then to the Public list, then out to
		// the Main menu.
		string back = Do(p, "click buttonMenuAtras", "show");
		Assert.Contains("iGUILabel label1 \"Syvolix Demo\"", back);
		Assert.Contains("iGUIButton b101", back);
		Assert.Contains("iGUIButton Down40", Do(p, "click buttonMenuAtras", "show"));
		Assert.StartsWith("scene Syvolix-4-MainMenu", Do(p, "click buttonMenuAtras", "show"));
	}

	[Fact]
	public void MarkedForDownloadInPublicAndSearchTheMainMenuDownloadsUnpacksAndOpensIt()
	{
		using CatalogueServer server = App.Server();
		string folder = App.NewFolder();
		Player p = App.AtMainMenu(server, folder);
		// Download returns straight to the Main menu, where the button id is the list index joined
		// to the name; here it is 1, after the demo's 0.
		string menu = Do(p, "click buttonPublic", "click Down30", "show");
		Assert.StartsWith("scene Syvolix-4-MainMenu", menu);
		Assert.Contains("iGUIButton 1Jardin y Terraza \"Jardin y Terraza\"\n", menu);
		string cat30 = Path.Combine(folder, "cache", "syvolix", "30");
		Assert.True(File.Exists(Path.Combine(cat30, "syvolix.xml")));
		Assert.True(File.Exists(Path.Combine(cat30, "img", "tumbona_levante_icono.png")));
		Assert.True(File.Exists(Path.Combine(cat30, "models", "mesa_redonda_tramontana.unity3d")));
		// The archive is unpacked into the id's folder, and the zip itself is removed.
		Assert.False(File.Exists(Path.Combine(cat30, "syvolix.zip")));
		// The trailing space stops id 30 from matching a longer id such as 300.
		Assert.Contains("[stats] cataleg id 30 ", server.Log.ToString());
		string cat = Do(p, "click 1Jardin y Terraza", "show");
		Assert.StartsWith("scene Syvolix-5-CatMenu", cat);
		Assert.Contains("iGUILabel label1 \"Jardin y Terraza\"", cat);
		Assert.Contains("iGUIButton 32 \"Tumbonas\"", cat);

		// Typing runs the search, and Down40 downloads in the same way, landing at index 2.
		menu = Do(p, "click buttonMain", "click buttonSearch", "type textfield1 oficina", "click Down40", "show");
		Assert.Contains("iGUIButton 2Oficina en Casa \"Oficina en Casa\"\n", menu);
		Assert.True(File.Exists(Path.Combine(folder, "cache", "syvolix", "40", "models", "escritorio_gregal.unity3d")));
		Assert.Contains("[stats] cataleg id 40 ", server.Log.ToString());
		// The list on disk keeps the download order, and none of its entries is a favourite.
		XElement[] saved = XDocument.Load(List(folder)).Descendants("syvolix").ToArray();
		Assert.Equal(new[] { "20", "30", "40" }, saved.Select(s => (string)s.Element("id")));
		Assert.All(saved, s => Assert.Equal("false", (string)s.Element("is_favorite")));
	}

	[Fact]
	public void FavouritesFromPublicAndSearchAreListedAndOpenOnline()
	{
		using CatalogueServer server = App.Server();
		string folder = App.NewFolder();
		Player p = App.AtMainMenu(server, folder);
		// Favourites from Public and from Search are listed in the order they were chosen, each in
		// its own container.
		string menu = Do(p, "click buttonPublic", "click Fav40", "click buttonSearch", "type textfield1 terraza", "click Fav30", "show");
		Assert.StartsWith("scene Syvolix-4-MainMenu", menu);
		Assert.Contains("iGUIButton 1Oficina en Casa \"Oficina en Casa\"\n      iGUIContainer C_A_2\n        iGUIButton 2Jardin y Terraza \"Jardin y Terraza\"\n", menu);
		string[] favourites = XDocument.Load(List(folder)).Descendants("syvolix")
			.Where(s => (string)s.Element("is_favorite") == "true").Select(s => (string)s.Element("id")).ToArray();
		Assert.Equal(new[] { "40", "30" }, favourites);
		// Favouriting downloads nothing, so no folder exists for 40.
		Assert.False(Directory.Exists(Path.Combine(folder, "cache", "syvolix", "40")));

		// A favourite opens online in the Public scene instead of the catalogue menu.
		string online = Do(p, "click 1Oficina en Casa", "show");
		Assert.StartsWith("scene Syvolix-8-Public", online);
		Assert.Contains("iGUILabel label1 \"Oficina en Casa\"", online);
		Assert.Contains("iGUIButton 42 \"Laminas y cuadros\"", online);
		Assert.Contains("iGUIImage I_A_110 image=lamina_olivos_icono", Do(p, "click 42", "show"));
	}

	[Fact]
	public void EditModeDeleteRemovesTheEntryAndItsFilesAndRewritesTheListWithTheOthersWholeNames()
	{
		using CatalogueServer server = App.Server();
		string folder = App.NewFolder();
		Player p = App.AtMainMenu(server, folder);
		string longName = "Dormitorios y vestidores a medida";
		// A long name is cut with an ellipsis on the button label, while the button id keeps the
		// whole name.
		Assert.Contains("iGUIButton 1" + longName + " \"Dormitorios y vestidores a med...\"", Do(p, "click buttonPublic", "click Fav50", "show"));
		// Edit mode adds a delete button whose id is the entry's id plus delete; the second
		// buttonEditCat click below ends edit mode.
		Assert.Contains("iGUIButton 0Syvolix Demodelete", Do(p, "click buttonEditCat", "show"));
		string menu = Do(p, "click 0Syvolix Demodelete", "click buttonEditCat", "show");
		Assert.StartsWith("scene Syvolix-4-MainMenu", menu);
		Assert.DoesNotContain("Syvolix Demo", menu);
		Assert.False(Directory.Exists(Path.Combine(folder, "cache", "syvolix", "20")));
		// The rewritten list holds only the favourite, under its whole name rather than the cut
		// label.
		Assert.Equal(longName, (string)Assert.Single(XDocument.Load(List(folder)).Descendants("syvolix")).Element("name"));
		// A new player on the same folder reads the rewritten list, so the deletion persists
		// across starts.
		Assert.DoesNotContain("Syvolix Demo", new Player(folder, server.Url).Send("show"));
	}

	[Fact]
	public void UpdateShownAfterTheStartsCheckDownloadsAgainAndDatesTheEntryTodayAndAFailedOneChangesNothing()
	{
		using CatalogueServer server = App.Server();
		string folder = App.NewFolder();
		Player p = App.AtMainMenu(server, folder);
		// The start's check flags the demo for update, both in the list file and as an Update
		// button.
		Assert.Contains("<show_update>true</show_update>", File.ReadAllText(List(folder)));
		Assert.Contains("iGUIButton 0Syvolix Demoupdate \"Update\"", Do(p, "show"));
		string xml = Path.Combine(folder, "cache", "syvolix", "20", "syvolix.xml");
		// The write time of the unpacked XML is the baseline for proving that an update rewrites
		// it.
		DateTime unpacked = File.GetLastWriteTimeUtc(xml);

		// With the server gone, the click must fail without effect: the Update button stays, no
		// pbSyvolix Demo appears and the flag stays set.
		server.Dispose();
		string failed = Do(p, "click 0Syvolix Demoupdate", "show");
		Assert.Contains("iGUIButton 0Syvolix Demo \"Syvolix Demo\"\n        iGUIButton 0Syvolix Demoupdate \"Update\"\n", failed);
		Assert.DoesNotContain("pbSyvolix Demo", failed);
		Assert.Contains("<show_update>true</show_update>", File.ReadAllText(List(folder)));
		using CatalogueServer again = CatalogueServer.Start(server.Port, App.ServerData);
		again.Log = server.Log;
		string menu = Do(p, "click 0Syvolix Demoupdate", "show");
		Assert.Contains("[stats] update id 20 ", server.Log.ToString());
		Assert.True(File.GetLastWriteTimeUtc(xml) > unpacked);
		Assert.DoesNotContain("Update", menu);
		Assert.Contains("iGUIButton 0Syvolix Demo \"Syvolix Demo\"\n", menu);
		XElement entry = XDocument.Load(List(folder)).Descendants("syvolix").Single();
		// The entry is dated today, compared on the date part with its trailing space, and its
		// update flag is cleared.
		Assert.StartsWith(DateTime.Now.ToString("yyyy/MM/dd "), (string)entry.Element("data_last_update"));
		Assert.Equal("false", (string)entry.Element("show_update"));
	}

	[Fact]
	public void SearchGivesPagesOnScrollClearsKeepsTheLastSearchOnReturnAndShowsNoOldResultsWhenTheServerFails()
	{
		using CatalogueServer server = App.Server();
		Player p = App.AtMainMenu(server);
		// The first page lists catalogues with download and favourite buttons, products with
		// icons, and subcategories, but not the later result Mesas elevables.
		string found = Do(p, "click buttonSearch", "type textfield1 mesa", "show");
		Assert.Contains("iGUIButton 20 \"Syvolix Demo\"\n        iGUIButton Down20\n        iGUIButton Fav20", found);
		Assert.Contains("iGUIImage I_A_103 image=mesa_auxiliar_nogal_icono\n        iGUIButton b103", found);
		Assert.Contains("iGUIButton 23 \"Mesas extensibles\"", found);
		Assert.DoesNotContain("Mesas elevables", found);
		// Scrolling the list box by 900 loads the next page, which is appended after the results
		// already shown.
		string more = Do(p, "scroll listBox 900", "show");
		Assert.Contains("iGUIButton b103", more);
		Assert.Contains("iGUIButton 43 \"Mesas elevables\"", more);
		// The clear button empties the field; the search for silla then replaces the results,
		// leaving no Mesa entry.
		Assert.Contains("textfield1 value=\"\"", Do(p, "click buttonDelete", "show"));
		string other = Do(p, "type textfield1 silla", "show");
		Assert.Contains("iGUIButton 22 \"Sillas y taburetes\"", other);
		Assert.Contains("iGUIButton b107 \"Silla Alameda\"", other);
		Assert.DoesNotContain("Mesa", other);
		// Leaving Search and coming back restores the last query and its results.
		Assert.StartsWith("scene Syvolix-4-MainMenu", Do(p, "click buttonMenuAtras", "show"));
		string again = Do(p, "click buttonSearch", "show");
		Assert.Contains("textfield1 value=\"silla\"", again);
		Assert.Contains("iGUIButton b107 \"Silla Alameda\"", again);
		// With the server stopped, a new search shows no result containers at all, rather than the
		// earlier silla results.
		server.Dispose();
		Assert.DoesNotContain("iGUIContainer C_A", Do(p, "type textfield1 mesa", "show"));
	}

	[Fact]
	public void SearchResultsOpenTheDetailTheARAndTheCatalogueOnline()
	{
		using CatalogueServer server = App.Server();
		Player p = App.AtMainMenu(server);
		string detail = Do(p, "click buttonSearch", "type textfield1 mesa", "click b103", "show");
		Assert.StartsWith("scene Syvolix-6-ProdDetalleS", detail);
		Assert.Contains("iGUILabel label1 \"Mesa auxiliar Nogal\"", detail);
		Assert.Contains("[stats] ficha id 103 ", server.Log.ToString());
		Assert.Contains("iGUIButton b103", Do(p, "click buttonMenuAtras", "show"));
		// bAR104 opens the AR scene straight from the results, loads the model and logs a model
		// hit; back returns to Search.
		Do(p, "click bAR104");
		string ar = Do(p, "show");
		Assert.StartsWith("scene Syvolix-7-ProdAR", ar);
		Assert.Contains("object mesa_comedor_roble tag=aparentia", ar);
		Assert.Contains("[stats] modelo id 104 ", server.Log.ToString());
		Do(p, "click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-9-Search", Do(p, "show"));
		// A subcategory in the results opens online in the Public scene at that category.
		string online = Do(p, "click 21", "show");
		Assert.StartsWith("scene Syvolix-8-Public", online);
		Assert.Contains("iGUILabel label1 \"Mesas de comedor\"", online);
		Assert.Contains("iGUIImage I_A_105 image=mesa_redonda_tramontana_icono", online);
	}

	[Fact]
	public void DetailOnlineShowsTheServersPhotoCountsTheHitAndOpensTheUrlOrTheDefault()
	{
		using CatalogueServer server = App.Server();
		string folder = App.NewFolder();
		Player p = App.AtMainMenu(server, folder);
		// The photo is shown from the server, and nothing by its name is saved under the player's
		// folder.
		string detail = Do(p, "click buttonPublic", "click 40", "click 42", "click b110", "show");
		Assert.Contains("iGUIImage image2 image=lamina_olivos_foto", detail);
		Assert.Empty(Directory.GetFiles(folder, "lamina_olivos_foto*", SearchOption.AllDirectories));
		Assert.Contains("[stats] ficha id 110 ", server.Log.ToString());
		// The detail's first button asks the host to open the product's own URL.
		Assert.Contains("[host] open URL http://www.catalogue.example/product/110\n", Do(p, "click button1"));
		Assert.Contains("iGUIButton b110", Do(p, "click buttonMenuAtras", "show"));
		// For product 101 the same button is expected to open the default address instead.
		string empty = Do(p, "click buttonMenuAtras", "click buttonMenuAtras", "click 20", "click b101", "click button1");
		Assert.Contains("[host] open URL http://www.catalogue.example\n", empty);
	}

	[Fact]
	public void WithTheServerDownPublicSaysNotConnectionAndGoesBackToTheMainMenu()
	{
		// Disposing the server at once leaves a URL at which nothing answers.
		string url;
		using (CatalogueServer gone = App.Server()) url = gone.Url;
		Player p = new Player(App.NewFolder(), url);
		// The first start still reaches the Main menu with the demo, and shows no Update button
		// because the check could not run.
		string menu = Do(p, "click button1", "click button1", "show");
		Assert.Contains("iGUIButton 0Syvolix Demo \"Syvolix Demo\"\n", menu);
		Assert.DoesNotContain("Update", menu);
		string public_ = Do(p, "click buttonPublic", "show");
		// Public shows a not connection label and no catalogue containers, yet back still leads to
		// the Main menu.
		Assert.Contains("iGUILabel label1 \"not connection\"", public_);
		Assert.DoesNotContain("C_AT_", public_);
		Assert.StartsWith("scene Syvolix-4-MainMenu", Do(p, "click buttonMenuAtras", "show"));
	}
}
