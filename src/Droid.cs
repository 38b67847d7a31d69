/*
 * Drives one enemy droid in a brain-attention minigame through a per-frame state machine: it fades
 * in, idles, aims and fires blaster shots at the player, then flies off or is knocked down and
 * fades out. activate() starts a cycle, and Update feeds droidBehaviour(), which dispatches on
 * m_currentState using the shared m_timer. While the droid is the chosen target, checkForDown()
 * drains its health whenever ThinkGearData.Attention reaches m_attentionFlyback, and it switches
 * to DOWN at zero. Coroutines handle each shot, the deflect return, the fly-away physics and the
 * fades. On the way out it reports to DroidController and DroidMinigameController.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Droid : MonoBehaviour
{
    /// <summary>
    /// One timer shared by every state. Update adds deltaTime to it on every frame, even while
    /// inactive, and each state transition sets it back to zero.
    /// </summary>
    [SerializeField] private float m_timer;
    [SerializeField] private float m_delaySeconds;
    private string m_delayAnimationName = "Initialize";

    [SerializeField] private float m_secondsTilAim;
    private string m_aimAnimationName = "Aim";

    [SerializeField] private float m_secondsTilFire;
    /// <summary>
    /// m_attentionFlyback is overwritten from DroidMinigameController.concentrationRequired on
    /// every activation, so any value set in the Inspector is replaced.
    /// </summary>
    [SerializeField] private int m_attentionThreshold;
    [SerializeField] private int m_attentionFlyback;
    private string m_idleAnimationName = "Idle";
    private string m_fireAnimationName = "Fire";
    private string m_flybackAnimationName = "FlyBack";

    /// <summary>
    /// Current state read by droidBehaviour() and playAnimation(). Coroutines and setToVictory()
    /// also write it, so it can change outside Update.
    /// </summary>
    [SerializeField] private DROID_STATE m_currentState;
    private Animator m_animator;
    private bool m_bIsActive;
    /// <summary>
    /// While true, checkForDown() skips the health drain, and blasterFireCoroutine sends the bolt
    /// back into the droid instead of hitting the player.
    /// </summary>
    private bool m_bWillFire;
    /// <summary>
    /// Set by deflectBlaster() and cleared in deactivationCoroutine (or at once for a Droideka).
    /// While set, deactivation skips flyAway() and checkForDown() does nothing.
    /// </summary>
    private bool m_bWillDeflect;
    private bool m_bGotDeflected;
    private int m_blasterDamage;
    private Rigidbody m_droidRigidbody;
    private Renderer[] m_droidRenderers;
    public Transform blasterProjectile;
    public Transform blasterPoint;
    [SerializeField] private DroidType m_droidType;
    public DroidType droidType { get { return m_droidType; } }

    private Vector3 initialRotation;

    [SerializeField] private ParticleSystem m_blasterHitParticles;
    [SerializeField] private ParticleSystem m_forcePushParticles;
    [SerializeField] private ParticleSystem m_muzzleFireParticles;

    [SerializeField] private DroidRagdoll m_ragdoll;

    [SerializeField] private Renderer droidMainBodyRenderer;
    /// <summary>
    /// Health here is the force-push meter value: it drains under attention and recovers slowly
    /// below it, and m_droidMaxHealth comes from Constants per droid type.
    /// </summary>
    private float m_droidMaxHealth;
    private float m_droidHealth;
    private float m_degenerationRate;
    [SerializeField] private GameObject m_forcePushMeter;
    [SerializeField] private GameObject m_forcePushMeterFrame;

    private int m_accuracy;
    private bool m_bIsTarget;
    private bool m_hasTalked;
    private bool m_passedRatio;

    /// <summary>
    /// Queue position set by setDroidFireQueue(). Each aim wait is multiplied by (m_fireQueue + 1),
    /// so the value must be set before activate() to affect the first wait.
    /// </summary>
    private int m_fireQueue;
    private bool m_bHasFlashedWarning;
    private bool m_bHasShownFirePrompt;
    /// <summary>
    /// Latch that makes victoryBehaviour() start its coroutine only once per VICTORY.
    /// deactivationCoroutine and hardDeactivate() clear it.
    /// </summary>
    private bool m_bVictory;
    /// <summary>
    /// Captured once in Awake, before any fade or pulse changes the material. fadeIn() and the end
    /// of pulseEffectCoroutine restore this colour.
    /// </summary>
    private Color m_droidOriginalColor;
    /// <summary>
    /// Count of harmless near-miss shots left before a real one. While it is above zero, AIM leads
    /// to AIMLESS_FIRE and the warning pulses are skipped.
    /// </summary>
    private int m_dummyShotsRemaining;

    /// <summary>
    /// Caches components and sets the idle defaults. hideOnAwake() needs m_droidRenderers filled
    /// first, so GetComponentsInChildren must run before it.
    /// </summary>
    private void Awake()
    {
        m_animator = GetComponent<Animator>();
        m_droidRigidbody = GetComponent<Rigidbody>();
        m_droidRenderers = GetComponentsInChildren<Renderer>();
        m_ragdoll = GetComponentInChildren<DroidRagdoll>();
        m_droidOriginalColor = droidMainBodyRenderer.material.color;

        // Base drain rate in health per second. Recovery is 10% of it, which is 3 per second.
        m_degenerationRate = 30.0f;

        m_timer = 0.0f;
        m_accuracy = 100;
        m_delaySeconds = 0.25f;
        m_currentState = DROID_STATE.DELAY;
        m_bIsActive = false;
        m_bWillFire = false;
        hideOnAwake();
        resetBlasterProjectile();
        m_bWillDeflect = false;
        m_bGotDeflected = false;
        m_bIsTarget = false;
        m_hasTalked = false;
        m_passedRatio = false;
        m_fireQueue = 0;
        m_bHasFlashedWarning = false;
        m_bHasShownFirePrompt = false;
        m_bVictory = false;
        m_dummyShotsRemaining = 0;
    }

    // Start is called before the first frame update
    private void Start()
    {
        initializeDroidValues();
    }

    // Update is called once per frame
    private void Update()
    {
        // The timer advances before droidBehaviour() runs, so the state checks in this frame
        // already see this frame's delta.
        m_timer += Time.deltaTime;
        droidBehaviour();
    }

    /// <summary>
    /// Scales the meter frame's x to the health ratio times the meter's own x scale. For example,
    /// health 50 of 100 with a meter x of 2 gives a frame x of 1.
    /// </summary>
    private void updateForceMeter()
    {
        float ratio = m_droidHealth / m_droidMaxHealth;
        Vector3 newScale = m_forcePushMeterFrame.transform.localScale;
        newScale.x = ratio * m_forcePushMeter.transform.localScale.x;
        m_forcePushMeterFrame.transform.localScale = newScale;

        // This fires once per activation, and only for a B1 droid, when the ratio first drops below
        // 0.85. m_passedRatio is set even when no line is played because a source is busy, so no
        // retry happens later.
        if (m_forcePushMeter.activeSelf && !m_passedRatio && (m_droidType == DroidType.B1_DROID) && ratio < 0.85f)
        {
            m_passedRatio = true;
            // Alternate sources 0 and 5 must both be idle, and m_hasTalked stops a second line in
            // the same activation.
            if (!m_hasTalked && !SoundManager.instance.IsSFXAlternateSourceBusy(0) && !SoundManager.instance.IsSFXAlternateSourceBusy(5))
            {
                if (DroidMinigameController.instance.currentWave == 2 && DroidController.instance.activeDroidCount > 1)
                {
                    // The int overload of Random.Range excludes the upper bound, so this picks
                    // clip 37, 38, 39 or 40. The same holds for the ranges below.
                    SoundManager.instance.PlayGameplayClipAtIndex(UnityEngine.Random.Range(37, 41));
                    m_hasTalked = true;
                }
                else if (DroidMinigameController.instance.currentWave == 1 && DroidController.instance.activeDroidCount > 1)
                {
                    SoundManager.instance.PlayGameplayClipAtIndex(UnityEngine.Random.Range(25, 28));
                    m_hasTalked = true;
                }
                else if(DroidMinigameController.instance.currentWave == 0)
                {
                    SoundManager.instance.PlayGameplayClipAtIndex(UnityEngine.Random.Range(20, 22));
                    m_hasTalked = true;
                }
            }
        }
    }

    /// <summary>
    /// Showing the meter is refused while the droid is inactive. Hiding it always goes through, so
    /// cleanup paths can call this at any time.
    /// </summary>
    private void toggleForceMeter(bool p_bVisible)
    {
        if (p_bVisible && !m_bIsActive)
        {
            return;
        }
        m_forcePushMeter.SetActive(p_bVisible);
        m_forcePushMeterFrame.SetActive(p_bVisible);
    }

    /// <summary>
    /// Runs from Start and again on each activation, and sets per-type combat values from the
    /// Constants arrays indexed 0 (B1), 1 (B2) and 2 (Droideka).
    /// </summary>
    private void initializeDroidValues()
    {
        toggleForceMeter(false);

        initialRotation = transform.rotation.eulerAngles;

        if (m_droidType == DroidType.B1_DROID)
        {
            // The aim wait scales with the fire queue position, so later droids in the queue aim
            // less often. For a B1 droid at queue position 2, the wait ranges from 0.9 to 6.0 seconds.
            m_secondsTilAim = UnityEngine.Random.Range(0.3f, 2.0f) * (m_fireQueue + 1);
            m_secondsTilFire = 0.5f;

            m_blasterDamage = Constants.DROIDARMY_DAMAGE[0];
            m_attentionThreshold = Constants.DROIDARMY_ATN_DEFLECT[0];
            m_accuracy = Constants.DROIDARMY_ACURACY[0];
            m_droidMaxHealth = Constants.DROIDARMY_HEALTH[0];

            // The upper bound is excluded, so the miss count runs from DUMMYSHOTS_BD[0] to
            // DUMMYSHOTS_BD[1] - 1.
            m_dummyShotsRemaining = UnityEngine.Random.Range(Constants.DROIDARMY_DUMMYSHOTS_BD[0], Constants.DROIDARMY_DUMMYSHOTS_BD[1]);
        }
        else if (m_droidType == DroidType.B2_SUPER)
        {
            m_secondsTilAim = UnityEngine.Random.Range(0.3f, 1.5f) * (m_fireQueue + 1);
            m_secondsTilFire = 0.5f;

            m_blasterDamage = Constants.DROIDARMY_DAMAGE[1];
            m_attentionThreshold = Constants.DROIDARMY_ATN_DEFLECT[1];
            m_accuracy = Constants.DROIDARMY_ACURACY[1];
            m_droidMaxHealth = Constants.DROIDARMY_HEALTH[1];

            m_dummyShotsRemaining = UnityEngine.Random.Range(Constants.DROIDARMY_DUMMYSHOTS_SBD[0], Constants.DROIDARMY_DUMMYSHOTS_SBD[1]);
        }
        else if (m_droidType == DroidType.DROIDEKA)
        {
            m_secondsTilAim = UnityEngine.Random.Range(0.3f, 1.0f) * (m_fireQueue + 1);
            m_secondsTilFire = 0.5f;

            m_blasterDamage = Constants.DROIDARMY_DAMAGE[2];
            m_attentionThreshold = Constants.DROIDARMY_ATN_DEFLECT[2];
            m_accuracy = Constants.DROIDARMY_ACURACY[2];
            m_droidMaxHealth = Constants.DROIDARMY_HEALTH[2];

            m_dummyShotsRemaining = UnityEngine.Random.Range(Constants.DROIDARMY_DUMMYSHOTS_DROIDEKA[0], Constants.DROIDARMY_DUMMYSHOTS_DROIDEKA[1]);
        }
        else
        {
            // This fallback leaves m_accuracy and m_dummyShotsRemaining at their earlier values.
            // Awake starts them at 100 and 0.
            Debug.LogError("Droid Type is unassigned");
            m_secondsTilAim = 3.0f;
            m_secondsTilFire = 3.0f;
            m_blasterDamage = 10;
            m_attentionThreshold = 30;
            m_droidMaxHealth = 100.0f;
        }

        // Health and the voice line restart on every activation. The meter is redrawn straight
        // away so it does not show the previous wave's level.
        m_droidHealth = m_droidMaxHealth;
        m_passedRatio = false;
        m_hasTalked = false;
        m_attentionFlyback = DroidMinigameController.instance.concentrationRequired;
        m_bWillDeflect = false;
        updateForceMeter();
    }

    /// <summary>
    /// Only stores the position. It takes effect at the next initializeDroidValues() or the next
    /// aim-wait reroll in readyBehaviour().
    /// </summary>
    public void setDroidFireQueue(int p_order)
    {
        m_fireQueue = p_order;
    }

    /// <summary>
    /// Hides the bolt and puts it back at the muzzle. Every shot and every deactivation path calls
    /// this first, so a bolt never stays visible between shots.
    /// </summary>
    private void resetBlasterProjectile()
    {
        blasterProjectile.gameObject.SetActive(false);
        blasterProjectile.position = blasterPoint.transform.position;
    }

    /// <summary>
    /// Decides whether this droid attacks at all. With false, readyBehaviour() never enters AIM and
    /// the droid only replays its idle crossfade.
    /// </summary>
    public void initialConfigDroid(bool p_bWillFire)
    {
        m_bIsTarget = false;
        m_bWillFire = p_bWillFire;
    }

    /// <summary>
    /// Makes every body renderer fully transparent so the droid can fade in later. The blaster
    /// bolt, the Droideka shield and materials without _Color keep their alpha.
    /// </summary>
    private void hideOnAwake()
    {
        for(int i = 0; i < m_droidRenderers.Length; i++)
        {
            if (m_droidRenderers[i].gameObject.CompareTag("BlasterProjectile"))
            {
                continue;
            }
            if (m_droidRenderers[i].gameObject.CompareTag("DroidekaShield"))
            {
                continue;
            }
            if (!m_droidRenderers[i].material.HasProperty("_Color"))
            {
                continue;
            }
            Color matColor = m_droidRenderers[i].material.color;
            matColor.a = 0.0f;
            m_droidRenderers[i].material.color = matColor;
        }
    }

    /// <summary>
    /// Maps the state to an animator crossfade on the default layer. FIRE, VICTORY, DOWN and
    /// AIMLESS_FIRE pass a time offset of 0, so the clip restarts even when it is already playing.
    /// </summary>
    private void playAnimation()
    {
        switch (m_currentState)
        {
            case DROID_STATE.AIM:
                m_animator.CrossFade(m_aimAnimationName, 0.1f);
                break;
            case (DROID_STATE.FIRE):
            case (DROID_STATE.VICTORY):
                m_animator.CrossFade(m_fireAnimationName, 0.1f, -1, 0.0f);
                break;
            case (DROID_STATE.DOWN):
                m_animator.CrossFade(m_flybackAnimationName, 0.01f, -1, 0.0f);
                break;
            case (DROID_STATE.DELAY):
                m_animator.CrossFade(m_delayAnimationName, 0.025f);
                break;
            case DROID_STATE.AIMLESS_FIRE:
                m_animator.CrossFade(m_fireAnimationName, 0.3f, -1, 0.0f);
                break;
            case DROID_STATE.READY:
                m_animator.CrossFade(m_idleAnimationName, 0.75f);
                break;
            default:
                m_animator.CrossFade(m_idleAnimationName, 1.5f);
                break;
        }
    }

    /// <summary>
    /// Only sets the state. droidBehaviour() acts on it next frame, but only while m_bIsActive is
    /// true.
    /// </summary>
    public void setToVictory()
    {
        m_currentState = DROID_STATE.VICTORY;
    }

    /// <summary>
    /// Waits out the activation delay that activate() passed in, then goes to READY. A Droideka
    /// raises its shield at this point.
    /// </summary>
    private void delayBehaviour()
    {
        if (m_timer >= m_delaySeconds)
        {
            if(m_droidType == DroidType.DROIDEKA)
            {
                GetComponent<DroidekaShield>().toggleShieldActive(true);
            }
            m_timer = 0.0f;
            m_currentState = DROID_STATE.READY;
            playAnimation();
        }
    }

    /// <summary>
    /// Every m_secondsTilAim seconds it rerolls the wait and, if the droid fires at all, moves to
    /// AIM.
    /// </summary>
    private void readyBehaviour()
    {
        checkForDown();
        if (m_timer >= m_secondsTilAim)
        {
            m_timer = 0.0f;
            // The reroll uses the same per-type ranges as initializeDroidValues(). For B1 at queue
            // position 0, the next wait is 0.3 to 2.0 seconds.
            if (m_droidType == DroidType.B1_DROID)
            {
                m_secondsTilAim = UnityEngine.Random.Range(0.3f, 2.0f) * (m_fireQueue + 1);
            }
            else if (m_droidType == DroidType.B2_SUPER)
            {
                m_secondsTilAim = UnityEngine.Random.Range(0.3f, 1.5f) * (m_fireQueue + 1);
            }
            else
            {
                m_secondsTilAim = UnityEngine.Random.Range(0.3f, 1.0f) * (m_fireQueue + 1);
            }
            if (m_bWillFire)
            {
                // The charge-up flash only comes before a real shot: one 0.1 s pulse for B1 and
                // B2, two 0.02 s pulses for a Droideka. Near-miss shots give no warning.
                if(m_dummyShotsRemaining <= 0)
                {
                    if(m_droidType != DroidType.DROIDEKA)
                    {
                        pulseEffect(1.0f, 0.1f, 1);
                    }
                    else
                    {
                        pulseEffect(1.0f, 0.02f, 2);
                    }
                }
                m_currentState = DROID_STATE.AIM;
            }
            playAnimation();
        }
    }
    /// <summary>
    /// Holds AIM for m_secondsTilFire and then picks a real or near-miss shot. In between it shows
    /// pulses, again only before real shots.
    /// </summary>
    private void aimBehaviour()
    {
        checkForDown();
        if (m_timer >= m_secondsTilFire)
        {
            m_timer = 0.0f;
            // A real shot needs the miss counter at zero. Otherwise the droid fires a near-miss,
            // which aimlessFire() counts down.
            if(m_dummyShotsRemaining <= 0)
            {
                m_currentState = DROID_STATE.FIRE;
            }
            else
            {
                m_currentState = DROID_STATE.AIMLESS_FIRE;
            }
            playAnimation();
            // Cleared on firing so the next aim cycle can show both warnings again.
            m_bHasFlashedWarning = false;
            m_bHasShownFirePrompt = false;
        }
        else if((m_timer >= m_secondsTilFire / 2) && (!m_bHasFlashedWarning) && (m_droidType != DroidType.DROIDEKA))
        {
            // With m_secondsTilFire at 0.5, this half-time pulse fires at 0.25 s. The final-prompt
            // branch below has a threshold of 0.5 - 0.5 = 0, so it already fires on the first AIM
            // frame, before this one. A Droideka skips this branch and gets only that prompt.
            if(m_dummyShotsRemaining <= 0)
            {
                pulseEffect(1.0f, 0.02f, 2);
                m_bHasFlashedWarning = true;
            }
        }
        else if ((m_timer >= (m_secondsTilFire - 0.5f)) && (!m_bHasShownFirePrompt))
        {
            if (m_dummyShotsRemaining <= 0)
            {
                pulseEffect(1.0f, 0.02f, 3);
                m_bHasShownFirePrompt = true;
            }
        }
    }

    /// <summary>
    /// Rolls 0 to 100 inclusive and passes when the roll is below m_accuracy. With accuracy 100,
    /// only a roll of 100 fails.
    /// </summary>
    private bool accuracyCheck()
    {
        bool isWithinAccuracy = true;
        int randomResult = UnityEngine.Random.Range(0, 101);
        if (m_accuracy > randomResult)
        {
            isWithinAccuracy = true;
        }
        else
        {
            isWithinAccuracy = false;
        }
        return isWithinAccuracy;
    }

    /// <summary>
    /// FIRE lasts one frame: the shot's coroutine starts and the state returns to READY at once,
    /// while the bolt keeps flying.
    /// </summary>
    private void fireBehaviour()
    {
        playAnimation();
        blasterFire();
        m_timer = 0.0f;
        m_currentState = DROID_STATE.READY;

    }
    /// <summary>
    /// Same one-frame pattern as fireBehaviour(), but the shot misses and deals no damage.
    /// </summary>
    private void aimlessFireBehaviour()
    {
        playAnimation();
        aimlessFire();
        m_timer = 0.0f;
        m_currentState = DROID_STATE.READY;
    }

    /// <summary>
    /// droidBehaviour() calls this every frame in VICTORY, and the m_bVictory latch keeps the
    /// barrage from starting more than once.
    /// </summary>
    private void victoryBehaviour()
    {
        if (m_bVictory)
        {
            return;
        }
        m_bVictory = true;
        StartCoroutine(victoryCoroutine());
    }

    /// <summary>
    /// After a random 0.2 to 0.6 s delay, fires 15 bolts 0.3 s apart, which takes about 4.5 s. Each
    /// bolt hits the player's point without damage, so the hit flash plays but health is untouched.
    /// </summary>
    private IEnumerator victoryCoroutine()
    {
        float delayTime = UnityEngine.Random.Range(0.2f, 0.6f);
        float secondsTilBarrage = 0.0f;

        while (secondsTilBarrage < delayTime)
        {
            secondsTilBarrage += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        int numberOfBlasts = 15;
        for (int i = 0; i < numberOfBlasts; i++)
        {
            playAnimation();
            StartCoroutine(blasterFireCoroutine(false, true));
            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Spends one near-miss before the shot starts, so after N misses the next AIM leads to a real
    /// FIRE.
    /// </summary>
    private void aimlessFire()
    {
        m_dummyShotsRemaining--;
        StartCoroutine(blasterFireCoroutine(false, false));
    }

    /// <summary>
    /// Public so other code can restart the miss sequence. An unassigned type leaves the count
    /// unchanged.
    /// </summary>
    public void resetDummyShotCount()
    {
        if (m_droidType == DroidType.B1_DROID)
        {
            m_dummyShotsRemaining = UnityEngine.Random.Range(Constants.DROIDARMY_DUMMYSHOTS_BD[0], Constants.DROIDARMY_DUMMYSHOTS_BD[1]);
        }
        else if (m_droidType == DroidType.B2_SUPER)
        {
            m_dummyShotsRemaining = UnityEngine.Random.Range(Constants.DROIDARMY_DUMMYSHOTS_SBD[0], Constants.DROIDARMY_DUMMYSHOTS_SBD[1]);
        }
        else if (m_droidType == DroidType.DROIDEKA)
        {
            m_dummyShotsRemaining = UnityEngine.Random.Range(Constants.DROIDARMY_DUMMYSHOTS_DROIDEKA[0], Constants.DROIDARMY_DUMMYSHOTS_DROIDEKA[1]);
        }
    }

    /// <summary>
    /// Resets the miss count so each real shot is followed by a new run of near-misses.
    /// </summary>
    private void blasterFire()
    {
        resetDummyShotCount();
        StartCoroutine(blasterFireCoroutine(true, true));
    }

    /// <summary>
    /// Moves the bolt from the muzzle to its target over 0.4 s with a red light flash. It then
    /// either hands off to deflectBlaster() or applies the hit effects and damage. Both flags are
    /// chosen by the caller: real shots pass (true, true), misses pass (false, false) and victory
    /// shots pass (false, true).
    /// </summary>
    private IEnumerator blasterFireCoroutine(bool p_bWillDamage, bool p_bWillHitTarget)
    {
        resetBlasterProjectile();
        m_muzzleFireParticles.Play();
        HoloMirrorCombiner.instance.LightColorTo(Color.red, 0.25f);
        if(m_droidType == DroidType.B1_DROID)
        {
            // The last argument is 4 when alternate source 1 reports busy, otherwise 1.
            SoundManager.instance.PlayGameplayClipAtIndex(6, 0, 1, 1, false, SoundManager.instance.IsSFXAlternateSourceBusy(1) ? 4 : 1);
        }
        else if(m_droidType == DroidType.B2_SUPER)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(7, 0, 1, 1, false, SoundManager.instance.IsSFXAlternateSourceBusy(1) ? 4 : 1);
        }
        else if(m_droidType == DroidType.DROIDEKA)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(8, 0, 1, 0.5f, false, SoundManager.instance.IsSFXAlternateSourceBusy(1) ? 4 : 1);
        }

        Vector3 playerPoint = DroidController.instance.playerTargetPoint;
        Vector3 targetPoint;

        if (p_bWillHitTarget)
        {
            targetPoint = playerPoint;
        }
        else
        {
            // The offset goes 5 units right for rolls 0 to 23 and left for 24 to 48, so left is
            // picked slightly more often (25 of 49).
            int randomSeed = UnityEngine.Random.Range(0, 49);
            float modifier = randomSeed < 24 ? 1.0f : -1.0f;
            float distanceValue = 5.0f;
            targetPoint = new Vector3(playerPoint.x + (distanceValue * modifier), playerPoint.y, playerPoint.z);
        }

        blasterProjectile.LookAt(targetPoint);
        blasterProjectile.gameObject.SetActive(true);

        float seconds = 0;
        float shotDuration = 0.4f;
        while (seconds <= shotDuration)
        {
            seconds += Time.deltaTime;
            // On the last frame seconds / shotDuration can go past 1. Vector3.Lerp clamps t, so
            // the bolt stops exactly at targetPoint.
            blasterProjectile.position = Vector3.Lerp(blasterPoint.transform.position, targetPoint, (seconds / shotDuration));
            yield return null;
        }
        HoloMirrorCombiner.instance.LightColorTo(Constants.HOLO_COLOR, 0.25f);

        // A victory shot is never deflected, even while m_bWillDeflect is set.
        if (m_bWillDeflect && m_currentState != DROID_STATE.VICTORY)
        {
            StartCoroutine(deflectBlaster());
        }
        else
        {
            resetBlasterProjectile();
            // Hit feedback: a distortion pulse plus a red vignette (alpha 140) and light for 0.1
            // s. Damage is applied only after this wait.
            if (p_bWillHitTarget)
            {
                HoloMirrorCombiner.instance.DoDistortionPulse(0.2f, 0.0f, 100.0f, 0.15f);
                UIController.Instance.SetVignetteColor(new Color32(255, 0, 0, 140));
                HoloMirrorCombiner.instance.LightColorTo(Color.red, 0.1f);
                UIController.Instance.ToggleVignette(true);
                yield return new WaitForSeconds(0.1f);
                HoloMirrorCombiner.instance.LightColorTo(Constants.HOLO_COLOR, 0.1f);
                UIController.Instance.ToggleVignette(false);
            }     
                if (p_bWillDamage)
            {
                DroidPlayerStats.instance.damagePlayer(m_blasterDamage);
            }
        }
    }

    private void checkForDeflect()
    {
    }

    /// <summary>
    /// Sends the bolt back at 125 units per second to the hit-particle point and stops within 0.5
    /// units. A Droideka takes the hit and goes on. Any other type goes limp, plays its hit sound
    /// and reaches DOWN 1 s later.
    /// </summary>
    private IEnumerator deflectBlaster()
    {
        // Set before the bolt moves back, so checkForDown() stops draining health and deactivation
        // later skips the fly-away.
        m_bGotDeflected = true;
        Vector3 returnPos = m_blasterHitParticles.transform.position;
        blasterProjectile.LookAt(returnPos);

        float speed = 125.0f;
        float seconds = 0;
        while(Vector3.Distance(blasterProjectile.position, returnPos) > 0.5f)
        {
            float step = speed * Time.deltaTime;
            blasterProjectile.position = Vector3.MoveTowards(blasterProjectile.position, returnPos, step);
            seconds += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        toggleForceMeter(false);
        m_blasterHitParticles.Play();
        resetBlasterProjectile();


        // A Droideka clears both flags right away, so it can be drained and deflected again.
        if (m_droidType == DroidType.DROIDEKA)
        {
            m_bGotDeflected = false;
            m_bWillDeflect = false;
            yield return null;
        }
        else
        {
            // Animator off and physics on, so the ragdoll takes over from the animated pose.
            yield return new WaitForSeconds(0.2f);
            m_animator.enabled = false;
            m_droidRigidbody.isKinematic = false;
            if (m_ragdoll != null)
            {
                m_ragdoll.setRagdollEnabled(true);
                m_ragdoll.setBlasterRigidbodyEnabled(true);
            }

            if (m_droidType == DroidType.B1_DROID)
            {
                SoundManager.instance.PlayGameplayClipAtIndex(9, 0, 1, 0.5f, false, 3);
            }
            else if (m_droidType == DroidType.B2_SUPER)
            {
                SoundManager.instance.PlayGameplayClipAtIndex(10, 0, 1, 0.5f, false, 3);
            }

            // The 0.8 s pause lets the ragdoll fall before DOWN starts the fade-out.
            yield return new WaitForSeconds(0.8f);
            m_currentState = DROID_STATE.DOWN;
            m_bWillDeflect = false;

        }
    }
    /// <summary>
    /// Called every frame in DOWN. Only one deactivation starts, because deactivationCoroutine sets
    /// m_bIsActive false before its first yield, and droidBehaviour() then stops dispatching.
    /// </summary>
    private void downBehaviour()
    {
        deactivate();
    }

    /// <summary>
    /// Only the current target loses health in checkForDown(). Showing the meter here still needs
    /// the droid to be active.
    /// </summary>
    public void toggleActiveTarget(bool p_isTarget)
    {
        m_bIsTarget = p_isTarget;
        toggleForceMeter(p_isTarget);
    }

    /// <summary>
    /// Runs from READY, AIM and AIMLESS_FIRE. It drains or restores health by attention each frame
    /// and switches to DOWN at zero health.
    /// </summary>
    private void checkForDown()
    {
        // Each guard below ends the check. A droid that is not the target, is mid-deflect, is
        // inactive, or faces a dead player keeps its health unchanged.
        if (!m_bIsTarget)
        {
            return;
        }
        if (m_bWillDeflect)
        {
            return;
        }
        if (m_bGotDeflected)
        {
            return;
        }
        if (!m_bIsActive)
        {
            return;
        }
        if(DroidPlayerStats.instance.playerHealth <= 0)
        {
            return;
        }
        // The meter appears only after the first loss of health, not as soon as the droid becomes
        // the target.
        if (m_droidHealth < m_droidMaxHealth)
        {
            toggleForceMeter(true);
        }
        if (ThinkGearData.Attention >= m_attentionFlyback)
        {
            // At exactly the threshold this gives the base rate of 30 per second. Above it, the
            // next line uses 10% of the excess: with a threshold of 60 and attention 80 the drain
            // is 30 × 2 = 60 per second, so 100 health lasts about 1.7 s.
            float currentDegeneration = m_degenerationRate * (ThinkGearData.Attention / m_attentionFlyback);
            if(ThinkGearData.Attention > m_attentionFlyback)
            {
                currentDegeneration = m_degenerationRate * ((ThinkGearData.Attention - m_attentionFlyback) * 0.1f); //10% of spike over attention point
            }
            m_droidHealth -= currentDegeneration * Time.deltaTime;
            if (m_droidHealth < 0)
            {
                m_droidHealth = 0.0f;
            }
            updateForceMeter();
        }
        else if (ThinkGearData.Attention < m_attentionFlyback)
        {
            // Below the threshold health recovers at 3 per second, capped at the maximum.
            float recovery = m_degenerationRate * 0.1f;
            m_droidHealth += recovery * Time.deltaTime;
            if(m_droidHealth > m_droidMaxHealth)
            {
                m_droidHealth = m_droidMaxHealth;
            }
            updateForceMeter();
        }
        // DOWN is set in the same frame health reaches zero. droidBehaviour() handles it next
        // frame.
        if(m_droidHealth <= 0)
        {
            m_currentState = DROID_STATE.DOWN;
        }
    }

    /// <summary>
    /// Plays the push-away sounds and starts the physics launch. For B1, alternate source 0 is
    /// stopped first so its voice line does not play over the knock-back.
    /// </summary>
    private void flyAway()
    {
        if(m_droidType == DroidType.B1_DROID)
        {
            SoundManager.instance.StopSFXAlternateSource(0);
        }
        // Picks clip 11 or 12 with equal odds, since Random.Range(0, 2) returns 0 or 1.
        SoundManager.instance.PlayGameplayClipAtIndex(UnityEngine.Random.Range(0, 2) == 0 ? 11 : 12, 0, 1, 0.5f, false, 2);

        if (m_droidType == DroidType.B1_DROID)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(13, 0.5f, 1, 0.5f, false, 3);
        }
        else if (m_droidType == DroidType.B2_SUPER)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(14, 0.5f, 1, 0.5f, false, 3);
        }
        StartCoroutine(flyAwayCoroutine());
    }
    /// <summary>
    /// After the push particles and a 0.55 s wind-up, it launches the droid with an impulse from a
    /// point below and behind it. After 0.125 to 0.2 s it hands the droid to the ragdoll.
    /// </summary>
    private IEnumerator flyAwayCoroutine()
    {
        float secondsTilFly = 0.55f;

        m_forcePushParticles.Play();
        yield return new WaitForSeconds(secondsTilFly);
        m_droidRigidbody.isKinematic = false;
        // The state is already DOWN here, so this plays the FlyBack clip.
        playAnimation();
        Vector3 explosionPos = new Vector3(0, UnityEngine.Random.Range(-2.5f, -1.5f), -2.0f);
        // The int ranges give a force of 65 to 69 and an upwards modifier of 3 to 8, with a radius
        // of 10.
        m_droidRigidbody.AddExplosionForce(UnityEngine.Random.Range(65, 70), explosionPos + transform.position, 10, UnityEngine.Random.Range(3, 9), ForceMode.Impulse);
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.125f, 0.2f));
        // A Droideka keeps its animator running after the launch. The other types go fully
        // ragdoll.
        if(m_droidType != DroidType.DROIDEKA)
        {
            m_animator.enabled = false;
        }
        if (m_ragdoll != null)
        {
            m_ragdoll.setRagdollEnabled(true);
            m_ragdoll.setBlasterRigidbodyEnabled(true);
        }
    }

    /// <summary>
    /// Does nothing until activate() sets m_bIsActive. Each state's handler runs once per frame.
    /// </summary>
    private void droidBehaviour()
    {
        if (!m_bIsActive)
        {
            return;
        }
        
        switch (m_currentState)
        {
            case (DROID_STATE.DELAY):
                delayBehaviour();
                break;
            case (DROID_STATE.READY):
                readyBehaviour();
                break;
            case (DROID_STATE.AIM):
                aimBehaviour();
                break;
            case (DROID_STATE.FIRE):
                checkForDeflect();
                fireBehaviour();
                break;
            // This is the only one-frame state that also checks the attention drain before firing.
            case (DROID_STATE.AIMLESS_FIRE):
                checkForDown();
                aimlessFireBehaviour();
                break;
            // Both end states hide the meter first, so it cannot linger while the droid celebrates
            // or leaves.
            case (DROID_STATE.VICTORY):
                toggleForceMeter(false);
                victoryBehaviour();
                break;
            case (DROID_STATE.DOWN):
                toggleForceMeter(false);
                downBehaviour();
                break;
        }
    }

    /// <summary>
    /// Undoes any ragdoll from an earlier cycle and makes the body kinematic again before the
    /// object turns on. The GameObject must be active before StartCoroutine can run on it.
    /// </summary>
    public void activate(float p_fireDelay = 2.5f)
    {
        if (m_ragdoll != null)
        {
            m_ragdoll.setRagdollEnabled(false);
            m_ragdoll.setBlasterRigidbodyEnabled(false);
        }
        m_droidRigidbody.isKinematic = true;
        m_animator.enabled = true;

        gameObject.SetActive(true);
        StartCoroutine(activationCoroutine(p_fireDelay));
    }
    /// <summary>
    /// Puts the droid in DELAY with the given fire delay, reloads its values, marks it active, and
    /// then fades it in. The droid can already run its state machine while the fade is in progress.
    /// </summary>
    private IEnumerator activationCoroutine(float p_delay = 2.5f)
    {
        m_currentState = DROID_STATE.DELAY;
        playAnimation();
        m_delaySeconds = p_delay;
        m_timer = 0.0f;
        // Runs after m_delaySeconds is set and before m_bIsActive is true, so
        // toggleForceMeter(false) inside it hides the meter and the meter cannot show yet.
        initializeDroidValues();
        m_bIsActive = true;
        yield return StartCoroutine(fadeIn());
    }
    /// <summary>
    /// Ignored while in VICTORY, so a celebrating droid stays on screen.
    /// </summary>
    public void deactivate()
    {
        if (m_currentState == DROID_STATE.VICTORY)
        {
            return;
        }
        StartCoroutine(deactivationCoroutine());
    }
    /// <summary>
    /// A droid that was not deflected flies away and vanishes after 0.5 s. A deflected one has
    /// already fallen and waits 1.2 s. Both then wait a further 0.25 to 0.5 s, fade out, and report
    /// to the controllers.
    /// </summary>
    private IEnumerator deactivationCoroutine()
    {
        float seconds = 0;
        float secondsTilVanish = 1.2f;
        toggleForceMeter(false);
        resetBlasterProjectile();

        if (!m_bGotDeflected)
        {
            if(m_droidType == DroidType.DROIDEKA)
            {
                GetComponent<DroidekaShield>().toggleShieldActive(false);
            }
            secondsTilVanish = 0.5f;
            flyAway();
        }
        m_bVictory = false;
        m_bIsActive = false;
        while (seconds < secondsTilVanish)
        {
            seconds += Time.deltaTime;
            yield return new WaitForSeconds(Time.deltaTime);
        }
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.25f, 0.5f));

        // The controller bookkeeping runs only after the fade-out ends, so the wave cannot finish
        // while a droid is still visible.
        yield return StartCoroutine(fadeOut());
        DroidController.instance.removeFromActiveList(this);
        // When this droid is the last one, the wave finishes. Otherwise a B1 may play a comment
        // based on how many droids remain.
        DroidController.instance.activeDroidCount--;
        if(DroidController.instance.activeDroidCount <= 0)
        {
            DroidMinigameController.instance.waveFinish();
        }
        else if(m_droidType == DroidType.B1_DROID)
        {
            if (DroidMinigameController.instance.currentWave == 2 && DroidController.instance.activeDroidCount == 2)
            {
                SoundManager.instance.PlayGameplayClipAtIndex(UnityEngine.Random.Range(41, 44));
            }
            else if(DroidController.instance.activeDroidCount == 1)
            {
                SoundManager.instance.PlayGameplayClipAtIndex(UnityEngine.Random.Range(28, 33));
            }
        }
        // Resets the deflect flag and physics so the next activate() starts from a clean state.
        m_bGotDeflected = false;
        m_droidRigidbody.isKinematic = true;

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns the droid off at once, without fade, fly-away or controller bookkeeping.
    /// activeDroidCount and the active list are not changed here.
    /// </summary>
    public void hardDeactivate()
    {
        if(m_droidType == DroidType.DROIDEKA)
        {
            GetComponent<DroidekaShield>().toggleShieldActive(false);
            GetComponent<DroidekaShield>().hardDeactivateShield();
        }
        StopCoroutine(victoryCoroutine());
        m_bVictory = false;
        toggleForceMeter(false);
        m_bIsActive = false;
        resetBlasterProjectile();
        gameObject.SetActive(false);
    }

    private IEnumerator hardDeactivationCoroutine()
    {
        m_bIsActive = false;
        yield return StartCoroutine(fadeOut());
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts from the original colour at alpha 0 and raises alpha by 0.01 about every 0.01 s. That
    /// is 100 steps, so at least one second, and longer at low frame rates since each wait lasts at
    /// least a frame.
    /// </summary>
    private IEnumerator fadeIn()
    {
        Color matColor = m_droidOriginalColor;
        matColor.a = 0.0f;
        // Every body renderer gets the same colour, so any per-part tint is replaced by the main
        // body's original colour.
        while (matColor.a < 1.0f)
        {
            matColor.a += 0.01f;
            if(matColor.a > 1.0f)
            {
                matColor.a = 1.0f;
            }
            for (int i = 0; i < m_droidRenderers.Length; i++)
            {
                if (m_droidRenderers[i].gameObject.CompareTag("BlasterProjectile"))
                {
                    continue;
                }
                if (m_droidRenderers[i].gameObject.CompareTag("DroidekaShield"))
                {
                    continue;
                }
                m_droidRenderers[i].material.color = matColor;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Starts from the main body's current colour at full alpha and drops 0.2 per step, so it
    /// reaches 0 in five steps.
    /// </summary>
    private IEnumerator fadeOut()
    {
        Color matColor = droidMainBodyRenderer.material.color;
        matColor.a = 1.0f;
        while (matColor.a > 0.0f)
        {
            matColor.a -= 0.2f;
            if (matColor.a < 0.0f)
            {
                matColor.a = 0.0f;
            }
            for (int i = 0; i < m_droidRenderers.Length; i++)
            {
                if (m_droidRenderers[i].gameObject.CompareTag("BlasterProjectile"))
                {
                    continue;
                }
                if (m_droidRenderers[i].gameObject.CompareTag("DroidekaShield"))
                {
                    continue;
                }
                m_droidRenderers[i].material.color = matColor;
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Starts a flash on the main body only. Several pulses can run at once, as in AIM where the
    /// warning and prompt pulses can overlap.
    /// </summary>
    private void pulseEffect(float p_intensity, float p_speed, int p_reps)
    {
        StartCoroutine(pulseEffectCoroutine(p_intensity, p_speed, p_reps));
    }

    /// <summary>
    /// Each rep brightens toward original + intensity over p_speed seconds, then returns. At the
    /// end the colour is set to m_droidOriginalColor, not to the colour read at the start.
    /// </summary>
    private IEnumerator pulseEffectCoroutine(float p_intensity, float p_speed, int p_reps)
    {
        Color originalColor = droidMainBodyRenderer.material.color;
        // RGB can go above 1 here. Alpha keeps the starting value, so a pulse does not undo a
        // fade.
        Color brighterColor = new Color(originalColor.r + p_intensity, originalColor.g + p_intensity, originalColor.b + p_intensity, originalColor.a);
        int pulses = 0;
        while (pulses < p_reps)
        {
            float elapsedTime = 0;
            Color currentColor = originalColor;
            while(elapsedTime < p_speed)
            {
                elapsedTime += Time.deltaTime;
                // The lerp starts from the colour of the last frame, not a fixed start, so the
                // approach eases in and reaches the target once elapsedTime reaches p_speed.
                currentColor = Color.Lerp(currentColor, brighterColor, elapsedTime/p_speed);
                droidMainBodyRenderer.material.color = currentColor;
                yield return null;
            }
            elapsedTime = 0;
            while (elapsedTime < p_speed)
            {
                elapsedTime += Time.deltaTime;
                currentColor = Color.Lerp(currentColor, originalColor, elapsedTime / p_speed);
                droidMainBodyRenderer.material.color = currentColor;
                yield return null;
            }
            pulses++;
            yield return null;
        }
        droidMainBodyRenderer.material.color = m_droidOriginalColor;
    }
}
