/*
 * Collects headset readings pushed through the controller's events and keeps the latest value of
 * each, forwarding attention or meditation and the five main wave bands to the HUD as 0..1 levels.
 * Each frame, Update compares attention and meditation with the previous frame's values; if
 * neither changes for more than three seconds, the device is treated as off and the stream is
 * restarted every half second until readings change again. One instance lives across scene loads,
 * reached through Instance, and static properties read from it. Start must run before any events
 * arrive, because the handlers are subscribed there.
 */
using UnityEngine;

public class ThinkGearData : MonoBehaviour {

	public ThinkGearController controller;
	public ThinkGearHUD m_hud;

	int m_Raw;
	int m_Attention;
	int m_Meditation;
	int m_Blink;


	float m_Delta;
	float m_Theta;
	float m_LowAlpha;
	float m_HighAlpha;
	float m_LowBeta;
	float m_HighBeta;
	float m_LowGamma;
	float m_HighGamma;

	float m_maxDelta;
	float m_maxTheta;
	float m_maxAlpha;
	float m_maxBeta;
	float m_maxGamma;

	/// <summary>
	/// Picks which of attention or meditation drives the HUD level bar; SetType changes it.
	/// </summary>
	ThinkgearType m_type = ThinkgearType.Attention;

	ThinkgearState m_state;
	/// <summary>
	/// Starts non-zero, so before any poor-signal event IsConnected depends only on attention or
	/// meditation changing.
	/// </summary>
	int m_PoorSignal = 200;
	int m_colorIndex;
	float m_signalTimer;

	float m_xOffset;

	int m_prevAttention;
	int m_prevMeditation;

	float m_turnedOffTimer;
	float m_reconnectTimer;

	/// <summary>
	/// One slot per band, in the order IsThinkGearRawOutputFixed builds its array.
	/// </summary>
	float[] m_prevValues = new float[8];

	bool m_bHasSameConsecutiveAtt = true;
	bool m_bHasSameConsecutiveMed = true;
	bool m_bIsTurnedOff		= false;

	float prevRealTime;
	float thisRealTime;
	
	/// <summary>
	/// When time is paused, Time.deltaTime is zero, so the real interval since the previous frame's
	/// Update is used instead; Update refreshes prevRealTime first, so this reads one frame's
	/// length.
	/// </summary>
	private float deltaTime                 { get { return (Time.timeScale > 0.0F ? Time.deltaTime : (Time.realtimeSinceStartup - prevRealTime)); } }

	public bool bIsTurnedOff
	{
		get { return m_bIsTurnedOff; }
	}

	// We need to enable DontDestroyOnLoad as well as prevent multiple copies.
	// Here you go, a Singleton pattern!
	static ThinkGearData s_instance;
	public static ThinkGearData Instance
	{ 
		get {
			// Reuses an instance already in the scene, and only otherwise instantiates the prefab
			// from Resources.
			if (s_instance == null)
			{
				s_instance = FindObjectOfType(typeof(ThinkGearData)) as ThinkGearData;

				if (s_instance == null)
				{
					s_instance = (Instantiate(Resources.Load("NeuroSkyThinkGearController/ThinkGearData")) as GameObject).GetComponent<ThinkGearData>();
				}
			}

			return s_instance;
		}
	}

	private void OnDestroy()
	{
		// Clears the cached instance so the next Instance call finds or creates a new one, and
		// removes every handler that Start added.
		s_instance = null;

		controller.UpdateRawdataEvent -= OnUpdateRaw;
		controller.UpdatePoorSignalEvent -= OnUpdatePoorSignal;
		controller.UpdateAttentionEvent -= OnUpdateAttention;
		controller.UpdateMeditationEvent -= OnUpdateMeditation;

		controller.UpdateBlinkEvent -= OnUpdateBlinkEvent;
		controller.UpdateDeltaEvent -= OnUpdateDelta;
		controller.UpdateThetaEvent -= OnUpdateTheta;
		controller.UpdateLowAlphaEvent -= OnUpdateLowAlpha;
		controller.UpdateHighAlphaEvent -= OnUpdateHighAlpha;
		controller.UpdateLowBetaEvent -= OnUpdateLowBeta;
		controller.UpdateHighBetaEvent -= OnUpdateHighBeta;
		controller.UpdateLowGammaEvent -= OnUpdateLowGamma;
		controller.UpdateHighGammaEvent -= OnUpdateHighGamma;
	}

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () 
	{
		// Seeds the HUD with the band fields, which are still zero here, before any events arrive.
		m_xOffset = 0.08f * Screen.width;
		m_hud.SetValue(WAVE_TYPE.DELTA, m_Delta);
		m_hud.SetValue(WAVE_TYPE.THETA, m_Theta);
		m_hud.SetValue(WAVE_TYPE.ALPHA, m_HighAlpha);
		m_hud.SetValue(WAVE_TYPE.BETA, m_HighBeta);
		m_hud.SetValue(WAVE_TYPE.GAMMA, m_HighGamma);

		controller.UpdateRawdataEvent += OnUpdateRaw;
		controller.UpdatePoorSignalEvent += OnUpdatePoorSignal;
		controller.UpdateAttentionEvent += OnUpdateAttention;
		controller.UpdateMeditationEvent += OnUpdateMeditation;

		controller.UpdateBlinkEvent += OnUpdateBlinkEvent;
		controller.UpdateDeltaEvent += OnUpdateDelta;
		controller.UpdateThetaEvent += OnUpdateTheta;
		controller.UpdateLowAlphaEvent += OnUpdateLowAlpha;
		controller.UpdateHighAlphaEvent += OnUpdateHighAlpha;
		controller.UpdateLowBetaEvent += OnUpdateLowBeta;
		controller.UpdateHighBetaEvent += OnUpdateHighBeta;
		controller.UpdateLowGammaEvent += OnUpdateLowGamma;
		controller.UpdateHighGammaEvent += OnUpdateHighGamma;
	}


