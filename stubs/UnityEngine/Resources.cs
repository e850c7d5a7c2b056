// Stands in for the Unity engine: Resources (text files under EngineHost.ResourcesRoot become TextAssets; prefabs, art and sound are not here and load as null, unless the host put one under the path, EngineHost.AddResource), TextAsset and AssetBundle (holds the main asset that the host put in the bundle file, EngineHost.AddAssetBundle).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this(new byte[0]) { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
		internal TextAsset(byte[] data) { this.data = data; }
		public string text
		{
			get
			{
				int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, start, data.Length - start);
			}
		}
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		internal static void Put(string path, Object asset) { lock (assets) assets[path] = asset; }
		internal static void Clear() { lock (assets) assets.Clear(); }

		static string FindFile(string path)
		{
			var root = EngineHost.ResourcesRoot;
			foreach (var ext in textExtensions)
			{
				var f = Path.Combine(root, path + ext);
				if (File.Exists(f)) return f;
			}
			return null;
		}

		static bool WantsText(Type type) { return type == null || type.IsAssignableFrom(typeof(TextAsset)); }

		static TextAsset LoadText(string file)
		{
			return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			Object asset;
			lock (assets) assets.TryGetValue(path, out asset);
			if (asset != null && (systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(asset))) return asset;
			if (!WantsText(systemTypeInstance)) return null;
			var f = FindFile(path);
			return f == null ? null : LoadText(f);
		}
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			if (!WantsText(systemTypeInstance)) return new Object[0];
			var dir = Path.Combine(EngineHost.ResourcesRoot, path ?? "");
			if (!Directory.Exists(dir))
			{
				var single = Load(path, systemTypeInstance);
				return single == null ? new Object[0] : new[] { single };
			}
			return Directory.GetFiles(dir)
				.Where(f => textExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
				.OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => (Object)LoadText(f)).ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }

		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			// The operation is already complete when it is returned, and nothing is freed; Unity
			// unloads unused assets in the background.
			op.Complete();
			return op;
		}
	}

	public class AssetBundle : Object
	{
		static readonly Dictionary<string, Object> files = new Dictionary<string, Object>();

		internal static void Put(string path, Object mainAsset) { lock (files) files[Path.GetFullPath(path)] = mainAsset; }
		internal static Object Find(string path) { Object asset; lock (files) files.TryGetValue(Path.GetFullPath(path), out asset); return asset; }
		internal static void Clear() { lock (files) files.Clear(); }

		public Object mainAsset { get; internal set; }
		/// <summary>
		/// This does nothing here; Unity releases the bundle, and when the argument is true it also
		/// destroys the objects loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
