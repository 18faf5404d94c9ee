// Stand-in for the Unity player: builds each scene from its name as the scene file would, runs
// frames on virtual time, and carries out typed commands (show, click, type, slide, scroll, scan, wait).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using iGUI;

public class Session
{
	/// <summary>
	/// Frames advance a fixed 0.05 s of virtual time with no real waiting, so a 1 s wait is always
	/// 20 frames; Unity's frames follow real time instead.
	/// </summary>
	const float FrameTime = 0.05f;
	static readonly string[] Events = { "_Click", "_ValueChange", "_Focus", "_DragStart", "_DragEnd", "_Init" };
	MonoBehaviour screen;

	/// <summary>Starts the app on a data folder; the function runs one command and gives what it printed.</summary>
	public static Func<string, string> Open(string dataFolder, string server)
	{
		StringWriter output = new StringWriter();
		Session session = new Session(dataFolder, server, TextWriter.Synchronized(output));
		return command =>
		{
			if (command != null) session.Execute(command);
			string text = output.ToString();
			output.GetStringBuilder().Clear();
			return text;
		};
	}

	public Session(string dataFolder, string server, TextWriter output)
	{
		// The paths are set before any of the app's classes is touched: they read them once.
		Host.Out = output;
		Host.DataPath = Path.GetFullPath(dataFolder);
		Host.StreamingAssetsPath = Path.Combine(Path.GetDirectoryName(typeof(Session).Assembly.Location), "StreamingAssets");
		Directory.CreateDirectory(Application.temporaryCachePath);
		Directory.CreateDirectory(Application.persistentDataPath);
		if (server != null) Config.Servidor = server;
		Build("Syvolix-1-SplashScreen");
		Run(1f);
	}

	public static void Main(string[] args)
	{
		Session session = new Session(args.Length > 0 ? args[0] : "data", args.Length > 1 ? args[1] : null, Console.Out);
		string line;
		while ((line = Console.ReadLine()) != null && session.Execute(line)) { }
	}

	void Run(float seconds)
	{
		for (float t = 0; t < seconds - 0.001f; t += FrameTime)
		{
			Host.Frame(FrameTime);
			// A level asked for through LoadLevelAsync replaces the scene right after the frame
			// that asked for it, while Unity loads it in the background over later frames.
			if (Host.PendingLevel != null) Build(Host.PendingLevel);
		}
	}

