using UnityEngine;

/// <summary>
/// One part on the lightsaber parts carrousel. It bobs up and down round its real (local)
/// position; its row moves the real position round the ring, the manager pauses the bob while it
/// lines the chosen parts up and lets the finished parts float again.
/// </summary>
public class LightsaberPart : MonoBehaviour
{
	const float FLOAT_HEIGHT = 0.1f;
	const float FLOAT_SPEED = 2f;

	Vector3 m_realPosition;
	bool m_bIsFloating = true;
	float m_floatTimer;

	void Awake()
	{
		m_realPosition = transform.localPosition;
		// Each part starts at its own point of the bob, so a row does not move as one block.
		m_floatTimer = Random.Range(0f, 2f * Mathf.PI);
	}

	void Update()
	{
		if (!m_bIsFloating)
			return;
		m_floatTimer += Time.deltaTime * FLOAT_SPEED;
		transform.localPosition = m_realPosition + Vector3.up * (Mathf.Sin(m_floatTimer) * FLOAT_HEIGHT);
	}

	/// <summary>Stops the bob and puts the part back on its real position.</summary>
	public void Pause()
	{
		m_bIsFloating = false;
		transform.localPosition = m_realPosition;
	}

	public void Float()
	{
		m_bIsFloating = true;
	}

	/// <summary>The local position without the bob.</summary>
	public Vector3 GetRealPosition()
	{
		return m_realPosition;
	}

	public void SetRealPosition(Vector3 p_localPosition)
	{
		m_realPosition = p_localPosition;
		if (!m_bIsFloating)
			transform.localPosition = p_localPosition;
	}
}
