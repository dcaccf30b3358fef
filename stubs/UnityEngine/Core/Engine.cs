// Stand-in for Unity: the engine's own loop. Not a Unity type: the Player (example/) drives it.
// It keeps the scene's root objects, sends the messages Unity sends (Awake, OnEnable, Start,
// Update, LateUpdate, OnGUI, OnDisable, OnDestroy, OnLevelWasLoaded, ...), runs coroutines and
// Invoke on the frame clock, destroys at the end of the frame and loads scenes through the
// Player's scene table.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Loader;

namespace UnityEngine
{
	public static class Engine
	{
		private class InvokeEntry
		{
			public MonoBehaviour m_owner;
			public string m_method;
			public float m_time;
			public float m_repeat;
		}

		private class DestroyEntry
		{
			public Object m_target;
			public float m_time;
		}

		private class LoadRequest
		{
			public string m_name;
			public bool m_additive;
			public AsyncOperation m_operation;
			public bool m_next_frame;		// an async load: done at the end of the next frame
		}

		private static List<GameObject> s_roots = new List<GameObject>();
		private static List<Coroutine> s_coroutines = new List<Coroutine>();
		private static List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		private static List<DestroyEntry> s_destroy_queue = new List<DestroyEntry>();
		private static List<LoadRequest> s_load_requests = new List<LoadRequest>();
		private static Dictionary<string, MethodInfo> s_method_cache = new Dictionary<string, MethodInfo>();
		private static Dictionary<string, Type> s_type_cache = new Dictionary<string, Type>();

		internal static bool BuildingAsset;

		// The Player's scene table: the index of a scene name (-1 when it has no entry), and
		// the builder that creates the scene's objects.
		public static Func<string, int> SceneIndexOf;
		public static Action<string> SceneBuilder;

		public static string LoadedLevelName = "";
		public static int LoadedLevel = -1;

		// ---- the scene ----
		internal static void AddRoot(GameObject game_object)
		{
			if (!s_roots.Contains(game_object)) s_roots.Add(game_object);
		}

		internal static void RemoveRoot(GameObject game_object) { s_roots.Remove(game_object); }

		public static GameObject[] Roots()
		{
			return s_roots.ToArray();
		}

