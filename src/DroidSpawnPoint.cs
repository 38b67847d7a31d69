using UnityEngine;

/// <summary>
/// Used by the Droid minigame
/// </summary>
public class DroidSpawnPoint : MonoBehaviour {
	/// <summary>
	/// This flag is only set here; nothing in this controller reads it when choosing spawn points.
	/// </summary>
	public bool m_bIsOccupied;

	void Awake () {
		m_bIsOccupied = false;
	}


	// toggleIsOccupied will update the status whenever a new droid has been spawned
	public void toggleIsOccupied (bool p_val) {
		m_bIsOccupied = p_val;
	}
} // droid spawn point
