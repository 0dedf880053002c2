// Stand-in for the Unity engine's Resources and TextAsset: prefabs the game registered, else files of src/Resources copied beside the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static partial class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		/// <summary>A prefab registered with Engine.RegisterPrefab, else Resources/path.* by extension: text -> TextAsset, image -> Texture2D, sound -> AudioClip.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			GameObject prefab = Engine.FindPrefab(path);
			if (prefab != null && systemTypeInstance.IsInstanceOfType(prefab)) return prefab;
			Object asset;
			if (!loaded.TryGetValue(path, out asset) || !asset) asset = LoadFile(path);
			if (asset == null) return null;
			loaded[path] = asset;
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		static Object LoadFile(string path)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
			if (!Directory.Exists(dir)) return null;
			string stem = Path.GetFileName(path);
			foreach (string file in Directory.GetFiles(dir, stem + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != stem) continue;
				Type type = AssetType(Path.GetExtension(file).ToLowerInvariant());
				if (type == null) continue;
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = stem;
				asset.EngineLoadAsset(File.ReadAllBytes(file));
				return asset;
			}
			return null;
		}

		static Type AssetType(string extension)
		{
			switch (extension)
			{
				case ".xml": case ".txt": case ".json": case ".bytes": case ".csv": return typeof(TextAsset);
				case ".png": case ".jpg": case ".jpeg": return typeof(Texture2D);
				case ".wav": case ".ogg": case ".mp3": return typeof(AudioClip);
				default: return null;
			}
		}

		/// <summary>Forgets the loaded assets; the next Load reads them again.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			loaded.Clear();
			return new AsyncOperation();
		}
	}

	public partial class Object
	{
		/// <summary>Called by Resources.Load with the file's bytes after creating an asset (TextAsset, Texture2D, AudioClip).</summary>
		protected internal virtual void EngineLoadAsset(byte[] data) { }
	}

	public partial class TextAsset : Object
	{
		byte[] data = new byte[0];

		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }

		protected internal override void EngineLoadAsset(byte[] data) { this.data = data; }

		public override string ToString() { return text; }
	}
}
