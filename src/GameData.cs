/*
 * Keeps game-wide state in one persistent object: five player profiles, the settings record and
 * the current minigame. Slot 0 is a guest profile that is built in memory and never written, while
 * slots 1 to 4 are loaded from and saved to their own files. Callers reach the object through the
 * static instance accessor, which finds or creates it. Awake loads settings first, picks the
 * language from them, then builds the profiles and restores the selected slot. Progress setters
 * change the current profile and save it at once, and first-play flags live in PlayerPrefs keyed
 * by slot index.
 */
using UnityEngine;

public class GameData : MonoBehaviour {
// Prefabs public members
    public GameObject[] m_part1Prefabs;
    public GameObject[] m_part2Prefabs;
    public GameObject[] m_part3Prefabs;
    public GameObject[] m_part4Prefabs;
    public GameObject	m_insidePrefab;
    public GameObject[] m_crystalPrefabs;


    /// <summary>
    /// Filled in Awake with thirteen localized labels, the same count as the 0 to 12 range
    /// MinigamesToInt returns; it stays null until some GameData has woken.
    /// </summary>
    public static string[] RANK_LABELS;

    /// <summary>
    /// Stored as an int so it can be compared directly against profile progress values in
    /// IsFirstTimeMinigame.
    /// </summary>
    int m_currentMinigame;
    PlayerData[] m_profiles;
    /// <summary>
    /// Index into m_profiles, 0 to 4, where 0 is the guest slot.
    /// </summary>
    int m_currentProfile = 0;
    SettingsData m_settingsData;
    bool m_isIntroDone = false;
    bool m_hasUnlocked = false;

    public Minigames currentMinigame{
        get { return (Minigames)m_currentMinigame; }
        set{ m_currentMinigame = (int)value; }
    }

    public bool unlockedMinigame{
        get{ return m_hasUnlocked; }
    }

    static GameData s_instance = null;

    /// <summary>
    /// Returns the cached object, else searches the scene for one, else instantiates the GameData
    /// prefab from Resources. OnDestroy clears the cache, so the next access repeats this lookup.
    /// </summary>
    public static GameData instance
    {
        get
        {
            if (s_instance == null)
            {                
                s_instance = FindObjectOfType(typeof(GameData)) as GameData;
                
                if (s_instance == null)
                {
					s_instance = (Instantiate(Resources.Load("GameData")) as GameObject).GetComponent<GameData>();
                }
            }

            return s_instance;
        }
    }

    void OnDestroy() {
        s_instance = null;
    }

    void Awake()
    {
        // Keeps the object alive across scene loads so profiles and settings persist between
        // scenes.
        DontDestroyOnLoad(this);

        // Settings must load first because the language and the current profile index both come
        // from them; initSettingsData loads nothing if a static accessor already loaded them.
        initSettingsData();

        // Localizations
        TextLocalization.Init(); // Add textfiles to a list for later selection
        TextLocalization.SelectLanguage(Constants.LANGUAGE_CODES[(int)m_settingsData.current_language]);

        RANK_LABELS = new string[]
        {
            TextLocalization.Get("RANK_PADAWAN"),
            TextLocalization.Get("RANK_PADAWAN"),
            TextLocalization.Get("RANK_PADAWAN"),
            TextLocalization.Get("RANK_PADAWAN"),
            TextLocalization.Get("RANK_PADAWAN"),
            TextLocalization.Get("RANK_PADAWAN"),
            TextLocalization.Get("RANK_PADAWAN"),
            TextLocalization.Get("RANK_JEDI"),
            TextLocalization.Get("RANK_JEDI"),
            TextLocalization.Get("RANK_JEDI"),
            TextLocalization.Get("RANK_MASTER"),
            TextLocalization.Get("RANK_MASTER"),
            TextLocalization.Get("RANK_MASTER"),
        };
        
        // Five slots: the guest at 0 plus four saved profiles.
        m_profiles = new PlayerData[5];

        m_profiles[0] = new PlayerData(0);
        m_profiles[0].name = TextLocalization.Get("PROFILE_GUEST"); // Guest profile has no saved file

        for (int i = 1; i < 5; i++)
        {
            m_profiles[i] = new PlayerData(i);
            // Each saved slot reads its own file and is then checked by CheckIntegrity.
            m_profiles[i].LoadFromFile();
            m_profiles[i].CheckIntegrity();
        }

        m_currentProfile = m_settingsData.current_profile;
    }

