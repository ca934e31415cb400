// Stand-in for UnityEngine's PlayerPrefs (Unity 4 API): a key → int/string store kept in a JSON file, written on every change (the game never calls Save).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static string s_FilePath = Path.Combine(Application.persistentDataPath, "playerprefs.json");
		static Store s_Store;

		// The host or a test may point the store elsewhere; it is read again from the new file on next use.
		public static string FilePath
		{
			get { return s_FilePath; }
			set
			{
				s_FilePath = value;
				s_Store = null;
			}
		}

		static Store Data
		{
			get
			{
				if (s_Store == null)
					s_Store = File.Exists(s_FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(s_FilePath)) : new Store();
				return s_Store;
			}
		}

		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_FilePath)));
			File.WriteAllText(s_FilePath, JsonSerializer.Serialize(Data));
		}

		static Store Remove(string key)
		{
			Store d = Data;
			d.Ints.Remove(key);
			d.Strings.Remove(key);
			return d;
		}

		public static void SetInt(string key, int value)
		{
			Remove(key).Ints[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key).Strings[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Data.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Data.Strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static bool HasKey(string key)
		{
			Store d = Data;
			return d.Ints.ContainsKey(key) || d.Strings.ContainsKey(key);
		}
	}
}
