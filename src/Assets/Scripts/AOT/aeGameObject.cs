/*
 * Static helpers around Unity GameObject, Transform and Component calls. Most overloads take
 * either an object name or the object itself. The name is resolved through GetObject, which uses
 * GameObject.Find, and the call then goes to the object-based overload. Missing objects mostly
 * yield null, default values, zero vectors or empty lists rather than exceptions. Hierarchy
 * searches walk a depth-first list of the object and all its descendants.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class aeGameObject
{
	/// <summary>
	/// Used by Create and the tag-less GetObject overloads; Unity throws when a tag that is not
	/// defined in the project is assigned.
	/// </summary>
	const string DEFAULT_TAG_NAME = "aeGameObject";
	public aeGameObject (){}
	public static GameObject Create(string object_name)
	{
		return Create(object_name , DEFAULT_TAG_NAME);
	}
	public static GameObject Create(string object_name , string tag_name)
	{
		GameObject obj = new GameObject(object_name);
		SetTagName(obj , tag_name);
		return obj;
	}
	public static bool IsExistence(string object_name)
	{
		// GameObject.Find only sees active objects, so an inactive object reports as absent here.
		return GameObject.Find(object_name)!=null ? true : false;
	}
	public static void SetTagName(GameObject obj , string tag_name)
	{
		obj.tag = tag_name;
	}
	public static void SetTagName(string object_name , string tag_name)
	{
		SetTagName(GetObject(object_name) , tag_name);
	}
	public static void SetName(string object_name , string name)
	{
		SetName(GetObject(object_name) , name);
	}
	public static void SetName(GameObject obj , string name)
	{
		obj.name = name;
	}
	public static GameObject GetObjectWithName(string object_name , string name)
	{
		return GetObjectWithName(GetObject(object_name) , name);
	}
	/// <summary>
	/// The root is tested before its descendants, so a root with a matching name wins over any
	/// child.
	/// </summary>
	public static GameObject GetObjectWithName(GameObject obj , string name)
	{
		if(obj==null){return null;}
		List<GameObject> objs = GetAllObjects(obj);
		for (int i = 0; i < objs.Count; i++) {
			if(objs[i].name == name){
				return objs[i];
			}
		}
		
		return null;
	}
	public static List<GameObject> GetObjectsWithName(string object_name , string name)
	{
		return GetObjectsWithName(GetObject(object_name) , name);
	}
	/// <summary>
	/// Returns an empty list, never null, when the root is missing or nothing matches.
	/// </summary>
	public static List<GameObject> GetObjectsWithName(GameObject obj , string name)
	{
		List<GameObject> ret = new List<GameObject>();
		if(obj==null){return ret;}
		List<GameObject> objs = GetAllObjects(obj);
		for (int i = 0; i < objs.Count; i++) {
			if(objs[i].name == name){
				ret.Add(objs[i]);
			}
		}
		return ret;
	}
	public static GameObject GetObjectWithTag(string object_name , string tag_name)
	{
		return GetObjectWithTag(GetObject(object_name) , tag_name);
	}
	public static GameObject GetObjectWithTag(GameObject obj , string tag_name)
	{
		if(obj==null){return null;}
		List<GameObject> objs = GetAllObjects(obj);
		for (int i = 0; i < objs.Count; i++) {
			if(objs[i].tag == tag_name){
				return objs[i];
			}
		}
		
		return null;
	}
	public static List<GameObject> GetObjectsWithTag(string object_name , string tag_name)
	{
		return GetObjectsWithTag(GetObject(object_name) , tag_name);
	}
	public static List<GameObject> GetObjectsWithTag(GameObject obj , string tag_name)
	{
		List<GameObject> ret = new List<GameObject>();
		if(obj==null){return ret;}
		List<GameObject> objs = GetAllObjects(obj);
		for (int i = 0; i < objs.Count; i++) {
			if(objs[i].tag == tag_name){
				ret.Add(objs[i]);
			}
		}
		return ret;
	}
	/// <summary>
	/// is_create is false, so the default tag is never used here and an unfound name gives null.
	/// </summary>
	public static GameObject GetObject(string object_name)
	{
		return GetObject(object_name , DEFAULT_TAG_NAME);
	}
	public static GameObject GetObject(string object_name , bool is_create)
	{
		return GetObject(object_name , is_create , DEFAULT_TAG_NAME);
	}
	public static GameObject GetObject(string object_name , bool is_create , string tag_name)
	{
		// IsExistence repeats the Find, so an object is created only when no active one with this
		// name exists and is_create is set.
		GameObject obj = GameObject.Find(object_name);
		if(!IsExistence(object_name) && is_create){
			obj = Create(object_name , tag_name);
		}
		return obj;
	}
	public static GameObject GetObject(string object_name , string tag_name)
	{
		return GetObject(object_name , false , tag_name);
	}
	public static GameObject GetObjectChild(GameObject obj , string object_name)
	{
		if(obj==null){return null;}
		// Looks under this object's transform only, not across the scene.
		Transform child = obj.transform.FindChild(object_name);
		return child!=null ? child.gameObject : null;
	}
	public static GameObject[] GetChildObejcts(GameObject obj)
	{
		if(obj==null){return null;}
		// Holds direct children only, in sibling order.
		GameObject[] child = new GameObject[obj.transform.childCount];
		Transform parent = obj.transform;
		for (int i = 0; i < child.Length; i++) {
			child[i] = parent.GetChild(i).gameObject;
		}
		return child;
	}
	/// <summary>
	/// Each child's whole subtree is searched before the next sibling: for children A (holding X)
	/// and X, searching for X returns A's child, not the direct child.
	/// </summary>
	public static GameObject GetRecursiveObjectChild(GameObject obj , string object_name)
	{
		GameObject ret = null;
		foreach(Transform child in obj.transform) {
			if(ret!=null){break;}
			if(object_name == child.name){
				ret = child.gameObject;
			}else{
				ret = GetRecursiveObjectChild(child.gameObject , object_name);
			}
		}
		return ret;
	}
	/// <summary>
	/// Pre-order and without the root: children A (holding A1) and B give [A, A1, B].
	/// </summary>
	public static List<GameObject> GetAllChildObjects(GameObject obj)
	{
		List<GameObject> ret = new List<GameObject>();
		if(obj==null){return ret;}
		foreach(Transform child in obj.transform) {
			ret.Add(child.gameObject);
			if(child.childCount > 0){
				foreach(GameObject c in GetAllChildObjects(child.gameObject)){
					ret.Add(c);
				}
			}
		}
		return ret;
	}
	public static List<GameObject> GetAllObjects(GameObject obj)
	{
		List<GameObject> ret = new List<GameObject>();
		ret.Add(obj);
		ret.AddRange(GetAllChildObjects(obj));
		return ret;
	}
	/// <summary>
	/// The result parallels the component array, so an object carrying two matching components
	/// appears twice.
	/// </summary>
	public static GameObject[] GetObjectsWithComponent<Type>(GameObject obj) where Type: Component
	{
		Type[] components = GetComponents<Type>(obj);
		if(components==null){return null;}
		GameObject[] gameObjects = new GameObject[components.Length];
		for (int i = 0; i < components.Length; i++) {
			gameObjects[i] = components[i].gameObject;
		}
		return gameObjects;
	}
	public static Type[] GetComponents<Type>(GameObject obj)
	{
		if(obj==null){return null;}
		
		// GetComponentsInChildren includes the object itself and skips inactive children. The cast
		// goes through object because Type is unconstrained.
		return Array.ConvertAll(obj.GetComponentsInChildren(typeof(Type)) , val=>(Type)(object)val);
	}
	
	public static Type AddComponent<Type>(GameObject obj)
	{
		if(obj==null){return default(Type);}
		return (Type)(object)obj.AddComponent(typeof(Type));
	}
	public static Type AddComponent<Type>(string object_name)
	{
		return AddComponent<Type>(GetObject(object_name));
	}
	public static System.Object AddComponent(string object_name , string component)
	{
		GameObject obj = GetObject(object_name);
		// The name is looked up a second time for the actual add.
		return obj!=null ? GetObject(object_name).AddComponent(component) : null;
	}
	public static bool HasComponent(string object_name , string component)
	{
		return HasComponent(GetObject(object_name) , component);
	}
	public static bool HasComponent(GameObject obj , string component)
	{
		if(obj==null){return false;}
		// Unity's bool conversion is false for a missing or destroyed component.
		return obj.GetComponent(component) ? true : false;
	}
	public static bool HasComponent<Type>(string object_name)
	{
		return HasComponent<Type>(GetObject(object_name , false));
	}
	public static bool HasComponent<Type>(GameObject obj)
	{
		if(obj==null){return false;}
		return obj.GetComponent(typeof(Type)) ? true : false;
	}
	public static Type GetComponent<Type>(GameObject obj)
	{
		if(obj==null){return default(Type);}
		return (Type)(object)obj.GetComponent(typeof(Type));
	}
	
	public static Type GetComponent<Type>(string object_name)
	{
		return GetComponent<Type>(GetObject(object_name));
	}
	
	
	public static void DeleteComponent<Type>(string object_name)
	{
		DeleteComponent<Type>(GetObject(object_name));
	}
	public static void DeleteComponent<Type>(GameObject obj)
	{
		// Object.Destroy takes effect after the current Update loop, not immediately.
		UnityEngine.Object.Destroy(obj.GetComponent(typeof(Type)));
	}
	public static void Delete(string object_name)
	{
		// A delay of 0 still defers destruction to the end of the frame; the float overloads
		// schedule it later.
		Delete(GetObject(object_name) , 0.0f);
	}
	public static void Delete(GameObject obj)
	{
		Delete(obj , 0.0f);
	}
	public static void Delete(string object_name , float time)
	{
		UnityEngine.Object.Destroy(GetObject(object_name)  , time);
	}
	public static void Delete(GameObject obj , float time)
	{
		UnityEngine.Object.Destroy(obj , time);
	}
	
	public static void DeleteImmediate(string object_name)
	{
		// Passing false means asset objects are not allowed to be destroyed.
		DeleteImmediate(GetObject(object_name) , false);
	}
	public static void DeleteImmediate(GameObject obj)
	{
		DeleteImmediate(obj , false);
	}
	public static void DeleteImmediate(string object_name, bool assets_destory)
	{
		UnityEngine.Object.DestroyImmediate(GetObject(object_name) , assets_destory);
	}
	public static void DeleteImmediate(GameObject obj , bool assets_destory)
	{
		UnityEngine.Object.DestroyImmediate(obj , assets_destory);
	}
	
	public static void DontDeleteOnLoad(GameObject obj)
	{
		if(obj==null){return;}
		// Unity keeps the object across scene loads, and this works only for root objects.
		UnityEngine.Object.DontDestroyOnLoad(obj);
	}
	public static void DontDeleteOnLoad(string object_name)
	{
		DontDeleteOnLoad(GetObject(object_name));
	}
	
	public static void SetLayer(string object_name, int layer_index)
	{
		SetLayer(GetObject(object_name) , layer_index);
	}
	public static void SetLayer(GameObject obj, int layer_index)
	{
		if(obj==null){return;}
		// Unity layers range from 0 to 31.
		obj.layer = layer_index;
	}
	
	public static void RemoveParent(GameObject obj)
	{
		if(obj==null){return;}
		// Clearing the parent moves the object to the scene root while keeping its world position.
		obj.transform.parent = null;
	}
	public static void RemoveParent(string object_name)
	{
		RemoveParent(GetObject(object_name));
	}
	
	public static GameObject GetParentObject(GameObject obj)
	{
		return obj.transform.parent!=null ? obj.transform.parent.gameObject : null;
	}
	
	public static void AddChild(GameObject parent_object , GameObject child_object)
	{
		if(child_object == null || parent_object == null){return;}
		// Assigning transform.parent keeps the child's world position, so its local values change.
		child_object.transform.parent = parent_object.transform;
	}
	public static void AddChild(string parent_object_name , string child_object_name)
	{
		AddChild(GetObject(parent_object_name) , GetObject(child_object_name));
	}
	
	public static Vector3 GetWorldPosition(string object_name)
	{
		return GetWorldPosition(GetObject(object_name));
	}
	public static Vector3 GetWorldPosition(GameObject obj)
	{
		// A missing object gives Vector3.zero, which looks the same as an object at the origin.
		return obj!=null ? GetWorldPosition(obj.transform) : Vector3.zero;
	}
	public static Vector3 GetWorldPosition(Transform tf)
	{
		return tf!=null ? tf.position : Vector3.zero;
	}
	public static void SetWorldPosition(string object_name , Vector3 position)
	{
		SetWorldPosition(GetObject(object_name) , position);
	}
	public static void SetWorldPosition(GameObject obj, Vector3 position)
	{
		if(obj!=null){
			SetWorldPosition(obj.transform , position);
		}
	}
	public static void SetWorldPosition(Transform tf, Vector3 position)
	{
		if(tf!=null){
			tf.position = position;
		}
	}
	
	public static Vector3 GetLocalPosition(string object_name)
	{
		return GetLocalPosition(GetObject(object_name));
	}
	public static Vector3 GetLocalPosition(GameObject obj)
	{
		return obj!=null ? GetLocalPosition(obj.transform) : Vector3.zero;
	}
	public static Vector3 GetLocalPosition(Transform tf)
	{
		return tf!=null ? tf.localPosition : Vector3.zero;
	}
	public static void SetLocalPosition(string object_name , Vector3 position)
	{
		SetLocalPosition(GetObject(object_name) , position);
	}
	public static void SetLocalPosition(GameObject obj, Vector3 position)
	{
		if(obj!=null){
			SetLocalPosition(obj.transform , position);
		}
	}
	public static void SetLocalPosition(Transform tf, Vector3 position)
	{
		if(tf!=null){
			tf.localPosition = position;
		}
	}
	
	public static Quaternion GetWorldRotation(string object_name)
	{
		return GetWorldRotation(GetObject(object_name));
	}
	public static Quaternion GetWorldRotation(GameObject obj)
	{
		// new Quaternion() is all zeros, not the identity rotation, so the fallback is not a
		// usable rotation.
		return obj!=null ? GetWorldRotation(obj.transform) : new Quaternion();
	}
	public static Quaternion GetWorldRotation(Transform tf)
	{
		return tf!=null ? tf.rotation : new Quaternion();
	}
	public static void SetWorldRotation(string object_name , Quaternion rotation)
	{
		SetWorldRotation(GetObject(object_name) , rotation);
	}
	public static void SetWorldRotation(GameObject obj, Quaternion rotation)
	{
		if(obj!=null){
			SetWorldRotation(obj.transform , rotation);
		}
	}
	public static void SetWorldRotation(Transform tf, Quaternion rotation)
	{
		if(tf!=null){
			tf.rotation = rotation;
		}
	}
	public static Quaternion GetLocalRotation(string object_name)
	{
		return GetLocalRotation(GetObject(object_name));
	}
	public static Quaternion GetLocalRotation(GameObject obj)
	{
		return obj!=null ? GetLocalRotation(obj.transform) : new Quaternion();
	}
	public static Quaternion GetLocalRotation(Transform tf)
	{
		return tf!=null ? tf.localRotation : new Quaternion();
	}
	public static void SetLocalRotation(string object_name , Quaternion rotation)
	{
		SetLocalRotation(GetObject(object_name) , rotation);
	}
	public static void SetLocalRotation(GameObject obj, Quaternion rotation)
	{
		if(obj!=null){
			SetLocalRotation(obj.transform , rotation);
		}
	}
	public static void SetLocalRotation(Transform tf, Quaternion rotation)
	{
		if(tf!=null){
			tf.localRotation = rotation;
		}
	}
	
	public static Vector3 GetWorldEulerAngles(string object_name)
	{
		return GetWorldEulerAngles(GetObject(object_name));
	}
	public static Vector3 GetWorldEulerAngles(GameObject obj)
	{
		return obj!=null ? GetWorldEulerAngles(obj.transform) : Vector3.zero;
	}
	public static Vector3 GetWorldEulerAngles(Transform tf)
	{
		// Unity reports these angles in degrees, normalised to the 0 to 360 range.
		return tf!=null ? tf.eulerAngles : Vector3.zero;
	}
	public static void SetWorldEulerAngles(string object_name , Vector3 rotate)
	{
		SetWorldEulerAngles(GetObject(object_name) , rotate);
	}
	public static void SetWorldEulerAngles(GameObject obj, Vector3 rotate)
	{
		if(obj!=null){
			SetWorldEulerAngles(obj.transform , rotate);
		}
	}
	public static void SetWorldEulerAngles(Transform tf, Vector3 rotate)
	{
		if(tf!=null){
			tf.eulerAngles = rotate;
		}
	}
	
	public static Vector3 GetLocalEulerAngles(string object_name)
	{
		return GetLocalEulerAngles(GetObject(object_name));
	}
	public static Vector3 GetLocalEulerAngles(GameObject obj)
	{
		return obj!=null ? GetLocalEulerAngles(obj.transform) : Vector3.zero;
	}
	public static Vector3 GetLocalEulerAngles(Transform tf)
	{
		return tf!=null ? tf.localEulerAngles : Vector3.zero;
	}
	public static void SetLocalEulerAngles(string object_name , Vector3 rotate)
	{
		SetLocalEulerAngles(GetObject(object_name) , rotate);
	}
	public static void SetLocalEulerAngles(GameObject obj, Vector3 rotate)
	{
		if(obj!=null){
			SetLocalEulerAngles(obj.transform , rotate);
		}
	}
	public static void SetLocalEulerAngles(Transform tf, Vector3 rotate)
	{
		if(tf!=null){
			tf.localEulerAngles = rotate;
		}
	}
	
	public static Vector3 GetLocalScale(string object_name)
	{
		return GetLocalScale(GetObject(object_name));
	}
	public static Vector3 GetLocalScale(GameObject obj)
	{
		// The fallback is zero scale, not one.
		return obj!=null ? GetLocalScale(obj.transform) : Vector3.zero;
	}
	public static Vector3 GetLocalScale(Transform tf)
	{
		return tf!=null ? tf.localScale : Vector3.zero;
	}
	public static void SetLocalScale(string object_name , Vector3 scale)
	{
		SetLocalScale(GetObject(object_name) , scale);
	}
	public static void SetLocalScale(GameObject obj, Vector3 scale)
	{
		if(obj!=null){
			SetLocalScale(obj.transform , scale);
		}
	}
	public static void SetLocalScale(Transform tf, Vector3 scale)
	{
		if(tf!=null){
			tf.localScale = scale;
		}
	}
		
	/// <summary>
	/// Unity throws when the tag is not defined in the project.
	/// </summary>
	public static GameObject[] GetGameObjectsWithTag(string tag_name)
	{
		return GameObject.FindGameObjectsWithTag(tag_name);
	}
	public static GameObject[] GetGameObjectsWithTag(string[] tag_names)
	{
		// Starts empty and appends each tag's matches in the order the tags are given.
		GameObject[] objs = new GameObject[0];
		for (int i = 0; i < tag_names.Length; i++) {
			objs = aeUtillity.ArrayMerge(objs , GetGameObjectsWithTag(tag_names[i]));
		}
		return objs;
	}
	
	public static void SetActive(string object_name , bool flag)
	{
		SetActive(GetObject(object_name) , flag);
	}
	public static void SetActive(GameObject obj , bool flag)
	{
		if(obj==null){return;}
		obj.SetActive(flag);
	}
	
	public static Type Copy<Type>(UnityEngine.Object obj)
	{
		// The cast goes through object, so a Type that does not fit the clone fails only at run
		// time with an invalid cast.
		return (Type)((System.Object)UnityEngine.Object.Instantiate(obj));
	}
	public static Type Copy<Type>(Type obj) where Type : UnityEngine.Object
	{
		return (Type)UnityEngine.Object.Instantiate(obj);
	}
	public static Type Copy<Type>(string object_name)
	{
		// Clones the named object; a name that is not found passes null on.
		return Copy<Type>(GetObject(object_name));
	}
	
	public static bool IsActive(GameObject obj)
	{
		// The bool test also rejects destroyed objects. activeSelf is the object's own flag and
		// ignores whether its parents are active.
		if(!obj){return false;}
		return obj.activeSelf;
	}
}
