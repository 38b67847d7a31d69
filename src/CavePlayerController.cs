/*
 * Routes player commands to the Move and CameraController components: the S key triggers the
 * last-room switch on both, the A key stops camera movement, and the force particle effects are
 * chosen by the sign of a direction value.
 */
using UnityEngine;

public class CavePlayerController : MonoBehaviour {
    //SINGLETONS
    private static CavePlayerController s_instance = null;
    /// <summary>
    /// Looks the controller up in the scene on first access and caches it, so later reads skip the
    /// search; it returns null if the scene has none.
    /// </summary>
    public static CavePlayerController Instance {
        get {
            if (s_instance == null) {
                s_instance = FindObjectOfType<CavePlayerController>();
            }

            return s_instance;
        }
    }

    public Move m_move;
    public CameraController m_cameraController;

    [SerializeField]
    private ParticleSystem m_forceEffectRight;
    [SerializeField]
    private ParticleSystem m_forceEffectLeft;

    void Update() {
        if (Input.GetKeyDown(KeyCode.S)) {
            SetLastRoom();
        } else if (Input.GetKeyDown(KeyCode.A)) {
            StopPlayer();
        }
    }

    public void LookLeftOrRight(bool p_bLookLeftRight) {
        m_cameraController.SetLookLeftRight(p_bLookLeftRight);
    }

    public void StopPlayer() {
        m_cameraController.ToggleMoveStatus(true);
    }

    /// <summary>
    /// Only the sign matters: for example, 3 plays the right effect and stops the left one, -1 does
    /// the reverse, and 0 stops both.
    /// </summary>
    public void playForceEffect(int p_dir = 0) {
        
        if (p_dir > 0) {
            m_forceEffectLeft.Stop();
            m_forceEffectRight.Play();
        }
        if (p_dir < 0) {
            m_forceEffectRight.Stop();
            m_forceEffectLeft.Play();
        }
        if (p_dir == 0) {
            m_forceEffectLeft.Stop();
            m_forceEffectRight.Stop();
        }
    }

    public void SetLastRoom() {
        m_move.SetLastRoom();
        m_cameraController.SetLastRoom();
    }
}
