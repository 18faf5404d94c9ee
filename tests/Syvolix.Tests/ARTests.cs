/*
 * Exercises the product AR scene end to end. Each test starts its own CatalogueServer, disposed by
 * using, and drives the app through Player.Send with text commands such as click, scan, type,
 * slide and wait. It then checks the text each Send returns, the scene listing printed by "show"
 * and the server's log. AtAR reaches the scene by the usual path, from the Main menu into the demo
 * catalogue and then a product's AR button. ModelLine picks the model holder's line out of a
 * listing, so rotation checks ignore every other object.
 */
using System.IO;
using System.Linq;
using Xunit;

public class ARTests
{
	/// <summary>
	/// The model holder at rest: untagged, at the origin, unrotated and at unit scale. Tests look
	/// for this exact line after opening, reset, marker building or repeat off to prove the model
	/// was put back.
	/// </summary>
	const string Model = "object modelo tag=Untagged active=True pos=(0, 0, 0) rot=(0, 0, 0) scale=(1, 1, 1)";

	/// <summary>The demo catalogue (Cat menu) opened from the Main menu, then a product's AR button.</summary>
	static Player AtAR(CatalogueServer server, string arButton = "bAR101", string folder = null)
	{
		// folder is handed on to App.AtMainMenu; the capture test passes its own so it can list
		// the Gallery files inside it afterwards.
		Player player = App.AtMainMenu(server, folder);
		// The element "0Syvolix Demo" opens the Cat menu; arButton then picks the product, bAR101
		// (Sofa Brisa) by default.
		player.Send("click 0Syvolix Demo");
		player.Send("click " + arButton);
		return player;
	}

	static string ModelLine(string show)
	{
		// Object lines of a listing are indented by two spaces; First throws when no model holder
		// is listed, which fails the test.
		return show.Split('\n').First(l => l.StartsWith("  object modelo "));
	}

	[Fact]
	public void CatMenuProductsLoadTheModelFromTheCacheOrAPlaneSizedFromTheProductAndBackReturnsToCatMenu()
	{
		using CatalogueServer server = App.Server();
		Player player = AtAR(server);
		string show = player.Send("show");
		Assert.StartsWith("scene Syvolix-7-ProdAR", show);
		Assert.Contains("iGUILabel label1 \"Sofa Brisa\"", show);
		Assert.Contains(Model, show);
		Assert.Contains("object sofa_brisa tag=aparentia active=True", show);
		// Opening AR from a product button is logged as a "modelo" stat with the id; the trailing
		// space keeps id 101 from matching 1010.
		Assert.Contains("[stats] modelo id 101 ", server.Log.ToString());

		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-5-CatMenu", player.Send("show"));
		player.Send("click bAR102");
		show = player.Send("show");
		// Product 102 shows plano2D, turned 180 degrees about y and scaled to (30, 1, 20), and the
		// sofa of product 101 must no longer be listed.
		Assert.Contains("object plano2D tag=aparentia active=True pos=(0, 0, 0) rot=(0, 180, 0) scale=(30, 1, 20)", show);
		Assert.DoesNotContain("sofa_brisa", show);
		Assert.Contains("[stats] modelo id 102 ", server.Log.ToString());
	}

	[Fact]
	public void PublicProductLoadsTheModelFromTheServerAndBackReturnsToPublic()
	{
		using CatalogueServer server = App.Server();
		string folder = App.NewFolder();
		Player player = App.AtMainMenu(server, folder);
		// With the cached bundle of catalogue 20 deleted, the sofa can only appear by being
		// fetched from the server.
		File.Delete(Path.Combine(folder, "cache", "syvolix", "20", "models", "sofa_brisa.unity3d"));
		player.Send("click buttonPublic");
		player.Send("click 20");
		player.Send("click bAR101");
		string show = player.Send("show");
		Assert.StartsWith("scene Syvolix-7-ProdAR", show);
		Assert.Contains("object sofa_brisa tag=aparentia active=True", show);
		Assert.Contains("[stats] modelo id 101 ", server.Log.ToString());
		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-8-Public", player.Send("show"));
	}

