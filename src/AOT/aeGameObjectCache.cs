/*
 * Keeps a small, fixed number of GameObjects per tag (10 for Effect, 5 for UIAnimation) in per-tag
 * slot arrays, created the first time a tag is used. Regist puts an object in the first empty slot
 * and returns a rising handle id. When every slot is full, it destroys the oldest entry, shifts
 * the rest down and uses the last slot. GetGameObject hands an object back by key and empties its
 * slot without destroying it. The Delete overloads destroy everything, one tag's slots, or the one
 * slot holding a handle.
 */
using UnityEngine;
using System.Collections.Generic;
public class aeGameObjectCache : aeBase
{
	private enum eCacheCount
	{
		Effect = 10,
		UIAnimation = 5,
	}
	public enum eTag
	{
		Effect = 0,
		UIAnimation = 1,
	}
	private struct stObjectChache
	{
		public long handle_id;
		public GameObject obj;
		public string key_name;
	}
	
	/// <summary>
	/// Slot count per tag, read by PrepareChache when it sizes a tag's array.
	/// </summary>
	private Dictionary<eTag , int> m_cache_maies;
	private Dictionary<eTag , stObjectChache[]> m_caches;
	
	/// <summary>
	/// Static and post-incremented, so the first handle is 0 and ids keep rising across tags.
	/// </summary>
	private static long m_handle_id;
	public aeGameObjectCache ()
	{
		Dictionary<eTag, int> cache_maies = new Dictionary<eTag, int>();
		cache_maies.Add(eTag.Effect , (int)eCacheCount.Effect);
		cache_maies.Add(eTag.UIAnimation , (int)eCacheCount.UIAnimation);
		m_cache_maies = cache_maies;
	}
	
	private static aeGameObjectCache m_instance = null;
	private static aeGameObjectCache GetInstance()
	{
		if(m_instance == null){
			m_instance = new aeGameObjectCache();
		}
		return m_instance;
	}
	
	public static long Regist(eTag tag , string key_name , GameObject obj)
	{
		return GetInstance().RegistCache(tag , key_name , obj);
	}
	
	private void PrepareChache(eTag tag)
	{
		if(m_caches==null){
			m_caches = new Dictionary<eTag, stObjectChache[]>();
		}
		if(!m_caches.ContainsKey(tag)){
			// Each slot is set to handle -1 because a fresh struct has handle 0, which would match
			// the first handle ever issued in Remove(long).
			m_caches.Add(tag , new stObjectChache[m_cache_maies[tag]]);
			for (int i = 0; i < m_caches[tag].Length; i++) {
				Initialize(tag , i , true);
			}
		}
	}
	
	private void Initialize(eTag tag , int index , bool delete)
	{
		if(m_caches[tag][index].obj != null && delete){
			aeGameObject.Delete(m_caches[tag][index].obj);
		}
		m_caches[tag][index].handle_id = -1;
		m_caches[tag][index].obj = null;
		m_caches[tag][index].key_name = string.Empty;
	}

	public long RegistCache(eTag tag , string key_name , GameObject obj)
	{
		PrepareChache(tag);
		int index = GetEmptyIndex(tag);
 		// -1 means every slot holds a live object. Unity's == also treats a destroyed GameObject
 		// as null, so a slot whose object was destroyed elsewhere counts as empty.
 		if(index == -1){
 			index = DeleteLastIndex(tag);
 		}
 		return SetChache(tag , key_name , obj , index);
	}
	
	private long SetChache(eTag tag , string key_name , GameObject obj , int index)
	{
		m_caches[tag][index].handle_id = m_handle_id ++;
 		m_caches[tag][index].obj = obj;
		m_caches[tag][index].key_name = key_name;
 		return m_caches[tag][index].handle_id;
	}
	
	public static void Delete()
	{
		GetInstance().Remove();
	}
	public static void Delete(eTag tag)
	{
		GetInstance().Remove(tag);
	}
	public static void Delete(long handle_id)
	{
		GetInstance().Remove(handle_id);
	}

	private void Remove()
	{
		if(m_caches==null){return;}
		foreach(KeyValuePair<eTag, stObjectChache[]> obj in m_caches){
			Remove(obj.Key);
		}
	}
	private void Remove(eTag tag)
	{
		if(m_caches==null || !m_caches.ContainsKey(tag)){return;}
		for (int i = 0; i < m_caches[tag].Length; i++) {
			Initialize(tag , i, true);
		}
	}
	private void Remove(long handle_id)
	{
		if(m_caches==null){return;}
		foreach(KeyValuePair<eTag, stObjectChache[]> objs in m_caches){
			for (int j = 0; j < m_caches[objs.Key].Length; j++) {
				if(handle_id == m_caches[objs.Key][j].handle_id){
					Initialize(objs.Key , j, true);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Trace with 10 full Effect slots: slot 0's object is destroyed and cleared, slots 1..9 move
	/// to 0..8, and slot 9 is cleared without destroying, since its object now lives in slot 8; 9
	/// is returned.
	/// </summary>
	private int DeleteLastIndex(eTag tag)
 	{
 		int i = 0;
 		Initialize(tag , i++, true);
 		i = 0;
 		for (; i < m_caches[tag].Length - 1; i++) {
 			m_caches[tag][i] = m_caches[tag][i+1];
 		}
 		Initialize(tag , i , false);
 		return m_caches[tag].Length - 1;
 	}
	
	private int GetEmptyIndex(eTag tag)
	{
		for (int i = 0; i < m_caches[tag].Length; i++) {
			if(m_caches[tag][i].obj == null){
				return i;
			}
		}
		return -1;
	}
	
	public static GameObject GetGameObject(eTag tag , string key_name)
	{
		return GetInstance().GetObject(tag , key_name);
	}
	private GameObject GetObject(eTag tag , string key_name)
	{
		// Preparing first keeps an unseen tag from throwing on the lookup below.
		PrepareChache(tag);
		for (int i = 0; i < m_caches[tag].Length; i++) {
			if(m_caches[tag][i].key_name == key_name){
				GameObject ret = m_caches[tag][i].obj;
				// The slot is cleared without destroying, so the caller now owns the returned
				// object.
				Initialize(tag , i , false);
				return ret;
			}
		}
		return null;
	}
}
