/*
 * Wraps an Animator with one cross-fade call per named Emperor state, so callers pick a state and
 * an optional blend length and never handle state names; EmperorController drives it through the
 * intro, the clashes and the defeat.
 */
using UnityEngine;

public class EmperorAnimation : MonoBehaviour
{
    const float IDLE_TRANSITION = 0.25f;
    const float IDLE_FATIGUE_TRANSITION = 0.3f;
    const float SHOOT_TRANSITION = 0.25f;
    const float SHOOT_AGGRESSIVE_TRANSITION = 0.2f;

    /// <summary>
    /// Normalized time offset passed to CrossFade for the shoot states when hands-up is requested,
    /// so the target state starts 40% of the way through its clip instead of at its beginning.
    /// </summary>
    const float SHOOT_HANDS_UP_DISTANCE = 0.4f;
    const float HURT_TRANSITION = 0.1f;
    const float DIALOGUE_TRANSITION = 0.01f;
            
    [SerializeField]
    Animator m_animator;

    string m_idleAnimationName = "Idle";
    string m_idleFatigueAnimationName = "IdleFatigue";
    string m_shootAnimationName = "Shoot";
    string m_shootAggressiveAnimationName = "ShootAggressive";
    string m_hurtAnimationName = "Hurt";
    string m_defeatAnimationName = "Defeat";

    /// <summary>
    /// Maps the index used by playDialogueAnimation to an Animator state name; the order is not
    /// numeric, so index 3 plays "Dialogue1", and both 0 and 13 fall back to "Idle".
    /// </summary>
    string[] m_dialogueAnimationNames =
    {
        "Idle",                                 //  0
        "Dialogue12",                           //  1
        "Dialogue11",                           //  2
        "Dialogue1",                            //  3
        "Dialogue7",                            //  4
        "Dialogue2",                            //  5
        "Dialogue3",                            //  6
        "Dialogue4",                            //  7
        "Dialogue5",                            //  8
        "Dialogue6",                            //  9
        "Dialogue8",                            //  10
        "Dialogue9",                            //  11
        "Dialogue10",                           //  12
        "Idle"                                  //  13
    };

    void Start()
    {
        // This only logs the problem; with no Animator assigned, every play method still fails on
        // its first CrossFade call.
        if (m_animator == null)
        {
            Debug.LogError("EmperorAnimation.cs: No animator component found");
        }
    }

    //////////////////////////////
    //          METHODS         //
    //////////////////////////////
    public void playIdleAnimation(float p_transition = IDLE_TRANSITION)
    {
        // CrossFade's duration is normalized to the current state's length, so 0.25 blends over a
        // quarter of that state rather than a quarter of a second.
        m_animator.CrossFade(m_idleAnimationName, p_transition);
    }

    public void playIdleFatigueAnimation(float p_transition = IDLE_FATIGUE_TRANSITION)
    {
        m_animator.CrossFade(m_idleFatigueAnimationName, p_transition);
    }

    public void playShootAnimation(float p_transition = SHOOT_TRANSITION, bool p_handsUp = true)
    {
        // Layer 0 is the base layer; the last argument is the start offset, either
        // SHOOT_HANDS_UP_DISTANCE or 0 for the start of the clip.
        m_animator.CrossFade(m_shootAnimationName, p_transition, 0, p_handsUp ? SHOOT_HANDS_UP_DISTANCE : 0f);
    }

    public void playShootAggressiveAnimation(float p_transition = SHOOT_AGGRESSIVE_TRANSITION, bool p_handsUp = true)
    {
        m_animator.CrossFade(m_shootAggressiveAnimationName, p_transition, 0, p_handsUp ? SHOOT_HANDS_UP_DISTANCE : 0f);
    }

    public void playHurtAnimation(float p_transition = HURT_TRANSITION)
    {
        m_animator.CrossFade(m_hurtAnimationName, p_transition);
    }

    public void playDefeatAnimation(float p_transition = 0.25f)
    {
        m_animator.CrossFade(m_defeatAnimationName, p_transition);
    }

    public void playDialogueAnimation(int p_dialogueIndex, float p_crossFadeDuration = DIALOGUE_TRANSITION)
    {
        // p_dialogueIndex must be 0 to 13 or the array lookup throws IndexOutOfRangeException; the
        // default blend of 0.01 is close to an instant cut.
        m_animator.CrossFade(m_dialogueAnimationNames[p_dialogueIndex], p_crossFadeDuration);
    }
}
