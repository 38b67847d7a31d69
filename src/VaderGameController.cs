/*
 * Drives the Vader minigame as a state machine over VaderGameState: other scripts register
 * callbacks for each state and transition through the Set methods, and once input is enabled
 * Update reports every frame whether the attention reading meets the difficulty threshold, then
 * runs the current state's callback. IncrementDeflection advances the state when a per-state quota
 * is met, and the Win and Lose states each run their end sequence once. Start times the intro with
 * Invoke, and cancelIntro can shorten it.
 */
using UnityEngine;
using System;
using System.Collections;
public class VaderGameController : MonoBehaviour
{
    public static VaderGameController Instance;
    /// <summary>
    /// Deflections needed to leave the current state; it starts at VADER_ACTIONS_COUNT[0], and
    /// IncrementState sets a new quota for each state.
    /// </summary>
    [HideInInspector]
    public int m_maxDeflection;
    int m_deflectCounter;
    /// <summary>
    /// Sum of the action counts for the three scored stages; m_overallScore rises only in Deflect,
    /// Return and Lightsaber, matching those three.
    /// </summary>
    private readonly int m_maxScore = Constants.VADER_ACTIONS_COUNT[0] + Constants.VADER_ACTIONS_COUNT[1] + Constants.VADER_ACTIONS_COUNT[2];
    int m_overallScore;
    /// <summary>
    /// Countdown for the Lightsaber state, lowered by 5 units per second from 10, so a clash fires
    /// about every 2 seconds.
    /// </summary>
    private float m_delay = 10f;

    /// <summary>
    /// Called every active frame with whether attention meets m_attentionBase; it is invoked
    /// without a null check, so a subscriber must be registered before input is enabled.
    /// </summary>
    private Action<bool> m_actSetSuccess;

    /// <summary>
    /// Game state 1 -- DEFLECT
    /// </summary>
    private Action m_actDeflect;
    /// <summary>
    /// Game state 2 -- RETURN
    /// </summary>
    private Action m_actReturn;
    /// <summary>
    /// Game state 3 -- PRE-LIGHTSABER
    /// </summary>
    private Action m_actPreLightsaber;
    /// <summary>
    /// Game state 4 -- LIGHTSABER
    /// </summary>
    private Action m_actLightsaber;
    /// <summary>
    /// Game state 5 -- WIN
    /// </summary>
    private Action m_actWin;
    /// <summary>
    /// Game state 6 -- LOSE
    /// </summary>
    private Action m_actLose;

    /// <summary>
    /// Transitions
    /// </summary>
    private Action m_actTransitionToReturn;
    /// <summary>
    /// Unlike the per-state callbacks, these transition callbacks are null-checked in
    /// IncrementState, so leaving one unregistered is allowed.
    /// </summary>
    private Action m_actTransitionToPrelightsaber;
    private Action m_actTransitionToLightsaber;
    private Action m_actTransitionToWin;
    private Action m_actTransitionToLose;

    [SerializeField]
    ParticlesLightsaber m_lightsaber;
    VaderGameState m_state;
    public int deflectCounter { get { return m_deflectCounter; } }

    bool m_bIsGameDone;

