using UnityEngine;

/// <summary>
/// Holds the minigame's obstacles (its children) and sends a random one across the field on each
/// spawn. Only one obstacle or ring is out at a time: the next spawn waits for it to be passed or hit.
/// </summary>
public class ObstacleManager : MonoBehaviour
{
	public static ObstacleManager instance;

	private Obstacle[] m_obstacles;

	void Awake()
	{
		instance = this;
		m_obstacles = GetComponentsInChildren<Obstacle>(true);
	}

	public void spawnObstacle()
	{
		m_obstacles[Random.Range(0, m_obstacles.Length)].activate();
	}

	public void resetObstacles()
	{
		for (int i = 0; i < m_obstacles.Length; i++)
		{
			m_obstacles[i].deactivateWithoutRespawn();
		}
	}
}
