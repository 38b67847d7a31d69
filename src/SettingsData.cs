using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Game settings, saved as "field=value" lines (one per public field) in settings.txt under
/// Application.persistentDataPath. Missing or unreadable lines keep their defaults.
/// </summary>
public class SettingsData
{
	public bool bgm = true;
	public bool sfx = true;
	public bool hud = true;
	public Language current_language = Language.ENGLISH;
	public int current_profile = 0;
	public bool debug_unlockAll = false;
	public bool debug_useMindWave = true;
	public bool debug_showMinWavevalues = false;
	public bool debug_mindwaveDisconnectUI = true;
	public bool debug_ballGravityMove = false;

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "settings.txt"); } }

	public void SaveToFile()
	{
		string l_text = string.Empty;
		foreach (FieldInfo l_field in GetType().GetFields())
			l_text += l_field.Name + "=" + l_field.GetValue(this) + "\n";
		Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
		File.WriteAllText(FilePath, l_text);
	}

	public void LoadFromFile()
	{
		if (!File.Exists(FilePath))
			return;

		foreach (string l_line in File.ReadAllLines(FilePath))
		{
			int l_eq = l_line.IndexOf('=');
			FieldInfo l_field = l_eq > 0 ? GetType().GetField(l_line.Substring(0, l_eq)) : null;
			if (l_field == null)
				continue;
			string l_value = l_line.Substring(l_eq + 1).Trim();
			try
			{
				l_field.SetValue(this, l_field.FieldType.IsEnum
					? Enum.Parse(l_field.FieldType, l_value)
					: Convert.ChangeType(l_value, l_field.FieldType));
			}
			catch (Exception)
			{
				// A bad value keeps the default.
			}
		}
		current_profile = Mathf.Clamp(current_profile, 0, 4);
		if (!Enum.IsDefined(typeof(Language), current_language))
			current_language = Language.ENGLISH;
	}
}
