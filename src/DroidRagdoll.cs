using UnityEngine;

/// <summary>
/// Used by the droid minigame and the opening door minigame.
/// This script enables the raggdoll droid and the ragdoll sword and blaster.
/// </summary>
public class DroidRagdoll : MonoBehaviour {

	public Rigidbody blasterRigidbody;

	private Rigidbody[] m_rigidbodiesInChildren;
	private CharacterJoint[] m_characterJoints;
	
	void Awake () {

		// Init everything
		m_rigidbodiesInChildren = transform.GetComponentsInChildren<Rigidbody> ();
		m_characterJoints = transform.GetComponentsInChildren<CharacterJoint> ();

		// Make the droid pretty
		for (int x = 0; x < m_characterJoints.Length; x++) {
			CharacterJoint currentJoint = m_characterJoints [x];
			currentJoint.enableProjection = true;
			currentJoint.enablePreprocessing = false;
		}
	} // awake


	// Toggles the enabled status of the thrown blaster
		// Set the position when not enabled
	public void setBlasterRigidbodyEnabled (bool p_bEnabled) {
		if (blasterRigidbody == null) {
			return;
		}
		// When disabled, the blaster is kinematic with no gravity and no collisions, and is put
		// back at its parent's origin.
		blasterRigidbody.isKinematic = !p_bEnabled;
		blasterRigidbody.useGravity = p_bEnabled;
		blasterRigidbody.detectCollisions = p_bEnabled;

		if (!p_bEnabled) {
			blasterRigidbody.transform.localPosition = Vector3.zero;
			blasterRigidbody.transform.localRotation = Quaternion.Euler (Vector3.zero);
		}
	}

	// Toggles whether a ragdoll is turned on or off
	public void setRagdollEnabled (bool p_bEnabled) {
		for (int i = 0; i < m_rigidbodiesInChildren.Length; i++) {
			Rigidbody currentRigidbody = m_rigidbodiesInChildren [i];
			// Skips rigidbodies destroyed since Awake, which would otherwise throw.
			if (currentRigidbody == null) {
				continue;
			}

			currentRigidbody.isKinematic = !p_bEnabled;
			currentRigidbody.useGravity = p_bEnabled;
			currentRigidbody.detectCollisions = p_bEnabled;
		}
	}
} // droid ragdoll controller