	[Fact]
	public void ScannedProductIdOpensItsARCountedAsQRFromTheListItCameFromAndOtherTextsStayOnTheList()
	{
		using CatalogueServer server = App.Server();
		Player player = App.AtMainMenu(server);
		player.Send("click 0Syvolix Demo");
		// buttonQR's output must carry the host's scanner line; "scan 102" then hands the scanned
		// text to the app.
		Assert.Contains("[host] scanner opens", player.Send("click buttonQR"));
		player.Send("scan 102");
		string show = player.Send("show");
		Assert.StartsWith("scene Syvolix-7-ProdAR", show);
		Assert.Contains("object plano2D tag=aparentia active=True", show);
		Assert.Contains("[stats] qr id 102 ", server.Log.ToString());
		// A scan is counted as a "qr" stat, never as "modelo".
		Assert.DoesNotContain("[stats] modelo", server.Log.ToString());
		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-5-CatMenu", player.Send("show"));

		// A text that names no product leaves the player on the Cat menu.
		player.Send("scan 999");
		Assert.StartsWith("scene Syvolix-5-CatMenu", player.Send("show"));

		// In Public the model comes from the server, as Public's own AR button takes it.
		player.Send("click buttonMain");
		player.Send("click buttonPublic");
		player.Send("click 20");
		player.Send("scan 101");
		Assert.Contains("object sofa_brisa tag=aparentia active=True", player.Send("show"));
		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-8-Public", player.Send("show"));
	}

	[Fact]
	public void FromSearchBackReturnsToSearchAndToDetailThenBackReturnsToDetail()
	{
		using CatalogueServer server = App.Server();
		Player player = App.AtMainMenu(server);
		player.Send("click buttonSearch");
		player.Send("type textfield1 sofa");
		player.Send("click bAR101");
		Assert.Contains("object sofa_brisa tag=aparentia", player.Send("show"));
		player.Send("click buttonMenuAtras");
		// Back from AR returns to the search list with the typed "sofa" still in the field.
		Assert.Contains("value=\"sofa\"", player.Send("show"));

		player.Send("click bAR101");
		// Second path: these two clicks must land on the sofa's detail scene, whose own buttonAR
		// then opens AR and whose back returns to the detail.
		player.Send("click buttonAR");
		string detail = player.Send("show");
		Assert.StartsWith("scene Syvolix-6-ProdDetalleS", detail);
		Assert.Contains("iGUILabel label1 \"Sofa Brisa\"", detail);
		player.Send("click buttonAR");
		Assert.StartsWith("scene Syvolix-7-ProdAR", player.Send("show"));
		player.Send("click buttonMenuAtras");
		Assert.StartsWith("scene Syvolix-6-ProdDetalleS", player.Send("show"));
	}

	[Fact]
	public void MenuHidesAndShowsByItsButtonAndTheBackgroundTapAndHidesAfterTenSeconds()
	{
		using CatalogueServer server = App.Server();
		Player player = AtAR(server);
		Assert.Contains("iGUIContainer container2", player.Send("show"));
		// container2 is listed on arrival and gone once ten seconds have been waited.
		player.Send("wait 10");
		Assert.DoesNotContain("iGUIContainer container2", player.Send("show"));

		// A tap on buttonFons shows container2 and container3; a second tap hides container3
		// again.
		player.Send("click buttonFons");
		string show = player.Send("show");
		Assert.Contains("iGUIContainer container2", show);
		Assert.Contains("iGUIContainer container3", show);
		player.Send("click buttonFons");
		Assert.DoesNotContain("iGUIContainer container3", player.Send("show"));

		// First press of buttonShow sets showOn and hides buttonReset; the second sets showOff and
		// brings reset and container2 back.
		player.Send("click buttonShow");
		show = player.Send("show");
		Assert.Contains("iGUIButton buttonShow bg=showOn", show);
		Assert.DoesNotContain("iGUIButton buttonReset", show);
		player.Send("click buttonShow");
		show = player.Send("show");
		Assert.Contains("iGUIButton buttonShow bg=showOff", show);
		Assert.Contains("iGUIButton buttonReset", show);
		Assert.Contains("iGUIContainer container2", show);
	}

