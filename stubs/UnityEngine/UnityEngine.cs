// Stand-in for the Unity 4 engine (UnityEngine.dll): only the members the app's scripts call, with
// plain behaviour and no renderer. The player stand-in (stubs/Player) drives it through Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

namespace UnityEditor { internal class EditorNamespace { } }

namespace UnityEngine
{
	/// <summary>What the host (the player stand-in) keeps: the scene's objects, time, output.</summary>
	internal static class Host
	{
		internal static TextWriter Out = Console.Out;
		internal static string DataPath = "data";
		internal static string StreamingAssetsPath = "StreamingAssets";
		internal static float Time;
		internal static int TouchCount;
		internal static string LevelName = "";
		internal static string PendingLevel;
		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Routine> Routines = new List<Routine>();
		internal static readonly List<Pending> Invokes = new List<Pending>();
		internal static readonly List<MonoBehaviour> NotStarted = new List<MonoBehaviour>();

		internal class Routine { public MonoBehaviour Owner; public IEnumerator Body; }
		internal class Pending { public MonoBehaviour Owner; public string Method; public float At; }

		internal static void Print(string line) { Out.WriteLine("[host] " + line); }

		/// <summary>Runs an app callback; an exception is printed and ends only that call.</summary>
		internal static void Safe(Action call)
		{
			try { call(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Print("exception: " + e.GetType().Name + ": " + e.Message);
			}
		}

		internal static void Call(object target, string method, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) Safe(() => m.Invoke(target, m.GetParameters().Length == 0 ? null : args));
		}

		internal static void Step(Routine r)
		{
			Safe(() => { if (!r.Body.MoveNext()) Routines.Remove(r); });
		}

		/// <summary>One frame: Start for new behaviours, Update, coroutines, due Invokes, level switch.</summary>
		internal static void Frame(float dt)
		{
			Time += dt;
			foreach (MonoBehaviour b in NotStarted.ToArray())
			{
				NotStarted.Remove(b);
				if (b.gameObject != null) Call(b, "Start");
			}
			foreach (GameObject go in Objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour b && b.enabled && go.activeInHierarchy) Call(b, "Update");
			foreach (Routine r in Routines.ToArray())
				if (Routines.Contains(r) && r.Owner.gameObject != null) Step(r);
			foreach (Pending p in Invokes.Where(p => p.At <= Time).ToArray())
			{
				Invokes.Remove(p);
				if (p.Owner.gameObject != null) Call(p.Owner, p.Method);
			}
		}

		/// <summary>Destroys every object of the scene (OnDestroy first) and their coroutines.</summary>
		internal static void ClearScene()
		{
			foreach (GameObject go in Objects.ToArray())
				foreach (Component c in go.components) if (c is MonoBehaviour) Call(c, "OnDestroy");
			foreach (GameObject go in Objects.ToArray()) go.Detach();
			Objects.Clear(); Routines.Clear(); Invokes.Clear(); NotStarted.Clear();
		}
	}

	public class HideInInspector : Attribute { }

	public class Object
	{
		public string name = "";

		public static void Destroy(Object obj)
		{
			// Destroy acts at once and calls no OnDestroy, while Unity destroys at the end of the
			// frame and calls OnDestroy.
			if (obj is GameObject go) go.Detach();
			else if (obj is Component c && c.gameObject != null)
			{
				c.gameObject.components.Remove(c);
				Host.Routines.RemoveAll(r => r.Owner == c);
				c.gameObject = null;
			}
		}

		public static Object Instantiate(Object original)
		{
			if (original is GameObject go) return go.Clone(null, true);
			// Only GameObjects are copied; any other Object gives null here, while Unity copies
			// components, materials and other objects too.
			return null;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject clone = Instantiate(original) as GameObject;
			if (clone != null)
			{
				clone.transform.localPosition = position;
				clone.transform.localRotation = rotation;
			}
			return clone;
		}

		public override string ToString() { return name; }
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Animation animation { get { return gameObject.animation; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			// Inactive children are collected too, while Unity's parameterless
			// GetComponentsInChildren leaves out inactive objects.
			gameObject.Collect(found);
			return found.ToArray();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: switching it calls no OnEnable or OnDisable, which Unity would call.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// Each later frame resumes the coroutine once, whatever it yielded, so a
			// WaitForSeconds or a WWW is not waited for, as Unity would wait.
			Host.Routine r = new Host.Routine { Owner = this, Body = routine };
			Host.Routines.Add(r);
			Host.Step(r);
			return new Coroutine();
		}

		public void Invoke(string methodName, float time)
		{
			Host.Invokes.Add(new Host.Pending { Owner = this, Method = methodName, At = Host.Time + time });
		}
	}

	public class Coroutine { }

