using UnityEngine;

/// <summary>
/// Spins the transform by m_rotationVector degrees a second, about its own axes.
/// </summary>
public class Rotator : MonoBehaviour
{
	public Vector3 m_rotationVector;

	void Update()
	{
		transform.Rotate(m_rotationVector * Time.deltaTime);
	}
}
