using UnityEngine;

/// <summary>
/// The training ball. Its height follows the headset's attention: at or below m_groundAttention it
/// rests on the ground (minimumYPos), at 100 it floats at maximumYPos, and it climbs or sinks
/// towards that height at m_speed. While it may not move it holds still where it is.
/// </summary>
public class BallController : MonoBehaviour
{
	public static BallController instance;

	[SerializeField] private float m_minimumYPos = -6.5f;
	[SerializeField] private float m_maximumYPos = -1.5f;
	[SerializeField] private float m_groundAttention = 20f;
	[SerializeField] private float m_speed = 2f;

	private Transform m_ballTransform;
	private bool m_bAbleToMove;
	private float m_verticalSpeed;

	public float minimumYPos
	{
		get { return m_minimumYPos; }
	}

	public float maximumYPos
	{
		get { return m_maximumYPos; }
	}

	/// <summary>
	/// The ball's height in world space, the same space as minimumYPos and maximumYPos.
	/// </summary>
	public float ballPosition
	{
		get { return m_ballTransform.position.y; }
	}

	void Awake()
	{
		instance = this;
		m_ballTransform = transform;
		m_bAbleToMove = true;
		resetBall();
	}

	void Update()
	{
		if (!m_bAbleToMove)
		{
			return;
		}

		float l_attention = ThinkGearData.Attention;
		Vector3 l_pos = m_ballTransform.position;
		if (GameData.GetSettings().debug_ballGravityMove)
		{
			// Debug option: attention lifts against gravity instead of giving a height; at 50 the ball
			// keeps its speed.
			m_verticalSpeed += (l_attention - 50f) / 50f * m_speed * Time.deltaTime;
			l_pos.y = Mathf.Clamp(l_pos.y + m_verticalSpeed * Time.deltaTime, m_minimumYPos, m_maximumYPos);
			if (l_pos.y == m_minimumYPos || l_pos.y == m_maximumYPos)
			{
				m_verticalSpeed = 0f;
			}
		}
		else
		{
			float l_target = Mathf.Lerp(m_minimumYPos, m_maximumYPos, (l_attention - m_groundAttention) / (100f - m_groundAttention));
			l_pos.y += Mathf.Clamp(l_target - l_pos.y, -m_speed * Time.deltaTime, m_speed * Time.deltaTime);
		}
		m_ballTransform.position = l_pos;
	}

	public void toggleAbleToMove(bool p_bAbleToMove)
	{
		m_bAbleToMove = p_bAbleToMove;
		m_verticalSpeed = 0f;
	}

	/// <summary>
	/// Puts the ball back on the ground.
	/// </summary>
	public void resetBall()
	{
		Vector3 l_pos = m_ballTransform.position;
		l_pos.y = m_minimumYPos;
		m_ballTransform.position = l_pos;
		m_verticalSpeed = 0f;
	}

	public bool isBallOnGround()
	{
		return ballPosition <= m_minimumYPos;
	}

	public Vector3 GetPosition()
	{
		return m_ballTransform.position;
	}
}
