// Stand-in for the engine's PlayerPrefs: a key/value store kept in memory and written by Save to
// PlayerPrefs.json in Application.persistentDataPath (read back on first use).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static partial class PlayerPrefs
	{
		private static Dictionary<string, JsonElement> _values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (_values == null)
				{
					_values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return _values;
			}
		}

		private static void Set(string key, object value)
		{
			Values[key] = JsonSerializer.SerializeToElement(value);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out var i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
		}

		/// <summary>Writes the store to its file.</summary>
		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		internal static void SaveIfUsed()
		{
			if (_values != null) Save();
		}

		/// <summary>Forgets the unsaved store (Engine.Reset); the next use reads the file again.</summary>
		internal static void Reset()
		{
			_values = null;
		}
	}
}
