// The Player: does Unity's part and no more. It holds the scene table, loads the first scene,
// steps frames and takes typed commands on standard input:
//   tap <object path>        NGUI's press and click on that object (a part "name[n]": the n-th of that name), its touch in Input
//   touch <x> <y>            a touch at a screen point, through Input and UICamera
//   drag <x> <y> <x> <y>...  a touch that begins at the first point and moves a frame to each next one (held on a point repeated)
//   type <object path> <text> text into a UIInput
//   slide <object path> <value> a slider's thumb dragged to value (0 to 1)
//   gui [<label>]            presses the dev tools' GUI button of that label (OnGUI); without one, lists the buttons
//   scene <name>             loads a scene of the table, as the first one (the dev tools' scenes, which no button opens)
//   frames <n>               steps n frames
//   screen                   prints the active objects with their label texts (a TextMesh's shown text too) and sprite names
//   quit
// With --frames N it runs N frames, prints the screen and exits. --data <folder> sets
// Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class Player
{
	public const string FIRST_SCENE = "SplashScene";

	private SceneTable m_scene_table = new SceneTable();

	public SceneTable Scenes { get { return m_scene_table; } }

	public Player(string data_path)
	{
		if (data_path != null) Application.SetPersistentDataPath(data_path);
		Engine.SceneIndexOf = m_scene_table.IndexOf;
		Engine.SceneBuilder = m_scene_table.Build;
	}

	public void Start() { Start(FIRST_SCENE); }

	public void Start(string scene) { Engine.LoadScene(scene, false); }

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++) Engine.Step();
	}

	// An active object by its path from a root, or by the end of its path. A part "name[n]" is the n-th (from 0) of the
	// active objects of that name under its parent (rows that keep their prefab's name).
	public static GameObject FindObject(string path)
	{
		string[] parts = path.Split('/');
		GameObject found = null;
		foreach (GameObject game_object in Engine.AllSceneObjects())
		{
			if (!game_object.activeInHierarchy) continue;
			Transform above = game_object.transform;
			int part = parts.Length - 1;
			for (; part >= 0 && above != null && IsPart(above, parts[part]); part--) above = above.parent;
			if (part >= 0) continue;
			if (above == null) return game_object;
			if (found == null) found = game_object;
		}
		return found;
	}

	private static bool IsPart(Transform transform, string part)
	{
		if (part == transform.name) return true;
		int open = part.LastIndexOf('[');
		if (open < 0 || !part.EndsWith("]") || part.Substring(0, open) != transform.name || transform.parent == null) return false;
		int index = 0;
		for (int i = 0; transform.parent.GetChild(i) != transform; i++)
		{
			GameObject sibling = transform.parent.GetChild(i).gameObject;
			if (sibling.name == transform.name && sibling.activeSelf) index++;
		}
		return part.Substring(open + 1, part.Length - open - 2) == index.ToString();
	}

	public static string PathOf(GameObject game_object)
	{
		string path = game_object.name;
		for (Transform parent = game_object.transform.parent; parent != null; parent = parent.parent) path = parent.name + "/" + path;
		return path;
	}

	public bool Tap(string path)
	{
		GameObject target = FindObject(path);
		bool tapped = target != null && UICamera.Tap(target);
		if (!tapped) Console.WriteLine("Player: nothing to tap at '" + path + "'");
		Engine.Step();
		return tapped;
	}

	public void Touch(float x, float y)
	{
		Input.AddTouch(new Vector2(x, y));
		Engine.Step();
		Engine.Step();
	}

	// "x y x y ...": screen points.
	private static Vector2[] Points(string text)
	{
		string[] numbers = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		Vector2[] points = new Vector2[numbers.Length / 2];
		for (int i = 0; i < points.Length; i++) points[i] = new Vector2(float.Parse(numbers[i * 2]), float.Parse(numbers[i * 2 + 1]));
		return points;
	}

	public void Drag(Vector2[] points)
	{
		Input.AddDrag(points);
		for (int i = 0; i <= points.Length; i++) Engine.Step();
	}

	public bool Type(string path, string text)
	{
		GameObject target = FindObject(path);
		UIInput input = target == null ? null : target.GetComponent<UIInput>();
		if (input == null)
		{
			Console.WriteLine("Player: no input at '" + path + "'");
			return false;
		}
		input.value = text;
		Engine.Step();
		return true;
	}

	public bool Slide(string path, float value)
	{
		bool slid = UICamera.Slide(FindObject(path), value);
		if (!slid) Console.WriteLine("Player: no slider to drag at '" + path + "'");
		Engine.Step();
		return slid;
	}

	// The GUI button of that label (drawn in the last frame's OnGUI) pressed in the next; without a label, the buttons.
	public bool PressGUI(string label)
	{
		if (label == "")
		{
			foreach (string button in GUI.Buttons) Console.WriteLine("[gui \"" + button + "\"]");
			return true;
		}
		if (!GUI.Buttons.Contains(label))
		{
			Console.WriteLine("Player: no GUI button '" + label + "'");
			return false;
		}
		GUI.Press(label);
		Engine.Step();
		return true;
	}

	public string Screen()
	{
		StringBuilder text = new StringBuilder();
		foreach (GameObject root in Engine.Roots()) Describe(root, 0, text);
		return text.ToString();
	}

	private static void Describe(GameObject game_object, int depth, StringBuilder text)
	{
		if (!game_object.activeSelf) return;
		text.Append(' ', depth * 2).Append(game_object.name);
		UILabel label = game_object.GetComponent<UILabel>();
		if (label != null && label.enabled) text.Append(" [label \"").Append(label.text.Replace("\n", "\\n")).Append("\"]");
		TextMesh text_mesh = game_object.GetComponent<TextMesh>();
		if (text_mesh != null && text_mesh.text.Length > 0 && text_mesh.color.a > 0) text.Append(" [text \"").Append(text_mesh.text).Append("\"]");
		UISprite sprite = game_object.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled) text.Append(" [sprite ").Append(sprite.spriteName).Append("]");
		text.Append('\n');
		for (int i = 0; i < game_object.transform.childCount; i++) Describe(game_object.transform.GetChild(i).gameObject, depth + 1, text);
	}

	// Runs one command line; answers false on quit.
	public bool Command(string line)
	{
		string[] parts = line.Trim().Split(new char[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0) return true;
		switch (parts[0])
		{
			case "tap": Tap(parts.Length > 1 ? line.Trim().Substring(4).Trim() : ""); break;
			case "touch": Touch(float.Parse(parts[1]), float.Parse(parts[2])); break;
			case "drag": Drag(Points(line.Trim().Substring(4))); break;
			case "type": Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
			case "slide": Slide(parts[1], float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "gui": PressGUI(line.Trim().Substring(3).Trim()); break;
			case "scene": Start(parts[1]); break;
			case "frames": Frames(int.Parse(parts[1])); break;
			case "screen": Console.Write(Screen()); break;
			case "quit": return false;
			default: Console.WriteLine("Player: unknown command '" + parts[0] + "'"); break;
		}
		return true;
	}

	public static int Main(string[] args)
	{
		int frames = -1;
		string data_path = null;
		string scene = FIRST_SCENE;
		for (int i = 0; i < args.Length - 1; i++)
		{
			if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
			if (args[i] == "--data") data_path = args[i + 1];
			if (args[i] == "--scene") scene = args[i + 1];
		}
		Console.OutputEncoding = Encoding.UTF8;
		Player player = new Player(data_path);
		player.Start(scene);
		if (frames >= 0)
		{
			player.Frames(frames);
			Console.Write(player.Screen());
		}
		else
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				if (!player.Command(line)) break;
			}
		}
		Application.Quit();
		return 0;
	}
}
