using UnityEngine;

/// <summary>
/// Text localization files.
/// </summary>
public class TextLocalizationFiles : ScriptableObject 
{
	// -------------------------------------------------------------------------
	//  Members
	// -------------------------------------------------------------------------

	public TextAsset[] files;
}
