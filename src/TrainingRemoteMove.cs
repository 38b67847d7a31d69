using UnityEngine;

/// <summary>
/// Lets the training remote model hover about its starting local position while allowMovement
/// is set; it holds still where it is otherwise.
/// </summary>
public class TrainingRemoteMove : MonoBehaviour
{
	public bool allowMovement;

	[SerializeField] private float m_speed = 1f;
	[SerializeField] private Vector2 m_range = new Vector2(0.5f, 0.25f);

	private Vector3 m_initPos;
	private float m_timer;

	void Start()
	{
		m_initPos = transform.localPosition;
	}

	void Update()
	{
		if (!allowMovement)
		{
			return;
		}

		// Sideways at half the rate of the bob, so the path is a figure of eight.
		m_timer = (m_timer + Time.deltaTime * m_speed) % (Mathf.PI * 4f);
		transform.localPosition = m_initPos + new Vector3(m_range.x * Mathf.Sin(m_timer * 0.5f), m_range.y * Mathf.Sin(m_timer), 0f);
	}
}
