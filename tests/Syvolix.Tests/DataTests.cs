/*
 * Exercises the app's data calls directly, without the player. It covers saving a catalogue and
 * loading it back two ways, the saved-list helpers that write the list file, and the search
 * loaders that either replace results or append them. Two of the tests work on static collections,
 * so each one either clears that collection first or relies on a fresh load replacing it.
 */
using System;
using System.IO;
using Xunit;

/// <summary>The app's data calls, as the screens use them (job 10).</summary>
public class DataTests
{
	[Fact]
	public void CatalogueIsSavedAndLoadedBackFromFileAndFromText()
	{
		// The child category and the product assigned to both categories give the round trip a
		// parent link, an int array and HTML markup to preserve.
		DorvoraContainer catalogue = new DorvoraContainer
		{
			data_last_update = "2026/12/01 09:00:00",
			categorias = new[] { new Categoria { id_cat = 20, id_pare = 0, nom_es = "Demo" }, new Categoria { id_cat = 21, id_pare = 20, nom_es = "Mesas" } },
			productos = new[] { new Producto { id_prod = 7, titulo = "Mesa", descripcion = "<p>Roble</p>", categorias_asignadas = new[] { 20, 21 }, URL = "" } },
		};
		string path = Path.Combine(App.NewFolder(), "syvolix.xml");
		catalogue.Save(path);

		// The same checks run over both loaders, so a file load and a text load must give equal
		// values.
		foreach (DorvoraContainer back in new[] { DorvoraContainer.Load(path), DorvoraContainer.LoadFromText(File.ReadAllText(path)) })
		{
			Assert.Equal("2026/12/01 09:00:00", back.data_last_update);
			Assert.Equal(new[] { 0, 20 }, Array.ConvertAll(back.categorias, c => c.id_pare));
			Assert.Equal("Mesas", back.categorias[1].nom_es);
			Assert.Equal(new[] { 20, 21 }, back.productos[0].categorias_asignadas);
			// Markup must come back as literal text, and the empty URL must come back as an empty
			// string.
			Assert.Equal("<p>Roble</p>", back.productos[0].descripcion);
			Assert.Equal("", back.productos[0].URL);
		}
	}

	[Fact]
	public void SavedListKeepsDownloadsFavouritesAndUpdatesAndReadsBackFromText()
	{
		// The list folder may not exist yet, and clearing removes entries left by an earlier test
		// in the same process.
		Directory.CreateDirectory(Path.GetDirectoryName(SyvolixContent.pathDestiAList));
		SyvolixContent.syvolixCollection.Clear();
		SyvolixContent.AddCatalog(new Categoria { id_cat = 30, id_pare = 0, nom_es = "Jardin" });
		SyvolixContent.AddFavorite(new Categoria { id_cat = 40, id_pare = 0, nom_es = "Oficina" });
		Assert.True(SyvolixContent.syvolixCollection[0].downloadNow);
		// The update for id 30 is expected to clear both flags and stamp today's date, as the file
		// checks below show.
		SyvolixContent.syvolixCollection[0].show_update = true;
		SyvolixContent.updateData(30);

		SyvolixContainer saved = SyvolixContainer.LoadFromText(File.ReadAllText(SyvolixContent.pathDestiAList));
		Assert.Equal(new[] { 30, 40 }, Array.ConvertAll(saved.syvolixList, s => s.id));
		Assert.False(saved.syvolixList[0].is_favorite);
		Assert.True(saved.syvolixList[1].is_favorite);
		Assert.False(saved.syvolixList[0].show_update);
		Assert.False(saved.syvolixList[0].downloadNow);
		// Only the date part is compared, because the time of the save and the time of this check
		// can differ.
		Assert.StartsWith(DateTime.Now.ToString("yyyy/MM/dd"), saved.syvolixList[0].data_last_update);
		Assert.Equal("1970/01/01 10:10:10", saved.syvolixList[1].data_last_update);

		SyvolixContent.syvolixCollection.Clear();
		string text = File.ReadAllText(SyvolixContent.pathDestiAList);
		// Deleting the file first shows that the collection is rebuilt from the string alone.
		File.Delete(SyvolixContent.pathDestiAList);
		SyvolixContainer.LoadToSyvolixContent(text);
		Assert.Equal("Oficina", SyvolixContent.syvolixCollection[1].name);
		Assert.True(SyvolixContent.catalogosCargados);
	}

	[Fact]
	public void SearchResultsAreReplacedByANewSearchAndAppendedByTheNextPage()
	{
		// {0} fills the id and, with a trailing 1, the product id; {1} fills the name. For
		// example, 20 and Demo give product 201 titled Mesa Demo.
		string page = "<syvolixContentSearch><syvolixListSearch><syvolixSearch><id>{0}</id><id_pare>0</id_pare><name>{1}</name>"
			+ "<productos><producto><id_prod>{0}1</id_prod><titulo>Mesa {1}</titulo></producto></productos></syvolixSearch></syvolixListSearch></syvolixContentSearch>";
		SyvolixContainerSearch.LoadToSyvolixContentSearch(string.Format(page, 20, "Demo"));
		// A new search replaces the previous one, leaving only id 30.
		SyvolixContainerSearch.LoadToSyvolixContentSearch(string.Format(page, 30, "Jardin"));
		Assert.Equal(new[] { 30 }, SyvolixContentSearch.syvolixListSearch.ConvertAll(s => s.id));

		// The next-page loader appends instead, so 40 follows 30.
		SyvolixContainerSearch.UpdateToSyvolixContentSearch(string.Format(page, 40, "Oficina"));
		Assert.Equal(new[] { 30, 40 }, SyvolixContentSearch.syvolixListSearch.ConvertAll(s => s.id));
		Assert.Equal("Mesa Oficina", SyvolixContentSearch.syvolixListSearch[1].productos[0].titulo);
	}
}
