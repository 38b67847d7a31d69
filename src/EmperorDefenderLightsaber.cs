/*
 * Drives the defender's lightsaber: it eases the saber between fixed poses, adds idle sway and
 * clash shaking, and lights or extinguishes the blade. Update runs the per-frame behaviour only
 * while m_bIsActive is true, and switchState checks the same flag before accepting a new state.
 * toggleSaberActive starts the move and rotation tweens together with saberIgnition, and
 * saberIgnition is what finally sets m_bIsActive. In the Idle and IdleDefensive states, headset
 * attention decides between those two states. In DeflectClash, switchState picks one of three
 * clash poses at random and keeps its index for GetClashPositionIndex.
 */
using UnityEngine;
using System.Collections;

public class EmperorDefenderLightsaber : MonoBehaviour
{

    /// <summary>
    /// Current pose state. Only switchState assigns it, so it changes only while the saber is
    /// active.
    /// </summary>
    private EmperorDefenderState m_state;

    [HideInInspector]
    public Vector3 m_startPosition;
    [HideInInspector]
    public Vector3 m_idlePosition;
    [HideInInspector]
    public Vector3 m_idleDefensivePosition;
    [HideInInspector]
    public Vector3 m_deflectClashPosition;
    [HideInInspector]
    public Vector3 m_deflectClashPositionB;
    [HideInInspector]
    public Vector3 m_deflectClashPositionC;
    [HideInInspector]
    public Vector3 m_deflectWinPosition;
    [HideInInspector]
    public Vector3 m_deflectLosePosition;

    [HideInInspector]
    public Quaternion m_startRotation;
    [HideInInspector]
    public Quaternion m_idleRotation;
    [HideInInspector]
    public Quaternion m_idleDefensiveRotation;
    [HideInInspector]
    public Quaternion m_deflectClashRotation;
    [HideInInspector]
    public Quaternion m_deflectClashRotationB;
    [HideInInspector]
    public Quaternion m_deflectClashRotationC;
    [HideInInspector]
    public Quaternion m_deflectWinRotation;
    [HideInInspector]
    public Quaternion m_deflectLoseRotation;

    private bool m_bIsMoving;
    private bool m_bIsRotating;

    /// <summary>
    /// Built in Awake from the three clash poses and indexed together with m_clashRotations, so
    /// both arrays must keep the same length and order.
    /// </summary>
    private Vector3[] m_clashPositions;
    private Quaternion[] m_clashRotations;

    [SerializeField]
    private ParticlesLightsaber m_blade;

    private bool m_bIsActive;

    /// <summary>
    /// Counts up from zero after each switchState, and shaking begins only once it reaches
    /// m_lightsaberShakeDelay.
    /// </summary>
    private float m_lightsaberShakeDelayTimer;
    private float m_lightsaberShakeDelay;
    /// <summary>
    /// Index of the clash pose last chosen by switchState. Later states leave it unchanged.
    /// </summary>
    private int m_clashPositionIndex;

    private void Awake()
    {
        m_bIsActive = false;
        m_startPosition = new Vector3(13.58f, 0.89f, 0.26f);
        m_idlePosition = new Vector3(13.58f, 2.88f, 0.26f);
        m_idleDefensivePosition = new Vector3(11.63f, 2.88f, 0.26f);
        m_deflectClashPosition = new Vector3(9.77f, 2.88f, 0.26f);
        m_deflectClashPositionB = new Vector3(8.68f, 2.63f, 1.34f);
        m_deflectClashPositionC = new Vector3(9.93f, 2.63f, 1.34f);
        m_deflectLosePosition = new Vector3(7.86f, 1.4f, 1.34f);
        m_deflectWinPosition = new Vector3(7.86f, 2.63f, 1.34f);

        m_startRotation = Quaternion.Euler(new Vector3(75, 12, 19));
        m_idleRotation = Quaternion.Euler(new Vector3(51.44f, 10.15f, 19.52f));
        m_idleDefensiveRotation = Quaternion.Euler(new Vector3(15.99f, 346.09f, 7.15f));
        m_deflectClashRotation = Quaternion.Euler(new Vector3(33.11f, 334.11f, 341.45f));
        m_deflectClashRotationB = Quaternion.Euler(new Vector3(323.48f, 310.3f, 30.14f));
        m_deflectClashRotationC = Quaternion.Euler(new Vector3(350.62f, 356.99f, 329.22f));
        m_deflectLoseRotation = Quaternion.Euler(new Vector3(53.89f, 17.85f, 295.84f));
        m_deflectWinRotation = Quaternion.Euler(new Vector3(3.45f, 350.77f, 43.86f));

        // Vector3 and Quaternion are structs, so the arrays hold copies taken at this point.
        // Assigning new values to the public clash fields after Awake does not change the poses
        // that switchState uses.
        m_clashPositions = new Vector3[]
        {
            m_deflectClashPosition,
            m_deflectClashPositionB,
            m_deflectClashPositionC
        };
        m_clashRotations = new Quaternion[]
        {
            m_deflectClashRotation,
            m_deflectClashRotationB,
            m_deflectClashRotationC
        };

        m_lightsaberShakeDelayTimer = 0.0f;
        // Shaking starts one second after entering DeflectClash or DeflectWin.
        m_lightsaberShakeDelay = 1.0f;
    }

