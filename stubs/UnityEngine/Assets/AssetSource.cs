// Stand-in for Unity's asset storage: where Resources and asset bundles read their assets from.
// A view (prefab) or a ScriptableObject's data is a .json file, text a .txt / .bytes file;
// art that has no file is a blank placeholder of the asked type, named after its path; an image,
// sound or animation file (.png, .wav, .anim) is a placeholder Texture2D, AudioClip or AnimationClip
// when loaded without a type. A data
// file loaded without its type names it in a top-level "type" (a ScriptableObject class). Another
// asset (a Mesh) is a placeholder that takes its fields from its .json file when it has one.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	internal abstract class AssetSource
	{
		private Dictionary<string, Object> m_cache = new Dictionary<string, Object>();

		// Answers the bytes of the file for an asset name and one of the extensions.
		protected abstract byte[] Read(string name, string extension);

		internal abstract IEnumerable<string> Names(string folder);

		internal Object Load(string name, Type type)
		{
			if (type == null) type = typeof(Object);
			string key = name + "|" + type.FullName;
			Object cached;
			if (m_cache.TryGetValue(key, out cached) && cached != null) return cached;
			Object asset = Create(name, type);
			if (asset is ScriptableObject && asset.name == "") asset.name = Path.GetFileName(name);	// a data asset is named after its file, as in Unity
			if (asset != null) m_cache[key] = asset;
			return asset;
		}

		private Object Create(string name, Type type)
		{
			if (type == typeof(Object)) type = ArtFileType(name) ?? type;
			if (type == typeof(TextAsset)) return ReadText(name);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				byte[] view = Read(name, ".json");
				if (view == null && type.IsDefined(typeof(ArtAsset), false)) return Placeholder(name, type);
				if (view == null) return null;
				GameObject prefab = ViewReader.Build(Encoding.UTF8.GetString(view), this);
				if (type == typeof(GameObject)) return prefab;
				return prefab.GetComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				byte[] data = Read(name, ".json");
				if (data == null) return null;
				return ViewReader.ReadData(Encoding.UTF8.GetString(data), type, this);
			}
			if (type == typeof(Object) || type == typeof(ScriptableObject))
			{
				byte[] data = Read(name, ".json");
				if (data == null) return type == typeof(Object) ? ReadText(name) : null;
				string json = Encoding.UTF8.GetString(data);
				Type data_type = ViewReader.DataType(json);
				if (data_type != null) return ViewReader.ReadData(json, data_type, this);
				return type == typeof(Object) ? ViewReader.Build(json, this) : null;
			}
			if (type.IsAbstract) return null;
			Object placeholder = (Object)Activator.CreateInstance(type, true);
			placeholder.name = Path.GetFileName(name);
			byte[] fields = Read(name, ".json");
			if (fields != null) ViewReader.ReadFields(Encoding.UTF8.GetString(fields), placeholder, this);
			return placeholder;
		}

		// The art type of an empty file by its extension (image, sound, animation), when loaded without a type.
		private Type ArtFileType(string name)
		{
			if (Read(name, ".png") != null) return typeof(Texture2D);
			if (Read(name, ".wav") != null) return typeof(AudioClip);
			if (Read(name, ".anim") != null) return typeof(AnimationClip);
			return null;
		}

		private static Component Placeholder(string name, Type type)
		{
			bool building = Engine.BuildingAsset;
			Engine.BuildingAsset = true;
			GameObject holder = new GameObject(Path.GetFileName(name));
			Engine.BuildingAsset = building;
			Component component = (Component)Activator.CreateInstance(type, true);
			component.m_game_object = holder;
			holder.m_components.Add(component);
			return component;
		}

		private TextAsset ReadText(string name)
		{
			byte[] data = Read(name, ".txt") ?? Read(name, ".bytes") ?? Read(name, ".json");
			if (data == null) return null;
			TextAsset text = new TextAsset(data);
			text.name = Path.GetFileName(name);
			return text;
		}
	}

	// src/Resources, copied beside the program.
	internal class FolderSource : AssetSource
	{
		private string m_root;

		internal FolderSource(string root) { m_root = root; }

		protected override byte[] Read(string name, string extension)
		{
			string path = Path.Combine(m_root, name + extension);
			if (File.Exists(path)) return File.ReadAllBytes(path);
			string found = FindIgnoringCase(name + extension);
			return found == null ? null : File.ReadAllBytes(found);
		}

		// Unity's Resources paths don't depend on case.
		private string FindIgnoringCase(string relative)
		{
			string current = m_root;
			foreach (string part in relative.Split('/'))
			{
				if (!Directory.Exists(current)) return null;
				string next = null;
				foreach (string entry in Directory.EnumerateFileSystemEntries(current))
				{
					if (string.Equals(Path.GetFileName(entry), part, StringComparison.OrdinalIgnoreCase)) { next = entry; break; }
				}
				if (next == null) return null;
				current = next;
			}
			return File.Exists(current) ? current : null;
		}

		internal override IEnumerable<string> Names(string folder)
		{
			string path = Path.Combine(m_root, folder);
			if (!Directory.Exists(path)) yield break;
			foreach (string file in Directory.GetFiles(path))
			{
				yield return folder.TrimEnd('/') + "/" + Path.GetFileNameWithoutExtension(file);
			}
		}
	}

	// An asset bundle: a zip of its assets, found by path or by file name as in Unity.
	internal class ZipSource : AssetSource
	{
		private Dictionary<string, byte[]> m_entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		internal ZipSource(byte[] bytes)
		{
			using (ZipArchive archive = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					if (entry.FullName.EndsWith("/")) continue;
					using (Stream stream = entry.Open())
					{
						MemoryStream memory = new MemoryStream();
						stream.CopyTo(memory);
						m_entries[entry.FullName] = memory.ToArray();
					}
				}
			}
		}

		protected override byte[] Read(string name, string extension)
		{
			byte[] data;
			if (m_entries.TryGetValue(name + extension, out data)) return data;
			foreach (KeyValuePair<string, byte[]> entry in m_entries)
			{
				if (string.Equals(Path.GetFileName(entry.Key), name + extension, StringComparison.OrdinalIgnoreCase)) return entry.Value;
			}
			return null;
		}

		internal override IEnumerable<string> Names(string folder)
		{
			foreach (string key in m_entries.Keys) yield return Path.ChangeExtension(key, null);
		}

		internal Object MainAsset()
		{
			string main = null;
			foreach (string key in m_entries.Keys)
			{
				if (m_entries.Count == 1 || string.Equals(Path.GetFileNameWithoutExtension(key), "main", StringComparison.OrdinalIgnoreCase)) main = Path.ChangeExtension(key, null);
			}
			return main == null ? null : Load(main, typeof(Object));
		}

		internal bool Contains(string name)
		{
			foreach (string key in m_entries.Keys)
			{
				if (string.Equals(Path.ChangeExtension(key, null), name, StringComparison.OrdinalIgnoreCase)) return true;
				if (string.Equals(Path.GetFileNameWithoutExtension(key), name, StringComparison.OrdinalIgnoreCase)) return true;
			}
			return false;
		}
	}
}
