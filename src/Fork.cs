/*
 * Controls one cave fork's exit fog and hologram layers. On the fork the player moves into,
 * CaveManager stops the fog and calls SwitchLayerSettings(true); on the forks placed ahead, it
 * starts the fog and passes false. As a result, only the occupied fork's holo meshes sit on the
 * side-specific layers.
 */
using UnityEngine;

public class Fork : MonoBehaviour {

    public Transform[] m_rightHoloMeshes, m_leftHoloMeshes;
    private ParticleSystem m_rightFog, m_leftFog;
    private LayerMask m_holoLayer, m_holoRightLayer, m_holoLeftLayer;

    [SerializeField]
    private Renderer[] m_crystalRenderers;

    void Awake() {
        // The prefab needs children named Right Exit and Left Exit, each with a Fog child holding
        // a ParticleSystem, or Awake throws.
        m_rightFog = transform.Find("Right Exit").Find("Fog").GetComponent<ParticleSystem>();
        m_leftFog = transform.Find("Left Exit").Find("Fog").GetComponent<ParticleSystem>();

        m_holoLayer = LayerMask.NameToLayer("Holo");
        m_holoRightLayer = LayerMask.NameToLayer("HoloRight");
        m_holoLeftLayer = LayerMask.NameToLayer("HoloLeft");
    }

    public void StartFog() {
        m_leftFog.Play();
        m_rightFog.Play();
    }

    public void StopFog() {
        m_leftFog.Stop();
        m_rightFog.Stop();
    }

    public void SwitchLayerSettings(bool p_bIsCurrentFork) {
        if(p_bIsCurrentFork) {
            foreach (Transform t in m_rightHoloMeshes) {
                t.gameObject.layer = m_holoRightLayer;
            }
            foreach (Transform t in m_leftHoloMeshes) {
                t.gameObject.layer = m_holoLeftLayer;
            }
        } else {
            foreach (Transform t in m_rightHoloMeshes) {
                t.gameObject.layer = m_holoLayer;
            }
            foreach (Transform t in m_leftHoloMeshes) {
                t.gameObject.layer = m_holoLayer;
            }
        }
    }

    public void SetCrystalMaterials(Material p_material) {
        for (int i = 0; i < m_crystalRenderers.Length; i++) {
            m_crystalRenderers[i].material = p_material;
        }
    }
}
