// Stand-in for Unity: Resources (reads src/Resources, copied beside the program), TextAsset and
// AssetBundle (a zip of assets in the same forms, see AssetSource).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		private static FolderSource s_source;
		private static string s_root;

		// The folder that holds the Resources; the program's own Resources folder by default.
		public static string RootPath
		{
			get { return s_root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_root = value; s_source = null; }
		}

		private static FolderSource Source
		{
			get
			{
				if (s_source == null) s_source = new FolderSource(RootPath);
				return s_source;
			}
		}

		internal static Object LoadFrom(string path, Type type) { return Source.Load(path, type); }

		public static Object Load(string path) { return Source.Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance) { return Source.Load(path, systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return Source.Load(path, typeof(T)) as T; }

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest request = new ResourceRequest();
			// Loads at once, so the request is already complete when it is returned, unlike Unity,
			// which loads in the background and finishes on a later frame.
			request.m_asset = Source.Load(path, type);
			request.Complete();
			return request;
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }

		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> result = new List<Object>();
			foreach (string name in Source.Names(path))
			{
				Object asset = Source.Load(name, type);
				if (asset != null) result.Add(asset);
			}
			return result.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o);
		}

		/// <summary>
		/// Empty body: nothing is freed and later loads of the same path still answer the cached
		/// object, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation operation = new AsyncOperation();
			// Completes at once and unloads nothing, unlike Unity, which frees the assets that are
			// no longer referenced.
			operation.Complete();
			return operation;
		}
	}

	public partial class TextAsset : Object
	{
		private byte[] m_bytes;

		public TextAsset() { m_bytes = new byte[0]; }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }

		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
		public byte[] bytes { get { return m_bytes; } }
	}

	public partial class AssetBundle : Object
	{
		private ZipSource m_source;

		internal AssetBundle(byte[] bytes) { m_source = new ZipSource(bytes); }

		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return new AssetBundle(binary); }
		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(binary); }

		// The bundle's main asset: its only asset, or the one named "main".
		public Object mainAsset { get { return m_source.MainAsset(); } }

		public bool Contains(string name) { return m_source.Contains(name); }

		public Object Load(string name) { return m_source.Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return m_source.Load(name, type); }
		public Object LoadAsset(string name) { return m_source.Load(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type) { return m_source.Load(name, type); }
		public T LoadAsset<T>(string name) where T : Object { return m_source.Load(name, typeof(T)) as T; }

		public Object[] LoadAll() { return LoadAll(typeof(Object)); }

		public Object[] LoadAll(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (string name in m_source.Names(""))
			{
				Object asset = m_source.Load(name, type);
				if (asset != null) result.Add(asset);
			}
			return result.ToArray();
		}

		public AssetBundleRequest LoadAsync(string name, Type type)
		{
			AssetBundleRequest request = new AssetBundleRequest();
			request.m_asset = m_source.Load(name, type);
			request.Complete();
			return request;
		}

		/// <summary>
		/// The argument is ignored and objects already loaded from the bundle stay alive, whereas
		/// Unity destroys them when it is true.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_asset;
		public Object asset { get { return m_asset; } }
	}
}
