/*
 * Keeps one profile's progress, lightsaber choices and win counts in memory, and moves them to and
 * from a text file. The constructor only sizes the arrays and sets the path. LoadFromFile then
 * overwrites whichever keys the file holds, and arrays come back at whatever length the file
 * gives, so CheckIntegrity is what brings them back to size and range. ToText builds the text for
 * both SaveToFile and the debug string; ReadInt and ReadInts fall back to the value already held.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One profile slot, saved as "key=value" lines in profile&lt;slot&gt;.txt under
/// Application.persistentDataPath. Arrays are comma separated; wins has one line per difficulty.
/// </summary>
public class PlayerData
{
	const int MINIGAME_COUNT = (int)Minigames.LENGTH - 1;

	public string name = string.Empty;
	public int progress;
	public int difficulty;
	public int lightsaberCrystalModel;
	public int lightsaberCrystalColor;
	public int ballScore;
	public bool[] extraChallengesProgress = new bool[2];
	public int[] lightsaberParts = new int[4];
	/// <summary>
	/// Rows are difficulties 0-2 and columns are minigame indices; the indexer below sums a column.
	/// </summary>
	public int[][] winsPerMinigame;

	int[] m_progressPerDifficulty = new int[3];
	string m_filePath;

	public PlayerData(int p_slot)
	{
		winsPerMinigame = new int[3][];
		for (int i = 0; i < 3; i++)
			winsPerMinigame[i] = new int[MINIGAME_COUNT];
		UpdateFilePath(p_slot);
	}

	// Farthest minigame won per difficulty, kept on the GameData.MinigamesToInt scale.
	public int[] progressPerDifficulty { get { return m_progressPerDifficulty; } }
	/// <summary>
	/// Returns the same array as progressPerDifficulty, so a write through either one changes what
	/// is saved.
	/// </summary>
	public int[] allProgress { get { return m_progressPerDifficulty; } }
	public int padawanProgress { get { return m_progressPerDifficulty[0]; } set { m_progressPerDifficulty[0] = value; } }
	public int jediKnightProgress { get { return m_progressPerDifficulty[1]; } set { m_progressPerDifficulty[1] = value; } }
	public int jediMasterProgress { get { return m_progressPerDifficulty[2]; } set { m_progressPerDifficulty[2] = value; } }

	public int lightsaberCap { get { return lightsaberParts[0]; } set { lightsaberParts[0] = value; } }
	public int lightsaberTop { get { return lightsaberParts[1]; } set { lightsaberParts[1] = value; } }
	public int lightsaberSwitch { get { return lightsaberParts[2]; } set { lightsaberParts[2] = value; } }
	public int lightsaberHandle { get { return lightsaberParts[3]; } set { lightsaberParts[3] = value; } }

	/// <summary>
	/// Wins of a minigame (index = minigame - 1): reads the total over all difficulties; a write
	/// puts the change on the current difficulty, so this[i]++ counts one win there.
	/// </summary>
	public int this[int p_index]
	{
		get
		{
			int l_sum = 0;
			for (int i = 0; i < 3; i++)
				l_sum += winsPerMinigame[i][p_index];
			return l_sum;
		}
		// Example: column wins [2,1,0] with difficulty 1. this[i]++ reads a total of 3 and assigns
		// 4, so row 1 gains 4 - 3 = 1, giving [2,2,0]. A difficulty outside 0-2 is clamped to the
		// nearest row.
		set { winsPerMinigame[Mathf.Clamp(difficulty, 0, 2)][p_index] += value - this[p_index]; }
	}

	public void UpdateFilePath(int p_slot)
	{
		m_filePath = Path.Combine(Application.persistentDataPath, "profile" + p_slot + ".txt");
	}

	public void SaveToFile()
	{
		// The folder is created first because WriteAllText throws when it is missing; each save
		// replaces the whole file.
		Directory.CreateDirectory(Path.GetDirectoryName(m_filePath));
		File.WriteAllText(m_filePath, ToText());
	}

	public void LoadFromFile()
	{
		// With no file, every field stays as it is, so a new slot keeps the constructor's empty
		// values.
		if (!File.Exists(m_filePath))
			return;

		Dictionary<string, string> l_values = new Dictionary<string, string>();
		foreach (string l_line in File.ReadAllLines(m_filePath))
		{
			// Only the first '=' splits the line, so values may hold '='. Lines with no key are
			// skipped, and a repeated key keeps its last value.
			int l_eq = l_line.IndexOf('=');
			if (l_eq > 0)
				l_values[l_line.Substring(0, l_eq)] = l_line.Substring(l_eq + 1);
		}

		string l_value;
		if (l_values.TryGetValue("name", out l_value))
			name = l_value;
		progress = ReadInt(l_values, "progress", progress);
		difficulty = ReadInt(l_values, "difficulty", difficulty);
		lightsaberCrystalModel = ReadInt(l_values, "crystalModel", lightsaberCrystalModel);
		lightsaberCrystalColor = ReadInt(l_values, "crystalColor", lightsaberCrystalColor);
		ballScore = ReadInt(l_values, "ballScore", ballScore);
		m_progressPerDifficulty = ReadInts(l_values, "progressPerDifficulty", m_progressPerDifficulty);
		lightsaberParts = ReadInts(l_values, "lightsaberParts", lightsaberParts);
		for (int i = 0; i < 3; i++)
			winsPerMinigame[i] = ReadInts(l_values, "wins" + i, winsPerMinigame[i]);
		// These are read into the existing two flags: a shorter line leaves the remaining flags
		// unchanged, and extra entries are dropped.
		int[] l_extra = ReadInts(l_values, "extraChallenges", new int[0]);
		for (int i = 0; i < l_extra.Length && i < extraChallengesProgress.Length; i++)
			extraChallengesProgress[i] = l_extra[i] != 0;
	}

	/// <summary>Puts every array back to its size and every value in range.</summary>
	public void CheckIntegrity()
	{
		if (name == null)
			name = string.Empty;
		difficulty = Mathf.Clamp(difficulty, 0, 2);
		// progress may equal MINIGAME_COUNT itself, one past the last column index.
		progress = Mathf.Clamp(progress, 0, MINIGAME_COUNT);
		// Array.Resize pads with zeros or false and cuts off any extra entries read from a longer
		// line.
		Array.Resize(ref m_progressPerDifficulty, 3);
		Array.Resize(ref lightsaberParts, 4);
		Array.Resize(ref extraChallengesProgress, 2);
		Array.Resize(ref winsPerMinigame, 3);
		for (int i = 0; i < 3; i++)
		{
			if (winsPerMinigame[i] == null)
				winsPerMinigame[i] = new int[MINIGAME_COUNT];
			Array.Resize(ref winsPerMinigame[i], MINIGAME_COUNT);
		}
	}

	public string Debug_PlayerDataToString()
	{
		return ToText().Replace("\n", " ; ");
	}

	string ToText()
	{
		// Line breaks in the name become spaces, since a break would split the name line and its
		// tail would be read as another key on load.
		string l_text = "name=" + name.Replace("\n", " ").Replace("\r", " ") + "\n"
			+ "progress=" + progress + "\n"
			+ "difficulty=" + difficulty + "\n"
			+ "progressPerDifficulty=" + string.Join(",", m_progressPerDifficulty) + "\n"
			+ "extraChallenges=" + string.Join(",", Array.ConvertAll(extraChallengesProgress, l_b => l_b ? 1 : 0)) + "\n"
			+ "lightsaberParts=" + string.Join(",", lightsaberParts) + "\n"
			+ "crystalModel=" + lightsaberCrystalModel + "\n"
			+ "crystalColor=" + lightsaberCrystalColor + "\n"
			+ "ballScore=" + ballScore + "\n";
		for (int i = 0; i < 3; i++)
			l_text += "wins" + i + "=" + string.Join(",", winsPerMinigame[i]) + "\n";
		return l_text;
	}

	static int ReadInt(Dictionary<string, string> p_values, string p_key, int p_default)
	{
		string l_value;
		int l_result;
		if (p_values.TryGetValue(p_key, out l_value) && int.TryParse(l_value.Trim(), out l_result))
			return l_result;
		return p_default;
	}

	static int[] ReadInts(Dictionary<string, string> p_values, string p_key, int[] p_default)
	{
		string l_value;
		if (!p_values.TryGetValue(p_key, out l_value))
			return p_default;
		string[] l_parts = l_value.Split(',');
		int[] l_result = new int[l_parts.Length];
		for (int i = 0; i < l_parts.Length; i++)
			int.TryParse(l_parts[i].Trim(), out l_result[i]);
		return l_result;
	}
}
