// Stand-in for UnityEngine.PlayerPrefs and UnityEngine.Resources (engine not rebuilt): prefs kept in a text file the host names; resources read from a folder.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// The file holds one "type<TAB>key<TAB>value" line per key, type i, f or s; \\, \t, \n, \r escaped.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		public static void Open(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}

		/// <summary>
		/// Writes only when called; Unity also saves prefs on its own when the application quits.
		/// </summary>
		public static void Save()
		{
			if (file == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(file, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		internal static readonly Dictionary<string, TextAsset> cache = new Dictionary<string, TextAsset>();

		public static T Load<T>(string path) where T : Object
		{
			// GameObjects come only from Engine.prefabs, and text only from files under root. Any
			// other type gives null, while Unity loads every asset type from the project's
			// Resources folders.
			if (typeof(T).IsAssignableFrom(typeof(GameObject)) && Engine.prefabs.ContainsKey(path)) return Engine.prefabs[path] as T;
			if (typeof(T).IsAssignableFrom(typeof(TextAsset))) return LoadText(path) as T;
			return null;
		}

		// The file whose name without extension matches the path's last part, any extension.
		static TextAsset LoadText(string path)
		{
			TextAsset asset;
			if (cache.TryGetValue(path, out asset) && asset) return asset;
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string[] files = Directory.GetFiles(dir, Path.GetFileName(path) + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (Path.GetFileNameWithoutExtension(f) != Path.GetFileName(path)) continue;
				asset = new TextAsset(File.ReadAllText(f));
				asset.name = Path.GetFileName(path);
				cache[path] = asset;
				return asset;
			}
			return null;
		}
	}
}
