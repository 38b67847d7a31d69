/*
 * Runs the Emperor minigame as a timed chain: Start schedules the intro steps with Invoke and
 * starts introCoroutine, which waits m_secondsTilStart seconds, shows the health UI and calls
 * beginClash. beginClash picks the attention threshold, damage and wait for the current
 * m_clashCount, may start a dialogue line, and hands off to shootLightningCoroutine. That
 * coroutine samples ThinkGearData.Attention once, plays the lightning outcome, and then either
 * calls beginClash again or, after m_totalClashes successes, runs the defeat and end-of-game
 * sequence. cancelIntro shortens this chain and resetEmperor restarts it.
 */
using UnityEngine;
using System;
using System.Collections;

public class EmperorController : MonoBehaviour
{
    /// <summary>
    /// Singleton reference read by other scripts; Awake assigns it to this component.
    /// </summary>
    public static EmperorController instance;

    /// <summary>
    /// Lives start at 3 and are lowered only by loseClash, which floors them at 0.
    /// </summary>
    int m_lives;                    //  Health and Clash Count
    /// <summary>
    /// Counts clashes the player has won; it rises only on a successful shot, so a failed clash is
    /// replayed with the same index.
    /// </summary>
    int m_clashCount;
    /// <summary>
    /// Successes needed to finish: once m_clashCount reaches 9, the end-of-game branch runs instead
    /// of another beginClash.
    /// </summary>
    int m_totalClashes;
    /// <summary>
    /// beginClash returns at once while this is false, which halts the clash loop.
    /// </summary>
    bool m_isActive;                //  Useful for victory sequence
    /// <summary>
    /// Index of the last clash started; together with m_bHasSpoken it keeps dialogue from replaying
    /// when a failed clash is retried.
    /// </summary>
    int m_progress;

    EmperorAnimation m_emperorAnimation;
    
    [SerializeField]
    EmperorDefenderLightsaber m_defenderLightsaber;

    [SerializeField]
    BlinkFlashEffect m_bodyBlinkFlashEffect;
    [SerializeField]
    BlinkFlashEffect m_faceBlinkFlashEffect;
    [SerializeField]
    ParticleSystem m_smokeParticles;

    /// <summary>
    /// Set when a clash's dialogue starts and cleared only after a successful shot, so a retry
    /// after a failure stays silent and uses the short default wait.
    /// </summary>
    bool m_bHasSpoken;

    /// <summary>
    /// True once the logo fade-in has actually run; m_logoInstance holds that coroutine so
    /// cancelIntro can stop it while it is still waiting.
    /// </summary>
    bool m_logoShown;
    IEnumerator m_logoInstance;

    /// <summary>
    /// Attention needed by the current shot; it is set when shootLightningCoroutine starts and
    /// reused after the shot to pick the defender's idle stance.
    /// </summary>
    int m_targetConcentration;
    public int targetConcentration    { get { return m_targetConcentration; } }

    /// <summary>
    /// Attention thresholds on a 0–100 scale, indexed by clash number; entry 9 covers any count
    /// past 8, and each value is divided by 100 for the UI bar.
    /// </summary>
    int[] m_targetAttentionLevels;
    /// <summary>
    /// Seconds introCoroutine waits before gameplay starts; cancelIntro lowers it to 1, and because
    /// the coroutine reads it every frame, a wait already running is cut short too.
    /// </summary>
    private float m_secondsTilStart;
    public bool bIsIntroPlaying;