	public class Transform : Component
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentT; }
			set
			{
				// Setting the parent keeps the local position, rotation and scale, while Unity's
				// parent setter keeps the world ones and changes the local values.
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool scene;
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		/// <summary>An asset (inScene false) is no object of the scene until it is instantiated.</summary>
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			scene = inScene;
			transform = new Transform { gameObject = this, name = name };
			components.Add(transform);
			if (inScene) Host.Objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// Only the flag changes; Unity also calls OnEnable or OnDisable on the object's
		/// behaviours.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		internal void Attach(Component c, bool wake = true)
		{
			c.gameObject = this;
			c.name = name;
			components.Add(c);
			if (c is MonoBehaviour b && scene && wake)
			{
				Host.Call(b, "Awake");
				Host.NotStarted.Add(b);
			}
		}

		internal void Collect<T>(List<T> found) where T : Component
		{
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform.children) child.gameObject.Collect(found);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, unlike Unity, which throws.
			return Host.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		}

		/// <summary>Takes this object and its children out of the scene.</summary>
		internal void Detach()
		{
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Detach();
			transform.parent = null;
			Host.Objects.Remove(this);
			Host.Routines.RemoveAll(r => r.Owner.gameObject == this);
			foreach (Component c in components) c.gameObject = null;
			components.Clear();
		}

		internal GameObject Clone(Transform parent, bool inScene)
		{
			// The copy keeps the original's name, where Unity appends "(Clone)". Components are
			// shallow copies, so a reference to an object inside the copied tree still points at
			// the original, where Unity remaps it to the copy.
			GameObject copy = new GameObject(name, inScene) { tag = tag, activeSelf = activeSelf };
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			copy.transform.parent = parent;
			foreach (Component c in components.Where(c => !(c is Transform)))
			{
				Component cc = (Component)c.MemberwiseCopy();
				copy.Attach(cc);
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Clone(copy.transform, inScene);
			return copy;
		}
	}

	internal static class CopyExtension
	{
		static readonly MethodInfo Memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		internal static object MemberwiseCopy(this object o) { return Memberwise.Invoke(o, null); }
	}

	public class Collider : Component { public bool enabled = true; }