    private void sineWaveMovement()
    {
        // Each frame adds a small sine-shaped step to localPosition.z rather than setting an
        // absolute value, so the saber drifts back and forth around wherever the last tween left
        // it.
        float up = Mathf.Sin(Time.time * 1.25f) * 0.003f;
        float right = Mathf.Sin(Time.time * 0.75f) * 0.002f;
        transform.localPosition += new Vector3(0.0f, 0.0f, up);
        if (m_state == EmperorDefenderState.IdleDefensive)
        {
            // In the defensive pose the local X angle also wobbles, and it too accumulates step by
            // step.
            float xRot = Mathf.Sin(Time.time * 0.75f) * 0.15f;
            Vector3 eulerRotation = transform.localRotation.eulerAngles;
            eulerRotation += new Vector3(xRot, 0.0f, 0.0f);
            transform.localRotation = Quaternion.Euler(eulerRotation);
        }
    }

    private void lightsaberShake(float p_intensity)
    {
        // Works on world rotation and feeds the same sine value to X and Z, so both axes jitter
        // together. A higher p_intensity only makes the oscillation faster, because the sine
        // amplitude stays at one degree per frame.
        Vector3 eulerRotation = transform.rotation.eulerAngles;
        float xRot = Mathf.Sin(Time.time * p_intensity);
        float zRot = Mathf.Sin(Time.time * p_intensity);
        eulerRotation += new Vector3(xRot, 0.0f, zRot);
        transform.rotation = Quaternion.Euler(eulerRotation);
    }

    private void lightsaberBehaviour()
    {
        // While the game is paused, attention readings cannot trigger state changes.
        if (Time.timeScale == 0.0f)
        {
            return;
        }
        switch (m_state)
        {
            case EmperorDefenderState.Idle:
                sineWaveMovement();
                // The two thresholds form a pair: attention at or above the target switches to
                // defensive, and attention below it switches back. For example, with a target of
                // 60, a reading of 60 goes defensive and 59 returns to idle.
                if (ThinkGearData.Attention >= EmperorController.instance.targetConcentration)
                {
                    switchState(EmperorDefenderState.IdleDefensive);
                }
                break;
            case EmperorDefenderState.IdleDefensive:
                sineWaveMovement();
                if (ThinkGearData.Attention < EmperorController.instance.targetConcentration)
                {
                    switchState(EmperorDefenderState.Idle);
                }
                break;
            case EmperorDefenderState.DeflectClash:
                if (m_lightsaberShakeDelayTimer >= m_lightsaberShakeDelay)
                {
                    lightsaberShake(40.0f);
                }
                else
                {
                    m_lightsaberShakeDelayTimer += Time.deltaTime;
                }
                break;
            // The lose pose is held still, with no sway or shake.
            case EmperorDefenderState.DeflectLose:
                break;
            case EmperorDefenderState.DeflectWin:
                if (m_lightsaberShakeDelayTimer >= m_lightsaberShakeDelay)
                {
                    lightsaberShake(30.0f);
                }
                else
                {
                    m_lightsaberShakeDelayTimer += Time.deltaTime;
                }
                break;
        }
    }

