// Stand-in for Unity: UnityEngine.GameObject, a named node with components.
// Activation sends Awake / OnEnable / OnDisable as Unity does; objects built for a loaded view
// (prefab assets) are not in the scene and get no messages until they are instantiated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed partial class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal bool m_active_self = true;
		internal bool m_dont_destroy;
		internal bool m_is_asset;
		private Transform m_transform;
		private string m_tag = "Untagged";

		/// <summary>
		/// Any int is kept in this stub; Unity only accepts layers 0 to 31 and logs an error
		/// otherwise.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, null) { }

		public GameObject(string name, params Type[] components)
		{
			base.name = name;
			m_is_asset = Engine.BuildingAsset;
			m_transform = new Transform();
			m_transform.m_game_object = this;
			m_components.Add(m_transform);
			if (!m_is_asset) Engine.AddRoot(this);
			if (components != null)
			{
				foreach (Type type in components) AddComponent(type);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }

		public string tag
		{
			get { return m_tag; }
			// Any string is accepted here; Unity throws when the tag is not defined in its tag
			// list.
			set { m_tag = value; }
		}

		/// <summary>
		/// A plain string comparison in this stub; Unity logs an error when the tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return m_tag == tag; }

		public bool activeSelf { get { return m_active_self; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_is_asset || m_destroyed || !m_active_self) return false;
				Transform parent = m_transform.parent;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_active_self == value) return;
			bool was_active = activeInHierarchy;
			m_active_self = value;
			bool is_active = activeInHierarchy;
			if (!was_active && is_active) Engine.Activate(this);
			else if (was_active && !is_active) Engine.Deactivate(this);
		}

		// ---- components ----
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_transform;
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.m_game_object = this;
			m_components.Add(component);
			foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent require = (RequireComponent)attribute;
				foreach (Type required in new Type[] { require.m_Type0, require.m_Type1, require.m_Type2 })
				{
					if (required != null && GetComponent(required) == null) AddComponent(required);
				}
			}
			if (activeInHierarchy) Engine.AwakeComponent(component);
			return component;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = Engine.FindType(className);
			return type == null ? null : AddComponent(type);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in m_components)
			{
				if (type.IsInstanceOfType(component) && !component.m_destroyed) return component;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in m_components)
			{
				if (component is T && !component.m_destroyed) return (T)(object)component;
			}
			return default(T);
		}

		public Component GetComponent(string type)
		{
			foreach (Component component in m_components)
			{
				if (component.GetType().Name == type && !component.m_destroyed) return component;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			foreach (Component component in m_components)
			{
				if (type.IsInstanceOfType(component) && !component.m_destroyed) result.Add(component);
			}
			return result.ToArray();
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			foreach (Component component in m_components)
			{
				if (component is T && !component.m_destroyed) result.Add((T)(object)component);
			}
			return result.ToArray();
		}

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy && !m_is_asset) return null;
			if (includeInactive || m_active_self)
			{
				Component found = GetComponent(type);
				if (found != null) return found;
			}
			foreach (Transform child in m_transform.m_children)
			{
				if (!includeInactive && !child.gameObject.m_active_self) continue;
				Component found = child.gameObject.GetComponentInChildren(type, includeInactive);
				if (found != null) return found;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			CollectInChildren(type, includeInactive, result);
			return result.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<Component> found = new List<Component>();
			CollectInChildren(typeof(T), includeInactive, found);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++) result[i] = (T)(object)found[i];
			return result;
		}

		private void CollectInChildren(Type type, bool include_inactive, List<Component> result)
		{
			if (!include_inactive && !m_active_self) return;
			result.AddRange(GetComponents(type));
			foreach (Transform child in m_transform.m_children) child.gameObject.CollectInChildren(type, include_inactive, result);
		}

		public Component GetComponentInParent(Type type)
		{
			// Inactive objects on the way up are searched here too; Unity's GetComponentInParent
			// only returns components on active GameObjects.
			for (Transform current = m_transform; current != null; current = current.parent)
			{
				Component found = current.gameObject.GetComponent(type);
				if (found != null) return found;
			}
			return null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		public Component[] GetComponentsInParent(Type type) { return GetComponentsInParent(type, false); }

		/// <summary>
		/// includeInactive is ignored in this stub, so inactive ancestors always contribute; Unity
		/// leaves them out when it is false.
		/// </summary>
		public Component[] GetComponentsInParent(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			for (Transform current = m_transform; current != null; current = current.parent)
			{
				result.AddRange(current.gameObject.GetComponents(type));
			}
			return result.ToArray();
		}

		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }

		public T[] GetComponentsInParent<T>(bool includeInactive)
		{
			Component[] found = GetComponentsInParent(typeof(T), includeInactive);
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++) result[i] = (T)(object)found[i];
			return result;
		}

		// ---- messages ----
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			// Methods are called even when this object is inactive; Unity sends no messages to
			// inactive objects.
			foreach (Component component in m_components.ToArray())
			{
				if (component is MonoBehaviour && Engine.Send(component, methodName, value, true)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject root in Engine.Roots())
			{
				if (root.name != first || !root.activeInHierarchy) continue;
				if (slash < 0) return root;
				Transform found = root.transform.Find(path.Substring(slash + 1));
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			if (name.StartsWith("/")) return null;
			foreach (GameObject game_object in Engine.AllSceneObjects())
			{
				if (slash < 0 && game_object.name == name && game_object.activeInHierarchy) return game_object;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject game_object in Engine.AllSceneObjects())
			{
				// A tag that is not defined just gives an empty result in this stub, unlike Unity,
				// which throws.
				if (game_object.m_tag == tag && game_object.activeInHierarchy) result.Add(game_object);
			}
			return result.ToArray();
		}
	}
}
