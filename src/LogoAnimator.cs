/*
 * Sways the object's yaw on a sine wave while floating, and fades its material alpha through a
 * tween whose completion turns floating back on through the static instance.
 */
using UnityEngine;

public class LogoAnimator : MonoBehaviour 
{
    public static LogoAnimator instance;

    public float m_angleAmplitude = 14f;

    float m_counterRotate;

    Material m_material;

    Vector3 m_initialRotation = new Vector3(0f, 180f, 0f);
    bool m_isFloating = true;

    public bool isFloating { get { return m_isFloating; } set { m_isFloating = value; } }

    void Awake()
    {
        instance = this;
        // Reading .material gives this renderer its own material instance, so alpha changes affect
        // only this object.
        m_material = GetComponent<MeshRenderer>().material;
    }

    void Update()
    {
        if (m_isFloating)
        {
            m_counterRotate += Time.deltaTime / 2;

            // The phase grows half a radian per second, so a full swing through 180 ±
            // m_angleAmplitude degrees takes about 12.6 seconds.
            transform.eulerAngles = m_initialRotation + new Vector3(0f, Mathf.Sin(m_counterRotate % (2 * Mathf.PI)) * m_angleAmplitude, 0f);
        }   
    }

    public void Fade(bool p_fadeIn, float p_time = 3f)
    {
        TweenCustom.Add(gameObject,
            p_fadeIn ? 0 : 1,
            p_fadeIn ? 1 : 0,
            p_time,
            (float p_val) =>
            {
                Color c = m_material.color;
                c.a = p_val;
                m_material.color = c;
            },
            GGEaseFunctions.CubicEaseInOut, () => { LogoAnimator.instance.isFloating = true; }, false);
    }
}
