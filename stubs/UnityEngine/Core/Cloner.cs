// Stand-in for Unity: what Object.Instantiate does. A GameObject is copied with its children and
// its components' serialized fields (public or [SerializeField], as Unity serializes them);
// references that point inside the original point inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		private static Dictionary<Type, FieldInfo[]> s_field_cache = new Dictionary<Type, FieldInfo[]>();

		internal static Object Instantiate(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject game_object = original as GameObject;
			Component component = original as Component;
			if (game_object == null && component == null) return original.CloneAsset();
			GameObject source = game_object != null ? game_object : component.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			LinkTree(source, copy, map);
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform)) CopySerializedFields(pair.Key, pair.Value, map);
			}
			if (parent != null) copy.transform.SetParentQuiet(parent);
			if (place)
			{
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			}
			Engine.Activate(copy);
			if (component != null) return map[component];
			return copy;
		}

		// Creates the copies of the objects and components (not yet in the scene).
		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			bool building = Engine.BuildingAsset;
			Engine.BuildingAsset = true;
			GameObject copy = new GameObject(source.name);
			Engine.BuildingAsset = building;
			copy.m_active_self = source.m_active_self;
			copy.tag = source.tag;
			copy.layer = source.layer;
			Transform transform = copy.transform;
			transform.localPosition = source.transform.localPosition;
			transform.localRotation = source.transform.localRotation;
			transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = transform;
			foreach (Component component in source.m_components)
			{
				if (component is Transform || component.m_destroyed) continue;
				Component component_copy = (Component)Activator.CreateInstance(component.GetType(), true);
				component_copy.m_game_object = copy;
				if (component is Behaviour) ((Behaviour)component_copy).SetEnabledQuiet(((Behaviour)component).enabled);
				copy.m_components.Add(component_copy);
				map[component] = component_copy;
			}
			foreach (Transform child in source.transform.m_children) CopyTree(child.gameObject, map);
			return copy;
		}

		// Puts the copies under their parents and into the scene.
		private static void LinkTree(GameObject source, GameObject copy, Dictionary<Object, Object> map)
		{
			copy.m_is_asset = false;
			foreach (Transform child in source.transform.m_children)
			{
				GameObject child_copy = (GameObject)map[child.gameObject];
				child_copy.transform.SetParentQuiet(copy.transform);
				LinkTree(child.gameObject, child_copy, map);
			}
			if (copy.transform.parent == null) Engine.AddRoot(copy);
		}

		internal static bool IsSerialized(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsLiteral) return false;
			if (field.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(field.FieldType);
		}

		internal static bool IsSerializableType(Type type)
		{
			// Arrays of arrays and lists of lists count as serialized here, though Unity does not
			// serialize such nested collections.
			if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(type.GetGenericArguments()[0]);
			if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type)) return true;
			if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || type.IsGenericType) return false;
			if (type.Assembly == typeof(Object).Assembly && type.IsValueType) return true;
			return type.IsSerializable && type != typeof(object);
		}

		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] fields;
			if (s_field_cache.TryGetValue(type, out fields)) return fields;
			List<FieldInfo> result = new List<FieldInfo>();
			for (Type current = type; current != null && current != typeof(MonoBehaviour) && current != typeof(Behaviour)
				&& current != typeof(Component) && current != typeof(ScriptableObject) && current != typeof(Object) && current != typeof(object); current = current.BaseType)
			{
				foreach (FieldInfo field in current.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerialized(field)) result.Add(field);
				}
			}
			fields = result.ToArray();
			s_field_cache[type] = fields;
			return fields;
		}

		internal static void CopySerializedFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo field in SerializedFields(source.GetType()))
			{
				field.SetValue(target, CopyValue(field.GetValue(source), field.FieldType, map, 0));
			}
		}

		private static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
		{
			if (value == null)
			{
				return depth < 7 ? DefaultSerializedValue(type) : null;
			}
			Object unity_object = value as Object;
			if (unity_object != null)
			{
				Object mapped;
				if (map != null && map.TryGetValue(unity_object, out mapped)) return mapped;
				return value;
			}
			if (ReferenceEquals(value, null) || value is Object) return value;
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType && type.Assembly == typeof(Object).Assembly) return value;
			if (type.IsArray)
			{
				Array source = (Array)value;
				Type element = type.GetElementType();
				Array result = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++) result.SetValue(CopyValue(source.GetValue(i), element, map, depth + 1), i);
				return result;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type element = type.GetGenericArguments()[0];
				IList result = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) result.Add(CopyValue(item, element, map, depth + 1));
				return result;
			}
			// Copies the value's runtime type, so a derived class survives the copy; Unity's
			// serializer, without SerializeReference, stores such a field as its declared type.
			object copy = Activator.CreateInstance(value.GetType(), true);
			foreach (FieldInfo field in SerializedFields(value.GetType()))
			{
				field.SetValue(copy, CopyValue(field.GetValue(value), field.FieldType, map, depth + 1));
			}
			return copy;
		}

		// Unity never leaves a serialized array, list or class null.
		internal static object DefaultSerializedValue(Type type)
		{
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (type == typeof(string)) return "";
			if (typeof(Object).IsAssignableFrom(type) || type.IsValueType) return null;
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
			return Activator.CreateInstance(type, true);
		}
	}
}
