using UnityEngine;

public class Waypoint : MonoBehaviour {

	[SerializeField]
	private Transform[] m_points;
	
	// Returns the position of all way points. This is intended to be done ONCE, and cached.
	public Vector3[] GetPoints() {
		int len = m_points.Length;
		Vector3[] positions = new Vector3[len];
		for(int i = 0; i < len; i++){
			positions[i] = m_points[i].position;
		}
		return positions;
	}
}