    // Rearranges the saved profiles so that empty profiles come after the ones with data,
    // then saves them all. Returns the new index of the current profile.
    public int RearrangeProfiles()
    {
        int firstEmptyProfile = -1;
        int newProfileIndex = m_currentProfile;

        for(int i = 1; i < 5; ++i)
        {
            // An empty name marks an unused slot; the guest slot 0 is never moved.
            if(m_profiles[i].name == string.Empty && firstEmptyProfile == -1)
            {
                firstEmptyProfile = i;            
            }
            else if (m_profiles[i].name != string.Empty && firstEmptyProfile != -1)
            {
                // When the current profile is the one being moved, the returned index follows it
                // to the gap slot; m_currentProfile itself is not changed here.
                if(newProfileIndex == i)
                    newProfileIndex = firstEmptyProfile;

                SwapProfiles(firstEmptyProfile, i);
                // Restarting the scan at the slot just filled lets the loop find the next gap.
                // Example with slots 1 to 4 named A, empty, empty, B: slot 2 becomes the gap, B at
                // slot 4 is swapped into it, the scan resumes at 3 and ends with A, B, empty,
                // empty, and a current index of 4 comes back as 2.
                i = firstEmptyProfile;
                firstEmptyProfile = -1;
            }
        }

        // All four saved slots are written, since swaps changed which file each profile maps to.
        for (int i = 1; i < 5; ++i)
        {
            m_profiles[i].SaveToFile();
        }

        return newProfileIndex;
    }

    void SwapProfiles(int p_index1, int p_index2)
    {
        PlayerData temp = m_profiles[p_index1];

        // Each profile is repointed to the file of the slot it moves into before the array entries
        // trade places; temp keeps the first reference across the swap.
        m_profiles[p_index1].UpdateFilePath(p_index2);
        m_profiles[p_index2].UpdateFilePath(p_index1);

        m_profiles[p_index1] = m_profiles[p_index2];
        m_profiles[p_index2] = temp;

        // The first-play flags are keyed by slot, so they move with the profiles.
        string key1 = Constants.PLAYERPREFSKEY_FIRST_PLAY_MINIGAME + p_index1, key2 = Constants.PLAYERPREFSKEY_FIRST_PLAY_MINIGAME + p_index2;
        // Missing keys read as 0 and are written back as 0.
        int firstPlay1 = PlayerPrefs.GetInt(key1, 0);
        PlayerPrefs.SetInt(key1, PlayerPrefs.GetInt(key2, 0));
        PlayerPrefs.SetInt(key2, firstPlay1);
    }

    public void SetPlayerProfile(int p_profile)
    {
        // Indices outside 0 to 4 are ignored. The settings copy changes only in memory and reaches
        // disk when SaveSettings runs.
        if (p_profile >= 0 && p_profile < 5)
        {
            m_currentProfile = p_profile;
            m_settingsData.current_profile = p_profile;
        }
    }

    public int GetPlayerProfile()
    {
        return m_currentProfile;
    }

    public string GetPlayerName()
    {
        return m_profiles[m_currentProfile].name;
    }

    public string GetPlayerName(int p_index)
    {
        return m_profiles[p_index].name;
    }

    public void SetPlayerName(string p_name)
    {
        m_profiles[m_currentProfile].name = p_name;
        SaveCurrentProfile();
    }

