// Stand-in for Soomla's key-value storage: the three calls the game makes, kept in storage.json in the
// data folder (plain JSON, so a person can read or seed it) and written on each change. No encryption.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Soomla
{
	public static class KeyValueStorage
	{
		static Dictionary<string, string> values;
		static string file { get { return Path.Combine(Application.persistentDataPath, "storage.json"); } }

		static Dictionary<string, string> all {
			get {
				if (values == null) {
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		public static string GetValue(string key) { string value; return all.TryGetValue(key, out value) ? value : null; }
		public static void SetValue(string key, string value) { all[key] = value; write(); }
		public static void DeleteKeyValue(string key) { all.Remove(key); write(); }

		static void write()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(file, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}
}
