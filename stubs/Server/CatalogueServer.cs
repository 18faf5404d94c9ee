// The stand-in for the catalogue server: answers the app's requests on loopback from one catalogue file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;

public class CatalogueServer : IDisposable
{
	const int PageSize = 3;
	readonly DorvoraContainer data;
	readonly string files;
	readonly object logLock = new object();
	HttpListener listener;

	public int Port { get; private set; }
	public string Url { get { return "http://127.0.0.1:" + Port; } }
	public TextWriter Log { get; set; }

	internal CatalogueServer(string dataFolder)
	{
		Log = Console.Out;
		files = Path.GetFullPath(Path.Combine(dataFolder, "files")) + Path.DirectorySeparatorChar;
		data = DorvoraContainer.Load(Path.Combine(dataFolder, "catalogue.xml"));
		data.categorias = data.categorias ?? new Categoria[0];
		data.productos = data.productos ?? new Producto[0];
	}

	public static CatalogueServer Start(int port, string dataFolder)
	{
		CatalogueServer server = new CatalogueServer(dataFolder);
		for (int tries = 0; server.listener == null; tries++)
		{
			int p = port;
			if (p == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				p = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			HttpListener l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + p + "/");
			try { l.Start(); }
			catch (HttpListenerException) { l.Close(); if (port != 0 || tries > 20) throw; continue; }
			server.listener = l;
			server.Port = p;
		}
		Thread thread = new Thread(server.Serve) { IsBackground = true, Name = "CatalogueServer" };
		thread.Start();
		return server;
	}

	public void Dispose()
	{
		HttpListener l = listener;
		if (l == null) return;
		listener = null;
		try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
	}