	static bool s_didInit = false;
	/// <summary>
	/// s_didInit makes this run only once per session. The debug Init button calls
	/// UnityThinkGear.Init directly and skips this guard.
	/// </summary>
	public static void Init()
	{
		if(s_didInit)
		{
			return;
		}
		
		s_didInit = true;
		
		UnityThinkGear.Init(true);
	}

	public void SetType(ThinkgearType p_type)
	{
		m_type = p_type;
	}

	void OnUpdateRaw(int value)
	{
		m_Raw = value;
	}

	void OnUpdatePoorSignal(int value)
	{
		m_PoorSignal = value;
	}

	public void OnUpdateAttention(int value)
	{
		m_Attention = value;

		if(m_type == ThinkgearType.Attention)
		{
			// Attention arrives as 0..100, so 65 becomes a 0.65 level; only the selected type
			// updates the HUD.
			m_hud.OnLevelUpdate ((float)value / 100.0f);
		}
	}

	public void OnUpdateMeditation(int value)
	{
		m_Meditation = value;

		if(m_type == ThinkgearType.Meditation)
		{
			m_hud.OnLevelUpdate ((float)value / 100.0f);
		}
	}

	void OnUpdateBlinkEvent(int value)
	{
		m_Blink = value;
	}

	void OnUpdateDelta(float value)
	{
		m_Delta = value;
		// The session peak is raised before dividing, so a new peak shows as 1.0 and earlier
		// values scale against it; with a peak of 800, a reading of 200 shows as 0.25.
		if(m_Delta > m_maxDelta) {
			m_maxDelta = m_Delta;
		}

		m_hud.SetValue(WAVE_TYPE.DELTA, value / m_maxDelta);
	}

	void OnUpdateTheta(float value)
	{
		m_Theta = value;
		if(m_Theta > m_maxTheta) {
			m_maxTheta = m_Theta;
		}
		m_hud.SetValue(WAVE_TYPE.THETA, value / m_maxTheta);
	}

	void OnUpdateLowAlpha(float value)
	{
		// The low bands are kept only for the debug labels and the raw comparison; only the high
		// alpha, beta and gamma bands reach the HUD.
		m_LowAlpha = value;
	}

	void OnUpdateHighAlpha(float value)
	{
		m_HighAlpha = value;
		if(m_HighAlpha > m_maxAlpha) {
			m_maxAlpha = m_HighAlpha;
		}
		m_hud.SetValue(WAVE_TYPE.ALPHA, value / m_maxAlpha);
	}

	void OnUpdateLowBeta(float value)
	{
		m_LowBeta = value;
	}
	
	void OnUpdateHighBeta(float value)
	{
		m_HighBeta = value;
		if(m_HighBeta > m_maxBeta) {
			m_maxBeta = m_HighBeta;
		}
		m_hud.SetValue(WAVE_TYPE.BETA, value / m_maxBeta);
	}

	void OnUpdateLowGamma(float value)
	{
		m_LowGamma = value;
	}
	
	void OnUpdateHighGamma(float value)
	{
		m_HighGamma = value;
		if(m_HighGamma > m_maxGamma) {
			m_maxGamma = m_HighGamma;
		}
		m_hud.SetValue(WAVE_TYPE.GAMMA, value / m_maxGamma);
	}

	public static void ResetValues()
	{
	}

