/*
 * When a collider tagged TrainingBall enters this trigger while the parent HoloRing is active, it
 * records a miss and deactivates that ring.
 */
using UnityEngine;

public class HoloRingCollide : MonoBehaviour
{
    private HoloRing m_holoRing;

    void Awake()
    {
        m_holoRing = GetComponentInParent<HoloRing>();
    }

    void OnTriggerEnter(Collider p_col)
    {
        //The ball has hit the wall (scored poorly)
        if (m_holoRing.isActive && p_col.CompareTag("TrainingBall"))
        {
            BallMinigameManager.instance.scoreMiss();
            m_holoRing.deactivate();
        }
    }
}
