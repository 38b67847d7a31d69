/*
 * Wraps one Animator with one method per animation state. Each method sets the playback speed,
 * then cross-fades to a fixed state name over a fixed blend time. Speed applies to the whole
 * Animator, so every method except the clash-win one puts it back to 1. This stops the slowed
 * clip's speed from carrying into the next animation.
 */
using UnityEngine;

public class VaderAnimationController : MonoBehaviour
{
    [SerializeField] private Animator m_animator;

    /// <summary>
    /// CrossFade finds states by these names, so each must match a state name in the Animator
    /// exactly.
    /// </summary>
    private string m_idleAnimationName = "Idle";
    private string m_attackAnimationName = "Attack";
    private string m_clashLossAnimationName = "ClashLose";
    private string m_boxHurtAnimationName = "BoxDeflect";
    private string m_defeatAnimationName = "Defeat";
    private string m_forceThrowAnimationName = "ForceThrow";
    private string m_forceLiftAnimationName = "ForceLift";
    private string m_clashWinAnimationName = "ClashWin";
    private string m_clashBlockAnimationName = "Block";
    private string m_forceDeflectAnimationName = "ForceDeflected"; 


    public void playClashWinAnimation()
    {
        // Half speed makes the clip play twice as long and slows the 0.2 s cross-fade's blend with
        // it until another method restores 1.
        m_animator.speed = 0.5f;
        m_animator.CrossFade(m_clashWinAnimationName, 0.2f);
    }

    public void playClashBlockAnimation(){
        m_animator.speed = 1.0f;
        m_animator.CrossFade(m_clashBlockAnimationName, 0.5f);
    }

    public void playForceThrowAnimation()
    {
        m_animator.speed = 1.0f;
        m_animator.CrossFade(m_forceThrowAnimationName, 0.1f);
    }

    public void playForceLiftAnimation()
    {
        m_animator.speed = 1.0f;
        m_animator.CrossFade(m_forceLiftAnimationName, 0.5f);
    }

    public void playHurtAnimation()
    {
        m_animator.speed = 1.0f;
        m_animator.CrossFade(m_boxHurtAnimationName, 0.1f);
    }

    public void playForceDeflectAnimation()
    {
        m_animator.speed = 1.0f;
        m_animator.CrossFade(m_forceDeflectAnimationName, 0.1f);
    }

    public void playLoseClashAnimation()
    { 
        m_animator.speed = 1.0f;
        m_animator.CrossFade(m_clashLossAnimationName, 0.25f);
    }

    public void playAttackAnimation()
    {
        m_animator.speed = 1.0f;
        // Layer -1 searches all layers for the state. A normalized time offset of 0 starts the
        // attack from its first frame, so a repeated attack restarts instead of continuing.
        m_animator.CrossFade(m_attackAnimationName, 0.1f, -1, 0.0f);
    }

    public void playIdleAnimation()
    {
        m_animator.speed = 1.0f;
        m_animator.CrossFade(m_idleAnimationName, 0.45f);
    }

    public void playDefeatAnimation()
    {
        m_animator.speed = 1.0f;
        m_animator.CrossFade(m_defeatAnimationName, 0.1f);
    }

    

}
