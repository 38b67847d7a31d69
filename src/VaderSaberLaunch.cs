using UnityEngine;

/// <summary>
/// Releases a kinematically held saber: it unlocks its rotation and constraints, then throws it
/// along -X with a spin about Z.
/// </summary>
public class VaderSaberLaunch : MonoBehaviour
{
	Transform m_lightsaberTransform;
	Rigidbody m_lightsaberRigidbody;
    bool m_bHasBeenPushed;

	void Awake()
	{
		m_lightsaberTransform = transform;
		m_lightsaberRigidbody = GetComponent<Rigidbody>();

        m_bHasBeenPushed = false;
	}

    /// <summary>
    /// Should be set as a one time event on unity's 
    /// Vader_Shoot_02's event state change to start.
    /// </summary>
    public void forcePushSaber()
    {
        // Nothing in this file reads this flag.
        m_bHasBeenPushed = true;
		m_lightsaberRigidbody.freezeRotation = false;
		m_lightsaberRigidbody.constraints = RigidbodyConstraints.None;
		m_lightsaberRigidbody.AddForce(Vector3.right * -100f, ForceMode.Impulse);
		m_lightsaberRigidbody.AddTorque(Vector3.forward * 1000f, ForceMode.Impulse);
    }

    void Update()
    {
        // The F key fires the same push by hand.
        if (Input.GetKeyDown(KeyCode.F))
        {
            forcePushSaber();
        }
    }
}
