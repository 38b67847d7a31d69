// Stand-in for the Unity engine: Application, Screen, Handheld, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		// The folder named by GAME_DATA_DIR, else ~/.game-data; created on demand.
		public static string persistentDataPath
		{
			get
			{
				string l_dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(l_dir))
					l_dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(l_dir);
				return l_dir;
			}
		}

		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		/// <summary>
		/// Only writes the URL to the console in this stub, where Unity opens it in a browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2, Hidden }

	public static class Handheld
	{
		/// <summary>
		/// No movie plays in this stub: the path is logged and true comes back at once.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Console.WriteLine("[Movie] " + path);
			return true;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1024 by 768 here, where Unity reports the real screen or window size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
		public static int sleepTimeout = -2; // the system setting
	}

	// Ints in memory; Save() writes "key<TAB>value" lines to playerprefs.txt in persistentDataPath,
	// read back on first access after start or ResetCache().
	public static class PlayerPrefs
	{
		static Dictionary<string, int> s_prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, int> Prefs
		{
			get
			{
				if (s_prefs != null) return s_prefs;
				s_prefs = new Dictionary<string, int>();
				if (File.Exists(FilePath))
					foreach (string l_line in File.ReadAllLines(FilePath)) {
						string[] l_p = l_line.Split('\t');
						if (l_p.Length == 2) s_prefs[l_p[0]] = int.Parse(l_p[1], CultureInfo.InvariantCulture);
					}
				return s_prefs;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) { int l_v; return Prefs.TryGetValue(key, out l_v) ? l_v : defaultValue; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void Save() { File.WriteAllLines(FilePath, Prefs.Select(kv => kv.Key + "\t" + kv.Value.ToString(CultureInfo.InvariantCulture))); }
		internal static void ResetCache() { s_prefs = null; }
	}
}
