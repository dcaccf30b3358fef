// The Player's scene table: what Unity's build settings and scene files hold. Each scene name
// the code loads maps to its *SceneSetting class; a scene whose UI Unity kept in the scene has a
// view Scenes/<scene name>.json, placed under __aeUIRoot/__aeCamera2D/__aeAnchor/__aeUIPanel
// where the scene helpers look for it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneTable
{
	private readonly List<KeyValuePair<string, Type>> m_scenes = new List<KeyValuePair<string, Type>>()
	{
		new KeyValuePair<string, Type>("SplashScene", typeof(AppSplashSceneSetting)),
	};

	// Every scene name asked for, in order (the first scene included).
	public readonly List<string> Requests = new List<string>();

	public int IndexOf(string name)
	{
		Requests.Add(name);
		int index = m_scenes.FindIndex(entry => entry.Key == name);
		if (index < 0) Console.WriteLine("Player: scene '" + name + "' has no entry in the scene table");
		return index;
	}

	public void Build(string name)
	{
		Type setting = m_scenes.Find(entry => entry.Key == name).Value;
		GameObject view = Resources.Load<GameObject>("Scenes/" + name);
		if (view != null)
		{
			Transform panel = Place("__aeUIRoot/__aeCamera2D/__aeAnchor/__aeUIPanel");
			GameObject ui = (GameObject)UnityEngine.Object.Instantiate(view, panel);
			ui.name = view.name;
		}
		new GameObject(name).AddComponent(setting);
	}

	// The scene's own objects on a path, created where missing.
	private static Transform Place(string path)
	{
		Transform current = null;
		foreach (string part in path.Split('/'))
		{
			Transform next = current == null ? FindRoot(part) : current.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				if (current != null) next.SetParent(current, false);
			}
			current = next;
		}
		return current;
	}

	private static Transform FindRoot(string name)
	{
		foreach (GameObject root in Engine.Roots())
		{
			if (root.name == name) return root.transform;
		}
		return null;
	}
}
