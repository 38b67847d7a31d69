using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Handles the holo rings that fly towards the player. Notifies the BallMinigameManager if scored or not.
/// </summary>
public class HoloRing : MonoBehaviour
{
    private Transform m_holoRingTransform;
    private Renderer[] m_holoRingRenderers;
    private Rigidbody m_holoRingRigidbody;
    private SphereCollider m_holoRingCollider;
    private float[] m_possibleYPositions;
    private float[] m_possibleXPositions;

    private float m_yScale;

    public bool isActive
    {
        get { return m_isActive; }
    }
    private bool m_isActive;


	private bool m_isMoving;
    [SerializeField]
    private bool m_isHorizontal;
    [SerializeField]
    private bool m_isVertical;
    [SerializeField]
    private bool m_isForward;

    private Vector3 m_initialPosition;

    private float m_secondsActive;
    private int m_scoreValue;

    void Awake()
    {
        m_holoRingTransform = GetComponent<Transform>();
        m_holoRingRenderers = GetComponentsInChildren<Renderer>();
        m_holoRingRigidbody = GetComponent<Rigidbody>();
        m_holoRingCollider = GetComponent<SphereCollider>();

        // Ten heights; the vertical ring in TrainingRemote2 picks from all, other modes only from
        // the first five.
        m_possibleYPositions = new float[] { -5f, -4.2f, -3.6f, -5.5f, -5.1f, -3.7f, -4.8f, -3.8f, -5.2f, -4f };
        // Index 0 and 1 are used as field sides by resetPosition, so this order must match
        // MinigameConstants.FieldSide.
        m_possibleXPositions = new float[] { 10, -10};

        m_initialPosition = m_holoRingTransform.position;

        m_secondsActive = 0;
        m_scoreValue = 15;

        m_isActive = false;

        //Hides gameObject on Awake
        hideOnAwake();
    }

    private void initializePossibleScales()
    {
        // Minigames before TrainingRemote3 keep the default scale and the score of 15.
        if (BallMinigameManager.instance.currentMinigame < Minigames.TrainingRemote3)
        {
            return;
        }

        int difficulty = BallMinigameManager.instance.difficultyLevel;

        // Values not matching a listed difficulty leave m_yScale at 0, flattening the ring.
        switch (difficulty)
        {
            case (int)(MinigameConstants.Difficulty.EASY):
                m_yScale = 5.7f;
                m_scoreValue = 15;
                break;
            case (int)(MinigameConstants.Difficulty.MEDIUM):
                m_yScale = 4.7f;
                m_scoreValue = 30;
                break;
            case (int)(MinigameConstants.Difficulty.HARD):
                m_yScale = 4.1f;
                m_scoreValue = 45;
                break;
        }

        Vector3 currScale = m_holoRingTransform.localScale;
        currScale.y = m_yScale;
        m_holoRingTransform.localScale = currScale;
    }

    void Start()
    {
        initializePossibleScales();
        resetPosition();
    }

    void OnTriggerEnter(Collider p_col)
    {
        //The ball has been passed through (a score opportunity)
        if (m_isActive && p_col.gameObject.CompareTag("TrainingBall"))
        {
            BallMinigameManager.instance.scorePass(m_scoreValue);
            deactivate();
        }
    }

    //The ball has been passed through (a score opportunity)
    //This is only currently used for HoloRingVertical. Use this OnTriggerStay and not Enter. Because we wanted
    //the allowed colliding room (which is the m_holoRingCollider.center state dependent on whether the ball
    //is in top or bottom) to be dynamic.  As soon as the ball enters through the top/bottom half
    //of the ring's collider, the other half will automaticaly change allowing phantom scores. From testing
    //by hovering the ball's transform around the ring's Z pivot to constantly test the boundaries, it was found
    //that the trigger collider entered but did not exit most of the time. So to keep score conistency we 
    //changed it to OnTriggerStay.
    void OnTriggerStay(Collider p_col)
    {
        if (m_isActive && p_col.gameObject.CompareTag("TrainingBall"))
        {
            BallMinigameManager.instance.scorePass(m_scoreValue);
            deactivate();
        }
    }

