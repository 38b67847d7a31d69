/*
 * Stretches a segment made of three child transforms: SetScale sets the body's local z scale to
 * the length and its x and y scale to the width, and places two caps of that width at plus and
 * minus half the length on local z. For length 4 and width 0.2, the body scale is (0.2, 0.2, 4)
 * and the caps sit at z = 2 and z = -2.
 */
using UnityEngine;

public class LightningQuadsLine : MonoBehaviour
{
    [SerializeField]
    protected Transform m_segment = null;

    [SerializeField]
    protected Transform m_rightCap = null;

    [SerializeField]
    protected Transform m_leftCap = null;

	public LightningQuadsLine()
    {
    }

    public void SetScale(float p_length, float p_width)
    {
        Vector3 vecTempScale = m_segment.localScale;

        vecTempScale.z = p_length;
        vecTempScale.x = vecTempScale.y = p_width;

        m_segment.localScale = vecTempScale;

        {
            Vector3 vecTempCapScale = new Vector3(p_width,
                                                  p_width,
                                                  1.0f);

            m_rightCap.localScale = m_leftCap.localScale = vecTempCapScale;

            Vector3 vecTempPosition = new Vector3(0.0f,
                                                  0.0f,
                                                  0.5f * p_length);

            m_rightCap.localPosition = vecTempPosition;

            vecTempPosition.z = -vecTempPosition.z;

            m_leftCap.localPosition = vecTempPosition;

        }
    }
}
