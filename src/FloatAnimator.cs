/*
 * Bobs the object up and down around its starting world position on a sine wave.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class FloatAnimator : MonoBehaviour
{
    float m_timer;
    public float m_speed = 1.0f;
    public float m_height = 1.0f;
    Transform m_t;
    Vector3 m_initPos;

    void Start()
    {
        m_t = transform;

        m_initPos = m_t.position;
    }

    void Update()
    {
        // Wrapping the phase at 2π keeps the timer small and leaves the sine unchanged.
        m_timer = (m_timer + (Time.deltaTime * m_speed)) % (Mathf.PI * 2.0f);
        m_t.position = m_initPos + new Vector3(0f, m_height * Mathf.Sin(m_timer), 0f);
    }
}
