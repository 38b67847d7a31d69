/*
 * Keeps a pool of segment objects instantiated from the LightningQuadsLine resource, under a new
 * pool parent attached to p_root, and lets callers stretch any pooled segment between two points.
 * Unused segments are parked at m_poolDump. ResetLine resizes the pool and parks every kept
 * segment, DumpAll parks them all, and Draw places one segment by index.
 */
using UnityEngine;

public class LightningQuadsConnectedLine
{
    protected GameObject m_prefab = null;
    protected Transform m_poolParent = null;
    protected Vector3 m_poolDump = Vector3.zero;

    protected GameObject[] m_connectedLine = null;

    public LightningQuadsConnectedLine(int p_count, Transform p_root)
    {
        m_prefab = (GameObject)Resources.Load("LightningQuadsLine");

        m_poolParent = new GameObject("LightningQuadsConnectedLine Pool").transform;
        m_poolParent.SetParent(p_root);

        m_poolDump = new Vector3(1.7014117e+38f, 0.0f, 0.0f);

        // With a p_count of 0, the array stays null.
        ResetLine(p_count);
    }

    public void ResetLine(int p_count)
    {
        int iLastCount = 0;

        if (null != m_connectedLine)
        {
            iLastCount = m_connectedLine.Length;
        }

        // An unchanged count returns before parking anything, so the segments keep their current
        // positions.
        if (p_count == iLastCount)
        {
            return;
        }

        // When growing, existing segments are carried over and parked, and new ones are
        // instantiated under the pool parent and parked as well.
        if (p_count > iLastCount) // create more
        {
            GameObject[] tempConnectedLines = new GameObject[p_count];

            for (int i = 0; i < iLastCount; ++i)
            {
                tempConnectedLines[i] = m_connectedLine[i];
                tempConnectedLines[i].transform.position = m_poolDump;
            }

            for (int i = iLastCount; i < p_count; ++i)
            {
                tempConnectedLines[i] = GameObject.Instantiate(m_prefab);
                tempConnectedLines[i].transform.SetParent(m_poolParent);
                tempConnectedLines[i].transform.position = m_poolDump;
            }

            m_connectedLine = tempConnectedLines;
        }
        else // remove some
        {
            // When shrinking, the first p_count segments are kept and parked, and the rest are
            // destroyed; a negative count throws when the array is allocated.
            GameObject[] tempConnectedLines = new GameObject[p_count];

            for (int i = 0; i < p_count; ++i)
            {
                tempConnectedLines[i] = m_connectedLine[i];
                tempConnectedLines[i].transform.position = m_poolDump;
            }

            for (int i = p_count; i < iLastCount; ++i)
            {
                GameObject.Destroy(m_connectedLine[i]);
            }

            m_connectedLine = tempConnectedLines;
        }
    }

    public void DumpAll()
    {
        for (int i = 0; i < m_connectedLine.Length; ++i)
        {
            m_connectedLine[i].transform.position = m_poolDump;
        }
    }

    /// <summary>
    /// p_segmentIndex must be below the current pool size. Example: start (0,0,0) and end (4,0,0)
    /// give length 4, position (2,0,0) and a rotation whose forward axis points along +x.
    /// </summary>
    public LightningQuadsLine Draw(int p_segmentIndex, Vector3 p_start, Vector3 p_end, float p_thickness = 1.0f)
    {
        LightningQuadsLine quadsLine = m_connectedLine[p_segmentIndex].GetComponent<LightningQuadsLine>();

        Vector3 vecSegment = p_end - p_start;
        quadsLine.SetScale(vecSegment.magnitude, p_thickness);

        m_connectedLine[p_segmentIndex].transform.position = (p_end + p_start) * 0.5f;

        m_connectedLine[p_segmentIndex].transform.rotation = Quaternion.LookRotation(vecSegment);
        
        return quadsLine;
    }
}
