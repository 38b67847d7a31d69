using UnityEngine;

/// <summary>
/// Walks the cave player (beside CavePlayerController) through the forks while Meditation holds the
/// move threshold: to a fork's centre, then out through one exit, where the next fork is joined
/// (CaveManager.SetNextFork). After CaveManager.GetNumberOfCaves() forks the right exit leads into the
/// end cave, where the player walks to its last waypoint and stops before the crystals.
/// Forks: each exit holds a Waypoint (the fork's centre, then the exit's joint); the end cave root
/// holds a Waypoint to the stopping point.
/// </summary>
public class Move : MonoBehaviour
{
	public float m_speed = 2f;         //Units a second.
	public float m_turnSpeed = 2f;
	public float m_introTime = 25f;    //Same as the camera's intro: until then the player walks on his own.

	private Transform m_t;
	private Vector3[] m_points;
	private int m_point;
	private bool m_bToCentre;
	private bool m_bLastRoom;
	private bool m_bEndAhead;          //The right exit of the next fork leads into the end cave.
	private bool m_bEnabled;
	private int m_forks;
	private int m_moveThreshold;

	void Awake()
	{
		m_t = transform;
		m_moveThreshold = GetMoveThreshold();
	}

	void Start()
	{
		CavePlayerController l_player = GetComponent<CavePlayerController>();
		l_player.m_cameraController.GetComponent<RootCameraHolderController>().SetRootToChild(CamerasController.Instance.GetRootCameraTransform());
		Transform l_fork = CaveManager.instance.GetCurrentFork();
		m_t.position = l_fork.Find("Entrance").Find("Joint").position;
		m_t.rotation = l_fork.rotation;
		EnterFork(l_fork);
		Invoke("EnableInput", m_introTime);
	}

	void Update()
	{
		if (m_points == null || CaveScreenLoader.Instance.IsLevelDone())
			return;

		// Until input is enabled, a value over every walk threshold stands in for the reading.
		int l_value = m_bEnabled ? ThinkGearData.Meditation : Constants.CAVE_MINDWAVE_BASE[2] + 1;
		if (l_value < m_moveThreshold)
			return;

		Vector3 l_target = m_points[m_point];
		Vector3 l_dir = l_target - m_t.position;
		if (l_dir.sqrMagnitude > 0.01f)
			m_t.rotation = Quaternion.Slerp(m_t.rotation, Quaternion.LookRotation(new Vector3(l_dir.x, 0f, l_dir.z)), Time.deltaTime * m_turnSpeed);
		m_t.position = Vector3.MoveTowards(m_t.position, l_target, m_speed * Time.deltaTime);
		if (m_t.position == l_target && ++m_point == m_points.Length)
			PathEnd();
	}

	public int GetMoveThreshold()
	{
		return Constants.CAVE_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()];
	}

	public void EnableInput()
	{
		CancelInvoke("EnableInput");
		m_bEnabled = true;
		ThinkGearData.ShowUI(true, m_moveThreshold / 100f);
	}

	/// <summary>Walks into the end cave, slower, up to its stopping point.</summary>
	public void SetLastRoom()
	{
		m_bLastRoom = true;
		m_speed *= 0.5f;
		SetPath(CaveManager.instance.GetCrystalCave().GetComponent<Waypoint>().GetPoints(), 0);
	}

	private void SetPath(Vector3[] p_points, int p_start)
	{
		m_points = p_points;
		m_point = p_start;
	}

	/// <summary>Walks to the fork's centre, glancing left and right.</summary>
	private void EnterFork(Transform p_fork)
	{
		m_bToCentre = true;
		SetPath(new Vector3[] { p_fork.position }, 0);
		CavePlayerController.Instance.LookLeftOrRight(true);
	}

	private void PathEnd()
	{
		CavePlayerController l_player = CavePlayerController.Instance;
		if (m_bLastRoom)
		{
			m_points = null;
			l_player.StopPlayer();
		}
		else if (m_bToCentre)
		{
			// The first fork only has its left exit; the end cave is always on the right.
			bool l_bLeft = m_forks == 0 || (!m_bEndAhead && Random.value < 0.5f);
			Transform l_fork = CaveManager.instance.GetCurrentFork();
			m_bToCentre = false;
			SetPath(l_fork.Find(l_bLeft ? "Left Exit" : "Right Exit").GetComponent<Waypoint>().GetPoints(), 1);
			m_forks++;
			bool l_bEnd = !m_bEndAhead && m_forks >= CaveManager.instance.GetNumberOfCaves();
			CaveManager.instance.SetNextFork(l_bLeft, l_bEnd);
			m_bEndAhead = l_bEnd;
			l_player.LookLeftOrRight(false);
			l_player.playForceEffect(l_bLeft ? -1 : 1);
		}
		else
		{
			l_player.playForceEffect(0);
			if (CaveManager.instance.GetCrystalCave() != null)
				l_player.SetLastRoom();
			else
				EnterFork(CaveManager.instance.GetCurrentFork());
		}
	}
}
