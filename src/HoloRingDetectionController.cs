/*
 * Turns this object into a directional gate for the ring on the same GameObject. Awake adds a
 * trigger BoxCollider that stays disabled until ToggleCollider(true) is called. OnTriggerExit
 * compares the position of the exiting collider with the ring centre along the axis of the ring's
 * current orientation. The callback fires only when that collider leaves on the side the ring
 * faces.
 */
using System;
using UnityEngine;

public class HoloRingDetectionController : MonoBehaviour
{
    /// <summary>
    /// Read only in Awake; changing this field afterwards does not resize the collider.
    /// </summary>
    [SerializeField] private Vector3 m_boxSize = new Vector3(30f, 30f, 6f);

    private Transform m_t;
    private BoxCollider m_boxCollider;

    private HoloRingController m_holoRingController;

    private Action m_callback;

    private void Awake()
    {
        m_t = transform;
        m_boxCollider = gameObject.AddComponent<BoxCollider>();
        m_boxCollider.size = m_boxSize;
        m_boxCollider.isTrigger = true;
        m_boxCollider.enabled = false;

        m_holoRingController = GetComponent<HoloRingController>();
    }

    public void ToggleCollider(bool isEnabled)
    {
        m_boxCollider.enabled = isEnabled;
    }

    private void OnTriggerExit(Collider col)
    {
        // Exits are ignored until SetCallback has provided a non-null action.
        if (m_callback == null)
            return;

        // Uses the other collider's transform position at the moment of exit. For FacingUp, a body
        // whose centre is 2 units above the ring gives dir.y = 2, so the callback fires; a body at
        // -2 is ignored.
        Vector3 _dir = col.transform.position - m_t.position;

        switch(m_holoRingController.GetOrientation())
        {
            case HoloRingOrientation.FacingUp:
                if (_dir.y > 0f)
                    m_callback();
                break;
            case HoloRingOrientation.FacingDown:
                if (_dir.y < 0f)
                    m_callback();
                break;
            case HoloRingOrientation.FacingLeft:
                if (_dir.x < 0f)
                    m_callback();
                break;
            case HoloRingOrientation.FacingRight:
                if (_dir.x > 0f)
                    m_callback();
                break;
        }
    }

    public void SetCallback(Action callback)
    {
        m_callback = callback;
    }
}