    public void switchState(EmperorDefenderState p_newState)
    {
        // Ignored until saberIgnition has finished, and from the moment a shutdown starts, so
        // headset readings during ignition, shutdown or after it cannot move the blade.
        if (!m_bIsActive)
        {
            return;
        }
        // Resetting the timer restarts the one-second delay before shaking in the new state.
        m_lightsaberShakeDelayTimer = 0.0f;
        // Stopping all coroutines cancels any half-finished move or rotation, so two tweens never
        // fight over the transform.
        StopAllCoroutines();
        switch (p_newState)
        {
            case EmperorDefenderState.Idle:
                StartCoroutine(moveToPoint(m_idlePosition, 0.75f));
                StartCoroutine(rotateToAngle(m_idleRotation, 0.75f));
                break;
            case EmperorDefenderState.IdleDefensive:
                StartCoroutine(moveToPoint(m_idleDefensivePosition, 0.75f));
                StartCoroutine(rotateToAngle(m_idleDefensiveRotation, 0.75f));
                break;
            case EmperorDefenderState.DeflectClash:
                // The integer Random.Range excludes its upper bound, so poseIndex is 0, 1 or 2.
                int poseIndex = Random.Range(0, m_clashPositions.Length);
                m_clashPositionIndex = poseIndex;
                StartCoroutine(moveToPoint(m_clashPositions[poseIndex], 0.5f));
                StartCoroutine(rotateToAngle(m_clashRotations[poseIndex], 0.5f));
                break;
            case EmperorDefenderState.DeflectLose:
                StartCoroutine(moveToPoint(m_deflectLosePosition, 0.5f));
                StartCoroutine(rotateToAngle(m_deflectLoseRotation, 0.5f));
                break;
            case EmperorDefenderState.DeflectWin:
                StartCoroutine(moveToPoint(m_deflectWinPosition, 0.5f));
                StartCoroutine(rotateToAngle(m_deflectWinRotation, 0.5f));
                break;
        }
        // The state is assigned only after the tweens have started, and it is assigned even for
        // values not listed in the switch.
        m_state = p_newState;
    }

    IEnumerator moveToPoint(Vector3 p_targetPosition, float p_time)
    {
        float elapsedTime = 0.0f;
        // Position is interpolated in local space and rotation in world space, so the two targets
        // come from different frames of reference.
        Vector3 startingPosition = transform.localPosition;

        m_bIsMoving = true;
        float easing = 0.0f;
        while (elapsedTime < p_time)
        {
            elapsedTime += Time.deltaTime;
            // elapsedTime can pass p_time on the last frame, but Vector3.Lerp clamps its factor to
            // 1, so the tween lands exactly on the target.
            easing = GGEaseFunctions.QuadraticEaseInOut(elapsedTime / p_time);
            transform.localPosition = Vector3.Lerp(startingPosition, p_targetPosition, easing);
            yield return null;
        }
        m_bIsMoving = false;
        yield return null;
    }
    IEnumerator rotateToAngle(Quaternion p_angle, float p_time)
    {
        float elapsedTime = 0.0f;
        Quaternion startingAngle = transform.rotation;

        m_bIsRotating = true;
        while (elapsedTime < p_time)
        {
            elapsedTime += Time.deltaTime;
            // The rotation is linear without easing, and Quaternion.Lerp clamps the factor, so
            // overshooting elapsedTime is harmless.
            transform.rotation = Quaternion.Lerp(startingAngle, p_angle, elapsedTime / p_time);
            yield return null;
        }
        m_bIsRotating = false;
        yield return null;
    }

    public void toggleSaberActive(bool p_enabled)
    {
        Debug.Log("toggleSaberActive " + p_enabled);
        // Enabling heads for the idle pose with its X angle replaced by 24.5 degrees, while
        // disabling returns to the start pose.
        Vector3 angles = p_enabled ? m_idleRotation.eulerAngles :  m_startRotation.eulerAngles;
        if (p_enabled)
        {
            angles.x = 24.5f;
        }
        else
        {
            // Inactive at once, so no state change can stop the shutdown below.
            m_bIsActive = false;
        }
        // The 0.85-second tweens finish before the 1.25-second ignition delay, so the blade
        // changes only after the saber has reached its pose. No StopAllCoroutines runs here, so
        // tweens already in progress keep running alongside these.
        StartCoroutine(moveToPoint(p_enabled ? m_idlePosition : m_startPosition, 0.85f));
        StartCoroutine(rotateToAngle(Quaternion.Euler(angles), 0.85f));
        StartCoroutine(saberIgnition(1.25f, p_enabled));
    }

    IEnumerator saberIgnition(float p_delay, bool p_value)
    {
        // On ignition m_bIsActive stays false through this wait, so switchState keeps ignoring
        // state changes until the delay ends.
        yield return new WaitForSeconds(p_delay);
        if (p_value)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(13, 0.0f, 1.0f, 1.0f, false, 0, true);
        }
        m_blade.Ignition(p_value);
        // Set after the blade call, so Update resumes behaviour only once the blade is lit.
        m_bIsActive = p_value;
    }

    private void Update()
    {
        if (m_bIsActive)
        {
            lightsaberBehaviour();
        }
    }

    public int GetClashPositionIndex()
    {
        return m_clashPositionIndex;
    }
}
