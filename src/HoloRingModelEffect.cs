using UnityEngine;

/// <summary>
/// Handles the model rotation effect for the HoloRing gameplay.
/// Spins the ring segments around their forward axis, the first one against the other two.
/// </summary>
public class HoloRingModelEffect : MonoBehaviour
{
    [SerializeField]
    private Transform[] m_ringSegments;

    private float m_rotationSpeed = 0.5f;

    void Update()
    {
        // The error is logged every frame, but indices 0 to 2 are still read below.
        if (m_ringSegments.Length < 3)
        {
            Debug.LogError("We're missing some rings here. We need at least 3.");
        }

        Vector3 rotate = Vector3.forward * m_rotationSpeed;

        // The first segment turns at -0.25 degrees per frame and the other two at 0.375, so the
        // speed depends on frame rate.
        m_ringSegments[0].Rotate(-0.5f * rotate);
        m_ringSegments[1].Rotate( 0.75f * rotate);
        m_ringSegments[2].Rotate( 0.75f * rotate);

    }
}