    public bool IsFirstTimeMinigame()
    {
        // True when the current minigame's enum value is above the profile's progress, which only
        // WonMinigame raises.
        return m_currentMinigame > m_profiles[m_currentProfile].progress;
    }
    public bool IsFirstTimeMinigameAllDifficulty(Minigames p_minigame)
    {
        // True only if the minigame is beyond the progress stored in all three entries of
        // allProgress.
        return (int)p_minigame > m_profiles[m_currentProfile].allProgress[0] &&
               (int)p_minigame > m_profiles[m_currentProfile].allProgress[1] &&
               (int)p_minigame > m_profiles[m_currentProfile].allProgress[2];
    }

    public string[] GetProfileNames()
    {
        string[] profileNames = new string[5];

        for (int i = 0; i < 5; i++)
            profileNames[i] = m_profiles[i].name;

        return profileNames;
    }

    public void SaveCurrentProfile()
    {
        if (m_currentProfile == 0)//guest profile
        {
            return;
        }

        // Because the guest returns early, every setter below keeps guest changes in memory only.
        m_profiles[m_currentProfile].SaveToFile();
    }

    public Minigames GetCurrentProgress()
    {
        return (Minigames)m_profiles[m_currentProfile].progress;
    }

    public Minigames GetCurrentProgress(int p_playerIndex)
    {
        return (Minigames)m_profiles[p_playerIndex].progress;
    }

    public int GetProgressForDifficulty(DifficultySetting p_difficulty)
    {
        return m_profiles[m_currentProfile].progressPerDifficulty[(int)p_difficulty];
    }

    public bool[] GetExtraChallengesArray()
    {
        return m_profiles[m_currentProfile].extraChallengesProgress;
    }

    public void Debug_SetCurrentProgress(Minigames p_progress)
    {
        m_profiles[m_currentProfile].progress = (int)p_progress;
    }

    public Minigames GetFarthestProgress()
    {
        // Scans the saved slots 1 to 4 only, so the guest's progress never counts.
        int progress = m_profiles[1].progress;

        for (int i = 2; i <= 4; i++)
        {
            if (m_profiles[i].progress > progress)
                progress = m_profiles[i].progress;
        }

        return (Minigames)progress;
    }

    public DifficultySetting GetDifficultySetting()
    {
        return (DifficultySetting)(m_profiles[m_currentProfile].difficulty);
    }

    public void SetDifficultySetting(DifficultySetting p_difficulty)
    {
        m_profiles[m_currentProfile].difficulty = (int)p_difficulty;
        SaveCurrentProfile();
    }

    /// <summary>
    /// Maps each minigame to a compact ordinal from 0 to 12, used for per-difficulty progress and
    /// the first-play flags. TrainingRemote3 and TrainingRemote4 both give 3, and an unlisted value
    /// logs an error and falls through to 0.
    /// </summary>
    static public int MinigamesToInt(Minigames p_minigame)
    {
        switch (p_minigame)
        {
            case Minigames.None:
                return 0;
            case Minigames.TrainingRemote1:
                return 1;
            case Minigames.TrainingRemote2:
                return 2;
            case Minigames.TrainingRemote3:
                return 3;
            case Minigames.TrainingRemote4:            
                return 3;
            case Minigames.CrystalCave:
                return 4;
            case Minigames.LightsaberParts:
                return 5;
            case Minigames.LightsaberAssembly:
                return 6;
            case Minigames.DroidArmy:
                return 7;
            case Minigames.Dagobah:
                return 8;
            case Minigames.Vader:
                return 9;
            case Minigames.Emperor:
                return 10;
            case Minigames.BB8:
                return 11;
            case Minigames.KyloRen:
                return 12;
            default:
                Debug.LogError("Make sure that all the Minigames enum values are in MinigamesToInt().");
                break;
            
        }

        return 0;
    }