    /// <summary>
    /// Read in a field initializer, so GameData.instance must exist when this component is
    /// constructed; the difficulty setting indexes VADER_MINDWAVE_BASE.
    /// </summary>
    private readonly int m_attentionBase = Constants.VADER_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()];

    /// <summary>
    /// Set by EnableInput; until then Update returns at once.
    /// </summary>
    private bool m_enabled;

    private bool m_logoShown;
    public bool bIsIntroPlaying;

    void Start()
    {
        Instance = this;
        m_maxDeflection = Constants.VADER_ACTIONS_COUNT[0];

        SoundManager.instance.PlayGameplayClipAtIndex(5, 1f, 0.1f, 1f, false, -1, false);

        // Intro timeline: the logo appears at 5 s, input is enabled at 26 s and the lightsaber
        // ignites at 28 s.
        Invoke("ShowLogo", 5);
        Invoke("SetLightsaberOn", 28);
        Invoke("EnableInput", 26);

        bIsIntroPlaying = true;
        m_logoShown = false;
    }

    /// <summary>
    /// Each Set method adds with +=, so registering the same callback twice runs it twice.
    /// </summary>
    public void SetSetSuccess(Action<bool> p_action) { m_actSetSuccess += p_action; }
    public void SetDeflect(Action p_action) { m_actDeflect += p_action; }
    public void SetReturn(Action p_action) { m_actReturn += p_action; }
    public void SetPreLightsaber(Action p_action) { m_actPreLightsaber += p_action; }
    public void SetLightsaber(Action p_action) { m_actLightsaber += p_action; }
    public void SetWin(Action p_action) { m_actWin += p_action; }
    public void SetLose(Action p_action) { m_actLose += p_action; }
    public void SetTransitionToReturn(Action p_action) { m_actTransitionToReturn += p_action; }
    public void SetTransitionToPreLightsaber(Action p_action) { m_actTransitionToPrelightsaber += p_action; }
    public void SetTransitionToLightsaber(Action p_action) { m_actTransitionToLightsaber += p_action; }
    public void SetTransitionToWin(Action p_action) { m_actTransitionToWin += p_action; }
    public void SetTransitionToLose(Action p_action) { m_actTransitionToLose += p_action; }


    public void cancelIntro()
    {
        // Pending intro calls are dropped; the saber is rescheduled for 1 s, and input is enabled
        // now, which also handles the logo and cancels its pending fade-in.
        CancelInvoke("SetLightsaberOn");
        CancelInvoke("EnableInput");
        SoundManager.instance.StopSFXSource();

        Invoke("SetLightsaberOn", 1);
        EnableInput();
    }

    void Update()
    {
        if (m_bIsGameDone || !m_enabled)
            return;

        if (VaderScreenLoader.Instance.IsLevelDone())
            return;

        // Compared with >=, so a reading equal to the base counts as success.
        bool bIsSuccessfull = ThinkGearData.Attention >= m_attentionBase;
        m_actSetSuccess(bIsSuccessfull);

        switch (m_state)
        {
            case VaderGameState.Deflect:
                m_actDeflect();
                break;
            case VaderGameState.Return:
                m_actReturn();
                break;
            case VaderGameState.PreLightsaber:
                // Switches the music to the Succeeding loop on the first PreLightsaber frame;
                // later frames find it already playing.
                if (SoundManager.instance.currentBgmLoop != SoundManager.BgmLoop.Succeeding)
                {
                    SoundManager.instance.TransitionBGMLoopTo(
                        SoundManager.BgmLoop.Succeeding, 5f);
                }
                m_actPreLightsaber();
                break;
            case VaderGameState.Lightsaber:
                m_actLightsaber();
                // Example: at 60 fps each frame removes about 0.083, so m_delay falls from 10 to 0
                // in about 2 s; the clamp lands it on exactly 0f, which lets the equality check
                // fire.
                m_delay = Mathf.Clamp(m_delay - Time.deltaTime * 5, 0f, 10f);

                if (m_delay == 0f)
                {
                    // The clash uses the same threshold as m_attentionBase, read again here, and
                    // both duelists receive the same outcome.
                    bool bIsClashSuccessful = ThinkGearData.Attention 
                        >= Constants.VADER_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()];
                    DefenderController.Instance.StartClash(bIsClashSuccessful);
                    VaderController.Instance.StartClash(bIsClashSuccessful);
                    m_delay = 10f;
                }
                break;
            case VaderGameState.Win:
                m_actWin();

                VaderController.Instance.Lose();
                // Disabling the component stops later Update calls, so the win sequence starts
                // only once.
                enabled = false;
                
                GameData.instance.WonMinigame(Minigames.Vader);
                StartCoroutine(endOfGameCoroutine());        
                break;
            case VaderGameState.Lose:
                SoundManager.instance.StopSFXAlternateSource((int)GameSFX.SYNC3);
                UIController.Instance.FadeScreenToColor(Color.black, 2f, 1f);
                UIController.Instance.PreventMindwaveInput(0f, 5f);

                // LoseEndGame runs 3 s later; as in the Win branch, disabling the component keeps
                // this branch from repeating.
                Invoke("LoseEndGame", 3f);

                enabled = false;
                break;
        }
    }

    private void SetLightsaberOn()
    {
        m_lightsaber.Ignition(true);

        SoundManager.instance.PlayGameplayClipAtIndex(0, 0f, 1f, 1f, false, 2, true);
        SoundManager.instance.PlayGameplayClipAtIndex(2, 0.25f, 1f, 0.25f, true, 1, true);
    }
    
    private void ShowLogo()
    {
        MainScreenController.Instance.FadeLogo(true, true, 1f);
        HoloMirrorCombiner.instance.LightColorTo(Constants.VADER_COLOR, 1f);

        m_logoShown = true;            
    }

    private void EnableInput()
    {
        GameData.instance.setFirstPlayMinigame();
        bIsIntroPlaying = false;

        SoundManager.instance.StartBGM(0.5f, 3f);
        SoundManager.instance.PlayGameplayClipAtIndex(1, 2f, 1f, 0.15f, true, 0, true);

        float time = 1f;
        // If the logo has already appeared it fades out over 1 s; otherwise the pending ShowLogo
        // is cancelled, and the light and blocker change over 0.25 s instead.
        if (m_logoShown)
            MainScreenController.Instance.FadeLogo(true, false, time);
        else
        {
            time = 0.25f;
            CancelInvoke("ShowLogo");
        }

        HoloMirrorCombiner.instance.LightColorTo(Constants.VADER_COLOR, time);
        MainScreenController.Instance.FadeHoloBlocker(false, 1f, time);

        m_enabled = true;
        // Update starts processing from this point; the attention and health UI appear 0.75 s
        // later.
        StartCoroutine(Initialize(0.75f));
    }

    private IEnumerator Initialize(float p_delay)
    {
        yield return new WaitForSeconds(p_delay);

        // The UI threshold is the base divided by 100, so a base of 60 gives 0.6.
        ThinkGearData.ShowUI(true, Constants.VADER_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()]/100f);
        UIController.Instance.ToggleHealthUI(true);
        UIController.Instance.ResetHealth();
    }

    private IEnumerator endOfGameCoroutine()
    {
        SoundManager.instance.StopAllSFX();

        SoundManager.instance.TransitionBGMLoopTo(
            SoundManager.BgmLoop.Completed, 5f);
        // Win timeline: 20 s, a clip, 12 s, then the scene is reset and DisplayEndScreen fires
        // after the 2 s fade.
        yield return new WaitForSeconds(20f);

        SoundManager.instance.PlayGameplayClipAtIndex(12, 0f, 0.1f, 1f, false, -1, true);
        yield return new WaitForSeconds(12f);

        CamerasController.Instance.SetToInitPos();
        // FindObjectOfType returns the first active Light it finds, and that light's intensity is
        // set back to 1.
        Light directionalLight = FindObjectOfType<Light>();
        directionalLight.intensity = 1f;

        UIController.Instance.ToggleHealthUI(false);
        // After a win the stored current minigame becomes Emperor; after a loss, LoseEndGame sets
        // it to Vader.
        GameData.instance.currentMinigame = Minigames.Emperor;
        UIController.Instance.FadeScreenToColor(Color.black, 2, 0f);

        UIController.Instance.PreventMindwaveInput(0f, 2f);

        Invoke("DisplayEndScreen", 2f);
    }

    private void DisplayEndScreen()
    {
        MainScreenController.Instance.EndOfGame(Minigames.Vader,
                                                Minigames.Emperor, true, true);
    }

    private void LoseEndGame()
    {
        CamerasController.Instance.SetToInitPos();
        Light directionalLight = FindObjectOfType<Light>();
        directionalLight.intensity = 1f;

        UIController.Instance.ToggleHealthUI(false);
        GameData.instance.currentMinigame = Minigames.Vader;
        UIController.Instance.FadeScreenToColor(Color.clear, 2, 0f);

        MainScreenController.Instance.EndOfGame(Minigames.Vader,
                                                Minigames.Emperor, false, true);
    }
    
    /// <summary>
    /// Lose and Win only set the state; Update runs the end sequence on its next frame.
    /// </summary>
    public void Lose() { m_state = VaderGameState.Lose; ObjectsController.Instance.SetUseGravity(true); }
    public void Win() { m_state = VaderGameState.Win; }
    public VaderGameState GetState() { return m_state; }
    public void IncrementDeflection()
    {
        m_deflectCounter++;

        // Only these three states add to the score, but deflections in PreLightsaber still count
        // toward advancing the state.
        if (m_state == VaderGameState.Deflect || m_state == VaderGameState.Return || m_state == VaderGameState.Lightsaber)
            m_overallScore++;

        // Example: in Return, once deflections reach VADER_ACTIONS_COUNT[1], the state advances
        // and the counter resets to 0.
        if (m_deflectCounter >= m_maxDeflection)
        {
            IncrementState();
        }
    }

    /// <summary>
    /// Assigns the proper transition state method and
    /// moves to the next state.
    /// </summary>
    public void IncrementState()
    {
        // Moves to the next enum value, clamped at Lose, so calling this from the last value stays
        // there. This relies on the enum order matching the states listed above.
        m_state = (VaderGameState) Mathf.Clamp(1 + (int)m_state, 0, (int)VaderGameState.Lose);
        m_deflectCounter = 0;

        // Transition callbacks run before m_maxDeflection is updated below, so inside them it
        // still holds the previous state's quota.
        switch (m_state)
        {
            case VaderGameState.Return:
                if (m_actTransitionToReturn != null)
                {
                    m_actTransitionToReturn();
                }
                break;
            case VaderGameState.PreLightsaber:
                if (m_actTransitionToPrelightsaber != null)
                {
                    m_actTransitionToPrelightsaber();
                }
                break;
            case VaderGameState.Lightsaber:
                if (m_actTransitionToLightsaber != null)
                {
                    m_actTransitionToLightsaber();
                }
                break;
            case VaderGameState.Win:
                if (m_actTransitionToWin != null)
                {
                    m_actTransitionToWin();
                }
                break;
            case VaderGameState.Lose:
                if (m_actTransitionToLose != null)
                {
                    m_actTransitionToLose();
                }
                break;
        }

        switch (m_state)
        {
            case VaderGameState.Return:
                m_maxDeflection = Constants.VADER_ACTIONS_COUNT[1];
            break;
            case VaderGameState.PreLightsaber:
                // PreLightsaber, Win and Lose all use a fixed quota of 3.
                m_maxDeflection = 3;
                break;
            case VaderGameState.Lightsaber:
                m_maxDeflection = Constants.VADER_ACTIONS_COUNT[2];
                break;
            case VaderGameState.Win:
                m_maxDeflection = 3;
                break;
            case VaderGameState.Lose:
                m_maxDeflection = 3;
                break;
        }
    }
    public void SetIsGameDone(bool p_bIsGameDone) { m_bIsGameDone = p_bIsGameDone; }
    public bool IsGameDone() { return m_bIsGameDone; }
}
