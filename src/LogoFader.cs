/*
 * Animates a _Height shader value on two logo materials in lockstep. While m_crossfading is set,
 * the value rises from m_heightMin to m_heightMax over m_time seconds, and then the flag clears.
 * Setting m_reset snaps both materials back to the minimum on the next frame.
 */
using UnityEngine;

public class LogoFader : MonoBehaviour {

	[SerializeField] private Transform m_holoLogo;
	[SerializeField] private Transform m_altLogo;
	[SerializeField] private float m_heightMin = -2.0f;
	[SerializeField] private float m_heightMax = 2.0f;

	private Material m_holo;
	private Material m_alt;
	private float m_counter = 0.0f;
	public  float m_time = 2.0f;
	public bool m_crossfading = false;
	public bool m_reset = false;

	private void Awake () {
		m_holo = m_holoLogo.GetComponent<MeshRenderer> ().material;
		m_alt = m_altLogo.GetComponent<MeshRenderer> ().material;
	}

	private void Start()
	{
		HoloMirrorCombiner.instance.SelectRenderingForMinigame (Minigames.TrainingRemote1);
		Reset ();
	}
	private void Update () {
		if (m_crossfading) {
			m_counter += Time.deltaTime;
			// Example: with m_time at 2, one second in gives 0.5, which is a height of 0 with the
			// default range.
			float scalarOut = m_counter / m_time;
			// Overshoot is clamped to exactly the maximum height, and the counter is reset for the
			// next fade.
			if (scalarOut > 1.0f) {
				scalarOut = 1.0f;
				m_counter = 0.0f;
				m_crossfading = false;
			}
			float height = Mathf.Lerp (m_heightMin, m_heightMax, scalarOut);
			m_holo.SetFloat ("_Height", height);
			m_alt.SetFloat ("_Height", height);
		} 

		if (m_reset) {
			Reset ();
			m_reset = false;
		}

	}

	private void Reset() {
		m_holo.SetFloat ("_Height", m_heightMin);
		m_alt.SetFloat ("_Height", m_heightMin);
	}

	public Material GetSWSLogoClear() {
		return m_alt;
	}

	public Material GetSWSLogoHolo() {
		return m_holo;
	}

}
