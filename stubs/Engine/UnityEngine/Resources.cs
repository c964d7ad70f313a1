// Stand-in for UnityEngine.Resources, TextAsset and ResourceRequest: reads files from the Resources folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
		static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg", ".bmp", ".tga" };
		static readonly string[] audioExtensions = { ".ogg", ".wav", ".mp3", ".aif", ".aiff" };

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type type)
		{
			path = path.Replace('\\', '/');
			if (assets.TryGetValue(path, out Object asset) && type.IsInstanceOfType(asset))
				return asset;
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir))
				return null;
			foreach (string file in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
			{
				Object o = FromFile(file, type);
				if (o != null)
					return o;
			}
			return null;
		}

		static Object FromFile(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			Type kind = imageExtensions.Contains(ext) ? (type == typeof(Sprite) ? typeof(Sprite) : typeof(Texture2D))
				: audioExtensions.Contains(ext) ? typeof(AudioClip) : typeof(TextAsset);
			if (!type.IsAssignableFrom(kind))
				return null;
			if (loaded.TryGetValue((file, kind), out Object o) && o != null)
				return o;
			string name = Path.GetFileNameWithoutExtension(file);
			byte[] bytes = File.ReadAllBytes(file);
			// Audio files become clips with no samples: their bytes are read but never decoded,
			// unlike Unity, which loads the sound.
			if (kind == typeof(TextAsset))
				o = new TextAsset(bytes);
			else if (kind == typeof(AudioClip))
				o = AudioClip.Create(name, 0, 2, AudioSettings.outputSampleRate, false);
			else
			{
				var texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				texture.name = name;
				o = kind == typeof(Sprite) ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
			}
			o.name = name;
			loaded[(file, kind)] = o;
			return o;
		}

		/// <summary>
		/// Loads at once, so the asset is ready as soon as the request exists, unlike Unity, where
		/// it arrives later.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path) };

		public static T[] FindObjectsOfTypeAll<T>() where T : Object =>
			EngineWorld.SceneObjects().SelectMany(g => g.components.Cast<Object>().Prepend(g)).Concat(assets.Values).OfType<T>().Distinct().ToArray();

		/// <summary>
		/// Frees nothing, and the loaded cache keeps every asset for the rest of the run, whereas
		/// Unity unloads assets nothing refers to.
		/// </summary>
		public static void UnloadUnusedAssets()
		{
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');

		TextAsset() : this(new byte[0])
		{
		}

		public TextAsset(byte[] bytes)
		{
			this.bytes = bytes;
		}

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
		{
		}
	}

	public class ResourceRequest
	{
		public Object asset;
	}
}
