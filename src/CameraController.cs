/*
 * Drives the first-person camera rig of the crystal cave from the headset's meditation reading. It
 * uses three transforms: the root camera, a bob pivot that carries positional sway, and a look
 * pivot that carries head turns. Update runs one of three states each frame. Bob sways while the
 * player walks, with optional scripted left/right glances. LookAround scans the room and then
 * alternates between the left and right crystals once movement stops. Focus turns toward the
 * chosen crystal and lifts it toward the camera. SetLastRoom must load the cave thresholds before
 * LookAround or Focus compare against them, and reaching the goal runs the end-of-game coroutine.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour {

	#region VARIABLES
	
	public static CameraController instance;
	/// <summary>
	/// Multiplies the phase in both sway formulas, so halving it halves the sway frequency.
	/// </summary>
	private float m_bobSpeed;
	[SerializeField]
	[Range(1f, 100f)]
	private float m_maxBobSpeed = 4f;
    /// <summary>
    /// Scales each frame's timer increment; the Bob state ramps it up by deltaTime toward 1.
    /// </summary>
    private float m_multiplier = 1f;
    [SerializeField]
    private CameraState m_cameraState;
    private CameraState m_nextCameraStatus;
    private Transform m_tRootCamera;
    private Transform m_tLookPivot;
    private Transform m_tBobPivot;
    private Transform m_tCrystal;   //target crystal
    /// <summary>
    /// Phase of the horizontal sway in radians; Bob wraps it into [0, 2π).
    /// </summary>
    private float m_timer;
    /// <summary>
    /// Phase of the vertical bob; Bob copies m_timer into it, while VerticalBob advances it on its
    /// own.
    /// </summary>
    private float m_timer2;
    /// <summary>
    /// Set by SetLastRoom from the cave; until then these thresholds stay at 0.
    /// </summary>
    private float m_focusThreshold;
    private float m_crystalFloatThreshold;
    private float m_crystalMoveThreshold;
    private int m_moveThreshold;
    private float m_delay = 2f;
    /// <summary>
    /// Quarter points of one sine period, at which the horizontal sway sits at zero or at a peak;
    /// VerticalBob eases m_timer toward them.
    /// </summary>
    private float[] m_sinValues = new float[]{0f, Mathf.PI / 2, Mathf.PI, Mathf.PI * 3 / 2, Mathf.PI * 2};
    /// <summary>
    /// Progress from 0 to 1 of the current head turn; when it reaches 1, a new look target is
    /// chosen.
    /// </summary>
    private float m_lookTimer = 1f;
    private Quaternion m_baseRot;
    private Quaternion m_targetRot;
    private bool m_bLookLeft = true;
    public Vector3 m_focusOffset = new Vector3(0f, 10f, 0f);
    /// <summary>
    /// Seconds the Focus state waits before the crystal may detach.
    /// </summary>
    private float m_focusDelay = 3f;

    //States
    private bool m_bIsLastRoom;
    private bool m_bStop;
    private bool m_bLookLeftRight;
    /// <summary>
    /// Step counter for the scripted look sequences; LookAround sets it to -1 while looking at the
    /// crystals.
    /// </summary>
    private int m_lookIncrement;
    private bool m_bIsDetached;
    private bool m_bMoveCrystal;
    private bool m_bEnabled;
    public bool bIsIntroPlaying;

    #endregion


    #region ENGINE FUNCTIONS

    void Awake() {
        instance = this;
        bIsIntroPlaying = true;
    }//Awake

	void Start() {
        m_tRootCamera = this.transform;
        // Requires a RootCameraHolderController on the same object to supply both pivots.
        RootCameraHolderController l_cameraHolder = GetComponent<RootCameraHolderController>();
        m_tLookPivot = l_cameraHolder.GetLookPivot();
        m_tBobPivot = l_cameraHolder.GetBobPivot();

        m_bobSpeed = m_maxBobSpeed;
        // The meditation value at which the camera starts walking comes from the player's Move
        // component.
        m_moveThreshold = CavePlayerController.Instance.GetComponent<Move>().GetMoveThreshold();

        m_tBobPivot.localPosition = m_tRootCamera.localPosition;
		
		// Play intro SFX
		SoundManager.instance.StartBGM(.5f, 3f);

        // Players who have not yet reached the CrystalCave minigame hear clip 0; others hear a
        // random clip from 2 to 4. Either way, input unlocks after 25 seconds.
        if (GameData.instance.GetCurrentProgress() < Minigames.CrystalCave)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(0, 1f, 0.1f, 1f, false, -1, false);
            Invoke("EnableInput", 25f);
        }
        else
        {
             SoundManager.instance.PlayGameplayClipAtIndex(Random.Range(2, 5), 1f, 0.1f, 1f, false, -1, false);
            Invoke("EnableInput", 25f);
        }
	} //Start
	
	/// <summary>
	/// Skips the intro: stops the intro audio, drops the pending 25-second EnableInput so it cannot
	/// run again later, and unlocks camera and player movement at once.
	/// </summary>
	public void cancelIntro() {
		SoundManager.instance.StopSFXSource();
		CancelInvoke("EnableInput");
		EnableInput();
		CavePlayerController.Instance.GetComponent<Move>().EnableInput();
	} //cancelIntro
	
	void Update () {

        if (CaveScreenLoader.Instance.IsLevelDone())
        {
            return;
        }

        int l_meditationValue = ThinkGearData.Meditation;
        
        // Until EnableInput runs, the headset reading is replaced by a value one above an entry of
        // Constants.CAVE_MINDWAVE_BASE.
        if (!m_bEnabled)
        {
            l_meditationValue = Constants.CAVE_MINDWAVE_BASE[2] + 1;
        }

        switch (m_cameraState)
        {
            case CameraState.Bob:
                {
                    float l_incrementVal = Time.deltaTime * m_multiplier;

                    if (m_bIsLastRoom)
                    {
                        // In the last room the sway slows toward half its maximum, for example
                        // from 4 to 2 with the default setting.
                        m_bobSpeed = Mathf.Lerp(m_bobSpeed, m_maxBobSpeed * 0.5f, Time.deltaTime);
                    }

                    // Above the threshold the camera sways while walking. At or above the
                    // threshold with m_bStop set, the bob pivot is left unchanged.
                    if (l_meditationValue >= m_moveThreshold && !m_bStop)
                    {
                        m_multiplier = Mathf.Clamp(m_multiplier += Time.deltaTime, 0f, 1f);
                        m_timer += l_incrementVal;
                        if (m_timer >= Mathf.PI * 2)
                        {
                            m_timer -= Mathf.PI * 2;
                        }
                        // Resyncs the vertical phase to the horizontal one, so the vertical bob
                        // runs at twice the sway frequency and dips twice per side step.
                        m_timer2 = m_timer;
                        m_tBobPivot.localPosition = m_tRootCamera.localPosition + new Vector3(
                            Mathf.Sin(m_timer * m_bobSpeed) * 0.75f,
                            -Mathf.Sin(m_timer2 * m_bobSpeed * 2f) * 0.15f,
                            0f);
                    }
                    else if (l_meditationValue < m_moveThreshold)
                    {
                        VerticalBob(l_incrementVal, 0.15f);
                    }

                    if (m_bLookLeftRight)
                    {
                        if (m_lookTimer >= 1f)
                        {
                            m_lookTimer = 0f;

                            Vector3 l_targetPos;

                            // Steps 0, 2 and 5 turn right and steps 1, 4 and 6 turn left. Step 3
                            // and steps 7 and above look forward without advancing. Starting at 0
                            // this gives right, left, right, forward; starting at 4 it gives left,
                            // right, left, forward.
                            if (m_lookIncrement == 0 || m_lookIncrement == 2 || m_lookIncrement == 5)
                            {
                                m_lookIncrement++;
                                l_targetPos = m_tRootCamera.right + m_tRootCamera.forward * 20f;
                            }
                            else if (m_lookIncrement == 1 || m_lookIncrement == 4 || m_lookIncrement == 6)
                            {
                                m_lookIncrement++;
                                l_targetPos = -m_tRootCamera.right + m_tRootCamera.forward * 20f;
                            }
                            else
                            {
                                l_targetPos = m_tRootCamera.forward;
                            }

                            m_baseRot = m_tLookPivot.rotation;
                            m_targetRot = Quaternion.LookRotation(l_targetPos);
                        }
                        // The turn blends from the rotation captured at its start, so each turn
                        // lasts 2 seconds at 0.5 per second.
                        m_tLookPivot.rotation = Quaternion.Lerp(m_baseRot, m_targetRot, GGEaseFunctions.CubicEaseInOut(m_lookTimer));
                    }
                    else
                    {
                        // When glances are off, the look pivot eases back to the root rotation.
                        m_tLookPivot.rotation = Quaternion.Lerp(m_tLookPivot.rotation, m_tRootCamera.rotation, GGEaseFunctions.CubicEaseInOut(m_lookTimer));
                    }
                    m_lookTimer = Mathf.Clamp(m_lookTimer += Time.deltaTime * 0.5f, 0f, 1f);

                    break;
                }
            case CameraState.LookAround:
                {
                    float l_incrementVal = Time.deltaTime * m_multiplier;
                    VerticalBob(l_incrementVal, 0.3f);

                    // m_delay is only counted down here and never reset, so the 2-second return to
                    // the root rotation happens once per instance.
                    if (m_delay > 0f)
                    {
                        m_tLookPivot.rotation = Quaternion.Lerp(m_tLookPivot.rotation, m_tRootCamera.rotation, Time.deltaTime);
                        m_delay -= Time.deltaTime;
                    }
                    else if (m_bStop && l_meditationValue >= m_focusThreshold)
                    {
                        // Movement has stopped and meditation reached the focus threshold. The
                        // chosen crystal is locked in and the state moves to Focus, which resets
                        // the look timer and step.
                        m_tCrystal = CaveManager.instance.GetCrystalCave().GetChosenCrystal();
                        SetNextCameraStatus(CameraState.Focus);
						
						// Notify CaveManager that level is done
						CaveManager.instance.IncrementLevelProgressUI();
                    }
                    else
                    {
                        if (m_lookTimer >= 1f)
                        {
                            m_lookTimer = 0f;
                            Vector3 l_targetPos;

                            if (!m_bStop)
                            {
                                // look straight and left/right
                                if (m_lookIncrement % 2 == 0)
                                {
                                    // Even steps aim 10 units ahead and 1 to 2 units right; odd
                                    // steps aim to the left. Each has a random vertical offset
                                    // from -2 to 1.
                                    l_targetPos = m_tRootCamera.forward * 10f + m_tRootCamera.right * Random.Range(1, 3) + m_tRootCamera.up * Random.Range(-2, 2);
                                }
                                else
                                {
                                    l_targetPos = m_tRootCamera.forward * 10f + m_tRootCamera.right * Random.Range(-1, -3) + m_tRootCamera.up * Random.Range(-2, 2);
                                }
                                m_lookIncrement++;
                            }
                            else if (m_bLookLeft)
                            {
                                m_lookIncrement = -1;
                                // Aims 10 units below the crystal's position, relative to the look
                                // pivot. Setting the step to -1 selects the slower turn rate
                                // below.
                                l_targetPos = CaveManager.instance.GetCrystalCave().GetLeftCrystal().position - m_tLookPivot.position - Vector3.up * 10f;
                            }
                            else
                            {
                                m_lookIncrement = -1;
                                l_targetPos = CaveManager.instance.GetCrystalCave().GetRightCrystal().position - m_tLookPivot.position - Vector3.up * 10f;
                            }
                            m_bLookLeft = !m_bLookLeft;

                            m_baseRot = m_tLookPivot.rotation;
                            m_targetRot = Quaternion.LookRotation(l_targetPos);
                        }
                        m_tLookPivot.rotation = Quaternion.Lerp(m_baseRot, m_targetRot, GGEaseFunctions.CubicEaseInOut(m_lookTimer));
                        if (m_bStop && m_lookIncrement == -1)
                        {
                            // Turns between crystals take 10 seconds; turns during the room scan
                            // take 5 seconds.
                            m_lookTimer = Mathf.Clamp(m_lookTimer += Time.deltaTime * 0.1f, 0f, 1f);
                        }
                        else
                        {
                            m_lookTimer = Mathf.Clamp(m_lookTimer += Time.deltaTime * 0.2f, 0f, 1f);
                        }
                    }
                }
                break;
            case CameraState.Focus:
                {
                    CrystalCave l_cave = CaveManager.instance.GetCrystalCave();
                    // The aim point drops further below the crystal as the cave's progress grows,
                    // by m_focusOffset scaled by GetProgress.
                    m_targetRot = Quaternion.LookRotation(m_tCrystal.position - m_tLookPivot.position - m_focusOffset * l_cave.GetProgress());
                    m_tLookPivot.rotation = Quaternion.Lerp(m_tLookPivot.rotation, m_targetRot, Time.deltaTime);

                    float l_incrementVal = Time.deltaTime * m_multiplier;
                    VerticalBob(l_incrementVal, 0.3f);
                    // Clamping to the current value as the upper bound lets the delay only fall,
                    // stopping at 0 after 3 seconds.
                    m_focusDelay = Mathf.Clamp(m_focusDelay -= Time.deltaTime, 0f, m_focusDelay);
                    if (l_meditationValue > m_crystalFloatThreshold && !m_bIsDetached && m_focusDelay == 0f)
                    {
                        l_cave.StartDetachMotion(3f);
                        m_bIsDetached = true;
                    }
                    else if (l_meditationValue > m_crystalFloatThreshold && m_bIsDetached && !m_bMoveCrystal)
                    {
                        // Retried every frame until StartMoveToTarget returns true.
                        m_bMoveCrystal = l_cave.StartMoveToTarget(m_tLookPivot.position);
                    }
                    else if(m_bIsDetached && m_bMoveCrystal) {                       
                        l_cave.ActivateCrystalEffect();
                        l_cave.LerpEffectIntensityTo((1f - l_cave.GetDistanceToGoal()) * 10f, (1f - l_cave.GetDistanceToGoal()) * 12f, 0.1f);

						// The remaining distance maps onto progress, reaching 1 once the distance
						// is 0.1 or less. For example, a distance of 0.55 gives 0.45 / 0.9 = 0.5.
						float l_progress = Mathf.Clamp01((1f - l_cave.GetDistanceToGoal()) / 0.9f);
                        CaveManager.instance.IncrementLevelProgressUI(l_progress);

                        // Above the move threshold the crystal takes its chosen colour and heads
                        // for the goal; below it, the crystal turns white and the target switches
                        // back.
                        if (l_meditationValue > m_crystalMoveThreshold)
                        {
                            l_cave.GetChosenCrystalComponent().SetCrystalColor(l_cave.GetChosenCrystalColor(), 5f);
                            l_cave.ChangeTarget(true);
                            if (l_cave.GetDistance() <= 1f)
                                StartCoroutine(caveEndGameCoroutine());
                        }
                        else
                        {
                            l_cave.GetChosenCrystalComponent().SetCrystalColor((int)CaveCrystalColor.White, 5f);
                            l_cave.ChangeTarget(false);
                        }
                    }
                }
                break;
        }
	} //Update
    
    /// <summary>
    /// Runs the ending: blockers, crystal scale, light colour and music start together, the win and
    /// crystal choice are saved after 16 seconds, and EndOfGame is invoked 12 seconds later.
    /// </summary>
    IEnumerator caveEndGameCoroutine()
    {
        CrystalCave l_cave = CaveManager.instance.GetCrystalCave();
        // Disabling the component stops Update, so the Focus branch cannot start this coroutine
        // again.
        enabled = false;
        l_cave.FadeInBlockers(5.0f);
        l_cave.ScaleChosenCrystal(1.75f, 5.0f);
        HoloMirrorCombiner.instance.LightColorTo(Constants.CRYSTAL_COLORS[l_cave.GetChosenCrystalColor()], 3.0f);
        SoundManager.instance.TransitionBGMLoopTo(SoundManager.BgmLoop.Completed, 5f);
        yield return new WaitForSeconds(16f);
		SoundManager.instance.TransitionBGMLoopTo(SoundManager.BgmLoop.None, 5f);
		SoundManager.instance.PlayGameplayClipAtIndex(1, 0f, 1f, 1f, false, -1, true);
        GameData.instance.WonMinigame(Minigames.CrystalCave);
        GameData.instance.SetLightsaberCrystal(l_cave.GetChosenCrystalModel(), l_cave.GetChosenCrystalColor());
        UIController.Instance.FadeScreenToColor(Color.black, 2f, 10f);
        UIController.Instance.PreventMindwaveInput(10f, 8f);
        Invoke("EndOfGame", 12f);
    }
    
    void EnableInput()
    {
        // Unlocks input after the intro, either from the 25-second Invoke or from cancelIntro.
        GameData.instance.setFirstPlayMinigame();
        
        bIsIntroPlaying = false;
        m_bEnabled = true;
    }

    /// <summary>
    /// Runs after the ending fade: puts the camera rig back at its start, restores the scene light
    /// and hands over to the LightsaberParts minigame.
    /// </summary>
    void EndOfGame()
    {
        // reset values
        CamerasController.Instance.SetToInitPos();
        Light l_sceneLight = FindObjectOfType<Light>();
        l_sceneLight.intensity = 1f;

        // fade in
        UIController.Instance.FadeScreenToColor(Color.clear, 2f, 4f);
        UIController.Instance.FadeTextInOut(4f, 0f, string.Empty);

        // game data
        GameData.instance.currentMinigame = Minigames.LightsaberParts;

        // end
        MainScreenController.Instance.EndOfGame(Minigames.CrystalCave, Minigames.LightsaberParts, true, true);
    }

    #endregion ENGINE FUNCTIONS
    
    
    #region CUSTOM FUNCTIONS

    /// <summary>
    /// Keeps the vertical bob running while the horizontal phase settles. m_timer eases toward the
    /// next quarter point above it; for example, 1.0 lies in (0, π/2] and moves toward about 1.571.
    /// A phase of exactly 0 matches no interval and stays put.
    /// </summary>
    void VerticalBob(float p_incrementVal, float p_amplitude)
    {
        m_timer2 += p_incrementVal;
        for (int i = 0; i < m_sinValues.Length - 1; i++)
        {
            if (m_timer > m_sinValues[i] && m_timer <= m_sinValues[i + 1])
            {
                m_timer = Mathf.Lerp(m_timer, m_sinValues[i + 1], Time.deltaTime);
            }
        }
        m_tBobPivot.localPosition = m_tRootCamera.localPosition + new Vector3(
            Mathf.Sin(m_timer * m_bobSpeed) * 0.75f,
            -Mathf.Sin(m_timer2 * m_bobSpeed * 0.8f) * p_amplitude,
            0f);
    }

    /// <summary>
    /// Loads the three cave thresholds before switching to LookAround, because that state and Focus
    /// compare against them.
    /// </summary>
    public void SetLastRoom()
    {
        CrystalCave l_cave = CaveManager.instance.GetCrystalCave();
        m_focusThreshold = l_cave.GetFocusThreshold();
        m_crystalFloatThreshold = l_cave.GetFloatThreshold();
        m_crystalMoveThreshold = l_cave.GetMoveThreshold();

        m_bIsLastRoom = true;
        SetNextCameraStatus(CameraState.LookAround);
        SoundManager.instance.TransitionBGMLoopTo(SoundManager.BgmLoop.Succeeding, 5f);
    }

    /// <summary>
    /// While set, Bob stops the walking sway and LookAround turns to the crystals.
    /// </summary>
    public void ToggleMoveStatus(bool p_bStop)
    {
        m_bStop = p_bStop;
    }

    public void SetNextCameraStatus(CameraState p_cameraStatus)
    {
        m_cameraState = p_cameraStatus;
        // A look timer of 1 makes the next frame choose a new look target at once.
        m_lookTimer = 1f;
        m_lookIncrement = 0;
    }

    public void SetLookLeftRight(bool p_bLookLeftRight)
    {
        // Turning glances off restarts the timer at 0, so the ease back to the root rotation
        // builds up again.
        if (p_bLookLeftRight == false)
        {
            m_lookTimer = 0f;
            m_lookIncrement = 0;
        }
        else
        {
            // Each sequence is equally likely: starting step 0 or step 4.
            if (Random.value <= 0.5f)
            {
                m_lookIncrement = 0;
            }
            else
            {
                m_lookIncrement = 4;
            }
        }
        m_bLookLeftRight = p_bLookLeftRight;
    }
    
    #endregion CUSTOM FUNCTIONS
}
