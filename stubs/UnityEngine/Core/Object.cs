// Stand-in for Unity: UnityEngine.Object, the base of every engine object.
// A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public partial class Object
	{
		private static int s_next_id = 0;

		internal int m_instance_id;
		internal bool m_destroyed;
		private string m_name = "";

		public HideFlags hideFlags { get; set; }

		public Object()
		{
			m_instance_id = ++s_next_id;
		}

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID() { return m_instance_id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object other)
		{
			Object obj = other as Object;
			if (other != null && ReferenceEquals(obj, null)) return false;
			return this == obj;
		}
		public override int GetHashCode() { return m_instance_id; }

		private static bool IsNull(Object obj)
		{
			return ReferenceEquals(obj, null) || obj.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool a_null = IsNull(a);
			bool b_null = IsNull(b);
			if (a_null || b_null) return a_null && b_null;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object obj) { return !IsNull(obj); }

		// ---- Instantiate ----
		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
		}

		// A plain copy for assets (materials, textures, data); GameObjects and components go through Cloner.
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_instance_id = ++s_next_id;
			return copy;
		}

		// ---- Destroy ----
		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			Engine.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			// allowDestroyingAssets is ignored here; Unity refuses to destroy an asset unless it
			// is true.
			Engine.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject game_object = target as GameObject;
			if (game_object == null && target is Component) game_object = ((Component)target).gameObject;
			// A child marks its whole root here, with no message; Unity warns that
			// DontDestroyOnLoad only works for root GameObjects.
			if (game_object != null) game_object.transform.root.gameObject.m_dont_destroy = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject game_object in Engine.AllSceneObjects())
			{
				if (!game_object.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { result.Add(game_object); continue; }
				foreach (Component component in game_object.m_components)
				{
					if (type.IsInstanceOfType(component)) result.Add(component);
				}
			}
			return result.ToArray();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] found = FindObjectsOfType(typeof(T));
			T[] result = new T[found.Length];
			for (int i = 0; i < found.Length; i++) result[i] = (T)found[i];
			return result;
		}
	}
}
