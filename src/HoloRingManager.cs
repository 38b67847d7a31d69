/*
 * Chooses which of three child HoloRings to activate for the current minigame and keeps the chosen
 * ring's transform so its position can be read later. spawnHoloRing activates one ring,
 * resetHoloRings fades all three out without the respawn that deactivate starts, and
 * GetHoloRingPosition reads the stored transform.
 */
using UnityEngine;
/// <summary>
/// Manages which ring will get spawned in the spawnHoloRing function.
/// 
/// Also has an extraneous getter to get the current HoloRing's position if
/// one is needed.
/// </summary>
public class HoloRingManager : MonoBehaviour
{
    //Singleton
    public static HoloRingManager instance = null;

    private Transform m_holoRingTransform;
    private Renderer m_holoRingRenderer;
    private float[] m_possibleYPositions;

    private HoloRing m_currentHoloRing;
    private HoloRing m_verticalHoloRing;
    private HoloRing m_horizontalHoloRing;
    private HoloRing m_zaxisHoloRing;

    void Awake()
    {
        // A later copy destroys its own object before the child lookups, which leaves instance on
        // the first manager.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        m_verticalHoloRing = transform.Find("HoloRingVertical").GetComponent<HoloRing>();
        m_horizontalHoloRing = transform.Find("HoloRingHorizontal").GetComponent<HoloRing>();
        m_zaxisHoloRing = transform.Find("HoloRingZ").GetComponent<HoloRing>();
    }

    public void spawnHoloRing()
    {
        // A minigame that is neither TrainingRemote2 nor at or above TrainingRemote3 activates
        // nothing and leaves the stored transform unchanged.
        if (BallMinigameManager.instance.currentMinigame == Minigames.TrainingRemote2)
        {
            m_verticalHoloRing.activate();
            m_holoRingTransform = m_verticalHoloRing.transform;
        }
        else if (BallMinigameManager.instance.currentMinigame >= Minigames.TrainingRemote3)
        {
            // Random.Range with ints excludes the maximum, so roll runs from 0 to 89: 45 to 89
            // picks the horizontal ring and 0 to 44 the Z ring, an even split.
            int roll = Random.Range(0, 90);
            if (roll >= 45)
            {
                m_horizontalHoloRing.activate();
                m_holoRingTransform = m_horizontalHoloRing.transform;
            }
            else
            {
                m_zaxisHoloRing.activate();
                m_holoRingTransform = m_zaxisHoloRing.transform;
            }
        }
    }

    public void resetHoloRings()
    {
        m_verticalHoloRing.deactivateWithoutRespawn();
        m_horizontalHoloRing.deactivateWithoutRespawn();
        m_zaxisHoloRing.deactivateWithoutRespawn();
        // With no stored transform, GetHoloRingPosition returns Vector3.zero until the next spawn.
        m_holoRingTransform = null;
    }

    public Vector3 GetHoloRingPosition()
    {
        if (m_holoRingTransform != null)
        {
            return m_holoRingTransform.position;
        }
        return Vector3.zero;
    }
}
