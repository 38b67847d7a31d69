using UnityEngine;

/// <summary>
/// Language.
/// </summary>
public enum Language
{
	/// <summary>
	/// ENGLISH is value zero, the default for an unset Language field.
	/// </summary>
	ENGLISH,
	FRENCH,
	SPANISH
};