	void Serve()
	{
		HttpListener l = listener;
		while (l != null && l.IsListening)
		{
			HttpListenerContext context;
			try { context = l.GetContext(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Handle(context));
		}
	}

	void Handle(HttpListenerContext context)
	{
		try
		{
			string path = context.Request.Url.AbsolutePath;
			List<KeyValuePair<string, string>> query = ParseQuery(context.Request.Url.Query);
			string type = "text/xml; charset=utf-8";
			byte[] body = Answer(path, query, ref type);
			context.Response.StatusCode = body == null ? 404 : 200;
			if (body == null) { body = Encoding.UTF8.GetBytes("Not found"); type = "text/plain"; }
			context.Response.ContentType = type;
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
		catch (Exception e)
		{
			WriteLog("[server] " + e.Message);
			try { context.Response.Abort(); } catch (Exception) { }
		}
	}

	byte[] Answer(string path, List<KeyValuePair<string, string>> query, ref string type)
	{
		int id;
		if (path.StartsWith("/services/getEstructuraUnitatsOnline/"))
		{
			string[] parts = path.Split('/');
			return int.TryParse(parts[3], out id) ? Online(id) : null;
		}
		if (path.StartsWith("/services/getEstructuraUnitats/"))
		{
			type = "application/zip";
			return int.TryParse(Get(query, "channel"), out id) ? Zip(id) : null;
		}
		if (path.StartsWith("/services/getUnitatsSearch/"))
		{
			int page;
			int.TryParse(Get(query, "page"), out page);
			return Search(Get(query, "search") ?? "", page);
		}
		if (path.StartsWith("/estadis/"))
		{
			string kind = path.Split('/')[2];
			IEnumerable<string> rest = query.Where(q => q.Key != "id_unitat_o_cat").Select(q => " " + q.Key + "=" + q.Value);
			WriteLog("[stats] " + kind + " id " + Get(query, "id_unitat_o_cat") + string.Concat(rest));
			type = "text/plain";
			return Encoding.UTF8.GetBytes("OK");
		}
		if (path.StartsWith("/files/"))
		{
			string file = Path.GetFullPath(Path.Combine(files, Uri.UnescapeDataString(path.Substring(7))));
			type = file.EndsWith(".png") ? "image/png" : "application/octet-stream";
			return file.StartsWith(files) && File.Exists(file) ? File.ReadAllBytes(file) : null;
		}
		return null;
	}

	byte[] Online(int id)
	{
		Categoria current = Find(id);
		if (current == null && id != 0) return null;
		List<Categoria> cats = new List<Categoria>();
		for (Categoria c = current; c != null && cats.Count < 100; c = c.id_pare == 0 ? null : Find(c.id_pare))
			cats.Insert(0, c);
		cats.AddRange(data.categorias.Where(c => c.id_pare == id));
		DorvoraContainer answer = new DorvoraContainer();
		answer.data_last_update = data.data_last_update;
		answer.categoria_actual = current == null ? "Online Public" : current.nom_es;
		answer.categoria_actual_id = id;
		answer.categorias = cats.ToArray();
		answer.productos = data.productos.Where(p => Assigned(p, id)).Select(p => Copy(p, Url + "/files/")).ToArray();
		return Xml(answer);
	}

	internal byte[] Zip(int id)
	{
		Categoria top = Find(id);
		if (top == null) return null;
		List<Categoria> cats = new List<Categoria>();
		cats.Add(new Categoria { id_cat = top.id_cat, id_pare = 0, nom_es = top.nom_es, actiu = top.actiu });
		for (int i = 0; i < cats.Count; i++)
			cats.AddRange(data.categorias.Where(c => c.id_pare == cats[i].id_cat && !cats.Any(x => x.id_cat == c.id_cat)));
		DorvoraContainer answer = new DorvoraContainer();
		answer.data_last_update = data.data_last_update;
		answer.categoria_actual = top.nom_es;
		answer.categoria_actual_id = id;
		answer.categorias = cats.ToArray();
		answer.productos = data.productos.Where(p => cats.Any(c => Assigned(p, c.id_cat))).Select(p => Copy(p, "")).ToArray();
		DateTime date;
		if (!DateTime.TryParseExact(data.data_last_update, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
			date = new DateTime(2026, 1, 1);
		MemoryStream memory = new MemoryStream();
		using (ZipOutputStream zip = new ZipOutputStream(memory))
		{
			Add(zip, "syvolix.xml", Xml(answer), date);
			IEnumerable<string> names = answer.productos.SelectMany(p => new[] { p.foto_icono, p.foto_producto, p.modelo_3d, p.modelo_2d });
			foreach (string name in names.Where(n => n != "").Distinct())
			{
				string file = Path.GetFullPath(Path.Combine(files, name));
				if (file.StartsWith(files) && File.Exists(file)) Add(zip, name, File.ReadAllBytes(file), date);
			}
		}
		return memory.ToArray();
	}

	byte[] Search(string text, int page)
	{
		List<SyvolixSearch> found = new List<SyvolixSearch>();
		foreach (Categoria c in data.categorias)
		{
			Producto[] prods = data.productos.Where(p => Assigned(p, c.id_cat) && Has(p.titulo, text)).Select(p => Copy(p, Url + "/files/")).ToArray();
			if (Has(c.nom_es, text) || prods.Length > 0)
				found.Add(new SyvolixSearch { id = c.id_cat, id_pare = c.id_pare, name = c.nom_es, productos = prods });
		}
		SyvolixContainerSearch answer = new SyvolixContainerSearch();
		answer.syvolixListSearch = found.Skip(Math.Max(page, 0) * PageSize).Take(PageSize).ToArray();
		return Xml(answer);
	}

	Categoria Find(int id)
	{
		return data.categorias.FirstOrDefault(c => c.id_cat == id);
	}

	static bool Assigned(Producto p, int id)
	{
		return p.categorias_asignadas != null && p.categorias_asignadas.Contains(id);
	}

	static bool Has(string s, string text)
	{
		return s != null && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
	}

	// A copy of the product with no null strings and its file fields under prefix.
	static Producto Copy(Producto p, string prefix)
	{
		Func<string, string> file = s => string.IsNullOrEmpty(s) ? "" : prefix + s;
		return new Producto
		{
			id_prod = p.id_prod, titulo = p.titulo ?? "", descripcion = p.descripcion ?? "",
			foto_icono = file(p.foto_icono), foto_producto = file(p.foto_producto),
			modelo_3d = file(p.modelo_3d), modelo_2d = file(p.modelo_2d),
			anchura = p.anchura ?? "", altura = p.altura ?? "", tipo_prod = p.tipo_prod,
			categorias_asignadas = p.categorias_asignadas ?? new int[0], URL = p.URL ?? ""
		};
	}

	static void Add(ZipOutputStream zip, string name, byte[] bytes, DateTime date)
	{
		zip.PutNextEntry(new ZipEntry(name) { DateTime = date, Size = bytes.Length });
		zip.Write(bytes, 0, bytes.Length);
		zip.CloseEntry();
	}

	static byte[] Xml(object o)
	{
		MemoryStream memory = new MemoryStream();
		new XmlSerializer(o.GetType()).Serialize(memory, o);
		return memory.ToArray();
	}

	static string Get(List<KeyValuePair<string, string>> query, string key)
	{
		return query.Where(q => q.Key == key).Select(q => q.Value).FirstOrDefault();
	}

	static List<KeyValuePair<string, string>> ParseQuery(string query)
	{
		List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
		foreach (string pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			string key = eq < 0 ? pair : pair.Substring(0, eq);
			string value = eq < 0 ? "" : pair.Substring(eq + 1);
			list.Add(new KeyValuePair<string, string>(Decode(key), Decode(value)));
		}
		return list;
	}

	static string Decode(string s)
	{
		return Uri.UnescapeDataString(s.Replace('+', ' '));
	}

	void WriteLog(string line)
	{
		lock (logLock)
		{
			TextWriter log = Log;
			if (log == null) return;
			log.WriteLine(line);
			log.Flush();
		}
	}
}
