/*
 * Once at Start, snaps this object's local x to a fixed left or right slot chosen by the linked
 * droid's type. The position is left untouched when it lies within 1 unit of the middle at -20.
 */
using UnityEngine;

public class ForceMeterPositioner : MonoBehaviour {

	[SerializeField] private Droid m_droid;

	private float m_leftB1Pos; 
	private float m_rightB1Pos;

	private float m_leftB2Pos;
	private float m_rightB2Pos;

	private float m_leftDroidekaPos;
	private float m_rightDroidekaPos;

	private float m_middlePos;
	private float m_differenceCheck;

	void Awake () {
		m_middlePos = -20.0f;
		m_differenceCheck = 1.0f;

		m_leftB1Pos = -24.15f;
		m_rightB1Pos = -15.75f;
		
		m_leftB2Pos = -24.1f;
		m_rightB2Pos = -16.1f;
		
		m_leftDroidekaPos = -23.8f;
		m_rightDroidekaPos = -15.6f;
}

	/////////////////////////////////////////////////////////////////////////
	// correctPosition corrects the position of the text 
	// If the text is away from the middle point, it snaps to the left or
	// right position for its droid type
	/////////////////////////////////////////////////////////////////////////
	private void correctPosition () {
		Vector3 localPos = transform.localPosition;
		float currentDistanceDiff = Mathf.Abs (m_middlePos - localPos.x);

		// For example, x = -19.5 is 0.5 from the middle and stays put; x = -18 is 2 away and right
		// of the middle, so for a B1 droid it moves to -15.75.
		if (currentDistanceDiff < m_differenceCheck) {
			return;
		}

		// These are three independent checks; any other droid type leaves x unchanged, although
		// the position is still written back.
		if (m_droid.droidType == DroidType.B1_DROID) {
			if (localPos.x > m_middlePos) {
				localPos.x = m_rightB1Pos;
			} else {
				localPos.x = m_leftB1Pos;
			}
		} 
		if (m_droid.droidType == DroidType.B2_SUPER) {
			if (localPos.x > m_middlePos) {
				localPos.x = m_rightB2Pos;
			} else {
				localPos.x = m_leftB2Pos;
			}
		} 
		if (m_droid.droidType == DroidType.DROIDEKA) {
			if (localPos.x > m_middlePos) {
				localPos.x = m_rightDroidekaPos;
			} else {
				localPos.x = m_leftDroidekaPos;
			}
		} 

		transform.localPosition = localPos;
	}

	void Start () {
		correctPosition ();
	}
} // force meter positioner
