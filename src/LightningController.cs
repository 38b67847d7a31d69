/*
 * Holds the state shared by mesh-based lightning bolts: the mesh's vertices are treated as groups
 * of four around m_midLength midpoints on a line from start to end, and two counters plus two
 * timers drive the subclasses' growth and retraction. StartLightning sets the endpoints, reads
 * mesh data on its first call, resets the counters, asks the subclass for a first path and
 * re-enables the component after Awake turned it off.
 */
using UnityEngine;

public class LightningController : MonoBehaviour
{
    [HideInInspector]
    public Vector3 m_baseStartPos = new Vector3();

    [HideInInspector]
    public Vector3 m_baseEndPos = new Vector3();

    [HideInInspector]
    public Vector3 m_currStartPos = new Vector3();

    [HideInInspector]
    public Vector3 m_currEndPos = new Vector3();

    [HideInInspector]
    public Mesh m_mesh;

    [HideInInspector]
    public Vector3[] m_verts;

    [HideInInspector]
    public Vector3[] m_normals;

    [HideInInspector]
    public Vector3[] m_baseMidPos;

    [HideInInspector]
    public Vector3[] m_curBaseMidPos;

    [HideInInspector]
    public int m_length;

    /// <summary>
    /// A quarter of m_length, rounded down: 400 vertices give 100 midpoints, with midpoint k owning
    /// vertices 4k to 4k+3.
    /// </summary>
    [HideInInspector]
    public int m_midLength;

    [HideInInspector]
    public float[] m_randScales;

    [HideInInspector]
    public LightningState m_state;

    /// <summary>
    /// Midpoint index of the bolt's trailing end; subclasses collapse the vertices before it.
    /// </summary>
    [HideInInspector]
    public int m_floorIndexCounter;

    /// <summary>
    /// Midpoint index of the bolt's leading end; subclasses advance it by a per-frame speed.
    /// </summary>
    [HideInInspector]
    public int m_ceilIndexCounter;

    [HideInInspector]
    public float m_timer;

    [HideInInspector]
    public float m_timer2;

    protected float m_minScale = 0.05f;
    protected float m_maxScale = 0.15f;

    [HideInInspector]
    public int m_crawlSpeed = 10;
    [HideInInspector]
    public int m_trailSpeed = 5;

    [HideInInspector]
    public bool m_bIsInitialized = false;

    [HideInInspector]
    public bool m_bStop = false;

    public enum LightningState
    {
        Init,
        Normal
    }

    [HideInInspector]
    public float prevX; [HideInInspector]
    public float prevY; [HideInInspector]
    public float prevZ;

    /// <summary>
    /// Keeps Update from running until StartLightning sets enabled.
    /// </summary>
    void Awake()
    {
        enabled = false;
    }

    public virtual void StartLightning(Vector3 p_startPos, Vector3 p_endPos, float p_scatterDelta, float p_timer = 0, float p_xRange = 0, float p_yRange = 0, float p_zRange = 0)
    {
        m_currStartPos = p_startPos;
        m_currEndPos = p_endPos;
        m_state = LightningState.Init;
        // Mesh setup runs on the first call only; later calls reuse the arrays sized then.
        if (!m_bIsInitialized)
        {
            // MeshFilter.mesh gives this object its own mesh instance, so writing vertices leaves
            // the shared asset unchanged.
            m_mesh = GetComponent<MeshFilter>().mesh;  // Get mesh here
            InitValues();
            GetComponent<Renderer>().enabled = true;
            m_bIsInitialized = true;
        }
        // Evenly spaced midpoints, the first on the start point and the last on the end point;
        // m_midLength must be at least 2 or the divisor is 0.
        for (int i = 0; i < m_midLength; i++)
        {
            m_baseMidPos[i] = Vector3.Lerp(m_currStartPos, m_currEndPos, i / ((float)m_midLength - 1));
        }

        // Both calls are virtual, so the subclass versions run here, before the subclass's own
        // StartLightning code continues.
        ResetValues(p_timer);
        RandomizeValues();
        m_bStop = false;
        enabled = true;
    }

    public virtual void ResetValues(float p_timer = 0)
    {
        // A p_timer of 0 means a random 0.03 to 0.05 seconds.
        m_timer = p_timer == 0 ? Random.Range(0.03f, 0.05f) : p_timer;
        m_floorIndexCounter = 0;
        m_ceilIndexCounter = 0;
    }

    // should only be called when start / initialize
    public void InitValues()
    {
        m_verts = m_mesh.vertices;
        m_normals = m_mesh.normals;
        m_length = m_verts.Length;
        m_midLength = (int)(m_verts.Length * 0.25f);
        m_curBaseMidPos = new Vector3[m_midLength];
        m_baseMidPos = new Vector3[m_midLength];
        m_randScales = new float[m_midLength];

        // All vertices start at the origin, so nothing visible is drawn until an Update writes
        // real positions.
        m_mesh.vertices = new Vector3[m_length];	// set some vertices to initialize
    }

    public virtual void RandomizeValues()
    {
    }

    /// <summary>
    /// Only sets a flag; each subclass's Update decides when to act on it.
    /// </summary>
    public void Stop()
    {
        m_bStop = true;
    }

    /// <summary>
    /// Projects p_point onto the line through A and B and returns the vector from the point to that
    /// projection, perpendicular to the line.
    /// </summary>
    Vector3 GetDirToCenter(Vector3 p_point, Vector3 p_linePointA, Vector3 p_linePointB)
    {
        Vector3 normAB = (p_linePointB - p_linePointA).normalized;
        Vector3 projPX = p_linePointB + Vector3.Dot(p_point - p_linePointB, normAB) * normAB;

        return projPX - p_point;
    }

    float GetDistanceFactor(int p_index, float p_targetIndex, bool p_bAllowNegative = false)
    {
        if (p_bAllowNegative)
        {
            return (p_index - p_targetIndex) / p_targetIndex;
        }
        else
        {
            return (p_targetIndex - Mathf.Abs(p_index - p_targetIndex)) / p_targetIndex;
        }
    }
}