	/// <summary>
	/// One Material per renderer, shared by every reader and by a cloned renderer, while Unity's
	/// material getter gives each renderer its own copy on first use.
	/// </summary>
	public class Renderer : Component { public Material material = new Material(); }

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;
		public bool isPlaying;
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Play always returns true and plays nothing, while Unity returns false when there is no
		/// clip to play.
		/// </summary>
		public bool Play() { isPlaying = true; return true; }
	}

	public class Texture2D : Object
	{
		internal Texture2D(string name) { this.name = name; }
		public void Compress(bool highQuality) { }
	}

	public class Material : Object
	{
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Texture2D mainTexture;
		public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
	}

	public class AssetBundle : Object
	{
		internal string file;
		public Object mainAsset { get { return Load(file); } }

		/// <summary>A blank placeholder model: an object named after the file, with an Animation.</summary>
		public Object Load(string assetName)
		{
			// Gives a blank model named after the asset, whatever the bundle holds, while Unity
			// returns the bundle's asset, or null when it has none of that name.
			GameObject model = new GameObject(assetName, false);
			model.Attach(new Animation());
			return model;
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class AsyncOperation
	{
		/// <summary>
		/// Done at once with full progress, while Unity's async operations finish over later
		/// frames.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
	}

	/// <summary>Fetches at once (file:// or http://), so it is done as soon as it is made.</summary>
	public class WWW
	{
		static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly string url;

		/// <summary>
		/// The constructor downloads before it returns and blocks the caller for up to 10 s, while
		/// Unity's WWW starts the download and isDone stays false until it ends.
		/// </summary>
		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("file://"))
				{
					bytes = File.ReadAllBytes(url.Substring("file://".Length));
				}
				else
				{
					using (HttpResponseMessage answer = Client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
					{
						if (!answer.IsSuccessStatusCode)
						{
							error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
							return;
						}
						using (MemoryStream body = new MemoryStream())
						{
							answer.Content.ReadAsStream().CopyTo(body);
							bytes = body.ToArray();
						}
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
				bytes = new byte[0];
			}
		}

		public string error;
		public byte[] bytes = new byte[0];
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }

		public string text
		{
			get
			{
				string t = System.Text.Encoding.UTF8.GetString(bytes);
				return t.Length > 0 && t[0] == '\uFEFF' ? t.Substring(1) : t;
			}
		}

		string FileName { get { return Path.GetFileNameWithoutExtension(url.Split('?')[0]); } }

		/// <summary>
		/// Each read makes a new texture named after the URL's file, with no pixels taken from the
		/// bytes, while Unity decodes the downloaded image.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(FileName); } }

		public AssetBundle assetBundle { get { return new AssetBundle { name = FileName, file = FileName }; } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }

		/// <summary>Frees what was downloaded.</summary>
		public void Dispose() { bytes = new byte[0]; }
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>
		/// Always Android, whatever runs the app, so every platform check takes the Android path.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string temporaryCachePath { get { return Path.Combine(Host.DataPath, "cache"); } }
		public static string persistentDataPath { get { return Path.Combine(Host.DataPath, "files"); } }
		public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }
		public static string loadedLevelName { get { return Host.LevelName; } }

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Host.PendingLevel = name;
			return new AsyncOperation();
		}

		/// <summary>
		/// Quit and OpenURL only print a line, while Unity closes the app or opens the browser.
		/// </summary>
		public static void Quit() { Host.Print("quit"); }
		public static void OpenURL(string url) { Host.Print("open URL " + url); }

		public static void CaptureScreenshot(string filename)
		{
			Directory.CreateDirectory(persistentDataPath);
			// Writes the fixed Png.Blank bytes at once, while Unity captures the screen's contents
			// at the end of the frame.
			File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Png.Blank);
			Host.Print("screenshot " + filename);
		}
	}

	/// <summary>A 1x1 white PNG: what the stand-ins write where a picture is asked for.</summary>
	internal static class Png
	{
		internal static readonly byte[] Blank = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
	}

	public struct Resolution { public int width; public int height; }

	public static class Mathf
	{
		public const float Rad2Deg = 57.29578f;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes of 1536 by 2048, whatever the real screen is.
		/// </summary>
		public static int width { get { return 1536; } }
		public static int height { get { return 2048; } }
		public static Resolution currentResolution { get { return new Resolution { width = 1536, height = 2048 }; } }
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return "Android OS 4.4.2"; } }
		public static string deviceUniqueIdentifier { get { return "standin0001"; } }
		public static string deviceModel { get { return "Stand-in Phone"; } }
	}

	/// <summary>Keys in a file under the data folder: Save writes it, a new run reads it.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> keys;
		static string FilePath { get { return Path.Combine(Host.DataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Keys
		{
			get
			{
				if (keys == null)
				{
					keys = new Dictionary<string, string>();
					if (File.Exists(FilePath))
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int eq = line.IndexOf('=');
							if (eq > 0) keys[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
				}
				return keys;
			}
		}

		public static void SetString(string key, string value) { Keys[key] = value; }

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return Keys.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		/// <summary>
		/// Only Save writes the file, while Unity also saves PlayerPrefs when the app quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Host.DataPath);
			File.WriteAllLines(FilePath, Keys.Select(k => k.Key + "=" + k.Value));
		}
	}

	public static class Resources
	{
		/// <summary>
		/// Frees nothing here.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Host.Print("log " + message); }
	}

	public static class Input
	{
		public static int touchCount { get { return Host.TouchCount; } }
	}

	public struct Ray { }

	public struct RaycastHit { }

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		/// <summary>
		/// Drops trailing zeros and keeps up to two decimals, so zero prints as "0", while Unity
		/// prints exactly one decimal.
		/// </summary>
		public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
	}

	/// <summary>Unity's quaternion, with Euler angles applied Z, then X, then Y.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		static Quaternion Axis(float deg, float ax, float ay, float az)
		{
			double h = deg * Math.PI / 360.0;
			float s = (float)Math.Sin(h);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(h));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public Vector3 eulerAngles
		{
			get
			{
				double m02 = 2 * (w * y + x * z), m22 = 1 - 2 * (x * x + y * y);
				double ex = Math.Atan2(2 * (w * x - y * z), Math.Sqrt(m02 * m02 + m22 * m22));
				double ey = Math.Atan2(m02, m22);
				double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
		}

		static float Deg(double rad)
		{
			// Rounds to three decimals and wraps into 0 to 360, so -90 becomes 270; Unity does not
			// round.
			double d = Math.Round(rad * 180 / Math.PI, 3) % 360;
			return (float)(d < 0 ? d + 360 : d);
		}
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public class GUIContent
	{
		public string text = "";
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyleState { public Texture2D background; }

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public RectOffset padding = new RectOffset();

		/// <summary>Height of the text wrapped at width: 40 units a line, 20 units a character.</summary>
		public float CalcHeight(GUIContent content, float width)
		{
			// Fixed metrics replace the font's: at width 100 a line holds 5 characters, so a
			// 12-character line takes 3 lines, or 120 units, while Unity measures with the style's
			// font.
			int perLine = Math.Max(1, (int)(width / 20));
			int lines = 0;
			foreach (string line in (content.text ?? "").Split('\n')) lines += Math.Max(1, (line.Length + perLine - 1) / perLine);
			return lines * 40f;
		}
	}
}