	void OnGUI()
	{
		if (GameData.ShowMindwaveUI){
			GUI.color = Color.white;

			if (GUI.Button(new Rect(90f, 20f, 100f, 80f), "Init"))
			{
				UnityThinkGear.Init(true);
			}
			
			if (GUI.Button(new Rect(90f, 140f, 100f, 80f), "Start"))
			{
				UnityThinkGear.StartStream();
			}
			
			GUILayout.BeginVertical();
			GUILayout.Label("Raw:" + m_Raw);
			GUILayout.Label("PoorSignal:" + m_PoorSignal);
			GUILayout.Label("Attention:" + m_Attention);
			GUILayout.Label("Meditation:" + m_Meditation);
			GUILayout.Label("Blink:" + m_Blink);
			GUILayout.Label("Delta:" + m_Delta);
			GUILayout.Label("Theta:" + m_Theta);
			GUILayout.Label("LowAlpha:" + m_LowAlpha);
			GUILayout.Label("HighAlpha:" + m_HighAlpha);
			GUILayout.Label("LowBeta:" + m_LowBeta);
			GUILayout.Label("HighBeta:" + m_HighBeta);
			GUILayout.Label("LowGamma:" + m_LowGamma);
			GUILayout.Label("HighGamma:" + m_HighGamma);
			GUILayout.Label("SameAtt:" + m_bHasSameConsecutiveAtt);
			GUILayout.Label("SameMed:" + m_bHasSameConsecutiveMed);
			GUILayout.Label("IsTurnedOff:" + m_bIsTurnedOff);
			GUILayout.Label("IsConnected:" + IsConnected);
			GUILayout.EndVertical();
		}
	}
	
	// This is to record the actual delta time that takes irregardless of Time.timeScale
	private void Update()
 	{
 		prevRealTime = thisRealTime;
 		thisRealTime = Time.realtimeSinceStartup;
		
		if(ThinkgearSignalController.Instance){
			// The signal colour is pushed every frame, even when the headset is not in use, from
			// the index that the state machine below sets.
			ThinkgearSignalController.Instance.SetColor(Constants.SIGNAL_COLORS[m_colorIndex]);
		}

		if(!GameData.UseMindWave){
			return;
		}
		else{
			// Must run before the state machine, since both states read the flags set here.
			UpdatePrevAttentionMeditationValues();
		}

		switch(m_state)
		{
			case ThinkgearState.Online:
				// The output counts as fixed only when both attention and meditation match the
				// previous frame; a change in either resets the timer.
				if(IsThinkGearOutputFixed()) {
					// Thinkgear has no output for 3 consecutive seconds
					m_turnedOffTimer += deltaTime;
					// The indicator moves to index 1 after 1.5 seconds without change and to index
					// 2 at three seconds, when the device is marked off.
					if(m_turnedOffTimer > 3.0f){
						m_bIsTurnedOff = true;
						m_turnedOffTimer = 0.0f;
						m_colorIndex = 2;
						m_state = ThinkgearState.Offline;
						
						if(UIController.Instance){
							if (GameData.MindwaveDisconnectUI && !CreditsController.instance.creditsActive) {
								UIController.Instance.ShowNoMindwaveUI(true);
								UIController.Instance.SetNoMindwaveUIText(TextLocalization.Get("MINDWAVE_OFF"));
							} else {
								// When the disconnect UI is not shown, attention is zeroed
								// instead, so readers of Attention see no stale value.
								m_Attention = 0;
							}
						}
						
						UnityThinkGear.StartStream();
					} else if(m_turnedOffTimer > 1.5f) {
						m_colorIndex = 1;
					}
				}
				else{
					m_turnedOffTimer = 0.0f; // Reset if there's new input before the timeout
					m_colorIndex = 0;
				}
				
				break;
				
			case ThinkgearState.Offline:
				// The timer was zeroed on entering this state, so resuming needs at least three
				// seconds offline plus a change in attention or meditation.
				m_turnedOffTimer += deltaTime;

				//keep on checking to bluetooth connect if mindwave is off
				if((m_reconnectTimer -= deltaTime) <= 0.0f) {
				// Retries the stream twice a second while offline.
				m_reconnectTimer = 0.5f;
					UnityThinkGear.StartStream();
				}
				if(m_turnedOffTimer > 3.0f){
					if(!ThinkGearData.Instance.m_bHasSameConsecutiveAtt || 
					   !ThinkGearData.Instance.m_bHasSameConsecutiveMed){
						ResumeThinkGear();
					}
				}
				
				break;
		}
	}
	
	bool IsThinkGearOutputFixed()
	{
		return ThinkGearData.Instance.m_bHasSameConsecutiveAtt && ThinkGearData.Instance.m_bHasSameConsecutiveMed;
	}