		public static List<GameObject> AllSceneObjects()
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject root in s_roots.ToArray()) Collect(root, result);
			return result;
		}

		private static void Collect(GameObject game_object, List<GameObject> result)
		{
			result.Add(game_object);
			foreach (Transform child in game_object.transform.m_children.ToArray()) Collect(child.gameObject, result);
		}

		private static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject game_object in AllSceneObjects())
			{
				if (!game_object.activeInHierarchy) continue;
				foreach (Component component in game_object.m_components.ToArray())
				{
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (behaviour != null && behaviour.enabled) result.Add(behaviour);
				}
			}
			return result;
		}

		// Forgets every object, for a fresh start (tests).
		public static void Reset()
		{
			foreach (GameObject root in s_roots.ToArray()) DestroyNow(root);
			s_roots.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroy_queue.Clear();
			s_load_requests.Clear();
			LoadedLevelName = "";
			LoadedLevel = -1;
			Time.Reset();
		}

		// ---- messages ----
		public static Type FindType(string name)
		{
			Type found;
			if (s_type_cache.TryGetValue(name, out found)) return found;
			// The assemblies loaded beside the engine (a test may load the game more than once).
			List<Assembly> assemblies = new List<Assembly>(AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).Assemblies);
			// The game's and the engine's types first, as in Unity.
			assemblies.Sort((a, b) => Rank(a).CompareTo(Rank(b)));
			foreach (Assembly assembly in assemblies)
			{
				Type type = assembly.GetType(name, false);
				if (type == null)
				{
					foreach (Type candidate in SafeTypes(assembly))
					{
						if (candidate.Name == name || candidate.FullName == name || candidate.FullName.Replace('+', '.') == name) { type = candidate; break; }
					}
				}
				if (type != null) { found = type; break; }
			}
			s_type_cache[name] = found;
			return found;
		}

		private static int Rank(Assembly assembly)
		{
			string name = assembly.GetName().Name;
			return name == "Assembly-CSharp" ? 0 : name == "UnityEngine" ? 1 : 2;
		}

		private static Type[] SafeTypes(Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return Array.FindAll(e.Types, t => t != null); }
		}

		private static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + "::" + name;
			MethodInfo method;
			if (s_method_cache.TryGetValue(key, out method)) return method;
			for (Type current = type; current != null && current != typeof(MonoBehaviour); current = current.BaseType)
			{
				foreach (MethodInfo candidate in current.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (candidate.Name == name && candidate.GetParameters().Length <= 1 && !candidate.IsGenericMethod) { method = candidate; break; }
				}
				if (method != null) break;
			}
			s_method_cache[key] = method;
			return method;
		}

		// Calls a message method by name; answers what it returned (null when there is none).
		internal static object Call(Component target, string name, object value)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null) return null;
			return Invoke(target, method, value);
		}

		private static object Invoke(Component target, MethodInfo method, object value)
		{
			ParameterInfo[] parameters = method.GetParameters();
			object[] arguments = null;
			if (parameters.Length == 1)
			{
				Type parameter_type = parameters[0].ParameterType;
				if (value == null && parameter_type.IsValueType) value = Activator.CreateInstance(parameter_type);
				arguments = new object[] { value };
			}
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		// Sends a message; a returned IEnumerator runs as a coroutine (Start, ...).
		internal static bool Send(Component target, string name, object value, bool any_component)
		{
			MonoBehaviour behaviour = target as MonoBehaviour;
			if (behaviour == null) return false;
			MethodInfo method = FindMethod(target.GetType(), name);
			if (method == null) return false;
			IEnumerator routine = Invoke(target, method, value) as IEnumerator;
			if (routine != null && behaviour.gameObject.activeInHierarchy) StartCoroutine(behaviour, routine, name);
			return true;
		}

		public static void SendToAll(string name, object value)
		{
			foreach (MonoBehaviour behaviour in ActiveBehaviours())
			{
				if (!behaviour.m_destroyed) Send(behaviour, name, value, false);
			}
		}

		internal static void AwakeComponent(Component component)
		{
			if (component.m_awoken) return;
			component.m_awoken = true;
			Send(component, "Awake", null, false);
			Behaviour behaviour = component as Behaviour;
			if (behaviour != null && behaviour.enabled && !component.m_destroyed) Enable(behaviour);
		}

		// OnEnable; an Animation that plays automatically starts its clip.
		private static void Enable(Behaviour behaviour)
		{
			Animation animation = behaviour as Animation;
			if (animation != null && animation.playAutomatically) animation.Play();
			Send(behaviour, "OnEnable", null, false);
		}

		internal static void Activate(GameObject game_object)
		{
			if (!game_object.activeInHierarchy) return;
			foreach (Component component in game_object.m_components.ToArray())
			{
				if (component.m_destroyed) continue;
				if (!component.m_awoken) AwakeComponent(component);
				else if (component is Behaviour && ((Behaviour)component).enabled) Enable((Behaviour)component);
				if (!game_object.activeInHierarchy) return;
			}
			foreach (Transform child in game_object.transform.m_children.ToArray())
			{
				if (child.gameObject.m_active_self) Activate(child.gameObject);
			}
		}

		internal static void Deactivate(GameObject game_object)
		{
			foreach (Component component in game_object.m_components.ToArray())
			{
				if (component.m_awoken && component is Behaviour && ((Behaviour)component).enabled) Send(component, "OnDisable", null, false);
				if (component is MonoBehaviour) StopCoroutines((MonoBehaviour)component, null, null);
			}
			foreach (Transform child in game_object.transform.m_children.ToArray())
			{
				if (child.gameObject.m_active_self) Deactivate(child.gameObject);
			}
		}

		// ---- destroy ----
		internal static void QueueDestroy(Object target, float delay)
		{
			DestroyEntry entry = new DestroyEntry();
			entry.m_target = target;
			entry.m_time = Time.time + delay;
			s_destroy_queue.Add(entry);
		}

		internal static void DestroyNow(Object target)
		{
			if (ReferenceEquals(target, null) || target.m_destroyed) return;
			GameObject game_object = target as GameObject;
			Component component = target as Component;
			if (game_object != null)
			{
				if (game_object.activeInHierarchy) Deactivate(game_object);
				DestroyTree(game_object);
				Transform parent = game_object.transform.parent;
				if (parent != null) parent.m_children.Remove(game_object.transform);
				s_roots.Remove(game_object);
			}
			else if (component is Transform)
			{
				DestroyNow(component.gameObject);
			}
			else if (component != null)
			{
				if (component.m_awoken && component is Behaviour && ((Behaviour)component).enabled && component.gameObject.activeInHierarchy)
				{
					Send(component, "OnDisable", null, false);
				}
				if (component is MonoBehaviour) StopCoroutines((MonoBehaviour)component, null, null);
				if (component.m_awoken) Send(component, "OnDestroy", null, false);
				component.m_destroyed = true;
				component.gameObject.m_components.Remove(component);
			}
			else
			{
				target.m_destroyed = true;
			}
		}

		private static void DestroyTree(GameObject game_object)
		{
			foreach (Transform child in game_object.transform.m_children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component component in game_object.m_components.ToArray())
			{
				if (component is MonoBehaviour) StopCoroutines((MonoBehaviour)component, null, null);
				if (component.m_awoken && !(component is Transform)) Send(component, "OnDestroy", null, false);
				component.m_destroyed = true;
			}
			game_object.m_destroyed = true;
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			return StartCoroutine(owner, routine, null);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine();
			coroutine.m_owner = owner;
			coroutine.m_method = method;
			coroutine.m_stack.Push(routine);
			s_coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, string method)
		{
			foreach (Coroutine coroutine in s_coroutines)
			{
				if (coroutine.m_owner != owner && !ReferenceEquals(coroutine.m_owner, owner)) continue;
				if (routine != null && !coroutine.m_stack.Contains(routine)) continue;
				if (method != null && coroutine.m_method != method) continue;
				coroutine.m_stopped = true;
			}
		}

		// Runs a coroutine until it yields something to wait for.
		private static void Advance(Coroutine coroutine)
		{
			while (!coroutine.m_stopped && coroutine.m_stack.Count > 0)
			{
				IEnumerator top = coroutine.m_stack.Peek();
				bool has_next;
				try
				{
					has_next = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					coroutine.m_stopped = true;
					break;
				}
				if (!has_next)
				{
					coroutine.m_stack.Pop();
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					coroutine.m_stack.Push(nested);
					continue;
				}
				coroutine.m_wait = current;
				coroutine.m_wait_start = Time.time;
				return;
			}
			coroutine.m_done = true;
		}

		private static bool IsWaiting(Coroutine coroutine, bool end_of_frame)
		{
			object wait = coroutine.m_wait;
			if (wait is WaitForEndOfFrame) return !end_of_frame;
			if (end_of_frame) return true;
			WaitForSeconds seconds = wait as WaitForSeconds;
			if (seconds != null) return Time.time < coroutine.m_wait_start + seconds.m_seconds;
			Coroutine other = wait as Coroutine;
			if (other != null) return !(other.m_done || other.m_stopped);
			AsyncOperation operation = wait as AsyncOperation;
			if (operation != null) return !operation.isDone;
			WWW www = wait as WWW;
			if (www != null) return !www.isDone;
			CustomYieldInstruction custom = wait as CustomYieldInstruction;
			if (custom != null) return custom.keepWaiting;
			return false;
		}

		private static void RunCoroutines(bool end_of_frame)
		{
			foreach (Coroutine coroutine in s_coroutines.ToArray())
			{
				if (coroutine.m_stopped || coroutine.m_done) continue;
				if (coroutine.m_owner == null || !coroutine.m_owner.gameObject.activeInHierarchy) { coroutine.m_stopped = true; continue; }
				if (IsWaiting(coroutine, end_of_frame)) continue;
				Advance(coroutine);
			}
			s_coroutines.RemoveAll(c => c.m_stopped || c.m_done);
		}

		// ---- Invoke ----
		internal static void Invoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			InvokeEntry entry = new InvokeEntry();
			entry.m_owner = owner;
			entry.m_method = method;
			entry.m_time = Time.time + time;
			entry.m_repeat = repeat;
			s_invokes.Add(entry);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			s_invokes.RemoveAll(e => ReferenceEquals(e.m_owner, owner) && (method == null || e.m_method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return s_invokes.Exists(e => ReferenceEquals(e.m_owner, owner) && e.m_method == method);
		}

		private static void RunInvokes()
		{
			foreach (InvokeEntry entry in s_invokes.ToArray())
			{
				if (entry.m_owner == null) { s_invokes.Remove(entry); continue; }
				if (Time.time < entry.m_time || !entry.m_owner.gameObject.activeInHierarchy) continue;
				if (entry.m_repeat > 0f) entry.m_time += entry.m_repeat;
				else s_invokes.Remove(entry);
				Call(entry.m_owner, entry.m_method, null);
			}
		}

		// ---- scenes ----
		internal static void RequestLoad(string name, bool additive, AsyncOperation operation)
		{
			LoadRequest request = new LoadRequest();
			request.m_name = name;
			request.m_additive = additive;
			request.m_operation = operation;
			request.m_next_frame = operation != null;
			s_load_requests.Add(request);
		}

		// Loads a scene at once: used for the first scene and at the end of a frame.
		public static void LoadScene(string name, bool additive)
		{
			int index = SceneIndexOf == null ? -1 : SceneIndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject root in s_roots.ToArray())
				{
					if (!root.m_dont_destroy) DestroyNow(root);
				}
			}
			LoadedLevelName = name;
			LoadedLevel = index;
			Time.LevelLoaded();
			if (SceneBuilder != null) SceneBuilder(name);
			SendToAll("OnLevelWasLoaded", index);
		}

		private static void RunLoadRequests()
		{
			while (s_load_requests.Count > 0)
			{
				LoadRequest request = s_load_requests[0];
				// as in Unity, an async load never completes in the frame that asked for it
				if (request.m_next_frame)
				{
					request.m_next_frame = false;
					return;
				}
				s_load_requests.RemoveAt(0);
				LoadScene(request.m_name, request.m_additive);
				if (request.m_operation != null) request.m_operation.Complete();
			}
		}

		public static bool IsLoadingLevel { get { return s_load_requests.Count > 0; } }

		// ---- the frame ----
		public static void Step()
		{
			Time.Advance();
			Input.BeginFrame();
			List<MonoBehaviour> behaviours = ActiveBehaviours();
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.m_started || !behaviour.isActiveAndEnabled) continue;
				behaviour.m_started = true;
				Send(behaviour, "Start", null, false);
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (behaviour.m_started && behaviour.isActiveAndEnabled) Send(behaviour, "Update", null, false);
			}
			RunInvokes();
			RunCoroutines(false);
			foreach (MonoBehaviour behaviour in ActiveBehaviours())
			{
				if (behaviour.m_started) Send(behaviour, "LateUpdate", null, false);
			}
			GUI.BeginFrame();
			// OnGUI is sent once per frame in this stub; Unity calls it several times a frame,
			// once for each GUI event such as layout and repaint.
			foreach (MonoBehaviour behaviour in ActiveBehaviours())
			{
				if (behaviour.m_started) Send(behaviour, "OnGUI", null, false);
			}
			GUI.EndFrame();
			// Physics moves once per frame by the frame's deltaTime, after OnGUI, and no
			// FixedUpdate message is sent; Unity runs FixedUpdate and physics on a fixed timestep
			// before Update.
			Physics.MoveBodies(Time.deltaTime);
			Physics.SendTriggers();
			RunCoroutines(true);
			foreach (DestroyEntry entry in s_destroy_queue.ToArray())
			{
				if (entry.m_time > Time.time) continue;
				s_destroy_queue.Remove(entry);
				DestroyNow(entry.m_target);
			}
			Input.EndFrame();
			RunLoadRequests();
		}
	}
}
