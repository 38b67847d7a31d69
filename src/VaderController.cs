/*
 * Drives the opponent through the game's phases by handing its methods to VaderGameController as
 * per-state callbacks. In the deflect phase it lifts boxes from ObjectsController's shared array
 * toward a left or right hold point, throws them at a force position, and counts the boxes that
 * hit it. The pre-lightsaber phase removes the boxes and slides the body to an end position on a
 * timer. In the lightsaber phase a self-restarting coroutine stages clashes decided by the
 * ThinkGear attention reading against a per-difficulty threshold. Win stops all coroutines; Lose
 * plays a knock-back, then launches the saber.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VaderController : MonoBehaviour
{
    public static VaderController Instance;

    public Transform m_tLeft;
    public Transform m_tRight;
    public Transform m_tForcePosition;
    public Transform m_tLightSaber;
    public float m_forceStrength = 0.1f;
    private Transform m_t;
    /// <summary>
    /// One timer shared by the phases. It counts down to the next lift in the deflect phase and
    /// counts up from 0 to 4 in the pre-lightsaber phase; the transition methods reset it between
    /// phases.
    /// </summary>
    private float m_timer = 2f;
    private bool m_bHasLeft;
    /// <summary>
    /// Each hold point holds one box at a time. These flags are set when a box is sent there and
    /// cleared when that box is thrown or dropped.
    /// </summary>
    private bool m_bHasRight;
    private int m_length;
    private float m_timer2;
    private ForceObject[] m_forceObjects;
    private bool m_bIsHit;
    /// <summary>
    /// Set to 3 s per hit and counted down in Update.
    /// </summary>
    private float m_hitCooldown;
    private bool m_bIsNormalColorSet;

    //  Positions
    private Vector3 m_vaderInitPos;
    /// <summary>
    /// Local-space end of the slide performed in PreLightsaber.
    /// </summary>
    private Vector3 m_vaderEndPos = new Vector3(0f, -4.4f, 34.2f);
    private Vector3 m_initPos;
    private Vector3 m_targetPos;
    private Vector3 m_endPos1;
    private Vector3 m_endPos2;
    private Vector3 m_endPos3;
    private Vector3 m_dirToLeftCam;
    private Vector3 m_dirToRightCam;

    //  Rotations
    private Quaternion m_initRot;
    private Quaternion m_midRot;
    private Quaternion m_endRot1;
    private Quaternion m_endRot2;
    private Quaternion m_endRot3;
    private Quaternion m_targetRot;

    //  Lightsaber stuff
    private bool m_bLightsaberIsEnabled = false;
    public ParticlesLightsaber m_particlesLightsaber;

    //  Clash stuff
    private bool m_bClashHasStarted = false;
    private bool m_bApplyDamage = false;
    private bool m_bApplyDeflect = false;

    //vader launch script
    public VaderSaberLaunch m_vaderSaberLaunch;

    [SerializeField]
    private VaderAnimationController m_animationController;
    [SerializeField]
    private VaderClashState m_clashState;
    [SerializeField]
    private BlinkFlashEffect m_blinkFlashEffect;
    /// <summary>
    /// Time since a held box was last pulled toward its target; pulls happen at most once per 0.5
    /// s.
    /// </summary>
    private float m_boxLiftDelaySeconds;

    private bool m_bIsInBetweenClash;

    void Start()
    {
        // Needs ObjectsController.Awake to have filled its array, which Unity runs before any
        // Start. The array returned is ObjectsController's own field, so both scripts work on the
        // same boxes.
        m_forceObjects = ObjectsController.Instance.GetForceObjects();
        m_length = m_forceObjects.Length;
        m_t = transform;
        // Start of the pre-lightsaber slide toward m_vaderEndPos.
        m_vaderInitPos = m_t.localPosition;
        m_initPos = Vector3.zero;
        m_targetPos = m_initPos;
        // Test vectors
        m_endPos1 = new Vector3(-1.39f, 0.75f, -0.96f);
        m_endPos2 = new Vector3(-0.77f, 0.26f, -2.47f);
        m_endPos3 = new Vector3(-0.45f, -0.19f, -2.46f);
        // Init rots
        m_initRot = transform.rotation;
        m_targetRot = m_initRot;
        // End rots
        m_endRot1 = Quaternion.Euler(new Vector3(330.08f, 178.78f, 356.56f));
        m_endRot2 = Quaternion.Euler(new Vector3(40.56f, 170.51f, -1.39f));
        m_endRot3 = Quaternion.Euler(new Vector3(79.05f, 44.25f, 246.59f));

        SetActions();

        HoloMirrorCombiner.instance.FollowPosition(transform.position, 4f);

        // Assigned only here, so other scripts see null until this Start has run.
        Instance = this;

        m_animationController.playIdleAnimation();
    }

    /// <summary>
    /// DeflectReturn serves both the deflect and the return state. DeflectReturn and PreLightsaber
    /// advance by Time.deltaTime, so they expect one call per frame while their state is active.
    /// </summary>
    private void SetActions()
    {
        VaderGameController.Instance.SetDeflect(DeflectReturn);
        VaderGameController.Instance.SetReturn(DeflectReturn);
        VaderGameController.Instance.SetPreLightsaber(PreLightsaber);
        VaderGameController.Instance.SetLightsaber(Lightsaber);
        VaderGameController.Instance.SetWin(Win);
        VaderGameController.Instance.SetLose(Lose);
        VaderGameController.Instance.SetTransitionToPreLightsaber(TransitionToPreLightsaber);
        VaderGameController.Instance.SetTransitionToLightsaber(TransitionToLightsaber);
    }

    private void TransitionToPreLightsaber()
    {
        // Directions are measured from the position before the slide begins and are reused every
        // frame by FollowPosition2.
        m_dirToLeftCam = CamerasController.Instance.GetLeftCamera().transform.position - m_t.position;
        m_dirToRightCam = CamerasController.Instance.GetRightCamera().transform.position - m_t.position;
        // Zero makes PreLightsaber hold the start position for the first second, where the lerp
        // factor clamp(timer - 1) is 0. It also holds back the idle and increment step until the
        // timer reaches 2.
        m_timer = 0;

        for (int i = 0; i < m_length; i++)
        {
            m_forceObjects[i].Remove();
        }
    }

    private void TransitionToLightsaber()
    {        
        m_timer = 2f;
    }

    /// <summary>
    /// Runs the deflect phase in three steps. First, a countdown lifts one idle box. Next, one pass
    /// throws boxes that are ready and pulls held ones toward their targets. Last, a hit flagged by
    /// OnCollisionEnter is handled.
    /// </summary>
    private void DeflectReturn()
    {
        // Decrease timer
        m_timer -= Time.deltaTime;
        // If timer goes to 0, lift objects
        if (m_timer <= 0f)
        {
            m_animationController.playForceLiftAnimation();
            m_boxLiftDelaySeconds = 0f;
            // The next lift comes 12 to 14 s later. The timer starts at 2, and
            // TransitionToLightsaber also sets it to 2, so the first lift comes after 2 s.
            m_timer = Random.Range(12f, 14f);
            ForceObject inactive = GetInactiveObject();
            if (inactive != null)
            {
                // With both hold points free, the box goes to the nearer one; distances of 3 and 5
                // pick left, and ties go left. With one point free it goes there. With both taken
                // nothing is lifted, though the countdown has already been reset.
                if (!m_bHasLeft && !m_bHasRight)
                {
                    float distLeft = Vector3.Distance(inactive.GetPosition(), m_tLeft.position);
                    float distRight = Vector3.Distance(inactive.GetPosition(), m_tRight.position);
                    if (distLeft <= distRight)
                    {
                        inactive.SetTargetTransform(m_tLeft, true);
                        m_bHasLeft = true;
                    }
                    else
                    {
                        inactive.SetTargetTransform(m_tRight, false);
                        m_bHasRight = true;
                    }
                    inactive.SetUseGravity(false);
                    inactive.SetIsActivated(true);
                }
                else if (!m_bHasLeft)
                {
                    inactive.SetUseGravity(false);
                    inactive.SetTargetTransform(m_tLeft, true);
                    inactive.SetIsActivated(true);
                    m_bHasLeft = true;
                }
                else if (!m_bHasRight)
                {
                    inactive.SetUseGravity(false);
                    inactive.SetTargetTransform(m_tRight, false);
                    inactive.SetIsActivated(true);
                    m_bHasRight = true;
                }
            }
        }

        m_boxLiftDelaySeconds += Time.deltaTime;

        // Throw them at Vader
        for (int i = 0; i < m_length; i++)
        {
            // SetIsThrown(true) below removes the box from this branch and from GetInactiveObject,
            // so each box is thrown once.
            if (m_forceObjects[i].CanBeThrown() && !m_forceObjects[i].IsThrown())
            {
                m_animationController.playForceThrowAnimation();
                SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.BoxThrowing, 0.0f, 1f, 1f, false, 2, true);

                m_forceObjects[i].SetUseGravity(true);
                
                // Deflect box curve
                m_forceObjects[i].SetCurrentInitPos(m_tForcePosition.position);
                // The unit direction times 4000 plus 100 upward is applied as ForceMode.Force
                // during this one call, so its effect scales with the physics step.
                m_forceObjects[i].AddForce((m_tForcePosition.position - m_forceObjects[i].GetPosition()).normalized * 4000f + Vector3.up * 100, ForceMode.Force);
                m_forceObjects[i].AddTorque(new Vector3(Random.value, Random.value, Random.value) * 10f);
                // Any thrown box whose target is not the left point frees the right flag.
                if (m_tLeft == m_forceObjects[i].GetTargetTransform())
                    m_bHasLeft = false;
                else
                    m_bHasRight = false;
                m_forceObjects[i].SetIsThrown(true);
            }
            else if (m_forceObjects[i].IsActivated() && !m_forceObjects[i].IsThrown())
            {
                // The shared delay is reset by the first held box in array order that qualifies. A
                // second held box then sees 0 and waits, so only one box is pulled per 0.5 s.
                if (m_boxLiftDelaySeconds >= 0.5f) {
                    m_boxLiftDelaySeconds = 0f;
                    m_forceObjects[i].AddForceToTarget(m_forceStrength);
                }
            }
        }

        // The flag is set by OnCollisionEnter and cleared here. Each hit is counted once as a
        // deflection and restarts the 3 s cooldown.
        if (m_bIsHit)
        {
            m_animationController.playHurtAnimation();
            //  Red color blink
            m_bIsNormalColorSet = false;
            m_hitCooldown = 3f;
            m_bIsHit = false;

            m_blinkFlashEffect.pulseEffect(1.5f, 0.01f, 3);
            VaderGameController.Instance.IncrementDeflection();
        }
    }

    public void quickResetDeflectReturn() {
        m_animationController.playIdleAnimation();
        // Puts the next lift 3 s away instead of the usual 12 to 14.
        m_timer = 3f;
    }

    public void triggerDeflect()
    {
        m_animationController.playForceDeflectAnimation();
    }

    public void returnToIdle()
    {
        m_animationController.playIdleAnimation();
    }

    /// <summary>
    /// The timer counts up from 0 and is clamped to 4. Seconds 0 to 1 hold still, and seconds 1 to
    /// 2 lerp the position; at 1.5 the body is halfway. From 2 on, every call plays idle and
    /// increments the deflection count.
    /// </summary>
    private void PreLightsaber()
    {
        if (m_timer >= 2f)
        {
            m_animationController.playIdleAnimation();
            VaderGameController.Instance.IncrementDeflection();
        }

        // Lerp vader position
        m_t.localPosition = Vector3.Lerp(m_vaderInitPos, m_vaderEndPos, Mathf.Clamp(m_timer - 1f, 0f, 1f));

        // Counting time for next action
        m_timer = Mathf.Clamp(m_timer + Time.deltaTime, 0f, 4f);

        // The last argument grows from 0 to 2 and then stays at 2.
        HoloMirrorCombiner.instance.FollowPosition2(transform.position, m_dirToLeftCam, m_dirToRightCam, new Vector3(-17.3f, 0.8f, 1.8f), Mathf.Clamp(m_timer, 0f, 2f));
    }

    private void Lightsaber()
    {
        if (VaderGameController.Instance.deflectCounter >= VaderGameController.Instance.m_maxDeflection) {
            StopCoroutine(clashCoroutine());
            StopCoroutine(clashBlockCoroutine());
        }
    }

    public void Win()
    {
        StopAllCoroutines();
        m_animationController.playIdleAnimation();
    }

    public void Lose()
    {
        StartCoroutine(loseAnimationCoroutine());
    }

    /// <summary>
    /// Moves 30 units along world forward over 0.5 s. On the last frame seconds/targetTime can pass
    /// 1, but Vector3.Lerp clamps it, so the body ends on the target. It then waits 0.25 s before
    /// the saber launch.
    /// </summary>
    IEnumerator loseAnimationCoroutine() {
        m_animationController.playDefeatAnimation();
        float vaderFlyDistance = 30f;
        Vector3 currentPosition = m_t.position;
        Vector3 targetPosition = currentPosition + Vector3.forward * vaderFlyDistance;
        float seconds = 0.0f;
        float targetTime = 0.5f;
        while (seconds < targetTime)
        {
            seconds += Time.deltaTime;
            m_t.position = Vector3.Lerp(currentPosition, targetPosition, seconds / targetTime);
            yield return null;
        }
        yield return new WaitForSeconds(0.25f);
        m_vaderSaberLaunch.forcePushSaber();
    }

    void Update()
    {        
        // Clamping to the range 0 to the current value floors it at 0 without letting it grow. A
        // value of 0.01 with a deltaTime of 0.016 gives 0.
        m_hitCooldown = Mathf.Clamp(m_hitCooldown - Time.deltaTime, 0f, m_hitCooldown);

        //  If we are still hit cooling down, we exit here
        if (m_hitCooldown > 0f)
        {
            return;
        }

        //  If all the conditions are met, go to normal color
        if (!m_bIsNormalColorSet)
        {
            m_bIsNormalColorSet = true;           
        }        
    }

    /// <summary>
    /// Picks uniformly among boxes that are neither activated nor thrown, or returns null if there
    /// are none.
    /// </summary>
    private ForceObject GetInactiveObject()
    {
        int count = 0;
        // The buffer is as long as the full box list; only the first count entries are filled, so the
        // random pick stays within them.
        ForceObject[] inactiveObjects = new ForceObject[m_length];
        for (int i = 0; i < m_length; i++)
        {
            if (!m_forceObjects[i].IsActivated() && !m_forceObjects[i].IsThrown())
            {
                inactiveObjects[count] = m_forceObjects[i];
                count++;
            }
        }

        // There is no object for activation
        if (count == 0)
        {
            return null;
        }

        return inactiveObjects[Random.Range(0, count)];
    }

    /// <summary>
    /// Stops at the first two matches in array order, so the random pick is between at most those
    /// two boxes.
    /// </summary>
    private ForceObject GetActiveObject()
    {
        int count = 0;
        ForceObject[] activeObjects = new ForceObject[m_length];
        for (int i = 0; i < m_length; i++)
        {
            if (m_forceObjects[i].IsActivated() && !m_forceObjects[i].IsThrown())
            {
                activeObjects[count] = m_forceObjects[i];
                count++;
                if (count == 2)
                    break;
            }
        }

        if (count == 0)
        {
            return null;
        }

        return activeObjects[Random.Range(0, count)];
    }

    /// <summary>
    /// Only boxes whose ResetPosition returns true are released. They are marked thrown so the
    /// throw loop skips them, and their hold point is freed for the next lift.
    /// </summary>
    private void DropActiveCubes()
    {
        for (int i = 0; i < m_length; i++)
        {
            if (m_forceObjects[i].IsActivated() && !m_forceObjects[i].IsThrown() && m_forceObjects[i].ResetPosition())
            {
                m_forceObjects[i].SetUseGravity(true);
                m_forceObjects[i].SetIsThrown(true);
                if (m_forceObjects[i].GetTargetTransform() == m_tLeft)
                    m_bHasLeft = false;
                else
                    m_bHasRight = false;
                m_forceObjects[i].AddForce(Vector3.up * 100, ForceMode.Force);
                m_forceObjects[i].AddTorque(new Vector3(Random.value, Random.value, Random.value) * 20f);
            }
        }
    }

    public void EnableLightsaber()
    {
        if (m_bLightsaberIsEnabled)
        {
            return;
        }

        m_bLightsaberIsEnabled = true;        
    }

    /// <summary>
    /// The flag makes every later call a no-op, and clashes continue because clashCoroutine starts
    /// a new round itself.
    /// </summary>
    public void StartClash(bool p_success)
    {
        if(!m_bClashHasStarted){            
            m_bClashHasStarted = true;
            StartCoroutine(clashCoroutine());
        }                
    }

    /// <summary>
    /// Turns the vignette and light red for 0.1 s, then returns the light to Constants.HOLO_COLOR
    /// and hides the vignette.
    /// </summary>
    IEnumerator PlayRedEffect() {
        UIController.Instance.SetVignetteColor(new Color32(255, 0, 0, 140));
        HoloMirrorCombiner.instance.LightColorTo(Color.red, .1f);
        UIController.Instance.ToggleVignette(true, false);
        yield return new WaitForSeconds(0.1f);
        HoloMirrorCombiner.instance.LightColorTo(Constants.HOLO_COLOR, .1f);
        UIController.Instance.ToggleVignette(false, false);
    }

    /// <summary>
    /// Plays one clash round and then starts the next. After a 1.5 to 2 s wait it attacks, and 0.3
    /// s later it compares attention with the difficulty threshold. Below the threshold the
    /// defender cannot block and loses the round. At or above it, attention is checked each frame
    /// for a random duration. Any dip ends the round as a defender loss; holding it through the
    /// duration is a defender win.
    /// </summary>
    IEnumerator clashCoroutine()
    {
        if(VaderGameController.Instance.GetState() == VaderGameState.Lightsaber)
        {
            bool successfulClash = false;
            bool ableToBlock = false;
        
            yield return new WaitForSeconds(Random.Range(1.5f, 2f));
            changeClashState(VaderClashState.CLASHING);
            SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.Clash, 0f, 1f, 1f, false, -1, true);
            yield return new WaitForSeconds(0.3f);
            if(ThinkGearData.Attention < Constants.VADER_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()])
            {
                ableToBlock = false;
            }
            else
            {
                ableToBlock = true;
                DefenderController.Instance.changeClashState(DefenderClashState.CLASHING);
            }
            if(VaderGameController.Instance.enabled)
            {
                SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.SaberLoop, 0.5f, 1f, 1f, false, 2, true);
                SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.Buzz, 0.7f, 1f, 0.9f, true, 3, true);
            }
            // Range is 0.25 to 9 s. With a duration of 4 s, attention must stay at or above the
            // threshold every frame for 4 s.
            float clashDuration = Random.Range(0.25f, 9f);
            float clashTimeElapsed = 0;
            if(ableToBlock)
            {            
                while(clashTimeElapsed < clashDuration) {
                    clashTimeElapsed += Time.deltaTime;
                    if (ThinkGearData.Attention < Constants.VADER_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()])
                    {
                        successfulClash = false;
                        break;
                    }else{
                        successfulClash = true;
                    }
                    yield return null;
                }            
            }
            SoundManager.instance.StopSFXAlternateSource((int)GameSFX.SYNC3);

            if(!successfulClash)
            {
                changeClashState(VaderClashState.CLASH_WIN);
                DefenderController.Instance.changeClashState(DefenderClashState.CLASH_LOSE);
                yield return new WaitForSeconds(0.8f);
                if(VaderGameController.Instance.enabled) {
                    SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.VaderWin, 0.4f, 1, 1f, false, 2, true);
                }
                yield return new WaitForSeconds(0.4f);
                StartCoroutine(PlayRedEffect());
                DefenderController.Instance.GetDamage();
            }else {
                m_blinkFlashEffect.pulseEffect(1.5f, 0.01f, 3);
                if (VaderGameController.Instance.enabled) {
                    SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.VaderLose, 0.1f, 1, 1f, false, 2, true);
                }
                DefenderController.Instance.changeClashState(DefenderClashState.CLASH_WIN);
                changeClashState(VaderClashState.CLASH_LOSE);
                yield return new WaitForSeconds(1.25f);
                
                // Attention at least 20 above the threshold adds a block sequence, which
                // increments the count a second time. With a threshold of 40, a reading of 60
                // qualifies.
                if(ThinkGearData.Attention >= Constants.VADER_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()]+20)
                {
                    m_blinkFlashEffect.pulseEffect(1.5f, 0.01f, 3);
                    VaderGameController.Instance.IncrementDeflection();
                    // Waiting on StartCoroutine holds this round until the block sequence's 5 s
                    // have passed.
                    yield return StartCoroutine(clashBlockCoroutine());
                }else{
                    VaderGameController.Instance.IncrementDeflection();
                }
            }

            yield return new WaitForSeconds(1f);
            changeClashState(VaderClashState.REST);
            DefenderController.Instance.changeClashState(DefenderClashState.REST);

            // New rounds keep starting while the deflection count is below the maximum.
            if(VaderGameController.Instance.deflectCounter < VaderGameController.Instance.m_maxDeflection)
            {
                // Stop then start again such that it works repeatedly
                StopCoroutine(clashCoroutine());
                StopCoroutine(clashBlockCoroutine());
                StartCoroutine(clashCoroutine());
            }else {
                // Otherwise end this one
                StopCoroutine(clashCoroutine());
                StopCoroutine(clashBlockCoroutine());
            }
        }else{
            StopCoroutine(clashCoroutine());
            yield return null;
        }
    }

    /// <summary>
    /// Sets the defender to attack while this side blocks, holds for 5 s, then plays a clash loss
    /// and increments the deflection count.
    /// </summary>
    IEnumerator clashBlockCoroutine()
    {
        if(VaderGameController.Instance.GetState() == VaderGameState.Lightsaber)
        {
            DefenderController.Instance.changeClashState(DefenderClashState.CLASH_ATTACK);
            m_animationController.playClashBlockAnimation();
            SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.Clash, 0f, 1f, 1f, false, -1, true);
            if(VaderGameController.Instance.enabled) {
                SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.SaberLoop, 0.5f, 1f, 1f, false, 2, true);
                SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.Buzz, 0.7f, 1f, 0.9f, true, 3, true);
            }
            yield return new WaitForSeconds(5f);
            DefenderController.Instance.changeClashState(DefenderClashState.REST);
            m_animationController.playLoseClashAnimation();
             SoundManager.instance.StopSFXAlternateSource((int)GameSFX.SYNC3);
            SoundManager.instance.PlayGameplayClipAtIndex((int)VaderGameSounds.VaderLose, 0.1f, 1, 1f, false, 2, true);
            m_blinkFlashEffect.pulseEffect(1.5f, 0.01f, 3);
            VaderGameController.Instance.IncrementDeflection();
        }else{
            StopCoroutine(clashBlockCoroutine());
        }
        yield return null;
    }

    /// <summary>
    /// Once the game is won or lost, pending coroutine steps no longer change the animation, so the
    /// final pose stays.
    /// </summary>
    private void changeClashState(VaderClashState p_clashState)
    {
        if(VaderGameController.Instance.GetState() == VaderGameState.Win)
        {
            return;
        }else if(VaderGameController.Instance.GetState() == VaderGameState.Lose)
        {
            return;
        }

        switch(p_clashState)
        {
            case VaderClashState.REST:
                m_animationController.playIdleAnimation();
                break;
            case VaderClashState.CLASHING:
                m_animationController.playAttackAnimation();
                break;
            case VaderClashState.CLASH_WIN:
                m_animationController.playClashWinAnimation();
                break;
            case VaderClashState.CLASH_LOSE:
                m_animationController.playLoseClashAnimation();
                break;
        }
    }

    /// <summary>
    /// Any collider not tagged Lightsaber counts as a hit. A box that hits flashes red, the hit is
    /// queued for DeflectReturn, and boxes still held are dropped at once.
    /// </summary>
    void OnCollisionEnter(Collision p_col)
    {
        if (p_col.collider.CompareTag("Lightsaber"))
        {
        }
        else
        {
            ForceObject forceObject = p_col.gameObject.GetComponent<ForceObject>();
            if (forceObject != null)
            {
                forceObject.redFlash();
            }
            m_bIsHit = true;
            DropActiveCubes();
        }
    }
}