    public bool WonMinigame(Minigames p_minigame)
    {
        // Returns true only when this win raised the unlock progress; m_hasUnlocked keeps that
        // result for unlockedMinigame.
        bool retVal = false;
        int minigame = (int)p_minigame;

        if (p_minigame == Minigames.BB8 || p_minigame == Minigames.KyloRen)
        {            
            // The two extra challenges only set their flag, at an offset from BB8, and return
            // early without touching progress, win counts or m_hasUnlocked.
            m_profiles[m_currentProfile].extraChallengesProgress[(int)p_minigame - (int)Minigames.BB8] = true;
            SaveCurrentProfile();
            Debug.Log("PROFILE SAVED!");
            return false;
        }
        else if (minigame > m_profiles[m_currentProfile].progress && (int)p_minigame <= (int)Minigames.Emperor)
        {
            // Progress only rises, and only for minigames up to Emperor.
            m_profiles[m_currentProfile].progress = minigame;
            // Winning TrainingRemote3 leaves progress one above its own value, so
            // IsFirstTimeMinigame is also false for the enum value right after it.
            if (p_minigame == Minigames.TrainingRemote3)
                m_profiles[m_currentProfile].progress++;
            retVal = true;
            m_hasUnlocked = true;
        }
        else m_hasUnlocked = false;

        // Per-difficulty records use the compact ordinal and keep only the highest value. Example:
        // on Padawan with padawanProgress 4, winning LightsaberParts (5) raises it to 5, while
        // winning CrystalCave (4) leaves it at 4.
        int minigameProgress = MinigamesToInt(p_minigame);
        
        switch((DifficultySetting)m_profiles[m_currentProfile].difficulty)
        {
            case DifficultySetting.Padawan:            
                if (minigameProgress > m_profiles[m_currentProfile].padawanProgress)
                {
                    m_profiles[m_currentProfile].padawanProgress = minigameProgress;
                }
                Debug.Log("ASDF");
                Debug.Log(m_profiles[m_currentProfile].padawanProgress);
                break;
            case DifficultySetting.JediKnight:
                if (minigameProgress > m_profiles[m_currentProfile].jediKnightProgress)
                {                    
                    m_profiles[m_currentProfile].jediKnightProgress = minigameProgress;
                }
                break;
            case DifficultySetting.JediMaster:
                if (minigameProgress > m_profiles[m_currentProfile].jediMasterProgress)
                {
                    m_profiles[m_currentProfile].jediMasterProgress = minigameProgress;
                }
                break;
        }

        // The win count slot sits at the enum value minus one, the same offset GetWinCount and
        // GetWinCountForDifficulty read.
        m_profiles[m_currentProfile][(int)p_minigame - 1]++;

        
        SaveCurrentProfile();
        Debug.Log("PROFILE SAVED!");

        return retVal;
    }

    /// <summary>
    /// Used when the Player pressed the ResetData button, deletes the current profiles data.
    /// </summary>
    public void ResetCurrentProfile()
    {
        // A fresh PlayerData replaces the slot; the guest only gets its localized name back, while
        // a saved slot overwrites its file with the empty data.
        m_profiles[m_currentProfile] = new PlayerData(m_currentProfile);

        if (m_currentProfile == 0)
        {
            m_profiles[m_currentProfile].name = TextLocalization.Get("PROFILE_GUEST");
        }
        else
        {
            SaveCurrentProfile();
        }
    }

    public void ResetAll()
    {
        // Rebuilds all five slots and overwrites the four profile files; settings are not touched.
        m_profiles[0] = new PlayerData(0);
        m_profiles[0].name = TextLocalization.Get("PROFILE_GUEST");

        for (int i = 1; i <= 4; ++i)
        {
            m_profiles[i] = new PlayerData(i);

            m_profiles[i].SaveToFile();
        }
    }

    public void SetLightsaberParts(int p_cap, int p_top, int p_switch, int p_handle)
    {
        m_profiles[m_currentProfile].lightsaberCap = p_cap;
        m_profiles[m_currentProfile].lightsaberTop = p_top;
        m_profiles[m_currentProfile].lightsaberSwitch = p_switch;
        m_profiles[m_currentProfile].lightsaberHandle = p_handle;
        SaveCurrentProfile();
    }

    public int[] GetLightsaberParts()
    {
        return m_profiles[m_currentProfile].lightsaberParts;
    }