    void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
        }

        instance = this;     //  Create singleton

        m_lives = 3;         //  Init variables
        m_clashCount = 0;
        m_totalClashes = 4 + 5; //  4 deflections + 5 lightning
        m_isActive = true;
        m_progress = 0;

        m_targetConcentration = 15;

        m_targetAttentionLevels = new int[10] { 
            40,
            40,
            50,
            60,
            70,
            80,
            80,
            80,
            80,
            80};

        m_secondsTilStart = 41;
        bIsIntroPlaying = true;
        m_logoShown = false;
    }

    public void resetEmperor()
    {
        // Stops every coroutine on this component, including any running shot sequence and the
        // logo fade, so no earlier timeline keeps calling beginClash.
        StopAllCoroutines();

        //  Health and Clash Count
        m_lives = 3;
        m_clashCount = 0;
        m_totalClashes = 4 + 5; //  4 deflections + 5 lightning
        m_isActive = true;      //  Useful for victory sequence
        m_progress = 0;

        // Cleared so the dialogue for clash 1 onward plays again; the intro below restarts with
        // whatever m_secondsTilStart holds, which is 41 normally or 1 after cancelIntro.
        m_bHasSpoken = false;
    
        //  Initialize new values
        StartCoroutine(introCoroutine());
    }

    void Start()
    {
        // Must be set before introCoroutine reaches its dialogue step and before any beginClash
        // call, since both use it.
        m_emperorAnimation = GetComponent<EmperorAnimation>();            

        StartCoroutine(introCoroutine());

        // Kept in a field so cancelIntro can stop this fade-in if it has not yet fired after its 5
        // second delay.
        m_logoInstance = ShowLogo(true, 5, 1);
        StartCoroutine(m_logoInstance);

        // Timeline from Start: the logo fades in at 5 s, endIntro runs at 41 s (the moment
        // introCoroutine begins gameplay by default), and the player lightsaber ignites at 56 s.
        // Invoke finds the methods by name, so renaming them breaks the schedule.
        Invoke("ignitePlayerLightsaber", 56);
        Invoke("endIntro", 41);
    }

    private IEnumerator ShowLogo(bool p_value, float p_delay, float p_time)
    {
        yield return new WaitForSeconds(p_delay);

        // The second argument carries p_value, so the same coroutine fades the logo in (true) or
        // out (false); the holo light follows, going to VADER_COLOR while the logo shows and back
        // to EMPEROR_COLOR when it hides.
        MainScreenController.Instance.FadeLogo(false, p_value, p_time);
        HoloMirrorCombiner.instance.LightColorTo(p_value ? Constants.VADER_COLOR :
                                                           Constants.EMPEROR_COLOR,
                                                 p_time);

        // Set only after the delay, so during the wait cancelIntro sees false and stops the
        // coroutine instead of starting a fade-out.
        m_logoShown = p_value;        
    }

    private void endIntro()
    {
        GameData.instance.setFirstPlayMinigame();
        bIsIntroPlaying = false;
        
        // With a delay of 0, the logo fade-out and the light's return to EMPEROR_COLOR begin
        // immediately.
        StartCoroutine(ShowLogo(false, 0, 1));

        MainScreenController.Instance.FadeHoloBlocker(false, 1f, 1f);
    }

    private void ignitePlayerLightsaber()
    {
        m_defenderLightsaber.toggleSaberActive(true);
    }

    IEnumerator introCoroutine()
    {
        float secondsPassed = 0f;
        // Adds up frame time instead of a single WaitForSeconds, so a smaller m_secondsTilStart
        // from cancelIntro takes effect mid-wait.
        while (secondsPassed < m_secondsTilStart)
        {
            secondsPassed += Time.deltaTime;
            yield return null;
        }

        ThinkGearData.ShowUI(true, -1);
        UIController.Instance.ToggleHealthUI(true);

        SoundManager.instance.StartBGM(0.4f, 3f);
        yield return new WaitForSeconds(2f);
        // Dialogue index 3 maps to the "Dialogue1" state in EmperorAnimation.
        m_emperorAnimation.playDialogueAnimation(3, 0.1f);
        SoundManager.instance.PlayGameplayClipAtIndex(3, 0f, 1f, 1f, false);

        yield return new WaitForSeconds(0.75f);
        UIController.Instance.ResetHealth();
        // Starts the clash loop at the current m_clashCount, which is 0 after Awake or
        // resetEmperor.
        beginClash();
    }

    //  HEALTH AND CLASH END
    void loseClash()
    {
        // Decrements and then clamps, so lives never drop below 0 and further losses at 0 leave
        // them at 0.
        m_lives--;
        if (m_lives <= 0)
        {
            m_lives = 0;
        }
    }

    /// <summary>
    /// The default delay of 5 s matches the default secondsTilShot in beginClash.
    /// </summary>
    void shootLightning(bool p_bIsReflectable, int p_concentrationRequired, int p_damageDealt, float p_delay = 5)
    {
        StartCoroutine(shootLightningCoroutine(p_bIsReflectable, p_delay, p_concentrationRequired, p_damageDealt));
    }

    IEnumerator shootLightningCoroutine(bool p_bIsReflectable, float p_delay, int p_concentrationRequired, int p_damageDealt)
    {
        // Stored before the wait so the post-shot stance check compares against this shot's
        // threshold.
        m_targetConcentration = p_concentrationRequired;
        yield return new WaitForSeconds(p_delay);   //  Wait until he speaks
        
        // Attention is sampled once, after the delay, so changes during the lightning animation do
        // not affect the outcome. Example: clash 0 requires 40, so a reading of 39 at that instant
        // fails and 40 succeeds.
        bool didSucceed = ThinkGearData.Attention >= p_concentrationRequired;

        //  Tap - Button hold hybrid state
        if (m_clashCount < 4)
        {
            // Counts 0–3 use the standard shoot and 4–8 the aggressive one; because m_clashCount
            // counts only successes, the tier follows progress, not attempts.
            m_emperorAnimation.playShootAnimation(0.75f, true);
            yield return new WaitForSeconds(1);

            m_defenderLightsaber.switchState(EmperorDefenderState.DeflectClash);
            yield return new WaitForSeconds(0.6f);

            LightningManager.Instance.StartLightnings1(didSucceed);
            // A success holds for 3.5 s of lightning exchange; a failure moves straight on to the
            // damage step.
            yield return new WaitForSeconds(didSucceed ? 3.5f : 0f);
        }
        //  Button hold (release) state
        else if (m_clashCount <= 8)
        {
            m_emperorAnimation.playShootAggressiveAnimation(0.5f, true);
            yield return new WaitForSeconds(1);

            m_defenderLightsaber.switchState(EmperorDefenderState.DeflectClash);
            yield return new WaitForSeconds(0.6f);

            LightningManager.Instance.StartLightnings2(didSucceed);
            yield return new WaitForSeconds(didSucceed ? 5f : 0f);
        }
        //  Interaction snipe state
        else
        {
            // Reached only for counts above 8; the defender stance is not switched here, and the
            // wait is a fixed 4 s whatever the outcome.
            LightningManager.Instance.SetColor(Color.white);

            LightningManager.Instance.StartLightnings3(didSucceed);
            yield return new WaitForSeconds(4f);
        }

        if (!didSucceed)
        {
            //  Player LOSES ** Damage
            EmperorMinigameController.instance.damagePlayer(p_damageDealt);
            // On failure, damage is applied and m_clashCount stays the same, so beginClash repeats
            // this clash with the same threshold and damage; m_bHasSpoken stays set, so the retry
            // skips dialogue.
            m_defenderLightsaber.switchState(EmperorDefenderState.DeflectLose);
        }
        else
        {
            // Clearing this lets the next clash's dialogue play.
            m_bHasSpoken = false;
            // Only clashes 4 and later pass true, so earlier successes end without the Emperor's
            // hurt reaction.
            if (p_bIsReflectable)
            {
                //  Successful deflection - Animation
                yield return new WaitForSeconds(0.5f);
                m_defenderLightsaber.switchState(EmperorDefenderState.DeflectWin);

                //  Emitters activate at this time
                LightningManager.Instance.ReturnLightning();
                yield return new WaitForSeconds(0.1f);

                //  Blink Hit Effect // Animation
                m_bodyBlinkFlashEffect.pulseEffect( 1.5f, 0.1f, 12);
                m_faceBlinkFlashEffect.pulseEffect(1.5f, 0.1f, 12);

                m_emperorAnimation.playHurtAnimation();
                m_smokeParticles.Play();

                yield return new WaitForSeconds(3.5f);
            }

            // Only successes advance the count, which is what moves beginClash to the next case.
            m_clashCount++;
        }

        yield return new WaitForSeconds(0.25f);     //  Display time before next shot
        m_emperorAnimation.playIdleAnimation(1f);

        // m_targetConcentration still holds this shot's threshold here, so the stance reflects
        // whether the player currently meets it: below gives Idle, and at or above gives
        // IdleDefensive.
        if (ThinkGearData.Attention < m_targetConcentration)
        {
            m_defenderLightsaber.switchState(EmperorDefenderState.Idle);
        }
        else
        {
            m_defenderLightsaber.switchState(EmperorDefenderState.IdleDefensive);
        }

        // With m_totalClashes at 9, the success that brings the count to 9 ends the game; any
        // earlier outcome waits 2 s and calls beginClash, which starts a new coroutine while this
        // one finishes.
        if (m_clashCount < m_totalClashes)
        {
            yield return new WaitForSeconds(2f);
            beginClash();
        }
        //  End of Game
        else
        {
            // End-of-game timeline: defeat animation, 5 s, the BGM moves to Completed, 15 s, a
            // clip, 13 s, then the win is recorded and a 2 s fade to black begins, with EndOfGame
            // invoked 2 s later to match.
            SoundManager.instance.PlayGameplayClipAtIndex(
                                    2, 0f, 1f, 1, false);              
            
            m_emperorAnimation.playDefeatAnimation(0.25f);
            yield return new WaitForSeconds(5f);

            SoundManager.instance.TransitionBGMLoopTo(
                        SoundManager.BgmLoop.Completed, 5f);
            
            yield return new WaitForSeconds(15f);
            
            SoundManager.instance.PlayGameplayClipAtIndex(
                                    18, 2f, 0.1f, 1f, false);

            yield return new WaitForSeconds(13f);

            GameData.instance.WonMinigame(Minigames.Emperor);
            UIController.Instance.FadeScreenToColor(Color.black, 2, 0f);
            UIController.Instance.PreventMindwaveInput(0, 4);
            Invoke("EndOfGame", 2);
        }

        yield return null;
    }

    void EndOfGame()
    {
        UIController.Instance.ToggleHealthUI(false);

        MainScreenController.Instance.EndOfGame(
                                Minigames.Emperor, Minigames.BB8, true, true);
    }
    void beginClash()
    {
        // Every shot sequence ends by calling back here, so this check is the single place where
        // the loop can stop.
        if (!m_isActive)
            return;

        // Default wait before a shot; a case that starts dialogue replaces it. Example: the first
        // attempt at clash 1 waits 19 s, and a retry after a failure waits 5 s.
        float secondsTilShot = 5f;

        switch (m_clashCount)
        {
            //  progress = 0
            case 0:
                UIController.Instance.ToggleMindwaveBar(true,
                                m_targetAttentionLevels[0] / 100f);
                // First clash: threshold 40 (bar at 0.4), not reflectable, 10 damage and a 15 s
                // wait, with no dialogue.
                shootLightning(false, m_targetAttentionLevels[0], 10, 15);
                m_progress = 0;
                break;
            //  progress = 1
            case 1:
                // Plays only on the first attempt at this clash: m_progress is still below 1 the
                // first time, and m_bHasSpoken blocks a replay after a failure.
                if (m_progress < 1 && !m_bHasSpoken)
                {
                    m_bHasSpoken = true;
                    m_emperorAnimation.playDialogueAnimation(6, 0.5f);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                    6, 0f, 1f, 1f, false);
                    secondsTilShot = 19;
                }

				UIController.Instance.ToggleMindwaveBar(true,
                   m_targetAttentionLevels[1] / 100f );
                shootLightning(false, m_targetAttentionLevels[1], 15, secondsTilShot);
                m_progress = 1;
                break;
            //  progress = 2
            case 2:
                if (m_progress < 2 && !m_bHasSpoken)
                {
                    m_bHasSpoken = true;
                    m_emperorAnimation.playDialogueAnimation(5, 0.5f);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                    5, 0f, 1f, 1f, false);
                    secondsTilShot = 24;
                }

                UIController.Instance.ToggleMindwaveBar(true,
                    m_targetAttentionLevels[2] / 100f);
                shootLightning(false, m_targetAttentionLevels[2], 20, secondsTilShot);
                m_progress = 2;
                break;
          
            //  progress = 3
            case 3:
                if (m_progress < 3 && !m_bHasSpoken)
                {
                    m_bHasSpoken = true;
                    m_emperorAnimation.playDialogueAnimation(7, 0.5f);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                    7, 0f, 1f, 1f, false);
                    secondsTilShot = 14;
                }

                UIController.Instance.ToggleMindwaveBar(true, m_targetAttentionLevels[3] / 100f);
                shootLightning(false, m_targetAttentionLevels[3], 30, secondsTilShot);
                m_progress = 3;
                break;

            //  progress = 4
            case 4:
                if (m_progress < 4 && !m_bHasSpoken)
                {
                    m_bHasSpoken = true;
                    m_emperorAnimation.playDialogueAnimation(8, 0.5f);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                    8, 0f, 1f, 1f, false);
                    secondsTilShot = 7;
                }

                UIController.Instance.ToggleMindwaveBar(true, m_targetAttentionLevels[4] / 100f);
                // From clash 4 on, shots are reflectable, so successes also trigger the Emperor's
                // hurt and smoke sequence.
                shootLightning(true, m_targetAttentionLevels[4], 30, secondsTilShot);
                m_progress = 4;
                break;
           
            //  progress = 5
            case 5:
                if (m_progress < 5 && !m_bHasSpoken)
                {
                    m_bHasSpoken = true;
                    m_emperorAnimation.playDialogueAnimation(9, 0.5f);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                    9, 0f, 1f, 1f, false);
                    secondsTilShot = 14;
                }

                UIController.Instance.ToggleMindwaveBar(true,
                                m_targetAttentionLevels[5] / 100f);
                shootLightning(true, m_targetAttentionLevels[5], 40, secondsTilShot);
                m_progress = 5;
                break;
            //  progress = 6
            case 6:
                if (m_progress < 6 && !m_bHasSpoken)
                {
                    m_bHasSpoken = true;
                    m_emperorAnimation.playDialogueAnimation(10, 0.5f);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                    10, 0f, 1f, 1f, false);
                    secondsTilShot = 9;
                }
                UIController.Instance.ToggleMindwaveBar(true,
                    m_targetAttentionLevels[6] / 100f);
                shootLightning(
                    true, m_targetAttentionLevels[6], 40, secondsTilShot);
                m_progress = 6;
                break;
            //  progress = 7
            case 7:
                if (m_progress < 7 && !m_bHasSpoken)
                {
                    m_bHasSpoken = true;
                    m_emperorAnimation.playDialogueAnimation(11, 0.5f);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                    11, 0f, 1f, 1f, false);
                    secondsTilShot = 8;
                }
                // The music switches to the Succeeding loop at clash 7 unless it is already
                // playing.
                if (SoundManager.instance.currentBgmLoop !=
                    SoundManager.BgmLoop.Succeeding)
                {
                    SoundManager.instance.TransitionBGMLoopTo(
                        SoundManager.BgmLoop.Succeeding, 5f);
                }
                UIController.Instance.ToggleMindwaveBar(true,
                    m_targetAttentionLevels[7] / 100f);
                shootLightning(
                    true, m_targetAttentionLevels[7], 40, secondsTilShot);
                m_progress = 7;
                break;
            //  progress = 8
            case 8:
                if (m_progress < 8 && !m_bHasSpoken)
                {
                    m_bHasSpoken = true;
                    m_emperorAnimation.playDialogueAnimation(12, 0.5f);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                    12, 0f, 1f, 1f, false);
                    secondsTilShot = 6;
                }
                UIController.Instance.ToggleMindwaveBar(true,
                    m_targetAttentionLevels[8] / 100f);
                shootLightning(
                    true, m_targetAttentionLevels[8], 40, secondsTilShot);
                m_progress = 8;
                break;
            //  progress = 9
            default:
                if (m_progress < 9)
                {
                    // Random.Range with int arguments excludes the upper bound, so clipIndex is
                    // 10, 11 or 12; the same number selects both the sound clip and the dialogue
                    // state.
                    int clipIndex = UnityEngine.Random.Range(10, 13);
                    SoundManager.instance.PlayGameplayClipAtIndex(
                                        clipIndex, 0f, 1f, 1f, false);

                    m_emperorAnimation.playDialogueAnimation(clipIndex, 0.5f);
                }

                UIController.Instance.ToggleMindwaveBar(true,
                    m_targetAttentionLevels[9] / 100f);
                // Uses the fixed 5 s wait even when a dialogue clip starts.
                shootLightning(true, m_targetAttentionLevels[9], 40, 5);
                m_progress = 9;
                break;
        }
    }

    public void cancelIntro()
    {
        // The logo is faded out if it already appeared; otherwise its pending fade-in is stopped
        // and the light is set straight to EMPEROR_COLOR.
        bIsIntroPlaying = false;

        if (m_logoShown)
        {
            StartCoroutine(ShowLogo(false, 0, 1));
        }
        else
        {
            StopCoroutine(m_logoInstance);
            HoloMirrorCombiner.instance.LightColorTo(
                Constants.EMPEROR_COLOR, 1);
        }

        // Both scheduled intro calls are dropped; the holo blocker fade is done directly below,
        // and the lightsaber is rescheduled for 15 s from now.
        CancelInvoke("endIntro");
        CancelInvoke("ignitePlayerLightsaber");

        SoundManager.instance.StopSFXSource();

        MainScreenController.Instance.FadeHoloBlocker(false, 1, 1);

        // If more than a second of the intro wait has already passed, introCoroutine's loop exits
        // on its next frame; otherwise the wait ends at 1 s.
        m_secondsTilStart = 1;

        Invoke("ignitePlayerLightsaber", 15);
   
    }

    private void Update()
    {
        // Pressing X ignites the player lightsaber at any moment, independent of the scheduled
        // Invoke.
        if (Input.GetKeyDown(KeyCode.X))
        {
            ignitePlayerLightsaber();
        }
    }
}
