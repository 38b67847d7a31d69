/*
 * Holds the game's switches, language and profile slot behind properties whose setters all go
 * through Set, which rewrites the whole file whenever a value actually changes. SaveToFile and
 * LoadFromFile find the settings by reflection over the public properties, so a new property is
 * saved and loaded by its name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Game settings, saved as "name=value" lines (one per public property) in settings.txt under
/// Application.persistentDataPath. A change is saved at once, so a setting chosen on any screen
/// (the current profile, the language) is there after a restart. Missing or unreadable lines keep
/// their defaults.
/// </summary>
public class SettingsData
{
	bool m_bgm = true, m_sfx = true, m_hud = true, m_unlockAll, m_useMindWave = true, m_showValues, m_disconnectUI = true, m_ballMove;
	Language m_language = Language.ENGLISH;
	int m_profile;
	/// <summary>
	/// While true, Set stores changes without writing the file.
	/// </summary>
	bool m_loading;

	public bool bgm { get { return m_bgm; } set { Set(ref m_bgm, value); } }
	public bool sfx { get { return m_sfx; } set { Set(ref m_sfx, value); } }
	public bool hud { get { return m_hud; } set { Set(ref m_hud, value); } }
	public Language current_language { get { return m_language; } set { Set(ref m_language, value); } }
	public int current_profile { get { return m_profile; } set { Set(ref m_profile, value); } }
	public bool debug_unlockAll { get { return m_unlockAll; } set { Set(ref m_unlockAll, value); } }
	public bool debug_useMindWave { get { return m_useMindWave; } set { Set(ref m_useMindWave, value); } }
	public bool debug_showMinWavevalues { get { return m_showValues; } set { Set(ref m_showValues, value); } }
	public bool debug_mindwaveDisconnectUI { get { return m_disconnectUI; } set { Set(ref m_disconnectUI, value); } }
	public bool debug_ballGravityMove { get { return m_ballMove; } set { Set(ref m_ballMove, value); } }

	static string FilePath { get { return Path.Combine(Application.persistentDataPath, "settings.txt"); } }

	void Set<T>(ref T p_field, T p_value)
	{
		if (EqualityComparer<T>.Default.Equals(p_field, p_value))
			return;
		p_field = p_value;
		if (!m_loading)
			SaveToFile();
	}

	public void SaveToFile()
	{
		string l_text = string.Empty;
		foreach (PropertyInfo l_property in GetType().GetProperties())
			l_text += l_property.Name + "=" + l_property.GetValue(this) + "\n";
		Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
		File.WriteAllText(FilePath, l_text);
	}

	public void LoadFromFile()
	{
		if (!File.Exists(FilePath))
			return;

		m_loading = true;
		foreach (string l_line in File.ReadAllLines(FilePath))
		{
			int l_eq = l_line.IndexOf('=');
			// A name must match a property exactly, including case; unknown names are skipped.
			PropertyInfo l_property = l_eq > 0 ? GetType().GetProperty(l_line.Substring(0, l_eq)) : null;
			if (l_property == null)
				continue;
			string l_value = l_line.Substring(l_eq + 1).Trim();
			try
			{
				l_property.SetValue(this, l_property.PropertyType.IsEnum
					? Enum.Parse(l_property.PropertyType, l_value)
					: Convert.ChangeType(l_value, l_property.PropertyType));
			}
			catch (Exception)
			{
				// A bad value keeps the default.
			}
		}
		// This still runs inside m_loading, so these corrections are not written until a later
		// change saves. Enum.Parse accepts a number with no named value, and the IsDefined check
		// turns such a value back into English.
		current_profile = Mathf.Clamp(current_profile, 0, 4);
		if (!Enum.IsDefined(typeof(Language), current_language))
			current_language = Language.ENGLISH;
		m_loading = false;
	}
}
