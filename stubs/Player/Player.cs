// Stand-in for the Unity player, as the tests drive it: each Player runs the app in a load context
// of its own, so that the app's static state starts afresh as on a new start of the phone's app.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

public sealed class Player
{
	readonly Func<string, string> session;

	/// <summary>What the start printed.</summary>
	public string Output { get; }

	public Player(string dataFolder, string server = null)
	{
		string folder = Path.GetDirectoryName(typeof(Player).Assembly.Location);
		Assembly own = new AppContext(folder).LoadFromAssemblyPath(Path.Combine(folder, "Player.dll"));
		session = (Func<string, string>)own.GetType("Session").GetMethod("Open").Invoke(null, new object[] { dataFolder, server });
		Output = session(null);
	}

	/// <summary>Types one command (show, click NAME, ...) and gives what it printed.</summary>
	public string Send(string command)
	{
		return session(command);
	}

	class AppContext : AssemblyLoadContext
	{
		readonly string folder;

		public AppContext(string folder) { this.folder = folder; }

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(folder, name.Name + ".dll");
			return name.Name is "Player" or "Syvolix" or "UnityEngine" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
		}
	}
}