	/// <summary>Builds a scene: the screen's code class, an element for each iGUI field and event method.</summary>
	void Build(string level)
	{
		Host.ClearScene();
		Host.PendingLevel = null;
		Host.LevelName = level;
		Type code = typeof(Config).Assembly.GetType("iGUICode_" + level.Replace("-", ""));
		FieldInfo[] fields = code.GetFields(BindingFlags.Instance | BindingFlags.Public);
		FieldInfo rootField = fields.First(f => f.FieldType == typeof(iGUIRoot));
		GameObject rootObject = new GameObject(rootField.Name);
		iGUIRoot root = (iGUIRoot)Add(rootObject, typeof(iGUIRoot));
		screen = (MonoBehaviour)Add(rootObject, code);
		rootField.SetValue(screen, root);
		foreach (FieldInfo f in fields.Where(f => f != rootField && typeof(iGUIElement).IsAssignableFrom(f.FieldType)))
			f.SetValue(screen, Element(root, f.Name, f.FieldType));
		foreach (MethodInfo m in code.GetMethods().Where(m => m.GetParameters().Length == 1))
		{
			string evt = Events.FirstOrDefault(e => m.Name.EndsWith(e));
			string name = evt == null ? null : m.Name.Substring(0, m.Name.Length - evt.Length);
			if (name != null && name != rootField.Name && Find(name) == null) Element(root, name, m.GetParameters()[0].ParameterType);
		}
		foreach (FieldInfo f in fields)
		{
			if (f.FieldType == typeof(Texture2D)) f.SetValue(screen, new Texture2D(f.Name));
			else if (f.FieldType == typeof(Material)) f.SetValue(screen, new Material { name = f.Name });
			else if (f.FieldType == typeof(string)) f.SetValue(screen, "");
		}
		// A button starts with the look the scene gives it: its "Off" picture, where the screen has one.
		foreach (iGUIElement e in root.GetComponentsInChildren<iGUIElement>().Where(e => e.name.StartsWith("button") && e.name.Length > 6))
		{
			string off = char.ToLower(e.name[6]) + e.name.Substring(7) + "Off";
			FieldInfo picture = fields.FirstOrDefault(f => f.Name == off && f.FieldType == typeof(Texture2D));
			if (picture != null) e.style.normal.background = (Texture2D)picture.GetValue(screen);
		}
		if (level == "Syvolix-7-ProdAR") LayAR(code);
		foreach (GameObject go in Host.Objects.ToArray())
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b) Host.Call(b, "Awake");
		// Only the screen code gets Start here; the other behaviours are queued and get Start on
		// the next frame before their first Update, so all Starts still come before any Update, as
		// in Unity.
		Host.Call(screen, "Start");
		Host.Call(screen, rootField.Name + "_Init", root);
		foreach (iGUIElement e in root.GetComponentsInChildren<iGUIElement>().Where(e => e != root).ToArray())
			Host.Call(screen, e.name + "_Init", e);
		foreach (GameObject go in Host.Objects.ToArray())
			foreach (Component c in go.components)
				if (c is MonoBehaviour b && b != screen && !Host.NotStarted.Contains(b)) Host.NotStarted.Add(b);
	}

	/// <summary>What the AR scene file holds: the marker's target, its model holder and the 2D plane prefab.</summary>
	void LayAR(Type code)
	{
		GameObject target = new GameObject("ImageTarget");
		GameObject modelo = new GameObject("modelo");
		modelo.transform.parent = target.transform;
		modelo.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		foreach (Type t in new[] { typeof(Collider), typeof(TouchScript.Gestures.RotateGesture), typeof(TouchScript.Gestures.PanGesture),
			typeof(TouchScript.Gestures.ScaleGesture), typeof(TouchScript.Behaviors.Transformer2D), typeof(RepeatTransform) })
			Add(modelo, t);
		GameObject plano = new GameObject("plano2D", false);
		plano.transform.localRotation = Quaternion.Euler(0, 180, 0);
		Add(plano, typeof(Renderer));
		ARController controller = (ARController)Add(target, typeof(ARController));
		controller.AssetName = "";
		controller.modelo = modelo;
		controller.plano2D = plano;
		foreach (Type t in new[] { typeof(TrackableBehaviour), typeof(UserDefinedTargetBuildingBehaviour), typeof(ARTrackableEventHandler) })
			Add(target, t);
		code.GetField("model").SetValue(screen, modelo);
	}

	static Component Add(GameObject go, Type type)
	{
		Component c = (Component)Activator.CreateInstance(type);
		go.Attach(c, false);
		return c;
	}

	static iGUIElement Element(iGUIRoot root, string name, Type type)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = root.transform;
		return (iGUIElement)Add(go, type);
	}

	/// <summary>The enabled elements whose containers are enabled, in tree order.</summary>
	static iGUIElement[] Visible()
	{
		return Host.Objects.Where(o => o.transform.parent == null && o.activeSelf)
			.SelectMany(o => Shown(o.GetComponent<iGUIElement>())).ToArray();
	}

	static System.Collections.Generic.IEnumerable<iGUIElement> Shown(iGUIElement e)
	{
		if (e == null || !e.enabled || !e.gameObject.activeSelf) yield break;
		yield return e;
		foreach (Transform child in e.transform.children.ToArray())
			foreach (iGUIElement inner in Shown(child.GetComponent<iGUIElement>())) yield return inner;
	}

	static iGUIElement Find(string name)
	{
		return Visible().FirstOrDefault(e => e.name == name);
	}

	/// <summary>Carries out one typed command, then runs a virtual second of frames; false on quit.</summary>
	public bool Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1] : "";
		string[] pair = rest.Split(new[] { ' ' }, 2);
		string arg = pair.Length > 1 ? pair[1] : "";
		iGUIElement element = words[0] == "click" ? Find(rest) : Find(pair[0]);
		switch (words[0])
		{
			case "quit": return false;
			case "": return true;
			case "show": Show(); return true;
			case "wait": Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "click":
				if (element == null) { Host.Out.WriteLine("no element " + rest); return true; }
				if (element.passive) break;
				// No real touch exists, so Input.touchCount reads 1 only while the click handler
				// runs, and the Updates that follow see 0.
				Host.TouchCount = 1;
				if (element.clickCallback != null) Host.Safe(() => element.clickCallback(element));
				else Host.Call(screen, rest + "_Click", element);
				Host.TouchCount = 0;
				break;
			case "type":
				if (!(element is iGUITextfield field)) { Host.Out.WriteLine("no text field " + pair[0]); return true; }
				Host.Call(screen, pair[0] + "_Focus", field);
				field.value = arg;
				Host.Call(screen, pair[0] + "_ValueChange", field);
				break;
			case "slide":
				if (element == null) { Host.Out.WriteLine("no slider " + pair[0]); return true; }
				float value = float.Parse(arg, CultureInfo.InvariantCulture);
				Host.Call(screen, pair[0] + "_DragStart", element);
				if (element is iGUIIntHorizontalSlider whole) whole.value = (int)value;
				if (element is iGUIFloatHorizontalSlider part) part.value = value;
				Host.Call(screen, pair[0] + "_ValueChange", element);
				Host.Call(screen, pair[0] + "_DragEnd", element);
				break;
			case "scroll":
				if (!(element is iGUIListBox list)) { Host.Out.WriteLine("no list box " + pair[0]); return true; }
				list.scrollPosition = new Vector2(0, float.Parse(arg, CultureInfo.InvariantCulture));
				break;
			case "scan":
				FieldInfo scanner = typeof(EasyCodeScanner).GetField("OnScannerMessage", BindingFlags.NonPublic | BindingFlags.Static);
				if (scanner.GetValue(null) is Action<string> answer) Host.Safe(() => answer(rest));
				break;
			default: Host.Out.WriteLine("commands: show, click NAME, type NAME TEXT, slide NAME VALUE, scroll NAME Y, scan TEXT, wait SECONDS, quit"); return true;
		}
		Run(1f);
		return true;
	}

	void Show()
	{
		StringBuilder text = new StringBuilder("scene " + Host.LevelName + "\n");
		foreach (iGUIElement e in Visible())
		{
			int depth = 0;
			for (Transform t = e.transform.parent; t != null; t = t.parent) depth++;
			text.Append(new string(' ', 2 * depth + 2)).Append(e.GetType().Name).Append(' ').Append(e.name);
			if (!string.IsNullOrEmpty(e.label.text)) text.Append(" \"").Append(e.label.text.Replace("\n", "\\n")).Append('"');
			if (e is iGUITextfield tf) text.Append(" value=\"").Append(tf.value).Append('"');
			if (e is iGUITextarea ta) text.Append(" value=\"").Append(ta.value.Replace("\n", "\\n")).Append('"');
			if (e is iGUIIntHorizontalSlider si) text.Append(" value=").Append(si.value);
			if (e is iGUIFloatHorizontalSlider sf) text.Append(" value=").Append(sf.value.ToString(CultureInfo.InvariantCulture));
			if (e is iGUIImage im && im.image != null) text.Append(" image=").Append(im.image.name);
			if (e.style.normal.background != null) text.Append(" bg=").Append(e.style.normal.background.name);
			if (e.passive) text.Append(" passive");
			text.Append('\n');
		}
		foreach (GameObject go in Host.Objects.Where(o => o.GetComponent<iGUIElement>() == null))
			text.Append("  object ").Append(go.name).Append(" tag=").Append(go.tag).Append(" active=").Append(go.activeInHierarchy)
				.Append(" pos=").Append(go.transform.localPosition).Append(" rot=").Append(go.transform.localRotation.eulerAngles)
				.Append(" scale=").Append(go.transform.localScale).Append('\n');
		Host.Out.Write(text.ToString());
	}
}
