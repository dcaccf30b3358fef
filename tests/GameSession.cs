// Runs the Player (example/) in this process as a fresh program start: the engine stand-in, the
// game and the Player are loaded anew into their own load context, so no state of an earlier
// test is left (the game keeps much of it in statics). Commands go to Player.Command, as typed
// on the Player's standard input; what they print is answered. The game's own classes are
// reached by name (Invoke) for assertions on its state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the Player in this process for one test. The static assertions and the process-wide
/// console, environment variable and game statics are why the assembly disables test
/// parallelization.
/// </summary>
public sealed class GameSession : IDisposable
{
	/// <summary>
	/// Loads the engine, the game and the Player from the test's output folder. Each session gets a
	/// context of its own, so statics start fresh.
	/// </summary>
	private class GameContext : AssemblyLoadContext
	{
		private readonly Dictionary<string, Assembly> m_assemblies = new Dictionary<string, Assembly>();

		/// <summary>
		/// Collectible (true), so Dispose can unload it.
		/// </summary>
		public GameContext() : base("game", true)
		{
			foreach (string name in new[] { "UnityEngine", "Assembly-CSharp", "Player" })
			{
				m_assemblies[name] = LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name + ".dll"));
			}
		}

		public Assembly Get(string name) { return m_assemblies[name]; }

		protected override Assembly Load(AssemblyName name)
		{
			Assembly found;
			// Null hands every other name (the framework, xunit) to the default context, so those
			// types are shared with the tests.
			return m_assemblies.TryGetValue(name.Name, out found) ? found : null;
		}
	}

	private readonly GameContext m_context = new GameContext();
	private readonly string m_data_path = Path.Combine(Path.GetTempPath(), "watergirl-test-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Only a folder this session made up is deleted on Dispose; a folder passed in is kept.
	/// </summary>
	private readonly bool m_own_data = true;
	private readonly object m_player;

	public string StartOutput { get; private set; }

	// The folder of the game's saved files (Application.persistentDataPath).
	public string DataPath { get { return m_data_path; } }

	// data_path: the saved files of an earlier session (a restart of the Player on the same phone); they are kept.
	public GameSession(string server_url = null, string scene = "SplashScene", string data_path = null)
	{
		if (data_path != null)
		{
			m_data_path = data_path;
			m_own_data = false;
		}
		// Set before the Player is created, so its start sees it. A null server_url removes the
		// variable.
		Environment.SetEnvironmentVariable("WATERGIRL_SERVER_URL", server_url);
		Type player_type = m_context.Get("Player").GetType("Player");
		m_player = Activator.CreateInstance(player_type, m_data_path);
		StartOutput = Capture(() => player_type.GetMethod("Start", new[] { typeof(string) }).Invoke(m_player, new object[] { scene }));
	}

	// One Player command line; answers what it printed.
	public string Command(string line)
	{
		return Capture(() => m_player.GetType().GetMethod("Command").Invoke(m_player, new object[] { line }));
	}

	public string Screen() { return Command("screen"); }

	// A static method of one of the game's classes (or the engine's), e.g. Invoke("AppUser", "GetUser").
	public dynamic Invoke(string type_name, string method, params object[] arguments)
	{
		// The game's classes are searched first, then the engine's. A name in neither leaves type
		// null.
		Type type = m_context.Get("Assembly-CSharp").GetType(type_name) ?? m_context.Get("UnityEngine").GetType(type_name);
		return type.InvokeMember(method, BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, arguments);
	}

	// A new object of one of the game's classes, e.g. New("nortaRel.AppAdvTextAnalyzer").
	public dynamic New(string type_name, params object[] arguments)
	{
		return Activator.CreateInstance(m_context.Get("Assembly-CSharp").GetType(type_name), arguments);
	}

	private static string Capture(Action action)
	{
		// Console.Out is process-wide. It is restored in finally, so a command that throws does
		// not leave the console redirected.
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public void Dispose()
	{
		// Quit runs before the unload, and its output is captured so it does not reach the test
		// output.
		Capture(() => Invoke("UnityEngine.Application", "Quit"));
		m_context.Unload();
		if (m_own_data && Directory.Exists(m_data_path)) Directory.Delete(m_data_path, true);
		Environment.SetEnvironmentVariable("WATERGIRL_SERVER_URL", null);
	}
}
