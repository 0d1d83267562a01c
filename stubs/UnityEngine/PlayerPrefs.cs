// Stand-in for the game engine's PlayerPrefs: kept in memory, loaded from and saved to a small file in
// the working folder, so saved progress survives between runs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.txt";
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FileName))
					{
						foreach (string line in File.ReadAllLines(FileName))
						{
							string[] parts = line.Split('\t');
							values[parts[0]] = parts[1] == "int" ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture) : float.Parse(parts[2], CultureInfo.InvariantCulture);
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key)
		{
			return Values.TryGetValue(key, out object value) && value is int number ? number : 0;
		}

		public static float GetFloat(string key)
		{
			return Values.TryGetValue(key, out object value) && value is float number ? number : 0f;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = value;
		}

		/// <summary>
		/// Only this call writes the file, whereas Unity also writes its preferences to disk when
		/// the application quits.
		/// </summary>
		public static void Save()
		{
			var lines = new List<string>();
			foreach (KeyValuePair<string, object> entry in Values)
			{
				lines.Add(entry.Key + "\t" + (entry.Value is int ? "int" : "float") + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", entry.Value));
			}
			File.WriteAllLines(FileName, lines);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}
	}
}
