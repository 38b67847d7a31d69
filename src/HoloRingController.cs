/*
 * Fades and orients a set of hologram ring meshes that are children of this object. Awake clones
 * the reference material once and assigns the clone to every child renderer, so an alpha change
 * affects only this ring's children and leaves the shared asset untouched. SpawnRing places,
 * rotates and fades the ring in and enables the model effect. DespawnRing fades it out, disables
 * the effect and then runs an optional callback. The stored orientation is also read through
 * GetOrientation by the detection controller to decide which crossing direction counts.
 */
using System;
using UnityEngine;

public class HoloRingController : MonoBehaviour
{
    [SerializeField] private Material m_holoRingMatRef;

    private Transform m_t;
    /// <summary>
    /// Per-instance copy of the reference material; its color alpha is the single value that
    /// controls the visibility of every child.
    /// </summary>
    private Material m_holoRingMat;
    private HoloRingModelEffect m_holoRingModelEffect;

    private HoloRingOrientation m_currentOrientation;

    private void Awake()
    {
        m_t = transform;

        m_holoRingModelEffect = GetComponent<HoloRingModelEffect>();

        m_holoRingMat = new Material(m_holoRingMatRef);

        // Every direct child is expected to carry a Renderer.
        for (int i = 0; i < m_t.childCount; i++)
        {
            m_t.GetChild(i).GetComponent<Renderer>().sharedMaterial = m_holoRingMat;
        }

        // The ring starts fully transparent until SpawnRing is called.
        SetHoloRingsAlpha(0f);
    }

    public void SpawnRing(Vector3 worldPos, HoloRingOrientation orientation, float fadeInDuration, float targetAlpha)
    {
        m_holoRingModelEffect.enabled = true;

        m_currentOrientation = orientation;

        // Fades are keyed on this GameObject; End is called before each new fade is added.
        TweenCustom.End(gameObject);

        if (fadeInDuration > 0f)
        {
            // The fade starts from the current alpha, not from 0. For example, if a fade-out left
            // the alpha at 0.4, spawning with target 1 tweens from 0.4 to 1.
            TweenCustom.Add(gameObject, m_holoRingMat.color.a, targetAlpha, fadeInDuration,
                (val) =>
                {
                    SetHoloRingsAlpha(val);
                });
        }
        else
        {
            SetHoloRingsAlpha(targetAlpha);
        }

        m_t.position = worldPos;

        // Each orientation maps to a fixed world rotation, for example FacingUp to x 90. Any value
        // not listed leaves the rotation as it was.
        switch(m_currentOrientation)
        {
            case HoloRingOrientation.FacingUp:
                m_t.eulerAngles = new Vector3(90f, 0f, 0f);
                break;
            case HoloRingOrientation.FacingDown:
                m_t.eulerAngles = new Vector3(-90f, 0f, 0f);
                break;
            case HoloRingOrientation.FacingLeft:
                m_t.eulerAngles = new Vector3(0f, 90f, 0f);
                break;
            case HoloRingOrientation.FacingRight:
                m_t.eulerAngles = new Vector3(0f, -90f, 0f);
                break;
        }
    }

    public void DespawnRing(float fadeOutDuration, Action callback = null)
    {
        if(fadeOutDuration > 0f)
        {
            TweenCustom.End(gameObject);
            TweenCustom.Add(gameObject, m_holoRingMat.color.a, 0f, fadeOutDuration,
                    (val) =>
                    {
                        SetHoloRingsAlpha(val);
                    },
                    () =>
                    {
                        m_holoRingModelEffect.enabled = false;

                        if (callback != null)
                            callback();
                    });
        }
        else
        {
            // A zero or negative duration takes the immediate path: the alpha is set to 0 and the
            // callback runs at once.
            TweenCustom.End(gameObject);
            SetHoloRingsAlpha(0f);
            m_holoRingModelEffect.enabled = false;

            if (callback != null)
                callback();
        }
    }

    public void SetOrientation(HoloRingOrientation orientation)
    {
        if(m_currentOrientation == orientation)
        {
            // new orientation is the same as the current orientation
            return;
        }

        m_currentOrientation = orientation;

        switch (m_currentOrientation)
        {
            case HoloRingOrientation.FacingUp:
                m_t.eulerAngles = new Vector3(90f, 0f, 0f);
                break;
            case HoloRingOrientation.FacingDown:
                m_t.eulerAngles = new Vector3(-90f, 0f, 0f);
                break;
            case HoloRingOrientation.FacingLeft:
                m_t.eulerAngles = new Vector3(0f, 90f, 0f);
                break;
            case HoloRingOrientation.FacingRight:
                m_t.eulerAngles = new Vector3(0f, -90f, 0f);
                break;
        }
    }

    public HoloRingOrientation GetOrientation()
    {
        return m_currentOrientation;
    }

    private void SetHoloRingsAlpha(float alpha)
    {
        Color _col = m_holoRingMat.color;
        _col.a = alpha;
        m_holoRingMat.color = _col;
    }
}