	[Fact]
	public void ConfigPanelOpensAndClosesItsButtonsAndFlashTurnsTheTorchOnAndOff()
	{
		using CatalogueServer server = App.Server();
		Player player = AtAR(server);
		player.Send("click buttonConfig");
		// Two presses open and close the config panel, leaving configOff and neither the flash nor
		// the axis button listed.
		player.Send("click buttonConfig");
		string show = player.Send("show");
		Assert.Contains("iGUIButton buttonConfig bg=configOff", show);
		Assert.DoesNotContain("buttonFlash", show);
		Assert.DoesNotContain("buttonAxis", show);

		// Reopened; each flash press must print the host's torch line, and the button icons are
		// checked by their bg style names.
		player.Send("click buttonConfig");
		Assert.Contains("[host] torch on", player.Send("click buttonFlash"));
		show = player.Send("show");
		Assert.Contains("iGUIButton buttonConfig bg=configOn", show);
		Assert.Contains("iGUIButton buttonFlash bg=flashOn", show);
		Assert.Contains("iGUIButton buttonMarker bg=markerOff", show);
		Assert.Contains("[host] torch off", player.Send("click buttonFlash"));
		Assert.Contains("iGUIButton buttonFlash bg=flashOff", player.Send("show"));
	}

	[Fact]
	public void AxisCyclesTheSixRotations()
	{
		using CatalogueServer server = App.Server();
		Player player = AtAR(server);
		// Seven presses: the six rotations in order, then the first, (0, 180, 180), again, showing
		// the cycle wraps after (0, 0, 0).
		string[] rotations = { "(0, 180, 180)", "(90, 0, 0)", "(270, 0, 0)", "(0, 0, 270)", "(0, 0, 90)", "(0, 0, 0)", "(0, 180, 180)" };
		foreach (string rotation in rotations)
		{
			player.Send("click buttonAxis");
			Assert.Contains(" rot=" + rotation + " ", ModelLine(player.Send("show")));
		}
	}

	[Fact]
	public void ResetRestoresTheModelAndFinishesWhetherRepeatBuiltCopiesOrNone()
	{
		using CatalogueServer server = App.Server();
		Player player = AtAR(server);
		player.Send("click buttonAxis");
		player.Send("click buttonConfig");
		player.Send("click buttonRepeat");
		// Only the number slider is moved, and the listing must hold no copies; reset must still
		// finish without an exception and bring the model, label2 and the slider back to 0.
		player.Send("slide intHorizontalSlider1 3");
		Assert.DoesNotContain("copia", player.Send("show"));
		string output = player.Send("click buttonReset");
		Assert.DoesNotContain("exception", output);
		string show = player.Send("show");
		Assert.Contains(Model, show);
		Assert.Contains("iGUILabel label2 \"NUMBER: 0\"", show);
		Assert.Contains("iGUIIntHorizontalSlider intHorizontalSlider1 value=0", show);

		// Copies built, then the number set back to 0: they stand, with their models' children, when reset runs.
		player.Send("click buttonAxis");
		player.Send("click buttonConfig");
		player.Send("click buttonRepeat");
		player.Send("slide intHorizontalSlider1 2");
		// The spacing slider is moved as well, so copies are made; setting the number back to 0
		// must leave them listed, so reset has real copies to clear.
		player.Send("slide floatHorizontalSlider1 200");
		player.Send("slide intHorizontalSlider1 0");
		Assert.Contains("copia", player.Send("show"));
		Assert.DoesNotContain("exception", player.Send("click buttonReset"));
		show = player.Send("show");
		Assert.Contains(Model, show);
		Assert.DoesNotContain("copia", show);
	}