	bool IsThinkGearRawOutputFixed() {
		// Delta and Theta here are the integer percentage properties, while the other six are the
		// raw band values; each call compares against the previous call's snapshot and then
		// overwrites it.
		float[] values = new float[]{Delta, Theta, m_LowAlpha, m_HighAlpha, m_LowBeta, m_HighBeta, m_LowGamma, m_HighGamma};
		bool isSame = true;
		for(int f = 0; f < values.Length; f++) {
			isSame = isSame && (values[f] == m_prevValues[f]);
			m_prevValues[f] = values[f];
		}
		
		return isSame;
	}
	
	void ResumeThinkGear()
	{
		m_bIsTurnedOff = false;
		m_turnedOffTimer = 0.0f;
		// Unlike DeviceIsTurnedOn, this also resets the indicator colour and hides the disconnect
		// UI.
		m_colorIndex = 0;
		
		m_state = ThinkgearState.Online;
		
		if(UIController.Instance){
			if (GameData.MindwaveDisconnectUI && !CreditsController.instance.creditsActive) {
				UIController.Instance.ShowNoMindwaveUI(false);
			}
		}
	}
	
	void UpdatePrevAttentionMeditationValues()
	{
		// Compares against the value seen at the previous Update, not the previous event, so a
		// reading that has not changed since the last frame counts as the same.
		m_bHasSameConsecutiveAtt = m_Attention == m_prevAttention;
		m_prevAttention = m_Attention;
		
		m_bHasSameConsecutiveMed = m_Meditation == m_prevMeditation;
		m_prevMeditation = m_Meditation;
	}

	public static void ShowDebugSlider(bool p_on)
	{
		ThinkGearData.Instance.m_hud.ShowSlider(!p_on); // disable
	}

	public static void ShowUI(bool p_show, float p_barMarkPercent=-1)
	{
		ThinkGearData.Instance.m_hud.gameObject.SetActive(p_show);
		ThinkGearData.Instance.m_hud.ShowSpectrum(false); // disable
		// The slider appears only when the headset is not used; the mark percent is passed through
		// to the bar unchanged.
		ThinkGearData.Instance.m_hud.ShowSlider(!GameData.UseMindWave); // disable
		
		UIController.Instance.ToggleMindwaveBar(p_show, p_barMarkPercent);
	}
	
	public static int Attention { get { return ThinkGearData.Instance.m_Attention; } }
	public static int Meditation { get { return ThinkGearData.Instance.m_Meditation; } }
	public static int SignalIndex { get { return ThinkGearData.Instance.m_colorIndex; } }

	public static int Delta { get {
			// This is an integer percentage of the session maximum, e.g. 250/1000 gives 25. The
			// cast truncates rather than rounds; before any nonzero reading it is 0.
			return ThinkGearData.Instance.m_maxDelta > 0 ? (int)((ThinkGearData.Instance.m_Delta / ThinkGearData.Instance.m_maxDelta) * 100.0f) : 0;
		}}
	
	public static int Theta { get {  
			// Same percentage of session peak as Delta; Alpha, Beta and Gamma use only the high
			// band of each pair.
			return ThinkGearData.Instance.m_maxTheta > 0 ? (int)((ThinkGearData.Instance.m_Theta / ThinkGearData.Instance.m_maxTheta) * 100.0f) : 0;
		}}
	
	public static int Alpha { get {  
			return ThinkGearData.Instance.m_maxAlpha > 0 ? (int)((ThinkGearData.Instance.m_HighAlpha / ThinkGearData.Instance.m_maxAlpha) * 100.0f) : 0;
		}}

	public static int Beta { get {  
			return ThinkGearData.Instance.m_maxBeta > 0 ? (int)((ThinkGearData.Instance.m_HighBeta / ThinkGearData.Instance.m_maxBeta) * 100.0f) : 0;
		}}
	
	public static int Gamma { get {
			return ThinkGearData.Instance.m_maxGamma > 0 ? (int)((ThinkGearData.Instance.m_HighGamma / ThinkGearData.Instance.m_maxGamma) * 100.0f) : 0;
		}}

	public static bool IsConnected
	{
		get
		{
			if(GameData.UseMindWave) {
				// A perfect signal reading of 0, or any change in attention or meditation since
				// the last frame, counts as connected; without the headset in use it is always
				// true.
				return ThinkGearData.Instance.m_PoorSignal == 0 ||
					   !ThinkGearData.Instance.m_bHasSameConsecutiveAtt ||
					   !ThinkGearData.Instance.m_bHasSameConsecutiveMed;
			}
			else {
				return true;
			}
		}
	}

	public void DeviceIsTurnedOn()
	{
		// Clears the off flag and timer, leaving the colour index and disconnect UI as they are.
		m_state = ThinkgearState.Online;
		m_bIsTurnedOff = false;
		m_turnedOffTimer = 0.0f;
	}
}