    void Update()
    {
        #region Horizontal Specific Update Logic
        if (m_isHorizontal && m_isActive)
        {
            //If starting position is on left side of field, check right end position. Otherwise check left end position
            if (m_initialPosition.x < 0)
            {
                // A ring that crosses 3 units beyond the centre without being passed through is
                // dismissed and a new ring is spawned.
                if (m_holoRingTransform.position.x >= 3.0f)
                {
                    HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 0, 50, 0.15f);
                    deactivate();
                }
            }
            if (m_initialPosition.x > 0)
            {
                if (m_holoRingTransform.position.x <= -3.0f)
                {
                    HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 0, 50, 0.15f);
                    deactivate();
                }
            }
        }
        #endregion

        #region Forward Z Update Logic
        if (m_isForward && m_isActive)
        {
            // Forward rings start at z = -30 and move at -2/s, so this is about 7.5 s of flight.
            if (m_holoRingTransform.position.z <= -45f)
            {
                HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 0, 50, 0.15f);
                deactivate();
            }
        }
        #endregion

        #region Vertical Update Logic
        if (BallMinigameManager.instance.currentMinigame >= Minigames.TrainingRemote3 && m_isVertical && m_isActive)
        {
            // Vertical rings do not move, so they expire after 10 seconds active.
            if (m_secondsActive >= 10)
            {
                //Deactivate as is
                HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 0, 50, 0.15f);
                deactivate();
            }
            else
            {
                m_secondsActive += Time.deltaTime;
            }
        }
        #endregion
    }

    private void hideOnAwake()
    {
        Color matColor = m_holoRingRenderers[0].material.color;
        matColor.a = 0;
        for (int i = 0; i < m_holoRingRenderers.Length; i++)
        {
            m_holoRingRenderers[i].material.color = matColor;
        }
    }

    /// <summary>
    /// Resets position back to top spawn point.
    /// </summary>
    private void resetPosition()
    {
        float yPos = 0;
        // pivotOffset shifts the trigger's centre so only half the hole counts as a pass.
        float pivotOffset = 1.25f; // This value was a backup for when the radius was always clamped at "1". Vertical now uses 2.

        Vector3 colliderCenter = m_holoRingCollider.center;

        //NOTE: Temporary until Free play option is added.
        if (BallMinigameManager.instance.currentMinigame == Minigames.TrainingRemote2)
        {
            if (m_isVertical)
            {
                pivotOffset = 2f;
                int yIndex = Random.Range(0, m_possibleYPositions.Length);
                // Random.Range with an int maximum excludes it, so this index is already at most
                // 9.
                if (yIndex > 9)
                {
                    yIndex = 9;
                }
                yPos = m_possibleYPositions[yIndex];

                m_holoRingTransform.position = new Vector3(m_holoRingTransform.position.x, yPos, m_holoRingTransform.position.z);

                // if the ring position (center) is higher then the balls, bottom half of radius is collide able.
                colliderCenter.y = m_holoRingTransform.position.y > BallController.instance.ballPosition ? pivotOffset : -pivotOffset;  
            }

        }
        else if (BallMinigameManager.instance.currentMinigame >= Minigames.TrainingRemote3)
        {
            int roll = Random.Range(0, 100);

            // y position will always be random between these values.
            yPos = m_possibleYPositions[Random.Range(0, 5)];

            #region Horizontal positioning && collider setting
            if (m_isHorizontal)
            {
                pivotOffset = 0.8f;

                //Sets to left side if roll < 49, otherwise right side
                int side = roll >= 49 ? (int)MinigameConstants.FieldSide.RIGHT : (int)MinigameConstants.FieldSide.LEFT;

                // this ring position is dependent on what was just rolled. right or left
                m_holoRingTransform.position = new Vector3(m_possibleXPositions[side], yPos, m_holoRingTransform.position.z);

                // the ball always travels through a circle, there is only one function. so we need to block the part on the other
                // side of the hole to make it impossible to use the hole incorrectly, if the ring is spawned on the right
                // then allowed collide on left half of its radius ... etc.
                colliderCenter.x = m_holoRingTransform.position.x > 0 ? pivotOffset : -pivotOffset;
            }
            #endregion

            #region Vertical positiong && collider setting
            if (m_isVertical)
            {
                m_holoRingTransform.position = new Vector3(m_holoRingTransform.position.x, yPos, m_holoRingTransform.position.z);

                // if the ring position (center) is higher then the balls, bottom half of radius is collide able.
                colliderCenter.y = m_holoRingTransform.position.y > BallController.instance.ballPosition ? pivotOffset : -pivotOffset;
            }
            #endregion

            #region Forward positiong && collider setting
            if (m_isForward)
            {
                m_holoRingTransform.position = new Vector3(m_holoRingTransform.position.x, yPos, -30);
            }
            #endregion
        }

        m_holoRingCollider.center = colliderCenter;

        // The horizontal end check in Update compares against this position, so it must be stored
        // after placement.
        m_initialPosition = m_holoRingTransform.position;
    }

    public void activate()
    {
        HoloProjectionEffect.instance.activate();
        StartCoroutine(activationCoroutine());
    }

    /// <summary>
    /// The coroutine used on activation.
    /// Sets bIsReadyToSpawn to false, resets position,
    /// then fades itself in. Once faded in, it will set
    /// m_isActive to true and sets its velocity to move
    /// forward.
    /// </summary>
    /// <returns></returns>
    IEnumerator activationCoroutine()
    {
        // The flag is cleared before the fade so no other spawn starts while this ring appears.
        BallMinigameManager.instance.bIsReadyToSpawn = false;
        resetPosition();
        yield return StartCoroutine(fadeIn());
        // The ring only takes hits once fully visible.
        m_isActive = true;
        startMove();
    }

    public void deactivate()
    {
        // The fade starts at once, but the manager is told to continue straight away without
        // waiting for it.
        StartCoroutine(deactivationCoroutine());
        m_secondsActive = 0; // reset after use.
        // Order matters: the ready flag must be set before startGame is called.
        BallMinigameManager.instance.bIsReadyToSpawn = true;
        BallMinigameManager.instance.startGame();
    }

    /// <summary>
    /// An overloaded function in case we want to deactivate but not spawn a new ring.
    /// Mostly used for Mode:Score.
    /// </summary>
    public void deactivateWithoutRespawn()
    {
        StartCoroutine(deactivationCoroutine());
        m_secondsActive = 0;
    }

    /// <summary>
    /// The coroutine that triggers when this ring is deactivated.
    /// Fades out, deactivates the projection effect, then stops its velocity.
    /// </summary>
    /// <returns></returns>
    IEnumerator deactivationCoroutine()
    {
        // Cleared before the fade so hits during fade-out are ignored.
        m_isActive = false;
        yield return StartCoroutine(fadeOut());
        HoloProjectionEffect.instance.deactivate();
        stopMove();
    }

    private void respawn()
    {
        StartCoroutine(respawnCoroutine());
        return;
    }

    IEnumerator respawnCoroutine()
    {
        float respawnInterval = 3f;
        float timePassed = 0;

        while (timePassed < respawnInterval)
        {
            timePassed += Time.deltaTime;

            // Waits about one frame per loop, so the respawn comes roughly 3 seconds later.
            yield return new WaitForSeconds(Time.deltaTime);
        }

        HoloRingManager.instance.spawnHoloRing();
    }

    private void startMove()
    {
        if (m_holoRingRigidbody == null)
        {
            Debug.LogError("No HoloRing Rigidbody!");
            return;
        }

        if (m_isHorizontal)
        {
            // The ring moves towards the opposite side at 2 units per second.
            int horizDir = m_holoRingTransform.position.x < 0f ? 1 : -1;
            m_holoRingRigidbody.velocity = (Vector3.right) * (2f * horizDir);
        }

        if (m_isForward)
        {
            m_holoRingRigidbody.velocity = (Vector3.forward) * (-2f);
        }
        m_isMoving = true;
    }

    public void stopMove()
    {
        m_isMoving = false;

        if (m_holoRingRigidbody == null)
        {
            Debug.LogError("No HoloRing Rigidbody!");
            return;
        }

        m_holoRingRigidbody.velocity = Vector3.zero;
    }

    IEnumerator fadeIn()
    {
        Color matColor = m_holoRingRenderers[0].material.color;
        // Five steps of 0.2, about one every 0.01 s, with the frame rate setting a lower bound.
        while (matColor.a < 1f)
        {
            matColor.a += 0.2f;
            if (matColor.a > 1f)
            {
                matColor.a = 1f;
            }
            for (int i = 0; i < m_holoRingRenderers.Length; i++)
            {
                m_holoRingRenderers[i].material.color = matColor;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    IEnumerator fadeOut()
    {
        Color matColor = m_holoRingRenderers[0].material.color;
        if (matColor.a < 1)
        {
            matColor.a = 1;
            for (int i = 0; i < m_holoRingRenderers.Length; i++)
            {
                m_holoRingRenderers[i].material.color = matColor;
            }
        }
        while (matColor.a > 0f)
        {
            matColor.a -= 0.2f;
            if (matColor.a < 0f)
            {
                matColor.a = 0f;
            }
            for (int i = 0; i < m_holoRingRenderers.Length; i++)
            {
                m_holoRingRenderers[i].material.color = matColor;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }
}