	[Fact]
	public void RepeatBuildsCopiesAtTheSpacingAndOffRemovesThem()
	{
		using CatalogueServer server = App.Server();
		Player player = AtAR(server);
		player.Send("click buttonConfig");
		player.Send("click buttonRepeat");
		player.Send("slide intHorizontalSlider1 3");
		player.Send("slide floatHorizontalSlider1 200");
		string show = player.Send("show");
		Assert.Contains("iGUILabel label2 \"NUMBER: 3\"", show);
		Assert.Contains("iGUIButton buttonRepeat bg=repeatOn", show);
		string[] copies = show.Split('\n').Where(l => l.Contains(" tag=copia ")).ToArray();
		Assert.Equal(3, copies.Length);
		// With spacing 200, copy i sits at z = 200 * i, so 0, 200 and 400 for the three copies.
		for (int i = 0; i < 3; i++) Assert.Contains("object modelo tag=copia active=True pos=(0, 0, " + 200 * i + ") ", copies[i]);
		// Each copy carries its own sofa_brisa, so three copies and the original give four sofa
		// lines.
		Assert.Equal(4, show.Split('\n').Count(l => l.StartsWith("  object sofa_brisa tag=aparentia")));

		// Repeat off removes every copy, leaving one sofa and the model at rest.
		player.Send("click buttonRepeat");
		show = player.Send("show");
		Assert.DoesNotContain("copia", show);
		Assert.Single(show.Split('\n'), l => l.StartsWith("  object sofa_brisa "));
		Assert.Contains(Model, show);
	}

	[Fact]
	public void UserMarkerIsBuiltFromTheCameraFrameOrCancelled()
	{
		using CatalogueServer server = App.Server();
		Player player = AtAR(server);
		player.Send("click buttonConfig");
		player.Send("click buttonMarker");
		string show = player.Send("show");
		// The marker button opens the help container rather than container4; buttonHelpMarker then
		// starts the camera's scanning.
		Assert.Contains("iGUIContainer containerHelpMarker", show);
		Assert.DoesNotContain("container4", show);
		Assert.Contains("[host] camera: scanning starts", player.Send("click buttonHelpMarker"));
		// Taking the marker builds UserTarget from the camera frame and the camera reports it
		// tracked; the scanning container closes and container4 returns.
		string took = player.Send("click buttonTakeMarker");
		Assert.Contains("[host] camera: user target UserTarget built from the camera frame", took);
		Assert.Contains("[host] camera: UserTarget tracked", took);
		show = player.Send("show");
		Assert.DoesNotContain("containerUserTracker", show);
		Assert.Contains("iGUIContainer container4", show);
		Assert.Contains(Model, show);
		Assert.Contains("object sofa_brisa tag=aparentia active=True", show);
		// A second take, with scanning already ended, builds nothing.
		Assert.DoesNotContain("built", player.Send("click buttonTakeMarker"));

		player.Send("click buttonMarker");
		player.Send("click buttonHelpMarker");
		// Reopened and cancelled: scanning stops and a later take builds nothing.
		Assert.Contains("[host] camera: scanning stops", player.Send("click buttonCancel"));
		Assert.DoesNotContain("built", player.Send("click buttonTakeMarker"));
		show = player.Send("show");
		Assert.DoesNotContain("containerUserTracker", show);
		Assert.Contains("iGUIContainer container4", show);
	}

	[Fact]
	public void CaptureSavesAPngInTheGalleryAndAsksToSendIt()
	{
		using CatalogueServer server = App.Server();
		string folder = App.NewFolder();
		Player player = AtAR(server, folder: folder);
		string output = player.Send("click buttonCamera");
		Assert.Contains("[host] alert: Image saved in Gallery | Do you want to send it by email? [Yes] [No]", output);
		// Assert.Single fails unless the capture left exactly one file in Gallery/Syvolix.
		string saved = Assert.Single(Directory.GetFiles(Path.Combine(folder, "Gallery", "Syvolix")));
		Assert.EndsWith(".png", saved);
		Assert.Contains("iGUIButton buttonCamera", player.Send("show"));
	}

	[Fact]
	public void MoreAndBackReloadsTheLastModel()
	{
		using CatalogueServer server = App.Server();
		// Starting from product 102 lets the reload be told apart from the default sofa: back from
		// More must show Alfombra Dunas and plano2D at its sized scale.
		Player player = AtAR(server, "bAR102");
		player.Send("click buttonMore");
		Assert.StartsWith("scene Syvolix-10-More", player.Send("show"));
		player.Send("click buttonMenuAtras");
		string show = player.Send("show");
		Assert.StartsWith("scene Syvolix-7-ProdAR", show);
		Assert.Contains("iGUILabel label1 \"Alfombra Dunas\"", show);
		Assert.Contains("object plano2D tag=aparentia active=True pos=(0, 0, 0) rot=(0, 180, 0) scale=(30, 1, 20)", show);
	}
}
