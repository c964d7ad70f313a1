// Stand-in for UnityEngine.PlayerPrefs: keys kept in UserData/PlayerPrefs.json under the working directory.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, object> Load() => File.Exists(FilePath)
			? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None }) ?? new Dictionary<string, object>()
			: new Dictionary<string, object>();

		static void Save(Dictionary<string, object> values)
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}

		static void Set(string key, object value)
		{
			var values = Load();
			values[key] = value;
			Save(values);
		}

		public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Load().TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Load().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, (long)value);
		public static void SetFloat(string key, float value) => Set(key, (double)value);
		public static void SetString(string key, string value) => Set(key, value);
		public static bool HasKey(string key) => Load().ContainsKey(key);

		public static void DeleteKey(string key)
		{
			var values = Load();
			values.Remove(key);
			Save(values);
		}

		public static void DeleteAll() => Save(new Dictionary<string, object>());

		/// <summary>
		/// Empty because every Set, DeleteKey and DeleteAll already writes the file at once,
		/// whereas Unity's PlayerPrefs.Save is what writes pending changes to disk.
		/// </summary>
		public static void Save()
		{
		}
	}
}
