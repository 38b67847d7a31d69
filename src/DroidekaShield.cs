/*
 * Grows or shrinks a droideka's shield object between zero scale and a uniform 17.75.
 * toggleShieldActive picks a direction and resets the progress timer. Update then calls both
 * animation steps each frame, and only the step whose flag is set proceeds. hardDeactivateShield
 * snaps the scale to zero but leaves the flags unchanged.
 */
using UnityEngine;

/// <summary>
/// Used by the droid minigame spacebelt
/// Contols the autonomous behavior of the droideka shield
/// </summary>
public class DroidekaShield : MonoBehaviour {

	#region VARIABLES
	[SerializeField] private GameObject m_droidekaShield;
	private Vector3 m_targetScale;
	private Vector3 m_initialScale;
	private bool m_bIsActivating;
	private bool m_bIsDeactivating;
	private float m_seconds;
	#endregion

	void Start () {

		//Initialize variables
		m_bIsActivating = false;
		m_bIsDeactivating = false;
		m_seconds = 0.0f;

		// The serialized reference takes priority; the child named droidekaShield is looked up
		// only when none was assigned.
		if (m_droidekaShield == null) {
			m_droidekaShield = transform.FindChild ("droidekaShield").gameObject;
		}

		m_targetScale = Vector3.one * 17.75f;
		m_initialScale = Vector3.zero;
		m_droidekaShield.transform.localScale = m_initialScale;
	}
	
	public void toggleShieldActive(bool p_active) {
		if (p_active) {
			m_bIsActivating = true;
			m_bIsDeactivating = false;
		} else {
			m_bIsDeactivating = true;
			m_bIsActivating = false;
		}

		// Resetting progress makes a reversal midway start from the current scale with a small
		// lerp fraction rather than jumping.
		m_seconds = 0.0f;
	}

	// This is a hard reset
	public void hardDeactivateShield() {
		m_droidekaShield.transform.localScale = Vector3.zero;
	}

	private void activateShield () {
		if (!m_bIsActivating) {
			return;
		}
		if (m_bIsDeactivating) {
			return;
		}

		// Start animating
		m_seconds = Mathf.Clamp (m_seconds + Time.deltaTime * 5.0f, 0, 1);

		// m_seconds rises by 5 per second, clamped to 1, and serves as the lerp fraction from the
		// current scale, so growth eases out and reaches the target about 0.2 s after toggling; at
		// 50 fps the first frame covers 10% of the remaining distance.
		Vector3 currentScale = m_droidekaShield.transform.localScale;
		currentScale.x = Mathf.Lerp (currentScale.x, m_targetScale.x, m_seconds);
		currentScale.y = Mathf.Lerp (currentScale.y, m_targetScale.y, m_seconds);
		currentScale.z = Mathf.Lerp (currentScale.z, m_targetScale.z, m_seconds);

		m_droidekaShield.transform.localScale = currentScale;
	}


	private void deactivateShield () {
		if (m_bIsActivating) {
			return;
		}
		if (!m_bIsDeactivating) {
			return;
		}

		// Start animating
		m_seconds = Mathf.Clamp (m_seconds + Time.deltaTime * 5.0f, 0, 1);

		// Same timing as activation, but toward zero scale.
		Vector3 currentScale = m_droidekaShield.transform.localScale;
		currentScale.x = Mathf.Lerp (currentScale.x, m_initialScale.x, m_seconds);
		currentScale.y = Mathf.Lerp (currentScale.y, m_initialScale.y, m_seconds);
		currentScale.z = Mathf.Lerp (currentScale.z, m_initialScale.z, m_seconds);

		m_droidekaShield.transform.localScale = currentScale;
	}

	/// <summary>
	/// Returning while timeScale is zero freezes the scale mid-animation until time resumes.
	/// </summary>
	void Update () {
		// Escape function
		if (Time.timeScale == 0) {
			return;
		}

		activateShield ();
		deactivateShield ();
	}
} // droideka shield