    public void SetLightsaberCrystal(int p_crystalModel, int p_crystalColor)
    {
        m_profiles[m_currentProfile].lightsaberCrystalModel = p_crystalModel;
        m_profiles[m_currentProfile].lightsaberCrystalColor = p_crystalColor;

        SaveCurrentProfile();
    }

    public int GetLightsaberColor()
    {
        return m_profiles[m_currentProfile].lightsaberCrystalColor;
    }

    public int GetLightsaberCrystal()
    {
        // The guest always reports crystal model 0.
        if (m_currentProfile == 0)
        {
            return 0;
        }
        else
        {
            return m_profiles[m_currentProfile].lightsaberCrystalModel;
        }
    }

    public int GetWinCount(int p_minigame)
    {
        // p_minigame is an enum value, shifted down by one to match the slot WonMinigame
        // increments.
        return m_profiles[m_currentProfile][p_minigame - 1];
    }

    public int GetWinCountForDifficulty(Minigames p_minigame, DifficultySetting p_difficulty)
    {
        return m_profiles[m_currentProfile].winsPerMinigame[(int)p_difficulty][(int)p_minigame - 1];
    }

    public int GetBallScore()
    {
        return m_profiles[m_currentProfile].ballScore;
    }

    public void SetBallScore(int p_score)
    {
        m_profiles[m_currentProfile].ballScore = p_score;
        SaveCurrentProfile();
    }

    public void Debug_PrintPlayersData()
    {
        Debug.Log("PRINT PLAYERS DATA");
        for(int i = 0; i < 5; ++i)
        {
            Debug.Log("IDX " + i + " /// " + m_profiles[i].Debug_PlayerDataToString());
        }
    }

    public void SaveSettings()
    {
        if(m_settingsData != null){
            m_settingsData.SaveToFile();
        }
    }

    void initSettingsData()
    {
        // Loads the settings once; later calls reuse the same object.
        if( m_settingsData == null ){
            m_settingsData = new SettingsData();
            m_settingsData.LoadFromFile();
        }
    }

    public static SettingsData GetSettings(){
        // The static accessors load settings on demand, so they work even when called before this
        // object's Awake.
        instance.initSettingsData(); 
        return instance.m_settingsData;
    }

    public static bool UseMindWave{
        get{ instance.initSettingsData(); return instance.m_settingsData.debug_useMindWave;}
    }

    public static bool ShowMindwaveUI
    {
        get { instance.initSettingsData(); return instance.m_settingsData.debug_showMinWavevalues; }
    }

    public static bool MindwaveDisconnectUI
    {
        get { instance.initSettingsData(); return instance.m_settingsData.debug_mindwaveDisconnectUI; }
    }

    public static void IntroDone()
    {
        // The flag lives only on this object and is not saved, so it is false again if the object
        // is recreated.
        instance.m_isIntroDone = true;
    }

    public static bool IsIntroDone
    {
        get {return instance.m_isIntroDone;}
    }

    public bool isFirstPlayMinigame(){
        int id = GameData.MinigamesToInt( currentMinigame );
        // The key is built from the current profile index; SwapProfiles moves the flags when
        // RearrangeProfiles renumbers the profiles.
        string key = Constants.PLAYERPREFSKEY_FIRST_PLAY_MINIGAME + GameData.instance.GetPlayerProfile().ToString();

        // A stored value at or above the current ordinal means this minigame was already marked.
        // Example: with 5 stored, LightsaberParts (5) gives false and LightsaberAssembly (6) gives
        // true.
        if( PlayerPrefs.GetInt( key, 0 ) >= id ){
            return false;
        }
        return true;
    }

    public void setFirstPlayMinigame(){
        int id = GameData.MinigamesToInt( currentMinigame );
        string key = Constants.PLAYERPREFSKEY_FIRST_PLAY_MINIGAME + GameData.instance.GetPlayerProfile().ToString();

        // Keeping the maximum means marking an earlier minigame never lowers the stored ordinal.
        PlayerPrefs.SetInt( key, Mathf.Max( id, PlayerPrefs.GetInt( key, 0 ) ) );

    }
}
