/*
 * Caches the material of every Renderer on three groups of blocker objects and fades them together
 * by writing one alpha into each material's colour. Awake must run before SetAlpha or
 * GetAlphaCenter, because both read the arrays it fills, and it starts every blocker at alpha 0.
 */
using UnityEngine;

public class MenuBlocker : MonoBehaviour {
    [SerializeField] private GameObject[] m_goBlockersCenter = null;
    [SerializeField] private GameObject[] m_goBlockersLeft = null;
    [SerializeField] private GameObject[] m_goBlockersRight = null;

    private Material[] m_materialsCenter;
    private Material[] m_materialsLeft;
    private Material[] m_materialsRight;

    /// <summary>
    /// Counts are taken once in Awake, so objects added to the serialized arrays later are never
    /// faded.
    /// </summary>
    private int m_lengthCenter;
    private int m_lengthLeft;
    private int m_lengthRight;

    #region INIT

    private void Awake() {
        m_lengthCenter = m_goBlockersCenter.Length;
        m_lengthLeft = m_goBlockersLeft.Length;
        m_lengthRight = m_goBlockersRight.Length;

        m_materialsCenter = new Material[m_lengthCenter];
        for (int i = 0; i < m_lengthCenter; i++) {
            // Renderer.material gives this renderer its own material instance, so fading leaves
            // the shared asset unchanged.
            m_materialsCenter[i] = m_goBlockersCenter[i].GetComponent<Renderer>().material;
        }

        m_materialsLeft = new Material[m_lengthLeft];
        for (int i = 0; i < m_lengthLeft; i++) {
            m_materialsLeft[i] = m_goBlockersLeft[i].GetComponent<Renderer>().material;
        }

        m_materialsRight = new Material[m_lengthRight];
        for (int i = 0; i < m_lengthRight; i++) {
            m_materialsRight[i] = m_goBlockersRight[i].GetComponent<Renderer>().material;
        }

        SetAlpha(0);
    }

    #endregion

    #region ALPHA SETTERS AND GETTERS

    public float GetAlphaCenter() {
        // Needs at least one centre blocker, or this index throws.
        return m_materialsCenter[0].color.a;
    }

    public void SetAlpha(float p_alpha) {
        for (int i = 0; i < m_lengthCenter; i++) {
            // Color is a struct returned by value, so alpha is set on a copy and written back,
            // keeping RGB.
            Color _color = m_materialsCenter[i].color;
            _color.a = p_alpha;

            m_materialsCenter[i].color = _color;
        }

        for (int i = 0; i < m_lengthLeft; i++) {
            Color _color = m_materialsLeft[i].color;
            _color.a = p_alpha;

            m_materialsLeft[i].color = _color;
        }

        for (int i = 0; i < m_lengthRight; i++) {
            Color _color = m_materialsRight[i].color;
            _color.a = p_alpha;

            m_materialsRight[i].color = _color;
        }
    }

    #endregion

}
