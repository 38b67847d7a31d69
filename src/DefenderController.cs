/*
 * Runs the player-side defender in a duel in two phases. In the force phase, VaderGameController
 * calls Deflect or Return through the callbacks that SetActions registers. Each call scans every
 * cached ForceObject heading for m_tForcePosition: with force held it slows the object, holds it
 * in a jitter and then pushes it away or back toward the Vader transform, and an object that gets
 * past the force point costs health. In the lightsaber phase, changeClashState starts paired move
 * and rotate coroutines toward preset poses, and Update adds per-state idle motion. Start needs
 * ObjectsController.Instance and VaderGameController.Instance to exist already.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenderController : MonoBehaviour
{
    /// <summary>
    /// Distance from m_tForcePosition within which Deflect and Return can catch a thrown object.
    /// </summary>
    public float m_radius = 18;
    /// <summary>
    /// Assigned at the end of Start, after the callbacks are registered, so it is null before this
    /// component has started.
    /// </summary>
    public static DefenderController Instance;
    /// <summary>
    /// Cached once in Start, and m_length is set from it there, so the scans cover only the objects
    /// returned at that moment.
    /// </summary>
    private ForceObject[] m_forceObjects;
    private Transform m_t;
    private Transform m_tVader;
    public Transform m_tLightSaber;
    public Transform m_tForcePosition;

    public ParticlesLightsaber m_lightsaberBlade;
    private float m_damageTimer;
    private float m_prevDamageTimer;
    private int m_length;
    /// <summary>
    /// Health runs from 0 to m_maxHealth. GetDamage subtracts m_damage per hit, so with the
    /// defaults five hits take 100 down to 0.
    /// </summary>
    private const int m_maxHealth = 100;
    private int m_currentHealth = 100;
    public int m_damage = 20;

    /// <summary>
    /// Guards EnableLightsaber so that the blade is shown and ignited only once.
    /// </summary>
    private bool m_bLightsaberIsEnabled;

    /// <summary>
    /// Pose pair for StartClash: a won clash targets m_endPos/m_fullRot, and a lost one targets the
    /// initial local position and rotation.
    /// </summary>
    private Vector3 m_initPos;
    private Vector3 m_endPos;
    private Vector3 m_targetPos;

    /// <summary>
    /// Preset saber poses for the clash states. Positions are local to the saber's parent (they are
    /// applied through localPosition), while the matching rotations below are world rotations (they
    /// are applied through rotation).
    /// </summary>
    private Vector3 m_restingPos;
    private Vector3 m_clashingPos;
    private Vector3 m_clashingPosB;
    private Vector3 m_clashingPosC;
    private Vector3 m_pushPos;
    private Vector3 m_clashWinPos;
    private Vector3 m_clashLosePos;
    private Vector3 m_vulnerablePos;

    private Quaternion m_restingRot;
    private Quaternion m_clashingRot;
    private Quaternion m_clashingRotB;
    private Quaternion m_clashingRotC;
    private Quaternion m_pushRot;
    private Quaternion m_clashWinRot;
    private Quaternion m_clashLoseRot;
    private Quaternion m_vulnerableRot;

    /// <summary>
    /// Parallel arrays in which the same index gives a matching position and rotation, so a
    /// CLASHING pose is picked with a single random index.
    /// </summary>
    private Vector3[] m_clashingPositions;
    private Quaternion[] m_clashingRotations;



    private bool m_bIsResting = true;
    private bool m_bIsClashing;
    private bool m_bIsPushing;
    private bool m_bHasWonClash;
    /// <summary>
    /// Set by PreLightsaber so that the delayed activation is scheduled only once. Nothing shown
    /// here clears it.
    /// </summary>
    private bool m_bLightsaberOn;

    private Vector3 m_previousPos;
    private Quaternion m_previousRot;
    private float m_timer;
    private Quaternion m_initRot;
    private Quaternion m_fullRot;
    private Quaternion m_targetRot;
    private bool m_bClashHasStarted;
    /// <summary>
    /// Set through the SetUseForce callback. While true, objects in range are caught and held; once
    /// it turns false, an object that was being slowed is dropped.
    /// </summary>
    private bool m_bUseForce;

    [SerializeField]
    private Xft.XWeaponTrail m_weaponTrail;
    /// <summary>
    /// Seconds a nearly stopped object has been held, built up from Time.deltaTime on each call.
    /// One counter is shared by all objects and by both Deflect and Return, and it goes back to 0
    /// when a held object is launched.
    /// </summary>
    private float m_boxDeflectDelay;




    /// <summary>
    /// Clash state that lightsaberBehavior switches on. It changes only through changeClashState,
    /// while the game is in the Lightsaber state.
    /// </summary>
    private DefenderClashState m_defenderClashState;
    private float m_lightsaberShakeDelayTimer;
    /// <summary>
    /// Shake begins once m_lightsaberShakeDelayTimer reaches this value, which Start sets to 0.5 s.
    /// changeClashState resets the timer.
    /// </summary>
    private float m_lightsaberShakeDelay;

    void Start()
    {
        m_lightsaberShakeDelayTimer = 0;
        m_lightsaberShakeDelay = 0.5f;
        // Depends on ObjectsController having built its list before this Start runs.
        m_forceObjects = ObjectsController.Instance.GetForceObjects();
        m_t = transform;
        // Requires a scene object named "Vader". If Find returns null, reading .transform throws.
        m_tVader = GameObject.Find("Vader").transform;
        m_currentHealth = m_maxHealth;
        m_length = m_forceObjects.Length;
        // The initial pose is captured from the saber's editor placement: local position here and
        // world rotation below.
        m_initPos = m_tLightSaber.localPosition;
        m_targetPos = m_initPos;
        m_endPos = new Vector3(-3.03f, -1.45f, 15.92f);

        m_initRot = m_tLightSaber.rotation;
        m_fullRot = Quaternion.Euler(new Vector3(4.52f, 343.22f, 284.01f));
        m_targetRot = m_initRot;



        m_restingPos = m_tLightSaber.localPosition;
        m_clashingPos = new Vector3(-2.93f, -4.29f, 21.84f);
        m_clashingPosB = new Vector3(-2.07f, -4.78f, 21.2f);
        m_clashingPosC = new Vector3(0.82f, -3.76f, 20.44f);
        m_pushPos = new Vector3(-2.89f, -4.31f, 22.75f);
        m_clashWinPos = new Vector3(-1.69f, -3.99f, 24.65f);
        m_clashLosePos = new Vector3(-3.07f, -4.28f, 21.65f);
        m_vulnerablePos = new Vector3(-3.08f, -3.98f, 21.67f);

        m_restingRot = m_tLightSaber.rotation;
        m_clashingRot = Quaternion.Euler(new Vector3(68.04f, 353.4f, 304.23f));
        m_clashingRotB = Quaternion.Euler(new Vector3(45.65f, 334.44f, 323.62f));
        m_clashingRotC = Quaternion.Euler(new Vector3(13.27f, 70.05f, 84.73f));
        m_pushRot = Quaternion.Euler(new Vector3(71.98f, 1.16f, 304.93f));
        m_clashWinRot = Quaternion.Euler(new Vector3(18.78f, 81.67f, 52.32f));
        m_clashLoseRot = Quaternion.Euler(new Vector3(58.25f, 319.57f, 225.62f));
        m_vulnerableRot = Quaternion.Euler(new Vector3(60.85f, 31.19f, 306.75f));


        m_previousPos = m_restingPos;
        m_previousRot = m_restingRot;

        m_clashingPositions = new Vector3[] { m_clashingPos, m_clashingPosB, m_clashingPosC };
        m_clashingRotations = new Quaternion[] { m_clashingRot, m_clashingRotB, m_clashingRotC };



        // Callbacks are registered before Instance is published.
        SetActions();
        Instance = this;


        int lightsaberColor = GameData.instance.GetLightsaberColor();
        // A stored colour of 0 is replaced by 1 for the blade material, so index 0 never reaches
        // SetMaterial. For example, 0 becomes 1 and 3 stays 3.
        m_lightsaberBlade.SetMaterial((ParticlesLightsaber.BladeColor)(lightsaberColor != 0 ? lightsaberColor : 1));

        m_lightsaberBlade.CreateParticles();

        // The trail indexes CRYSTAL_COLORS with the raw stored value, without the 0-to-1
        // substitution used for the blade.
        m_weaponTrail.MyColor = Constants.CRYSTAL_COLORS[GameData.instance.GetLightsaberColor()];
        // The trail starts off, and StartClash turns it on.
        m_weaponTrail.Deactivate();

        m_defenderClashState = DefenderClashState.REST;
    }



    /// <summary>
    /// Hands each reaction method to VaderGameController, which then decides when each one runs.
    /// </summary>
    void SetActions()
    {
        VaderGameController.Instance.SetSetSuccess(SetUseForce);
        VaderGameController.Instance.SetDeflect(Deflect);
        VaderGameController.Instance.SetReturn(Return);
        VaderGameController.Instance.SetPreLightsaber(PreLightsaber);
        VaderGameController.Instance.SetLightsaber(Lightsaber);
        VaderGameController.Instance.SetWin(Win);
        VaderGameController.Instance.SetLose(Lose);
        VaderGameController.Instance.SetTransitionToLightsaber(TransitionToLightsaber);
    }

    public void SetUseForce(bool p_bUseForce)
    {
        m_bUseForce = p_bUseForce;
    }

    void TransitionToLightsaber()
    {
        m_timer = 0;

    }

    /// <summary>
    /// Per-call scan for the deflect phase. Each object in range is either slowed, held and thrown
    /// sideways, or released early. An object that has passed the force point deals damage once.
    /// </summary>
    void Deflect()
    {


        for (int i = 0; i < m_length; i++)
        {
            // Compares the direction from the object to the force point with the direction stored
            // at throw time. Example: thrown from (0,0,10) with stored direction (0,0,-10). At
            // (0,0,4) the direction is (0,0,-4) and the dot is 40, so the object is still
            // approaching. At (0,0,-1) the direction is (0,0,1) and the dot is -10, so it has
            // passed.
            Vector3 l_dirToTarget3D = m_forceObjects[i].GetDirToTarget(m_tForcePosition.position);
            float l_dot = Vector3.Dot(l_dirToTarget3D, m_forceObjects[i].GetCurrentDir());
           
            if (l_dot >= 0f)
            {
                // Only objects that are in flight and not yet deflected can be caught.
                if (!m_forceObjects[i].IsDeflected() && m_forceObjects[i].IsThrown() )
                {
                    if (Vector3.Distance(m_forceObjects[i].GetPosition(), m_tForcePosition.position) <= m_radius)
                    {
                        if(m_bUseForce)
                        {
                            
                          
                            m_forceObjects[i].playForceEffect();

                            

                            // Once the object is nearly stopped (speed of 1 or less), it is held.
                            // Each axis gets a push and an opposite push drawn independently from
                            // the same range, so they almost cancel and leave a small random
                            // jitter. Rotation is frozen while this happens.
                            if (m_forceObjects[i].GetVelocity().magnitude <= 1f && !m_forceObjects[i].IsHit ())
                            {
                                // The hold lasts until about 1.75 s of deltaTime has built up
                                // across calls.
                                if (m_boxDeflectDelay < 1.75f)
                                {
                                    m_forceObjects[i].toggleEnableRotation(false);
                                    m_forceObjects[i].AddForce(Vector3.forward * Random.Range(550f, 600f));
                                    m_forceObjects[i].AddForce(Vector3.forward * Random.Range(550f, 600f) * -1f);
                                    m_forceObjects[i].AddForce(Vector3.up * Random.Range(90f, 120f));
                                    m_forceObjects[i].AddForce(Vector3.up * Random.Range(90f, 120f) * -1f);
                                    m_forceObjects[i].AddForce(Vector3.right * Random.Range(550f, 600f));
                                    m_forceObjects[i].AddForce(Vector3.right * Random.Range(550f, 600f) * -1f);
                                    m_boxDeflectDelay += Time.deltaTime;
                                }
                                else
                                {
                                    m_forceObjects[i].stopForceEffect();
                                    m_forceObjects[i].toggleEnableRotation(true);


                                    if (!m_forceObjects[i].IsDeflected())
                                    {
                                        VaderController.Instance.triggerDeflect();
                                    }

                                    m_boxDeflectDelay = 0;

                                    m_forceObjects[i].SetUseGravity(true);
                                    // Launches the object sideways, away from its side (a left
                                    // object goes along -right), with a downward part: for example
                                    // -right*800 - up*150. AddForce then clamps the speed to the
                                    // object's terminal velocity.
                                    Vector3 l_dir = m_forceObjects[i].IsLeft() ? -m_t.right : m_t.right;
                                    m_forceObjects[i].AddForce(l_dir * 800f - m_t.up * 150f);
                                    // SetIsDeflected also starts the object's delayed fade and
                                    // reset.
                                    m_forceObjects[i].SetIsDeflected(true);
                                    VaderGameController.Instance.IncrementDeflection();
                                    
                                    
                                    
                                    
                                }

                            }

                            else if (!m_forceObjects[i].IsDeflected() && !m_forceObjects[i].IsHit () )
                            {
                                m_forceObjects[i].SetIsDeflecting(true);
                                m_forceObjects[i].SetUseGravity(false);
                                m_forceObjects[i].SetRelativVelocity(0.45f);
                            }
                        }

                        else if(!m_bUseForce && m_forceObjects[i].IsDeflecting() && !m_forceObjects[i].IsDeflected() && !m_forceObjects[i].IsHit ())
                        {

                            m_forceObjects[i].stopForceEffect();
                            m_forceObjects[i].SetUseGravity(true);
                            m_forceObjects[i].SetRelativVelocity(0F);
                            m_forceObjects[i].SetIsDeflected(true);
                            VaderGameController.Instance.IncrementDeflection();
                            VaderController.Instance.quickResetDeflectReturn();
                        }
                    }
                }                   
            }
            else
            {
                
                // IsHit is set after the damage, so an object that has passed the point deals
                // damage only once per flight.
                if (!m_forceObjects[i].IsHit() && !m_forceObjects[i].IsDeflected())
                {
                    VaderController.Instance.returnToIdle();
                    GetDamage();
                    m_forceObjects[i].SetUseGravity(true);
                    m_forceObjects[i].SetIsHit(true);

                }

                // Called on every call while the object is past the point. ResetPosition returns
                // early while a reset is already running.
                m_forceObjects[i].ResetPosition();
            }
        }
    }







    /// <summary>
    /// Same catch-and-hold flow as Deflect, with a longer hold (2.25 s). The launch sends the
    /// object back toward a point 2 units right of the Vader transform, and this method never calls
    /// IncrementDeflection.
    /// </summary>
    void Return()
    {

        for (int i = 0; i < m_length; i++)
        {
            Vector3 l_dirToTarget3D = m_forceObjects[i].GetDirToTarget(m_tForcePosition.position);
            float l_dot = Vector3.Dot(l_dirToTarget3D, m_forceObjects[i].GetCurrentDir());

            if (l_dot >= 0f)
            {
                if (!m_forceObjects[i].IsDeflected() && m_forceObjects[i].IsThrown())
                {
                    if (Vector3.Distance(m_forceObjects[i].GetPosition(), m_tForcePosition.position) <= m_radius)
                    {
                        if (m_bUseForce)
                        {
                            m_forceObjects[i].playForceEffect();



                            if (m_forceObjects[i].GetVelocity().magnitude <= 1f && !m_forceObjects[i].IsHit())
                            {
                                if (m_boxDeflectDelay < 2.25f)
                                {
                                    m_forceObjects[i].toggleEnableRotation(false);
                                    m_forceObjects[i].AddForce(Vector3.forward * Random.Range(550f, 600f));
                                    m_forceObjects[i].AddForce(Vector3.forward * Random.Range(550f, 600f) * -1f);
                                    m_forceObjects[i].AddForce(Vector3.up * Random.Range(90f, 120f));
                                    m_forceObjects[i].AddForce(Vector3.up * Random.Range(90f, 120f) * -1f);
                                    m_forceObjects[i].AddForce(Vector3.right * Random.Range(550f, 600f));
                                    m_forceObjects[i].AddForce(Vector3.right * Random.Range(550f, 600f) * -1f);
                                    m_boxDeflectDelay += Time.deltaTime;
                                }
                                else
                                {
                                    m_forceObjects[i].stopForceEffect();
                                    m_forceObjects[i].toggleEnableRotation(true);



                                    m_boxDeflectDelay = 0;

                                    m_forceObjects[i].SetUseGravity(true);
                                    Vector3 l_targetPos = m_tVader.position + Vector3.right * 2;
                                    Vector3 l_dir = (l_targetPos - m_forceObjects[i].GetPosition()).normalized;
                                    // An impulse along the unit direction plus a small upward
                                    // term. AddForce clamps the resulting velocity to the object's
                                    // terminal velocity, which sets the actual launch speed.
                                    m_forceObjects[i].AddForce(l_dir * 150f + Vector3.up * 2, ForceMode.Impulse);

                                    
                                    
                                    m_forceObjects[i].SetIsDeflected(true);
                                   
                                    // The clip plays only if alternate source 2 is free, so
                                    // back-to-back launches do not restart it.
                                    if (!SoundManager.instance.IsSFXAlternateSourceBusy(2))
                                    {
                                        SoundManager.instance.PlayGameplayClipAtIndex(3, 0f, 1.0f, 1.0f, false, 2, true);
                                    }
                                    

                                }

                            }

                            else if (!m_forceObjects[i].IsDeflected() && !m_forceObjects[i].IsHit())
                            {
                                m_forceObjects[i].SetIsDeflecting(true);
                                m_forceObjects[i].SetUseGravity(false);
                                m_forceObjects[i].SetRelativVelocity(0.45f);
                            }
                        }

                        else if (!m_bUseForce && m_forceObjects[i].IsDeflecting() && !m_forceObjects[i].IsDeflected() && !m_forceObjects[i].IsHit())
                        {

                            m_forceObjects[i].stopForceEffect();
                            m_forceObjects[i].SetUseGravity(true);
                            m_forceObjects[i].SetRelativVelocity(0F);
                            m_forceObjects[i].SetIsDeflected(true);
                            VaderController.Instance.quickResetDeflectReturn();
                        }
                    }
                }
            }
            else
            {

                if (!m_forceObjects[i].IsHit() && !m_forceObjects[i].IsDeflected())
                {
                    VaderController.Instance.returnToIdle();
                    GetDamage();
                    m_forceObjects[i].SetUseGravity(true);
                    m_forceObjects[i].SetIsHit(true);

                }

                m_forceObjects[i].ResetPosition();
            }
        }
    }





    /// <summary>
    /// The first call schedules activation 2 s later, and later calls return straight away because
    /// of m_bLightsaberOn.
    /// </summary>
    void PreLightsaber()
    {
        if (m_bLightsaberOn)
        {
            return;
        }
        m_bLightsaberOn = true;
        // Invoke finds the method by name, so renaming activateLightsaber silently stops the
        // activation.
        Invoke("activateLightsaber", 2f);
    }

    void activateLightsaber()
    {
        EnableLightsaber();
        SoundManager.instance.PlayGameplayClipAtIndex(4, 0f, 1.0f, 1.0f, false, 2, true);

    }
   

    void Lightsaber()
    {
      

    }

    void Win()
    {
        

    }

    void Lose()
    {
        
    }

    /// <summary>
    /// Shows a red vignette (alpha 140 of 255) for 0.1 s. If the coroutine is stopped early, the
    /// vignette is left on.
    /// </summary>
    IEnumerator PlayRedEffect()
    {
        UIController.Instance.SetVignetteColor(new Color32(255, 0, 0, 140));
        UIController.Instance.ToggleVignette(true);
        yield return new WaitForSeconds(0.1f);
        UIController.Instance.ToggleVignette(false);
    }

    /// <summary>
    /// Applies one hit. Health is clamped to the range [0, m_maxHealth]: for example, 20 - 20 = 0
    /// triggers Lose. At 0, each further hit calls Lose again.
    /// </summary>
    public void GetDamage()
    {

        m_currentHealth = Mathf.Clamp(m_currentHealth - m_damage, 0, m_maxHealth);
        UIController.Instance.SetHealth(m_currentHealth, m_maxHealth);

        if (m_currentHealth == 0)
        {
            VaderGameController.Instance.Lose();
        }



        HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 0.0f, 50.0f, 0.15f);

        // Relies on the declaration order of VaderGameState: only states declared before Win show
        // the red flash.
        if(VaderGameController.Instance.GetState()<VaderGameState.Win)
        {
            StartCoroutine(PlayRedEffect());
        }

        
    }

    public void EnableLightsaber()
    {

        if (m_bLightsaberIsEnabled)
        {
            return;
        }
        m_bLightsaberIsEnabled = true;
        m_tLightSaber.gameObject.SetActive(true);
        m_lightsaberBlade.Ignition(true);
    }

    /// <summary>
    /// Only turns on the trail and records the target pose. Nothing here moves the saber.
    /// </summary>
    public void StartClash(bool p_success)
    {
        m_weaponTrail.Activate();

        m_timer = 0;
        m_bClashHasStarted = true;
        if (p_success)
        {
            m_bHasWonClash = true;
            m_targetRot = m_fullRot;
            m_targetPos = m_endPos;
        }
        else
        {
            m_bHasWonClash = false;
            m_targetRot = m_initRot;
            m_targetPos = m_initPos;
        }
    }

    /// <summary>
    /// Outside the Lightsaber state it waits one frame and ends without moving. The lerp factor is
    /// elapsed/p_time, and Vector3.Lerp clamps it to 1. Example: with p_time 0.5 and 0.2 s frames,
    /// t goes 0.4, 0.8, then 1.2 (clamped), which lands exactly on the target before the loop
    /// exits.
    /// </summary>
    IEnumerator moveToPoint(Vector3 p_targetPosition, float p_time, bool p_ease = false)
    {
        if (VaderGameController.Instance.GetState() != VaderGameState.Lightsaber)
        {
            yield return null;
            yield break;
        }
        float elapsedTime = 0;
        Vector3 startingPosition = m_tLightSaber.localPosition;
        float easing = 0;

        while (elapsedTime <= p_time)
        {
            elapsedTime += Time.deltaTime;
           easing = p_ease ? GGEaseFunctions.QuadraticEaseInOut(elapsedTime / p_time) : elapsedTime / p_time;
            m_tLightSaber.localPosition = Vector3.Lerp(startingPosition, p_targetPosition, easing);
            yield return null;
        }
    }

    /// <summary>
    /// Same timing as moveToPoint but on the world rotation. Quaternion.Lerp also clamps t, so the
    /// last step reaches p_angle.
    /// </summary>
    IEnumerator rotateToAngle(Quaternion p_angle, float p_time)
    {
        if (VaderGameController.Instance.GetState() != VaderGameState.Lightsaber)
        {
            yield return null;
            yield break;
        }
        float elapsedTime = 0;
        Quaternion startingAngle = m_tLightSaber.rotation;

        while (elapsedTime <= p_time)
        {
            elapsedTime += Time.deltaTime;
            m_tLightSaber.rotation = Quaternion.Lerp(startingAngle, p_angle, elapsedTime / p_time);
            yield return null;
        }
    }

    /// <summary>
    /// Ignored outside the Lightsaber state, and in that case m_defenderClashState is not updated
    /// either. StopAllCoroutines ends every coroutine on this component, including any move, rotate
    /// or vignette coroutine still running.
    /// </summary>
    public void changeClashState(DefenderClashState p_newState)
    {

        if (VaderGameController.Instance.GetState() != VaderGameState.Lightsaber)
        {
            return;
        }
        StopAllCoroutines();

        // Restarting the delay means each new state waits 0.5 s before the shake begins.
        m_lightsaberShakeDelayTimer = 0;

        switch (p_newState)
        {
            
            case DefenderClashState.REST:
                StartCoroutine(moveToPoint(m_restingPos, .5f, true));
                StartCoroutine(rotateToAngle(m_restingRot, .5f));
                break;

            case DefenderClashState.CLASHING:
                // The integer Random.Range excludes its upper bound, so the index is 0, 1 or 2.
                int poseIndex = Random.Range(0, m_clashingPositions.Length);
                StartCoroutine(moveToPoint(m_clashingPositions[poseIndex], 0.5f, false));
                StartCoroutine(rotateToAngle(m_clashingRotations[poseIndex], .5f));
                break;

            case DefenderClashState.CLASH_LOSE:
                StartCoroutine(moveToPoint(m_clashLosePos, 0.2f, false));
                StartCoroutine(rotateToAngle(m_clashLoseRot, 0.2f));
                break;

            case DefenderClashState.CLASH_ATTACK:
                StartCoroutine(moveToPoint(m_pushPos, 0.5f, false));
                StartCoroutine(rotateToAngle(m_pushRot, .5f));
                break;

            case DefenderClashState.CLASH_WIN:
                StartCoroutine(moveToPoint(m_clashWinPos, 0.25f, false));
                StartCoroutine(rotateToAngle(m_clashWinRot, 0.25f));
                break;

            
           
        }

        // The state is stored even for a value that has no case, so lightsaberBehavior then uses
        // that value.
        m_defenderClashState = p_newState;
    }

    /// <summary>
    /// Adds to the current local position rather than setting it, so the saber drifts by the
    /// running sum of these per-frame values, each at most 0.004.
    /// </summary>
    void sineWaveMovement()
    {
        float xFluctuations = Mathf.Sin(Time.time * 2.5f) * 0.004f;
        float yFluctuations = Mathf.Sin(Time.time * 2f) * 0.004f;
        
        m_tLightSaber.transform.localPosition += new Vector3(0, yFluctuations, 0);
    }

    /// <summary>
    /// Adds the same sine term, at most 0.4 degrees, to the current X and Z Euler angles on each
    /// call, so the rotation wobbles around wherever it already is.
    /// </summary>
    void lightsaberShake(float p_intensity)
    {
       Vector3 currRotation = m_tLightSaber.rotation.eulerAngles;
        float shakeX = (Mathf.Sin(Time.time * p_intensity) * 0.4f);
        float shakeZ = (Mathf.Sin(Time.time * p_intensity) * 0.4f);
        currRotation += new Vector3(shakeX, 0, shakeZ);
        m_tLightSaber.rotation = Quaternion.Euler(currRotation);
    }

    /// <summary>
    /// Each call stops all coroutines and starts a new pair from the current pose. Because REST
    /// calls this every frame, only the first step of each 0.5 s move runs before it is replaced.
    /// </summary>
    void toggleDefensive(bool p_defensive)
    {
        StopAllCoroutines();
        if(p_defensive)
        {
            StartCoroutine(moveToPoint(m_restingPos, 0.5f, true));
            StartCoroutine(rotateToAngle(m_restingRot, .5f));
        }
        else
        {
            StartCoroutine(moveToPoint(m_vulnerablePos, .5f, false));
            StartCoroutine(rotateToAngle(m_vulnerableRot,.5f));
        }
    }

    void lightsaberBehavior()
    {

        // Skips all idle motion while the game is paused.
        if (Time.timeScale == 0) return;
        switch (m_defenderClashState)
        {
            case DefenderClashState.REST:
                sineWaveMovement();
                // Attention at or above the threshold for the current difficulty keeps the saber
                // in the resting pose. Below the threshold, it moves to the vulnerable pose.
                if (ThinkGearData.Attention >= Constants.VADER_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()])
                {
                    toggleDefensive(true);
                }

                else
                {
                    toggleDefensive(false);
                }

                break;

            case DefenderClashState.CLASHING:
                if (m_lightsaberShakeDelayTimer >= m_lightsaberShakeDelay)
                {
                    lightsaberShake(40f);
                }

                else
                {
                    m_lightsaberShakeDelayTimer += Time.deltaTime;
                }
               
                break;

            // A lost clash gets no idle motion, so the saber stays where the move coroutine left
            // it.
            case DefenderClashState.CLASH_LOSE:
                break;

            case DefenderClashState.CLASH_ATTACK:
                sineWaveMovement();
                break;

            case DefenderClashState.CLASH_WIN:
                if (m_lightsaberShakeDelayTimer >= m_lightsaberShakeDelay)
                {
                    lightsaberShake(40f);
                }

                else
                {
                    m_lightsaberShakeDelayTimer += Time.deltaTime;
                }
                break;

        }
    }

    void Update()
    {

        // In PreLightsaber this still runs, but the move and rotate coroutines it starts return at
        // once because they require the Lightsaber state.
        if (VaderGameController.Instance.GetState() == VaderGameState.Lightsaber || VaderGameController.Instance.GetState() == VaderGameState.PreLightsaber)
        {
            lightsaberBehavior();
        }

        // Holding S shakes the saber harder on every frame, whatever the game state.
        if (Input.GetKey(KeyCode.S))
        {
            lightsaberShake(80);
        }

    }

    void OnDestroy()
    {
        m_weaponTrail.Deactivate();
    }
}
