/*
 * Relabels the menu entries, toggle selections and texts assigned in the inspector. Start does
 * this once, and InitLocalizations can run again after a language change, as ToggleLanguage does.
 */
using UnityEngine;

public class LocalizationManager : MonoBehaviour 
{
	public static LocalizationManager Instance;
	public MenuEntry[] m_menuEntries;
	public ToggleSelections[] m_toggleSelections;
	public TextLocalize[] m_texts;

	void Awake()
	{
		Instance = this;
		GameData gameData = GameData.instance;
	}

	void Start()
	{
		InitLocalizations();
	}

	public void InitLocalizations()
	{
		for(int i = 0; i < m_menuEntries.Length; ++i)
		{
			m_menuEntries[i].LocalizeLabel();
		}

		for(int i = 0; i < m_toggleSelections.Length; ++i)
		{
			m_toggleSelections[i].LocalizeLabel();
		}

		for(int i = 0; i < m_texts.Length; ++i)
		{
			m_texts[i].OnLocalize();
		}
		
	}
}
