/*
 * Stretches this object along its local z axis toward a target transform by setting the z scale to
 * the world distance and turning to face the target. The Maintain methods apply this instantly,
 * once per call. AttachToTarget grows the length from 0 to that distance over a tween, and
 * ReleaseHook shrinks it back to 0 and then deactivates the object.
 */
using UnityEngine;

public class HookController : MonoBehaviour
{
    private Transform m_t;

    private void Awake()
    {
        m_t = transform;
    }

    public void MaintainLengthAndTarget(Transform tTarget)
    {
        Vector3 _scale = m_t.localScale;
        float _dist = Vector3.Distance(m_t.position, tTarget.position);

        _scale.z = _dist;
        m_t.localScale = _scale;
        m_t.LookAt(tTarget);
    }

    public void MaintainTarget(Transform tTarget)
    {      
        m_t.LookAt(tTarget);
    }

    public void AttachToTarget(Transform tTarget, float duration = 0.1f)
    {
        Vector3 _scale = m_t.localScale;
        // The distance is measured once, at call time. If the target moves during the tween, the
        // direction still follows it through LookAt, but the final length does not.
        float _dist = Vector3.Distance(m_t.position, tTarget.position);

        TweenCustom.Add(gameObject, 0f, 1f, duration,
            (val) =>
            {
                // For example, with a distance of 8 and val 0.25, the z scale is 2.
                _scale.z = val * _dist;
                m_t.localScale = _scale;
                m_t.LookAt(tTarget);
            });
    }

    public void ReleaseHook(float duration = 0.1f)
    {
        // The starting scale is captured so that the lerp shrinks from the length at release time
        // down to 0.
        Vector3 _scale = m_t.localScale;

        TweenCustom.Add(gameObject, 0f, 1f, duration,
            (val) =>
            {                
                m_t.localScale = new Vector3(_scale.x, _scale.y, Mathf.Lerp(_scale.z, 0f, val));
            },
            () =>
            {
                // Runs after the shrink completes; the object stays inactive until something
                // reactivates it.
                gameObject.SetActive(false);
            });
    }
}
