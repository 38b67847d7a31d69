/*
 * Collects the ForceObject component of each direct child once in Awake and keeps them in one
 * array that other scripts read through GetForceObjects. Each frame it resends the
 * terminal-velocity setting to every child when it has changed and limits the downward speed of
 * thrown ones. SetUseGravity switches gravity on all of them at once.
 */
using UnityEngine;

public class ObjectsController : MonoBehaviour
{
    private static ObjectsController s_instance;
    /// <summary>
    /// The scene lookup runs whenever the cached reference is null and stops once an instance is
    /// found.
    /// </summary>
    public static ObjectsController Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = GameObject.FindObjectOfType<ObjectsController>();
            }
            return s_instance;
        }
    }

    public float m_terminalVelocityMag = 2f;
    /// <summary>
    /// Zero differs from the default of 2, so the first Update resends the public value to every
    /// child even though Awake has already set it.
    /// </summary>
    private float m_prevTerminalVelocityMag = 0f;

    /// <summary>
    /// Fixed in Awake: children added or removed later are not picked up.
    /// </summary>
    private int m_childCount;
    private ForceObject[] m_forceObjects;

    void Awake()
    {
        // Get list of children which are ForceObjects
        Transform t = transform;
        m_childCount = t.childCount;
        m_forceObjects = new ForceObject[m_childCount];
        for (int i = 0; i < m_childCount; i++)
        {
            m_forceObjects[i] = t.GetChild(i).GetComponent<ForceObject>();
            m_forceObjects[i].SetTerminalVelocity(m_terminalVelocityMag);
        }

    }

    void Update()
    {
        // Set their terminal velocity if changed
        for (int i = 0; i < m_childCount; i++)
        {
            // One previous value serves all children; it is updated after the loop, so a changed
            // terminal velocity reaches every child.
            if (m_prevTerminalVelocityMag != m_terminalVelocityMag)
            {
                m_forceObjects[i].SetTerminalVelocity(m_terminalVelocityMag);
            }

            // Clamp velocity if thrown
            if (m_forceObjects[i].IsThrown())
            {
                Vector3 newVelocity = m_forceObjects[i].GetVelocity();
                // Only the lower bound takes effect, because the upper bound is the value itself.
                // A y of -12 becomes -8, while a y of 5 stays 5, so falling speed is capped and
                // rising speed is not.
                newVelocity.y = Mathf.Clamp(newVelocity.y, -8f, newVelocity.y);
                m_forceObjects[i].SetVelocity(newVelocity);
            }
        }        
        m_prevTerminalVelocityMag = m_terminalVelocityMag;
    }

    public ForceObject[] GetForceObjects()
    {
        return m_forceObjects;
    }

    public void SetUseGravity(bool p_bUseGravity)
    {
        for (int i = 0; i < m_childCount; i++)
        {
            m_forceObjects[i].SetUseGravity(p_bUseGravity);
        }
    }
}
