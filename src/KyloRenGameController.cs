/*
 * Runs a minigame in which a live attention value from ThinkGearData, or an inspector override,
 * decides a tug-of-war over a lightsaber between the player and Kylo Ren. Update drives a state
 * machine. A timed intro schedules work with Invoke and disables the component until StartGame
 * turns it back on. Burrowed asks for attention held at the lower pull threshold, a transition
 * tweens the saber and cameras into the air, and MidAir moves the saber along its local z until
 * one side holds an end long enough. RunThresholdTimer raises the thresholds over time, and a
 * smoothed attention percentage drives the shaking. Win and Lose each run for one frame, start
 * outro tweens, disable the component and schedule WinGame or LoseGame.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class KyloRenGameController : MonoBehaviour {
    /// <summary>
    /// The order of the values matters, because NextState and the G debug key move forward by
    /// adding 1: Intro, Burrowed, BurrowedToMidAirTransition, MidAir, then Win. Lose follows Win in
    /// that order, but the MidAir code sets it by direct assignment.
    /// </summary>
    private enum KyloRenGameState {
        None,
        Intro,
        Burrowed,
        BurrowedToMidAirTransition,
        MidAir,
        Win,
        Lose
    }

    private const float TWO_PI = 2.0f * Mathf.PI;
    /// <summary>
    /// Applied per second, so the glow blend takes 2.5 s to go from the neutral 0.5 to either end.
    /// </summary>
    private const float GLOW_COLOR_LERP_RATE = 0.2f;

    [Header("Debug")]
    [SerializeField] private KyloRenGameState m_debugGameState = KyloRenGameState.Intro;
    [SerializeField] private bool m_skipIntro = false;
    /// <summary>
    /// When set, GetAttention returns m_attention instead of the headset value.
    /// </summary>
    [SerializeField] private bool m_overrideAttention = false;
    /// <summary>
    /// Uses the same 0 to 100 scale as the pull thresholds.
    /// </summary>
    [Range(0, 100)][SerializeField] private int m_attention;
    /// <summary>
    /// When set, Update switches on m_debugGameState instead of m_gameState. NextState and the win
    /// and lose checks still write only m_gameState.
    /// </summary>
    [SerializeField] private bool m_overrideGameState = false;

    [Header("Part1: Burrowed")]
    [Tooltip ("Initial shake when attention is low (to zero). For Kylo Ren's animation to get light saber.")]
    [SerializeField] private float m_initialShake = 3.0f;
    [Tooltip ("Max angle of shake when user has full/empty attention.")]
    [SerializeField] private float m_maxShakeAngle = 40.0f;
    [Tooltip ("Range of random shake.")]
    [SerializeField] private float m_shakeRange = 3.0f;
    [Tooltip ("Interval of each shake.")]
    [SerializeField] private float m_shakeInterval = 0.03f;
    [Tooltip ("Interval of each shake.")]
    [SerializeField] private float m_zRandomShake = 0.1f;
    [Tooltip ("Duration (in seconds) to maintain minAttentionRequirementBurrowed to release lightsaber.")]
    [SerializeField] private float m_durationForWinConditionBurrowed = 3.0f;
    /// <summary>
    /// Signed z speed of the saber in MidAir, in units per second. Positive values move it toward
    /// +m_maxZPos, the side where Kylo Ren wins; negative values move it toward the player's goal
    /// side.
    /// </summary>
    private float m_currentPosLerpRate = 0.0f;
    /// <summary>
    /// Makes the transition state start the camera and saber tweens only on its first frame.
    /// </summary>
    private bool m_isTransitioningToMidAir = false;
    /// <summary>
    /// Makes SetCamerasToMidAirLocation run its tween only once, although Burrowed, the transition
    /// and every MidAir frame all call it.
    /// </summary>
    private bool m_hasCamerasSetToMidAir = false;

    [Header("Part2: MidAir")]
    [Tooltip ("Rate to zoom in cameras to lightsaber during MidAir state. Adjusts [currentZoomLerpRate] from min to max value during [BurrowedToMidAirTransition] state.")]
    [SerializeField] private FloatPair m_zoomLerpRateBounds = new FloatPair (0.3f, 3.0f);
    /// <summary>
    /// Starts at the lower bound of m_zoomLerpRateBounds. SetCamerasToMidAirLocation eases it up to
    /// the upper bound, and MoveCameraToLightsaber reads it.
    /// </summary>
    private float m_currentZoomLerpRate = 0.3f;
    [Tooltip ("Rate of movement of lightsaber to user or kylo ren.")]
    [SerializeField] private float m_posLerpRate = 7;
    [Tooltip("Bounds of z position of lightsaber [-m_zTugDistance,m_zTugDistance].")]
    [SerializeField] private float m_zTugDistance = 100.0f;
    [Tooltip("z threshold to reach to win / lose. Must be less than -m_maxZPos or greater than m_maxZPos.")]
    [SerializeField] private float m_maxZPos = 80.0f;
    [Tooltip("Duration for maintaining m_maxZPos threshold to win / lose.")]
    [SerializeField] private float m_durationToMaintainMidair = 10.0f;
    [Tooltip ("Duration (in seconds) of animation of lightsaber from ground position to midair.")]
    [SerializeField] private float m_groundToMidairDuration = 3.0f;
    [Tooltip ("Max acceleration of lightsaber from moving towards / away from player.")]
    [SerializeField] private float m_midAirAcceleration = 20;
    [Tooltip("Interval time range of KyloRen pulling the lightsaber.")]
    [SerializeField] private FloatPair m_randomPullInterval = new FloatPair (1.0f, 3.0f);
    [Tooltip ("How long KyloRen pulls the lightsaber against player.")]
    [SerializeField] private FloatPair m_randomPullDurationInterval = new FloatPair (0.5f, 1.0f);
    [Tooltip ("For changing lerpRate when KyloRen struggles getting lightsaber.")]
    [SerializeField] private FloatPair m_posLerpRange = new FloatPair (3.0f, 20.0f);
    [SerializeField] private float m_randomPullFactor = 2.0f;

    /// <summary>
    /// Equals 1 normally and -m_randomPullFactor while Kylo Ren is pulling back. A negative value
    /// flips the effect of high attention on both the saber speed and m_attentionPercent.
    /// </summary>
    private float m_randomPullMultiplier = 1.0f;

    [SerializeField] private FloatPair m_glowStartSizeBounds = new FloatPair (0.0f, 6.0f);
    [SerializeField] private FloatPair m_glowEmissionRateBounds = new FloatPair (0.0f, 9.0f);
    /// <summary>
    /// Sets the glow colour: 0 gives the player colour, 1 gives the enemy colour, and 0.5 is the
    /// neutral midpoint.
    /// </summary>
    private float m_glowColorLerpVal = 0.5f;
    [SerializeField] private FloatPair m_snowChangeDirectionInterval = new FloatPair (5.0f, 20.0f);
    /// <summary>
    /// The z-rotation timer wraps at 1, so the default 0.05 per second gives a 20 s wobble cycle.
    /// </summary>
    [SerializeField] private float m_zRotTimerSpeed = 0.05f;
    [SerializeField] private UnityEngine.Color32 m_playerGlowColor = new UnityEngine.Color32 (73, 149, 255, 255);
    [SerializeField] private UnityEngine.Color32 m_enemyGlowColor = new UnityEngine.Color32 (200, 0, 0, 255);

    [Header("Outro")]
    [Tooltip("To move Lightsaber transform to handle position of lightsaber.")]
    [SerializeField] private float m_lightsaberLocalYOffset = 0.3f;
    [Tooltip ("Strength of recoil (in distance) when user catches lightsaber.")]
    [SerializeField] private float m_catchRecoil = 0.7f;
    [Tooltip ("Duration of recoil animation.")]
    [SerializeField] private float m_catchDuration = 0.5f;
    /// <summary>
    /// The outro timings are multiples of this value. The two rotation tweens take 0.7 and 0.6 of
    /// it, and the position tween takes 1.3 of it, so the position tween lasts exactly as long as
    /// the two rotations run one after the other.
    /// </summary>
    private float m_rollDuration = 0.75f;

    [Header("General")]
    [Tooltip ("Minimum attention threshold required to pull lightsaber. ([currentPullThreshold] is lerped from this value)")]
    [SerializeField] private FloatPair m_minPullThreshold = new FloatPair (25.0f, 50.0f);
    [Tooltip ("Maximum attention threshold required to pull lightsaber. ([currentPullThreshold] is lerped up to this value)")]
    [SerializeField] private FloatPair m_maxPullTheshold = new FloatPair (40.0f, 70.0f);
    [SerializeField] private FloatPair m_kyloRenRandomAnimDurationInterval = new FloatPair (4.0f, 6.0f);
    [Tooltip ("Duration to increase [currentPullThreshold].")]
    [SerializeField] private float m_thresholdIncreaseInterval = 20.0f;
    [Tooltip ("Lerp value for [currentPullThreshold] to increase per [thresholdIncreaseInterval] time.")]
    [SerializeField] private float m_thresholdLerpIncrease = 0.2f;
    /// <summary>
    /// Runs from 0 to 1 and blends m_currentPullThreshold from the min pair toward the max pair.
    /// </summary>
    private float m_currentThresholdLerp = 0.0f;
    [Tooltip("Rate of growth/decay of m_attentionPercent to real value of attention (in percent).")]
    [SerializeField] private float m_attentionPercentRate = 0.5f;
    /// <summary>
    /// Smoothed attention in the range 0 to 1, starting neutral at 0.5. ComputeAttentionPercent
    /// updates it each frame outside the intro, and the shaking and MidAir pose read it.
    /// </summary>
    private float m_attentionPercent = 0.5f;
    [Tooltip("Offset of camera when zooming towards lightsaber as user / enemy catches it.")]
    [SerializeField] private Vector3 m_cameraOffset = new Vector3 (0, 1.5f, -30);
    /// <summary>
    /// The real game state. Update reads m_debugGameState instead only when m_overrideGameState is
    /// set.
    /// </summary>
    private KyloRenGameState m_gameState = KyloRenGameState.Intro;

    [Header("References")]
    [Tooltip ("Trunk material for Android")]
    [SerializeField] private Material m_trunkMatRef2;
    [Tooltip ("Stem material for Android")]
    [SerializeField] private Material m_stemMatRef2;

    [SerializeField] private GameObject m_goTreeRoot;
    [SerializeField] private Transform m_tKyloRenRoot;
    [SerializeField] private Transform m_tLightsaber;
    [SerializeField] private Transform m_tLightsaberZPivot1;
    [SerializeField] private Transform m_tLightsaberZPivot2;
    [SerializeField] private Transform m_tLightsaberRotPivot1;
    [SerializeField] private Transform m_tLightsaberRotPivot2;
    [SerializeField] private Transform m_tMidAirTarget;
    [SerializeField] private Transform m_tGoalPlayer;
    [SerializeField] private Transform m_tGoalPlayer2;
    [SerializeField] private Transform m_tGoalEnemy;
    [SerializeField] private Transform m_tEnemy;
    [SerializeField] private Transform m_tWinOutroRootCameraPos;
    [SerializeField] private Transform m_tLoseOutroRootCameraPos;
    [SerializeField] private ParticlesLightsaber[] m_particlesKyloRenLightsaber;
    [SerializeField] private ParticlesLightsaber m_particlesLightsaber;
    [SerializeField] private CamerasController m_camerasController;
    [SerializeField] private AnimatorController m_animController;
    [SerializeField] private AudioSource m_wind1AudioSource;
    [SerializeField] private AudioSource m_wind2AudioSource;
    [SerializeField] private Transform m_tLeftCameraBlocker;
    [SerializeField] private Transform m_tRightCameraBlocker;
    [SerializeField] private ParticleSystem m_glow;
    [SerializeField] private KyloRenSnowController m_snowController;
    private SpriteRenderer m_srLeftCameraBlocker;
    private SpriteRenderer m_srRightCameraBlocker;

    /// <summary>
    /// Target local x values for the side cameras in the win outro. Start sets them 15 units
    /// further out than the cameras' starting positions.
    /// </summary>
    private float m_targetLeftCameraXLocPosOnWin;
    private float m_targetRightCameraXLocPosOnWin;

    /// <summary>
    /// Counts down only in MidAir. In Burrowed it stays at its initial 0, so both shake methods
    /// re-randomise every frame there.
    /// </summary>
    private float m_shakeTimer = 0.0f;
    /// <summary>
    /// Seconds the current win condition has held. A frame that misses the condition resets it to
    /// 0.
    /// </summary>
    private float m_goalTimer = 0.0f;
    /// <summary>
    /// Seconds the MidAir lose condition has held. It is reset in the same way as m_goalTimer.
    /// </summary>
    private float m_loseTimer = 0.0f;
    /// <summary>
    /// Phase in the range 0 to 1 that walks the idle curve while MidAir has no pull.
    /// </summary>
    private float m_idleTimer = 0.0f;

    /// <summary>
    /// The current attention thresholds: min is the pull-toward-Kylo-Ren and Burrowed level, max is
    /// the pull-toward-player level.
    /// </summary>
    private FloatPair m_currentPullThreshold;
    private float m_kyloRenRandomAnimDurationTimer = 0.0f;
    private float m_randomPullIntervalTimer = 0.0f;
    private float m_thresholdIncreaseTimer = 0.0f;

    private float m_snowChangeDirectionTimer = 0.0f;
    private bool m_hasDoneKyloRenVoice1 = false;

    /// <summary>
    /// Local z offset of the first z pivot in MidAir. The idle curve sets it when there is no pull,
    /// and it decays toward 0 at 2 per second while a pull is active.
    /// </summary>
    private float m_zOffsetFactor;
    /// <summary>
    /// Holds no value in the shown code.
    /// </summary>
    private Vector3 m_currentPos;
    /// <summary>
    /// Shake input for DoShake in MidAir. While pulling it takes the value 1 - m_attentionPercent;
    /// otherwise it drifts back to 0.5 at 1 per second.
    /// </summary>
    private float m_lastAttention;
    private float m_zRotTimer = 0.0f;
    [SerializeField] private AnimationCurve m_idleCurve;

    /// <summary>
    /// Root camera start and end positions for the intro pan, followed by the local pose targets
    /// the front, left and right cameras ease to in SetCamerasToMidAirLocation.
    /// </summary>
    private Vector3 m_initRootPos1 = new Vector3 (8.1f, 23.8f, 112.0f);
    private Vector3 m_initRootPos2 = new Vector3 (0, 0, -100.0f);
    private Vector3 m_initFrontHoloLocPos = new Vector3 (0, 0, 0);
    private Vector3 m_initFrontHoloEuler = new Vector3 (0, 0, 0);
    private Vector3 m_initLeftHoloLocPos = new Vector3 (-113.6f, -1.1f, 114.7f);
    private Vector3 m_initLeftHoloEuler = new Vector3 (0, 90, 0);
    private Vector3 m_initRightHoloLocPos = new Vector3 (113.6f, -1.1f, 114.7f);
    private Vector3 m_initRightHoloEuler = new Vector3 (0, -90, 0);

    /// <summary>
    /// Runs before Start. It sets the player's blade material and swaps the materials on every
    /// renderer under the tree root.
    /// </summary>
    private void Awake () {
        m_particlesLightsaber.SetMaterial (ParticlesLightsaber.BladeColor.Blue);

        Renderer[] renderers = m_goTreeRoot.GetComponentsInChildren<Renderer> ();
        Material[] treeMaterials = new Material[2]{ m_trunkMatRef2, m_stemMatRef2 };
        for (int i = 0; i < renderers.Length; i++) {
            // trunk or stem
            if (renderers[i].materials.Length == 2) {
                // A renderer with two material slots gets both materials, trunk then stem. Any
                // other renderer gets only the trunk material.
                renderers[i].materials = treeMaterials;
            } else {
                renderers[i].material = treeMaterials[0];
            }
        }
    }

	// Use this for initialization
    private void Start () {
        // Seeds the first countdown before Kylo Ren's first MidAir pull. The countdown only runs
        // while the player's attention is at the upper threshold.
        m_randomPullIntervalTimer = UnityEngine.Random.Range (m_randomPullInterval.min, m_randomPullInterval.max);

        HoloMirrorCombiner.instance.SetHoloCamerasBGColor (Constants.KYLOREN_CAMERA_BG_COLOR);
        SoundManager.instance.SwitchBgmSet (0);
        SoundManager.instance.PlayGameplayClipAtName ("SFX_ForceTrainer_Wind_Filtered1", 0.0f, 1.0f, 0.3f, true, 3, true);

        // Replaces any inspector reference with the singleton, so every later camera call uses
        // CamerasController.Instance.
        m_camerasController = CamerasController.Instance;
        HoloMirrorCombiner.instance.ReverseFragScreen (true);
        HoloMirrorCombiner.instance.SetSideCamerasToUpwardView (new Vector3 (0, -9, 0));
        // Puts the root camera at the start of the intro pan that DoIntroAnim plays.
        m_camerasController.GetRootCameraTransform ().position = m_initRootPos1;

        Transform tRightCam = m_camerasController.GetRightCamera ().transform;
        Transform tLeftCam = m_camerasController.GetLeftCamera ().transform;
        // Stored now, before any camera moves, so the win outro spreads the side cameras 15 units
        // beyond their starting x, not beyond wherever the MidAir tween left them.
        m_targetRightCameraXLocPosOnWin = tRightCam.localPosition.x + 15;
        m_targetLeftCameraXLocPosOnWin = tLeftCam.localPosition.x - 15;
        m_srLeftCameraBlocker = m_tLeftCameraBlocker.GetComponent<SpriteRenderer> ();
        m_srRightCameraBlocker = m_tRightCameraBlocker.GetComponent<SpriteRenderer> ();
        // Places each blocker sprite 5 units in front of its side camera. DoIntroAnim keeps them
        // there and fades them out.
        m_tLeftCameraBlocker.position = tLeftCam.position + tLeftCam.forward * 5;
        m_tRightCameraBlocker.position = tRightCam.position + tRightCam.forward * 5;

        // Starting the timer full delays the first difficulty increase by a whole interval, 20 s
        // by default.
        m_thresholdIncreaseTimer = m_thresholdIncreaseInterval;
        // Difficulty starts at the easy pair, 25 and 50 by default.
        m_currentPullThreshold = new FloatPair (m_minPullThreshold.min, m_minPullThreshold.max);
    }

    /// <summary>
    /// Gives the raw attention on the 0 to 100 scale. Update reads it once per frame, and all the
    /// threshold checks use it.
    /// </summary>
    private int GetAttention () {
        return m_overrideAttention ? m_attention : ThinkGearData.Attention;
    }

    /// <summary>
    /// Moves m_attentionPercent toward 0, 1 or 0.5 according to the fixed m_maxPullTheshold pair,
    /// not the current threshold. It writes the field directly. Example at the default rate 0.5:
    /// full attention (70 or more) takes 1 s to go from 0.5 to 1, and attention of 40 or less takes
    /// 1 s to go from 0.5 to 0.
    /// </summary>
    private void ComputeAttentionPercent (int attention, ref float attentionPercent) {
        if (attention <= m_maxPullTheshold.min) {
            m_attentionPercent = Mathf.Clamp01 (m_attentionPercent - Time.deltaTime * m_attentionPercentRate);
        } else if (attention >= m_maxPullTheshold.max) {
            // While Kylo Ren pulls the multiplier is -2, so even attention of 70 or more lowers
            // the percentage, at twice the base rate.
            m_attentionPercent = Mathf.Clamp01 (m_attentionPercent + Time.deltaTime * m_attentionPercentRate * m_randomPullMultiplier);
        } else {
            // Between the two bounds the value returns to 0.5, and the clamp stops it from
            // overshooting past the midpoint.
            if (m_attentionPercent > 0.5f) {
                m_attentionPercent = Mathf.Clamp (m_attentionPercent - Time.deltaTime * m_attentionPercentRate, 0.5f, 1.0f);
            } else if (m_attentionPercent < 0.5f) {
                m_attentionPercent = Mathf.Clamp (m_attentionPercent + Time.deltaTime * m_attentionPercentRate, 0.0f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Invoked 7 s into the intro. It starts the snow, cross-fades the wind sound between two
    /// sources over 3 s, and runs a 9 s eased pan of the root camera while the black blockers fade
    /// out.
    /// </summary>
    private void DoIntroAnim () {
        m_snowController.SetIntensity (0.3f, 3.0f, 6.0f);
        // When this fade ends, it stops the alternate sound source 3, the same number Start used
        // to play the first wind loop.
        TweenCustom.Add (m_wind1AudioSource.gameObject, m_wind1AudioSource.volume, 0, 3.0f, (float val) => {
            m_wind1AudioSource.volume = val;
        }, () => {
            SoundManager.instance.StopSFXAlternateSource (3);
        });
        // The second wind loop starts at volume 0 on source 4, and the tween below raises it to 1.
        SoundManager.instance.PlayGameplayClipAtName ("SFX_ForceTrainer_Wind_Filtered2", 0.0f, 1.0f, 0.0f, true, 4, true);
        TweenCustom.Add (m_wind2AudioSource.gameObject, m_wind2AudioSource.volume, 1.0f, 3.0f, (float val) => {
            m_wind2AudioSource.volume = val;
        }, () => {
        });
        Transform _tRootCam = m_camerasController.GetRootCameraTransform ();
        Transform _tRightCam = m_camerasController.GetRightCamera ().transform;
        Transform _tLeftCam = m_camerasController.GetLeftCamera ().transform;
        // Over 9 s the root camera moves from m_initRootPos1 to m_initRootPos2. The blockers are
        // moved each step because they must stay 5 units in front of the moving side cameras.
        TweenCustom.Add (gameObject, 0.0f, 1.0f, 9.0f, (float val) => {
            _tRootCam.position = Vector3.Lerp (m_initRootPos1, m_initRootPos2, val);
            m_tLeftCameraBlocker.position = _tLeftCam.position + _tLeftCam.forward * 5;
            m_tRightCameraBlocker.position = _tRightCam.position + _tRightCam.forward * 5;
            // The alpha falls from 1 to 0 as the pan goes on, so the black screen is gone when the
            // pan ends.
            Color col = new Color(0, 0, 0, 1.0f - val);
            m_srLeftCameraBlocker.color = col;
            m_srRightCameraBlocker.color = col;
        }, GGEaseFunctions.QuadraticEaseInOut, () => {
        });
    }

    /// <summary>
    /// Runs one frame of the state machine. Win and Lose, and the Intro case without m_skipIntro,
    /// set enabled to false, so after one frame Update stops until StartGame turns the component
    /// back on.
    /// </summary>
    private void Update () {
        int attention = GetAttention ();

        // to debug midair state
        KyloRenGameState _gameState = m_overrideGameState ? m_debugGameState : m_gameState;
        
        // Skipped during the intro, so m_attentionPercent is still 0.5 when Burrowed begins.
        if (_gameState != KyloRenGameState.Intro) {
            ComputeAttentionPercent (attention, ref m_attentionPercent);
        }

        switch (_gameState) {
            case KyloRenGameState.Intro: {
                    // The skip path only moves to Burrowed. It does not call StartGame or
                    // InitUIAndAnim.
                    if (m_skipIntro) {
                        NextState ();
                    } else {
                        // Intro timeline: the pan at 7 s, Kylo Ren's blade particles at 12 s and
                        // 12.5 s, his line at 14 s, the bar and first arm animation at 17 s, and
                        // StartGame at 19 s. StartGame re-enables this component and moves to
                        // Burrowed.
                        Invoke ("DoIntroAnim", 7.0f);
                        Invoke ("StartKyloRenLightsaberMidParticle", 12.0f);
                        Invoke ("StartKyloRenLightsaberSideParticles", 12.5f);
                        Invoke ("KyloRenIntroLine", 14.0f);
                        Invoke ("StartGame", 19f);
                        Invoke ("InitUIAndAnim", 17f);
                        // Disabling stops Update from scheduling the same Invoke calls again on
                        // the next frame.
                        enabled = false;
                    }
                    break;
                }

            case KyloRenGameState.Burrowed: {
                    // The difficulty timer runs only in Burrowed and MidAir, so it pauses during
                    // the intro and the transition.
                    RunThresholdTimer ();

                    // Passes the inverted percentage. With the neutral 0.5 the shake range is
                    // about -0.75 to 1.5 degrees, and it tilts toward one side as attention
                    // changes.
                    DoShake (1.0f - m_attentionPercent);
                    DoRandomKyloRenRightArmAnim ();
                    // Burrowed compares against the lower threshold, the same value InitUIAndAnim
                    // and RunThresholdTimer show on the bar in this state.
                    if (attention >= m_currentPullThreshold.min) {
                        m_goalTimer += Time.deltaTime;
                        // The condition must hold without a break. Example: at 3 s, one frame
                        // below the threshold resets the count, and the player needs another 3 s.
                        if (m_goalTimer >= m_durationForWinConditionBurrowed) {
                            NextState ();
                            // NextState also clears both timers. The camera tween starts here, one
                            // frame before the transition state would start it.
                            SetCamerasToMidAirLocation ();
                        }
                        m_loseTimer = 0;
                    } else {
                        m_goalTimer = 0;
                    }
                    break;
                }

            // Stays in this state until the ground-to-midair tween finishes. That tween's
            // completion sets the state to MidAir directly.
            case KyloRenGameState.BurrowedToMidAirTransition: {
                    DoShake (1.0f - m_attentionPercent);
                    DoRandomKyloRenRightArmAnim ();

                    // Called every frame, so the root camera eases toward the rising saber while
                    // the zoom rate ramps up.
                    MoveCameraToLightsaber ();
                    
                    if (!m_isTransitioningToMidAir) {
                        SetCamerasToMidAirLocation ();
                        // Both tweens use m_groundToMidairDuration, so the camera pose and the
                        // saber arrive together.
                        DoGroundToMidairLightsaberAnim ();
                        m_isTransitioningToMidAir = true;
                    }
                    break;
                }
    
            case KyloRenGameState.MidAir: {
                    DoRandomKyloRenRightArmAnim ();
                    RunThresholdTimer ();

                    // Both flags use the current threshold pair, the one the mindwave bar shows.
                    // Attention at or below its lower value pulls toward Kylo Ren, at or above
                    // its upper value pulls toward the player, and anything between counts as
                    // neither. The pair rises with difficulty from (25, 50) up to (40, 70).
                    bool pullAwayFromPlayer = attention <= m_currentPullThreshold.min;
                    bool pullAwayFromKyloRen = attention >= m_currentPullThreshold.max;

                    // struggling
                    if (m_randomPullIntervalTimer > 0 && pullAwayFromKyloRen) {
                        // The clamp stops the countdown at exactly 0, which the next branch checks
                        // for with ==. Attention below the upper threshold pauses the countdown.
                        m_randomPullIntervalTimer = Mathf.Clamp (m_randomPullIntervalTimer - Time.deltaTime, 0, m_randomPullIntervalTimer);
                    } else if (m_randomPullIntervalTimer == 0) {
                        // Setting -1 stops both branches from firing again until DoRandomPull3
                        // sets a new positive countdown. The sequence that follows is: pull at the
                        // fast rate for 0.5 to 1 s, ease for 1 s, pull fast again, then restart.
                        m_randomPullIntervalTimer = -1;
                        m_randomPullMultiplier = -m_randomPullFactor;
                        m_posLerpRate = m_posLerpRange.max;
                        Invoke ("DoRandomPull1", UnityEngine.Random.Range (m_randomPullDurationInterval.min, m_randomPullDurationInterval.max));
                    }

                    // Normally a no-op here, because the guard flag is already set. It still takes
                    // effect when the G key jumps straight into MidAir.
                    SetCamerasToMidAirLocation ();
                    MoveCameraToLightsaber ();
                    
                    // Read before the pose updates below and written back with the new z
                    // afterwards, so only z changes on this transform's position.
                    Vector3 lightsaberLocalPos = m_tLightsaber.localPosition;
                    if (pullAwayFromPlayer) {
                        // Low attention speeds the saber toward +z, limited to ±m_posLerpRate.
                        // m_posLerpRate switches between 3 and 20 during Kylo Ren's pulls.
                        m_currentPosLerpRate = Mathf.Clamp (m_currentPosLerpRate + m_midAirAcceleration * Time.deltaTime, -m_posLerpRate, m_posLerpRate);
                        m_glowColorLerpVal = Mathf.Clamp01 (m_glowColorLerpVal + Time.deltaTime * GLOW_COLOR_LERP_RATE);
                    } else if (pullAwayFromKyloRen) {
                        // With the normal multiplier of 1, high attention lowers the speed and
                        // moves the saber toward the player. During a Kylo Ren pull the multiplier
                        // is -2, so high attention instead pushes it toward him twice as fast.
                        m_currentPosLerpRate = Mathf.Clamp (m_currentPosLerpRate - m_midAirAcceleration * Time.deltaTime * m_randomPullMultiplier, -m_posLerpRate, m_posLerpRate);
                        m_glowColorLerpVal = Mathf.Clamp01 (m_glowColorLerpVal - Time.deltaTime * GLOW_COLOR_LERP_RATE);
                    } else {
                        // With no pull, the speed brakes toward 0 at the same acceleration, and
                        // the clamp stops it from reversing.
                        if (m_currentPosLerpRate > 0) {
                            m_currentPosLerpRate = Mathf.Clamp (m_currentPosLerpRate - m_midAirAcceleration * Time.deltaTime, 0, m_posLerpRate);
                        } else if(m_currentPosLerpRate < 0) {
                            m_currentPosLerpRate = Mathf.Clamp (m_currentPosLerpRate + m_midAirAcceleration * Time.deltaTime, -m_posLerpRate, 0);
                        }

                        // The glow colour goes back to the neutral midpoint in the same way.
                        if (m_glowColorLerpVal > 0.5f) {
                            m_glowColorLerpVal = Mathf.Clamp (m_glowColorLerpVal - Time.deltaTime * GLOW_COLOR_LERP_RATE, 0.5f, 1.0f);
                        } else if(m_glowColorLerpVal < 0.5f) {
                            m_glowColorLerpVal = Mathf.Clamp (m_glowColorLerpVal + Time.deltaTime * GLOW_COLOR_LERP_RATE, 0.0f, 0.5f);
                        }
                    }

                    // m_shakeTimer is decremented before the shake calls and refilled after them,
                    // so in MidAir both pivots re-randomise once every m_shakeInterval seconds.
                    m_shakeTimer -= Time.deltaTime;

                    // The modulo wraps the phase into the range 0 to 1 for the idle curve lookup
                    // below.
                    m_zRotTimer = (m_zRotTimer + Time.deltaTime * m_zRotTimerSpeed) % 1.0f;

                    if (pullAwayFromPlayer || pullAwayFromKyloRen) {
                        m_idleTimer = 0;
                        // While either side pulls, the shake follows the current smoothed
                        // attention, and the pivot offset decays toward 0.
                        m_lastAttention = 1.0f - m_attentionPercent;
                        if (m_zOffsetFactor > 0) {
                            m_zOffsetFactor = Mathf.Clamp (m_zOffsetFactor - Time.deltaTime * 2.0f, 0, 1.0f);
                        } else if (m_zOffsetFactor < 0) {
                            m_zOffsetFactor = Mathf.Clamp (m_zOffsetFactor + Time.deltaTime * 2.0f, -1.0f, 0);
                        }
                    } else {
                        // With no pull, the shake input relaxes to 0.5 and the z offset follows
                        // the idle curve. The idle phase advances 0.01 per second, a 100 s loop.
                        if (m_lastAttention > 0.5f) {
                            m_lastAttention = Mathf.Clamp (m_lastAttention - Time.deltaTime, 0.5f, 1.0f);
                        } else if (m_lastAttention < 0.5f) {
                            m_lastAttention = Mathf.Clamp (m_lastAttention + Time.deltaTime, 0.0f, 0.5f);
                        }

                        m_idleTimer = (m_idleTimer + Time.deltaTime * 0.01f) % 1.0f;
                        m_zOffsetFactor = m_idleCurve.Evaluate (m_idleTimer);
                    }

                    // Maps an offset factor of -1, 0 and 1 to a shake input of 0, 0.5 and 1.
                    float idleShakePercentage = m_zOffsetFactor * 0.5f + 0.5f;
                    DoIdleShake (idleShakePercentage);
                    DoShake (m_lastAttention);

                    // Applied every frame, so the glow colour follows m_glowColorLerpVal.
                    m_glow.startColor = Color32.Lerp (m_playerGlowColor, m_enemyGlowColor, m_glowColorLerpVal);
                    if (m_shakeTimer <= 0.0f) {
                        m_shakeTimer = m_shakeInterval;
                    }
                    m_tLightsaberZPivot1.localPosition = new Vector3 (0, 0, m_zOffsetFactor);
                    // The same idle curve, sampled on its 20 s cycle and scaled to degrees, rolls
                    // the saber about z.
                    m_tLightsaber.localEulerAngles = new Vector3 (0, 0, m_idleCurve.Evaluate (m_zRotTimer) * 20f);

                    // The saber stays within ±m_zTugDistance. Example: at a speed of -7, one 0.1 s
                    // frame moves it from z 0 to z -0.7.
                    lightsaberLocalPos.z = Mathf.Clamp (lightsaberLocalPos.z + m_currentPosLerpRate * Time.deltaTime, -m_zTugDistance, m_zTugDistance);
                    m_tLightsaber.localPosition = lightsaberLocalPos;
                    float currentZPos = m_tLightsaber.localPosition.z;
                    // Maps z to the range 0 to 1 toward the player. With the default 100, z 100
                    // gives 0, z 0 gives 0.5, and z -100 gives 1.
                    float normalizedZPos = (m_zTugDistance - currentZPos) / (2 * m_zTugDistance);

                    // Every 5 to 20 s, chosen at random, the snow intensity is set again. The
                    // timer starts at 0, so this happens on the first MidAir frame.
                    m_snowChangeDirectionTimer -= Time.deltaTime;
                    if (m_snowChangeDirectionTimer <= 0) {
                        m_snowChangeDirectionTimer = UnityEngine.Random.Range (m_snowChangeDirectionInterval.min, m_snowChangeDirectionInterval.max);
                        m_snowController.SetIntensity (0.5f, 6.0f, 0);
                    }

                    // Plays once per game, the first time the saber reaches three quarters of the
                    // way to the player: z -50 or less with the default distance.
                    if (!m_hasDoneKyloRenVoice1 && normalizedZPos >= 0.75f) {
                        m_hasDoneKyloRenVoice1 = true;
                        SoundManager.instance.PlayGameplayClipAtName ("KyloRen_Voice1", 0, 1.0f);
                    }

                    // Winning needs the saber at -m_maxZPos or beyond and high attention, both
                    // held for m_durationToMaintainMidair seconds. NextState moves MidAir to Win.
                    if (currentZPos <= -m_maxZPos && pullAwayFromKyloRen) {
                        m_goalTimer += Time.deltaTime;
                        if (m_goalTimer >= m_durationToMaintainMidair) {
                            NextState ();
                        }
                        m_loseTimer = 0;
                    } else if (currentZPos >= m_maxZPos && pullAwayFromPlayer) {
                        m_loseTimer += Time.deltaTime;
                        if (m_loseTimer >= m_durationToMaintainMidair) {
                            // Losing is set directly, not through NextState, and this branch does
                            // not clear m_loseTimer.
                            m_gameState = KyloRenGameState.Lose;
                        }
                        m_goalTimer = 0;
                    } else {
                        // Any frame that meets neither end condition restarts both countdowns.
                        m_loseTimer = 0;
                        m_goalTimer = 0;
                    }
                    break;
                }

            // Runs for one frame only, because enabled is set to false below. It starts the win
            // music, a 2 s flight of the saber to the player's goal and the catch outro, and
            // schedules WinGame 12 s later.
            case KyloRenGameState.Win: {
                    m_animController.PlayAnimation ("ForcePullSuccess", 1f);
                    SoundManager.instance.StopBGMSources ();
                    SoundManager.instance.StopAllSFX ();
                    SoundManager.instance.PlayGameplayClipAtIndex (4, 0, 1.0f);
                    // WinGame is scheduled only when a UI controller exists, so the game-over
                    // hand-off depends on it.
                    if (UIController.Instance) {
                        float t = 12.0f;
                        UIController.Instance.PreventMindwaveInput (0, t + 2 + 4);
                        Invoke ("WinGame", t);
                    }

                    Vector3 _initPos = m_tLightsaber.position;
                    Vector3 _initLRPEuler = m_tLightsaberRotPivot1.localEulerAngles;
                    // The rotation pivot's x angle tweens from its current value to -1440, which
                    // is about four full spins on the way.
                    float _targetXEuler = -1440;
                    Transform _tRootCam = m_camerasController.GetRootCameraTransform ();
                    // The camera offset from the saber is captured once, so the root camera keeps
                    // that exact offset as the saber flies.
                    Vector3 _lightsaberToRootCameraDir = _tRootCam.position - m_tLightsaber.position;
                    float _diff = m_tLightsaber.position.z - HoloMirrorCombiner.instance.GetSideHoloCameraZPos ();
                    // The saber snaps to the goal's local rotation at the start, and only its
                    // position is tweened afterwards.
                    m_tLightsaber.localRotation = m_tGoalPlayer.localRotation;
                    TweenCustom.Add (gameObject, 0.0f, 1.0f, 2.0f, (float val) => {
                        m_tLightsaber.position = Vector3.Lerp (_initPos, m_tGoalPlayer.position, val);
                        // The layer weight reaches its full change in the first sixth of the
                        // tween. Example: at val 0.1 the weight is 0.6, so the layer weight set
                        // below is 0.2.
                        float _weight = Mathf.Clamp (val * 6, 0.0f, 1.0f);
                        m_animController.SetLayerWeight (1, 0.5f - _weight * 0.5f);
                        m_tLightsaberRotPivot1.localEulerAngles = new Vector3 (Mathf.Lerp (_initLRPEuler.x, _targetXEuler, val),
                            0,
                            0);
                        _tRootCam.position = m_tLightsaber.position + _lightsaberToRootCameraDir;
                        HoloMirrorCombiner.instance.FollowPosition (m_tLightsaber.position, _diff * (1.0f - val));
                    }, () => {
                        // Detaching the z pivot before moving the saber lets the pivot and its
                        // children stay in place in the world while the saber moves along its up
                        // axis by the handle offset. The pivot is then reattached.
                        m_tLightsaberZPivot1.parent = null;
                        m_tLightsaber.localPosition -= m_tLightsaber.up * m_lightsaberLocalYOffset;
                        m_tLightsaberZPivot1.parent = m_tLightsaber;
                        // Runs the catch recoil along the direction the saber travelled.
                        CatchLightsaberAnimation ((m_tGoalPlayer.position - _initPos).normalized);
                    });
                    enabled = false;
                    break;
                }

            // Mirrors Win over 2.5 s. The saber flies to Kylo Ren's goal and takes on the goal's
            // rotation, the pivot makes about two spins to -720, and Kylo Ren turns to a fixed
            // yaw. LoseGame follows after 12 s.
            case KyloRenGameState.Lose: {
                    m_animController.PlayAnimation ("ForcePullFail", 1f);
                    SoundManager.instance.StopBGMSources ();
                    SoundManager.instance.StopAllSFX ();
                    SoundManager.instance.PlayGameplayClipAtIndex (4, 0, 1.0f);
                    if (UIController.Instance) {
                        float t = 12.0f;
                        UIController.Instance.PreventMindwaveInput (0, t + 2 + 4);
                        Invoke ("LoseGame", t);
                    }
                    Vector3 _initPos = m_tLightsaber.position;
                    Vector3 _initLEuler = m_tLightsaberRotPivot1.eulerAngles;
                    Vector3 _initLRPEuler = m_tLightsaberRotPivot1.localEulerAngles;
                    float _targetXEuler = -720;
                    Transform _tRootCam = m_camerasController.GetRootCameraTransform ();
                    Vector3 _lightsaberToRootCameraDir = _tRootCam.position - m_tLightsaber.position;
                    float _diff = m_tLightsaber.position.z - HoloMirrorCombiner.instance.GetSideHoloCameraZPos ();
                    // Kylo Ren's turn toward the fixed yaw is blended across the whole tween.
                    Quaternion _initRot = m_tEnemy.localRotation;
                    Quaternion _targetRot = Quaternion.Euler (new Vector3 (0, 333.2266f, 0));
                    TweenCustom.Add (gameObject, 0.0f, 1.0f, 2.5f, (float val) => {
                        m_tLightsaber.position = Vector3.Lerp (_initPos, m_tGoalEnemy.position, val);
                        // At 7.5 times val the weight reaches 1 after about 13 percent of the
                        // tween, so the saber's orientation settles early while its position is
                        // still moving.
                        float _weight = Mathf.Clamp (val * 7.5f, 0.0f, 1.0f);
                        m_animController.SetLayerWeight (1, 0.5f - _weight * 0.5f);
                        // Each Euler component is blended separately toward the goal's current
                        // Euler angles.
                        m_tLightsaber.eulerAngles = new Vector3 (Mathf.Lerp (_initLEuler.x, m_tGoalEnemy.eulerAngles.x, _weight),
                            Mathf.Lerp (_initLEuler.y, m_tGoalEnemy.eulerAngles.y, _weight),
                            Mathf.Lerp (_initLEuler.z, m_tGoalEnemy.eulerAngles.z, _weight));
                        m_tLightsaberRotPivot1.localEulerAngles = new Vector3 (Mathf.Lerp (_initLRPEuler.x, _targetXEuler, val),
                            Mathf.Lerp (_initLRPEuler.y, 0, _weight),
                            Mathf.Lerp (_initLRPEuler.z, 0, _weight));
                        _tRootCam.position = m_tLightsaber.position + _lightsaberToRootCameraDir;
                        HoloMirrorCombiner.instance.FollowPosition (m_tLightsaber.position, _diff * (1.0f - val));
                        m_tEnemy.localRotation = Quaternion.Lerp (_initRot, _targetRot, val);
                    }, () => {
                        // After the saber arrives, the camera outro and the player's blade
                        // ignition start 1 s later, and the hum is stopped 8 s later.
                        m_glow.Stop ();
                        Invoke ("CallLoseOutroCameraBehaviour", 1f);
                        Invoke ("StartPlayerLightsaberParticle", 1f);
                        Invoke ("StopLightsaberHum", 8);
                        // Parents the saber to Kylo Ren's goal so that it moves with that
                        // transform from then on.
                        m_tLightsaber.SetParent (m_tGoalEnemy);
                    });
                    // Disabling stops the switch from starting these tweens again on later frames.
                    enabled = false;
                    break;
                }
        }

        // Debug key. It moves both the real and the debug state one step forward and, on reaching
        // MidAir, starts the MidAir camera setup that the skipped states would have started.
        if (Input.GetKeyDown (KeyCode.G)) {
            m_gameState = (KyloRenGameState)(m_gameState + 1);
            m_debugGameState = (KyloRenGameState)(m_debugGameState + 1);

            if (m_gameState == KyloRenGameState.MidAir || m_debugGameState == KyloRenGameState.MidAir) {
                MoveCameraToLightsaber ();
                SetCamerasToMidAirLocation ();
            }
        }
    }

    /// <summary>
    /// The timer starts at 0, so the first call plays an animation at once. After that it picks a
    /// random struggle clip every 4 to 6 s. The int Range excludes its upper bound, so every index
    /// is valid.
    /// </summary>
    private void DoRandomKyloRenRightArmAnim () {
        if ((m_kyloRenRandomAnimDurationTimer -= Time.deltaTime) <= 0) {
            m_kyloRenRandomAnimDurationTimer = UnityEngine.Random.Range (m_kyloRenRandomAnimDurationInterval.min, m_kyloRenRandomAnimDurationInterval.max);
            int _randIdx = UnityEngine.Random.Range (0, Constants.KYLOREN_ANIM_STRUGGLE.Length);
            m_animController.PlayAnimation (Constants.KYLOREN_ANIM_STRUGGLE [_randIdx], 1f);
        }
    }

    private void RunThresholdTimer () {
        // Once the lerp is clamped to exactly 1, the thresholds stay at the max pair and the timer
        // stops.
        if (m_currentThresholdLerp == 1.0f) {
            // already max difficulty
            return;
        }

        // Each interval adds one step to the lerp. Example with the defaults: after the first 20 s
        // at 0.2, the thresholds become 28 and 54.
        if ((m_thresholdIncreaseTimer -= Time.deltaTime) <= 0) {
            m_thresholdIncreaseTimer = m_thresholdIncreaseInterval;

            m_currentThresholdLerp = Mathf.Clamp01 (m_currentThresholdLerp + m_thresholdLerpIncrease);
            m_currentPullThreshold = new FloatPair (
                Mathf.Lerp (m_minPullThreshold.min, m_maxPullTheshold.min, m_currentThresholdLerp),
                Mathf.Lerp (m_minPullThreshold.max, m_maxPullTheshold.max, m_currentThresholdLerp)
            );

            if (UIController.Instance) {
                // The UI bar takes a 0–1 fraction, so attention thresholds (0–100) are scaled by
                // 0.01. While Burrowed it shows the lower threshold, the one its win check uses.
                UIController.Instance.ToggleMindwaveBar (true,
                    (m_gameState == KyloRenGameState.Burrowed ? m_currentPullThreshold.min : m_currentPullThreshold.max) * 0.01f);
            }
        }
    }

    /// <summary>
    /// Second step of Kylo Ren's pull. High attention works for the player again at the slow rate
    /// for 1 s before his next tug.
    /// </summary>
    private void DoRandomPull1 () {
        m_randomPullMultiplier = 1.0f;
        m_posLerpRate = m_posLerpRange.min;
        Invoke ("DoRandomPull2", 1f);
    }

    /// <summary>
    /// Third step. Kylo Ren tugs again with the multiplier at -2 and the fast rate, for a random
    /// 0.5 to 1 s.
    /// </summary>
    private void DoRandomPull2 () {
        m_randomPullMultiplier = -m_randomPullFactor;
        m_posLerpRate = m_posLerpRange.max;
        Invoke ("DoRandomPull3", UnityEngine.Random.Range (m_randomPullDurationInterval.min, m_randomPullDurationInterval.max));
    }

    /// <summary>
    /// Last step. It restores the slow rate and the normal multiplier, and seeds a new countdown,
    /// which the MidAir code reads as positive and starts counting down again.
    /// </summary>
    private void DoRandomPull3 () {
        m_posLerpRate = m_posLerpRange.min;
        m_randomPullIntervalTimer = UnityEngine.Random.Range (m_randomPullInterval.min, m_randomPullInterval.max);
        m_randomPullMultiplier = 1.0f; // posatives
    }

    /// <summary>
    /// Invoked 19 s into the intro. It re-enables Update, moves Intro to Burrowed, and fades in the
    /// glow and the first animator layer over 3 s.
    /// </summary>
    private void StartGame () {
        enabled = true;
        m_snowController.SetIntensity (0.4f, 3, 6);
        NextState ();
        m_glow.Play ();
        // The glow starts at the neutral colour midpoint, matching the initial m_glowColorLerpVal
        // of 0.5.
        m_glow.startColor = Color32.Lerp (m_playerGlowColor, m_enemyGlowColor, 0.5f); // 0 - 1
        // The first animator layer's weight rises to 0.5. The Win and Lose tweens later fade it
        // from 0.5 to 0.
        TweenCustom.Add (m_glow.gameObject, 0.0f, 1.0f, 3.0f, (float val) => {
            m_animController.SetLayerWeight (1, val * 0.5f);
            m_glow.emissionRate = Mathf.Lerp (m_glowEmissionRateBounds.min, m_glowEmissionRateBounds.max, val);
            m_glow.startSize = Mathf.Lerp (m_glowStartSizeBounds.min, m_glowStartSizeBounds.max, val);
        }, () => {
        });
    }

    private void KyloRenIntroLine () {
        SoundManager.instance.PlayGameplayClipAtName ("KyloRen_Voice2", 0, 1.0f);
    }

    /// <summary>
    /// Invoked at 17 s, before Burrowed begins, so the bar already shows the Burrowed target: the
    /// lower threshold times 0.01, for example 25 gives 0.25.
    /// </summary>
    private void InitUIAndAnim () {
        DoRandomKyloRenRightArmAnim ();
        if (UIController.Instance) {
            UIController.Instance.ToggleMindwaveBar (true,
                m_currentPullThreshold.min * 0.01f);
        }
    }

    /// <summary>
    /// Lifts the saber from its current position to the mid-air target over
    /// m_groundToMidairDuration. Its completion alone moves the game into MidAir.
    /// </summary>
    private void DoGroundToMidairLightsaberAnim () {
        Vector3 _initPos = m_tLightsaber.position;
        TweenCustom.Add (gameObject, 0.0f, 1.0f, m_groundToMidairDuration, (float val) => {
            m_tLightsaber.position = Vector3.Lerp (_initPos, m_tMidAirTarget.position, val);
        }, () => {
            // From MidAir on, the bar shows the upper threshold, the level the player must hold to
            // pull the saber toward them.
            if (UIController.Instance) {
                UIController.Instance.ToggleMindwaveBar (true,
                    m_currentPullThreshold.max * 0.01f);
            }

            m_gameState = KyloRenGameState.MidAir;
        });
    }

    /// <summary>
    /// Scheduled 12 s after Win. Only this path records the win in GameData, and it passes true to
    /// EndOfGame where LoseGame passes false.
    /// </summary>
    private void WinGame () {
        GameData.instance.WonMinigame (Minigames.KyloRen);
        UIController.Instance.FadeScreenToColor (Color.clear, 2.0f, 4.0f);
        UIController.Instance.FadeTextInOut (4.0f, 0.0f);
        GameData.instance.currentMinigame = Minigames.KyloRen;
        MainScreenController.Instance.EndOfGame (Minigames.KyloRen, Minigames.KyloRen, true, true);
    }

    /// <summary>
    /// Scheduled 12 s after Lose. UIController.Instance is used without a check here, because Lose
    /// schedules this only when an instance exists.
    /// </summary>
    private void LoseGame () {
        UIController.Instance.FadeScreenToColor (Color.clear, 2.0f, 4.0f);
        UIController.Instance.FadeTextInOut (4.0f, 0.0f);
        GameData.instance.currentMinigame = Minigames.KyloRen;
        MainScreenController.Instance.EndOfGame (Minigames.KyloRen, Minigames.KyloRen, false, true);
    }

    /// <summary>
    /// Eases the three holo cameras into the mid-air layout over the same duration as the saber's
    /// lift, and ramps the zoom rate. The flag makes later calls return at once.
    /// </summary>
    private void SetCamerasToMidAirLocation () {
        if (m_hasCamerasSetToMidAir) {
            return;
        }
        m_hasCamerasSetToMidAir = true;

        Transform _tFrontCam = m_camerasController.GetFrontCamera ().transform;
        Transform _tRightCam = m_camerasController.GetRightCamera ().transform;
        Transform _tLeftCam = m_camerasController.GetLeftCamera ().transform;

        Quaternion _initFrontLocRot = _tFrontCam.localRotation;
        Quaternion _initLeftLocRot = _tLeftCam.localRotation;
        Quaternion _initRightLocRot = _tRightCam.localRotation;

        Vector3 _initFrontLocPos = _tFrontCam.localPosition;

        // Only the y components of these targets are read by the tween below.
        Vector3 _targetLeftPos = m_initLeftHoloLocPos;
        _targetLeftPos.x = -44.3f;
        Vector3 _targetRightPos = m_initRightHoloLocPos;
        _targetRightPos.x = 44.3f;

        TweenCustom.Add (m_camerasController.GetRootCameraTransform ().gameObject, 0.0f, 1.0f, m_groundToMidairDuration, (float val) => {
            _tLeftCam.localRotation = Quaternion.Lerp (_initLeftLocRot, Quaternion.Euler (m_initLeftHoloEuler), val);
            _tRightCam.localRotation = Quaternion.Lerp (_initRightLocRot, Quaternion.Euler (m_initRightHoloEuler), val);
            _tFrontCam.localRotation = Quaternion.Lerp (_initFrontLocRot, Quaternion.Euler (m_initFrontHoloEuler), val);

            // The y is blended from each camera's current y, read anew every step, toward the
            // target, so the move speeds up and lands exactly on the target when val reaches 1.
            var _leftPos = _tLeftCam.localPosition;
            var _rightPos = _tRightCam.localPosition;
            _leftPos.y = Mathf.Lerp (_leftPos.y, _targetLeftPos.y, val);
            _rightPos.y = Mathf.Lerp (_rightPos.y, _targetRightPos.y, val);
            _tLeftCam.localPosition = _leftPos;
            _tRightCam.localPosition = _rightPos;

            _tFrontCam.localPosition = Vector3.Lerp (_initFrontLocPos, m_initFrontHoloLocPos, val);

            HoloMirrorCombiner.instance.FollowPosition (m_tLightsaber.position, 2.0f, val);
            // The exponential ease keeps the zoom slow at first and fast at the end. Example: the
            // rate goes from 0.3 toward 3 and is about 1.65 at the midpoint.
            m_currentZoomLerpRate = Mathf.Lerp (m_zoomLerpRateBounds.min, m_zoomLerpRateBounds.max, GGEaseFunctions.ExponentialEaseInOut (val));
        }, () => {
        }, true);
    }

    /// <summary>
    /// Moves the root camera a fraction of the way toward the saber plus the offset each frame.
    /// Example: at rate 3 and 60 fps it covers about 5 percent of the remaining distance per frame.
    /// </summary>
    private void MoveCameraToLightsaber () {
        Transform _tRootCam = m_camerasController.GetRootCameraTransform ();
        _tRootCam.position = Vector3.Lerp (_tRootCam.position, m_tLightsaber.position + m_cameraOffset, Time.deltaTime * m_currentZoomLerpRate);
    }

    /// <summary>
    /// Clearing both timers here means a new state never inherits progress from the previous one.
    /// </summary>
    private void NextState () {
        m_gameState = (KyloRenGameState)(m_gameState + 1);
        m_loseTimer = 0;
        m_goalTimer = 0;
    }

    /// <summary>
    /// Lights the player's blade and starts its hum. The trailing 2 on the looping clip matches the
    /// source number StopLightsaberHum stops.
    /// </summary>
    private void StartPlayerLightsaberParticle () {
        m_particlesLightsaber.CreateParticles ();
        m_particlesLightsaber.Ignition (true);
        SoundManager.instance.PlayGameplayClipAtIndex (2, 0, 1.0f, 1.0f, false, 0);
        SoundManager.instance.PlayGameplayClipAtIndex (3, 1.0f, 1.0f, 1.0f, true, 2);
    }

    /// <summary>
    /// Stops the player's blade hum, which was started on alternate source 2.
    /// </summary>
    private void StopLightsaberHum () {
        SoundManager.instance.StopSFXAlternateSource (2);
    }

    /// <summary>
    /// Ignites the first Kylo Ren blade effect and starts its one-shot and looping sounds. The loop
    /// runs on source 1.
    /// </summary>
    private void StartKyloRenLightsaberMidParticle () {
        m_particlesKyloRenLightsaber [0].Ignition (true);
        SoundManager.instance.PlayGameplayClipAtIndex (0, 0, 1.0f, 1.0f, false, 0);
        SoundManager.instance.PlayGameplayClipAtIndex (1, 1.0f, 1.0f, 1.0f, true, 1);
    }

    /// <summary>
    /// Ignites the blade effects at indices 1 and 2, so m_particlesKyloRenLightsaber needs at least
    /// three entries.
    /// </summary>
    private void StartKyloRenLightsaberSideParticles () {
        m_particlesKyloRenLightsaber [1].Ignition (true);
        m_particlesKyloRenLightsaber [2].Ignition (true);
    }

    /// <summary>
    /// Sets a random pose for the first rotation pivot and the second z pivot whenever m_shakeTimer
    /// is 0 or less. With the defaults of 40 and 3, an input of 0 gives an x range of 37 to 40
    /// degrees, 0.5 gives -0.75 to 1.5, and 1 gives -40 to -37. The z roll is ±4 times the input.
    /// </summary>
    private void DoShake (float attentionPercent, float overridePlayerStrength = 1, float overrideEnemyStrength = 1) {
        if (m_shakeTimer <= 0.0f) {
            m_tLightsaberRotPivot1.localEulerAngles = new Vector3 (
                UnityEngine.Random.Range (
                    Mathf.Lerp (
                        m_maxShakeAngle - m_initialShake * (1.0f - attentionPercent),
                        -m_maxShakeAngle,
                        attentionPercent
                    ) * overridePlayerStrength,
                    (m_maxShakeAngle - (m_maxShakeAngle * 2 - m_shakeRange) * attentionPercent) * overrideEnemyStrength
                ),
                0,
                UnityEngine.Random.Range (-4.0f, 4.0f) * attentionPercent
            );
            // Adds a small random jitter along z, within ±m_zRandomShake scaled by the two
            // strength values.
            m_tLightsaberZPivot2.localPosition = new Vector3 (
                0f,
                0f,
                UnityEngine.Random.Range (
                    -m_zRandomShake * overridePlayerStrength,
                    m_zRandomShake * overrideEnemyStrength
                )
            );
        }
    }

    /// <summary>
    /// Uses the same x and z angle ranges as DoShake but drives the second rotation pivot, and adds
    /// no z jitter. MidAir calls both methods, so the two angles combine.
    /// </summary>
    private void DoIdleShake (float attentionPercent, float overridePlayerStrength = 1, float overrideEnemyStrength = 1) {
        if (m_shakeTimer <= 0.0f) {
            m_tLightsaberRotPivot2.localEulerAngles = new Vector3 (
                UnityEngine.Random.Range (
                    Mathf.Lerp (
                        m_maxShakeAngle - m_initialShake * (1.0f - attentionPercent),
                        -m_maxShakeAngle,
                        attentionPercent
                    ) * overridePlayerStrength,
                    (m_maxShakeAngle - (m_maxShakeAngle * 2 - m_shakeRange) * attentionPercent) * overrideEnemyStrength
                ),
                0,
                UnityEngine.Random.Range (-4.0f, 4.0f) * attentionPercent
            );
        }
    }

    /// <summary>
    /// Stops the glow and plays a short recoil along the pull direction. When it ends it starts the
    /// rotation chain, the position tween and the win camera outro together.
    /// </summary>
    private void CatchLightsaberAnimation (Vector3 _pullDir) {
        m_glow.Stop ();
        Vector3 _initPos = m_tLightsaber.position;
        Vector3 _targetPos = _initPos + _pullDir * m_catchRecoil;
        TweenCustom.Add (gameObject, 0.0f, 1.0f, m_catchDuration, (float val) => {
            // Vector3.Lerp clamps t to the range 0 to 1. Over the first half of the tween the
            // saber goes out by m_catchRecoil and back, peaking at a quarter. In the second half,
            // where the sine is negative, it stays at the start. With the default 0.5 s the peak
            // comes at 0.125 s.
            m_tLightsaber.position = Vector3.Lerp (_initPos, _targetPos, Mathf.Sin (val * TWO_PI));
        }, () => {
            OutroLightsaberAnimation1 ();
            OutroLightsaberPosAnimation1 ();
            OutroCameraBehavior (true);
        });
    }

    // rotate towards left
    private void OutroLightsaberAnimation1 () {
        // First roll: 0.525 s with an ease-in from the current local rotation to a fixed pose.
        // When it ends, the second roll starts.
        Quaternion _initLocRot = m_tLightsaber.localRotation;
        Vector3 _targetEuler = new Vector3 (352.4125f, 193.4402f, 118.5674f);
        TweenCustom.Add (gameObject, 0.0f, 1.0f, m_rollDuration * 0.7f, (float val) => {
            m_tLightsaber.localRotation = Quaternion.Lerp (_initLocRot, Quaternion.Euler (_targetEuler), val);
        }, GGEaseFunctions.QuadraticEaseIn, () => {
            // Reset local eulers to 0 and repeat to negate rotational build up.
            m_tLightsaberZPivot1.parent = null;
            // Zeroing the local angles while the z pivot is detached leaves the pivot and its
            // children where they are in the world, so the next tween starts from a zero local
            // rotation.
            m_tLightsaber.localEulerAngles = Vector3.zero;
            m_tLightsaberZPivot1.parent = m_tLightsaber;
            OutroLightsaberAnimation2 ();
        }, true);
    }

    // rotate so it faces player
    private void OutroLightsaberAnimation2 () {
        Quaternion _initLocRot = m_tLightsaber.localRotation;
        Vector3 _targetEuler = new Vector3 (343.145f, 211.9694f, 86.1824f);
        Quaternion _targetLocRot = Quaternion.Euler (_targetEuler);
        // Blends the local quaternion components one by one, with y and z eased differently from
        // x and w, over 60% of the roll duration, and normalizes the blend.
        TweenCustom.Add (gameObject, 0.0f, 1.0f, m_rollDuration * 0.6f, (float val) => {
            // A component-wise blend of two unit quaternions usually does not have unit length, so
            // it is normalized before being used as a rotation.
            m_tLightsaber.localRotation = Quaternion.Normalize (new Quaternion (
                Mathf.Lerp (_initLocRot.x, _targetLocRot.x, val),
                Mathf.Lerp (_initLocRot.y, _targetLocRot.y, GGEaseFunctions.QuadraticEaseOut (val)),
                Mathf.Lerp (_initLocRot.z, _targetLocRot.z, GGEaseFunctions.QuadraticEaseOut (val)),
                Mathf.Lerp (_initLocRot.w, _targetLocRot.w, val)
            ));
        }, GGEaseFunctions.Linear, () => {
        }, true);
    }

    /// <summary>
    /// Moves the saber from its position at the end of the recoil to the second player goal over
    /// 0.975 s, while the two rolls run. When it ends, the blade lights after 0.5 s and the hum
    /// stops 8 s later.
    /// </summary>
    private void OutroLightsaberPosAnimation1 () {
        Vector3 _initPos = m_tLightsaber.position;
        TweenCustom.Add (gameObject, 0.0f, 1.0f, 1.3f * m_rollDuration, (float val) => {
            m_tLightsaber.position = Vector3.Lerp (_initPos, m_tGoalPlayer2.position, val);
        }, GGEaseFunctions.QuadraticEaseIn, () => {
            Invoke ("StartPlayerLightsaberParticle", 0.5f);
            Invoke ("StopLightsaberHum", 8);
        }, true);
    }

    /// <summary>
    /// Exists because Invoke can only call a method by name with no arguments.
    /// </summary>
    private void CallLoseOutroCameraBehaviour () {
        OutroCameraBehavior (false);
    }

    /// <summary>
    /// Moves the root camera to the win or lose outro position and spreads the side cameras along
    /// their local x. The win version uses a linear ease over m_rollDuration, the lose version an
    /// in-out ease over 5 s.
    /// </summary>
    private void OutroCameraBehavior (bool isWin) {
        Transform _tRootCam = m_camerasController.GetRootCameraTransform ();

        Vector3 _initPos = _tRootCam.position;
        Vector3 _targetPos = isWin ? m_tWinOutroRootCameraPos.position : m_tLoseOutroRootCameraPos.position;

        Transform _tLeftCam = m_camerasController.GetLeftCamera ().transform;
        Transform _tRightCam = m_camerasController.GetRightCamera ().transform;

        Vector3 _initLeftCamLocPos = _tLeftCam.localPosition;
        Vector3 _initRightCamLocPos = _tRightCam.localPosition;

        float _initLeftCamLocXPos = _tLeftCam.localPosition.x;
        float _initRightCamLocXPos = _tRightCam.localPosition.x;

        // The ease is chosen here and passed to the tween below.
        System.Func<float, float> ease = isWin ? new System.Func<float, float> (GGEaseFunctions.Linear) : new System.Func<float, float> (GGEaseFunctions.QuadraticEaseInOut);
        TweenCustom.Add (gameObject, 0.0f, 1.0f, isWin ? m_rollDuration : 5f, (float val) => {
            _tRootCam.position = Vector3.Lerp (_initPos, _targetPos, val);

            Vector3 _leftPos = _tLeftCam.localPosition;
            Vector3 _rightPos = _tRightCam.localPosition;
            // In the win branch the cameras spread to the x targets stored in Start, 15 units
            // beyond their first positions, and keep the y and z they had at this step.
            if (isWin) {
                _leftPos = new Vector3 (Mathf.Lerp (_initLeftCamLocPos.x, m_targetLeftCameraXLocPosOnWin, val),
                    _leftPos.y, _leftPos.z);
                _rightPos = new Vector3 (Mathf.Lerp (_initRightCamLocPos.x, m_targetRightCameraXLocPosOnWin, val),
                    _rightPos.y, _rightPos.z);
                _tLeftCam.localPosition = _leftPos;
                _tRightCam.localPosition = _rightPos;
                HoloMirrorCombiner.instance.FollowPosition (m_tLightsaber.position, 0);
            } else {
                // In the lose branch the cameras spread symmetrically to a fixed local x of
                // ±90.469.
                _leftPos = new Vector3 (Mathf.Lerp (_initLeftCamLocXPos, -90.469f, val),
                    _leftPos.y, _leftPos.z);
                _rightPos = new Vector3 (Mathf.Lerp (_initRightCamLocXPos, 90.469f, val),
                    _rightPos.y, _rightPos.z);
                HoloMirrorCombiner.instance.FollowPosition (m_tLightsaber.position, 0, val);

                // y and z are read again after FollowPosition, so this branch sets only x and
                // keeps whatever y and z the cameras have at that moment.
                Vector3 _rightLocPos = _tRightCam.localPosition;
                _tRightCam.localPosition = new Vector3 (_rightPos.x, _rightLocPos.y, _rightLocPos.z);

                Vector3 _leftLocPos = _tLeftCam.localPosition;
                _tLeftCam.localPosition = new Vector3 (_leftPos.x, _leftLocPos.y, _leftLocPos.z);
            }
        }, ease, () => {
        }, false);
    }
}
