using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manages the rotation of the foot ball model to emulate a pose of the ball looking around idly.
/// 
/// Also handles the sine wave motion of the ball as it moves in the air.
/// </summary>
public class BallModelController : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of one turn: the look timer advances by deltaTime divided by this, so a
    /// full turn takes 0.15 s.
    /// </summary>
    private const float m_lookTime = 0.15f;
    /// <summary>
    /// Upper bound on the rate the wait timer advances between turns.
    /// </summary>
    private const float m_intervalRange = 5.0f;

    private Transform m_ballModelTransform;

    private bool m_bIsAtBaseLevel;

    private float m_timer;
    private float m_lookTimer;
    private float m_intervalTimer;
    private float m_currInterval;

    private Quaternion m_initRot;
    private Quaternion m_targetRot;

    private bool m_bHasPlayedSound;

    void Awake()
    {
        m_bHasPlayedSound = false;
        m_bIsAtBaseLevel = true;

        m_ballModelTransform = GetComponent<Transform>();
        // Called here so the model starts centred before the first Update.
        stopMovement();
    }

    void Start()
    {
        m_timer = 0;
        // Starting at 1 means the first frames run the wait branch rather than a turn.
        m_lookTimer = 1f;
        m_intervalTimer = 0;
        m_currInterval = 0.2f;
    }

    /// <summary>
    /// Resets the rotation values for the ball
    /// </summary>
    private void ResetValues()
    {
        m_initRot = m_ballModelTransform.rotation;

        //Pick random direction
        m_targetRot = Quaternion.Euler(0, Random.value * 360.0f, 0);

        //Pick new random time interval up to max
        m_currInterval = 1.0f / (Random.Range(0.2f, 1.0f) * m_intervalRange);
        m_lookTimer = 0;
        m_intervalTimer = 0;
    }

    void Update()
    {
        // Nothing animates while paused or before the minigame starts.
        if (Time.timeScale == 0 || !BallMinigameManager.instance.HasGameStarted)
        {
            return;
        }

        if (BallController.instance.isBallOnGround())
        {
            stopMovement();
            // Setting this to 1 abandons any turn in progress, so the next airborne frames start
            // with a wait.
            m_lookTimer = 1f;
        }
        else 
        {
            sineWaveMovement();
            AnimateTurn();
        }
    }

    /// <summary>
    /// Logic to handle animation rotations on the ball
    /// </summary>
    private void AnimateTurn()
    {
        if (m_lookTimer < 1.0f)
        {
            // A value of exactly 0 marks the first frame of a new turn; later frames are above 0.
            if (m_lookTimer == 0)
            {
                ResetValues();
            }

            m_lookTimer = Mathf.Clamp(m_lookTimer + Time.deltaTime / m_lookTime, 0, 1);

            m_ballModelTransform.rotation = Quaternion.Lerp(m_initRot, m_targetRot, m_lookTimer);

            //Play sound if rotation is over 60 degrees
            if ((Quaternion.Angle(m_initRot, m_targetRot) > 60.0f) && !m_bHasPlayedSound)
            {
                SoundManager.instance.PlayGameplayClipAtIndex(3, 0, 1, m_lookTime, false, 0, true);
                m_bHasPlayedSound = true;
                StartCoroutine(soundDelay());
            }
        }
        else
        {
            if (m_intervalTimer < 1.0f)
            {
                // Here the interval is a rate: the wait lasts 1 / m_currInterval seconds, e.g. 2.5
                // gives 0.4 s.
                m_intervalTimer = Mathf.Clamp(m_intervalTimer + Time.deltaTime * m_currInterval, 0, 1);

                if (m_intervalTimer == 1.0f)
                {
                    m_lookTimer = 0;
                    m_intervalTimer = 0;
                    // This rate can be near 0, giving a very long wait before the next turn.
                    m_currInterval = Random.value * m_intervalRange;

                    //Reset values
                    m_initRot = m_ballModelTransform.rotation;
                    m_targetRot = Quaternion.Euler(0, Random.value * 360.0f, 0);
                }
            }
        }
    }

    /// <summary>
    /// Coroutine for delaying the sound of another play.
    /// </summary>
    /// <returns></returns>
    IEnumerator soundDelay()
    {
        yield return new WaitForSeconds(1);
        m_bHasPlayedSound = false;
    }

    /// <summary>
    /// Sine wave movement to the ball
    /// </summary>
    private void sineWaveMovement()
    {
        if (m_ballModelTransform == null)
        {
            return;
        }

        if (BallController.instance.isBallOnGround())
        {
            return;
        }

        m_timer += Time.deltaTime;

        // The offset is added to localPosition every frame, so the ball drifts along a cumulative
        // sine path rather than swinging around a fixed point.
        float xVal = Mathf.Sin(m_timer * 2) * 0.004f;
        float yVal = Mathf.Sin(m_timer * 1.5f) * 0.004f;

        m_ballModelTransform.localPosition += new Vector3(xVal, yVal, 0);
    }

    /// <summary>
    /// stops the sine wave movement
    /// </summary>
    private void stopMovement()
    {
        // SmoothStep with t = 0.1 moves each axis only part of the way to 0, so the model settles
        // over several frames; z is set to 0 at once.
        m_ballModelTransform.localPosition = new Vector3(Mathf.SmoothStep(m_ballModelTransform.localPosition.x, 0, 0.1f), Mathf.SmoothStep(m_ballModelTransform.localPosition.y, 0, 0.1f), 0);
    }
}
