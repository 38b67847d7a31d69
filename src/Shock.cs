/*
 * Animates a flickering, crawling electric arc on a lightning mesh. After StartLightning, the Init
 * state blinks the whole arc on and off every 0.05 s for 2 s. The Normal state then loops: the
 * arc's head grows from start to end, its tail follows, the arc hides and waits, and a new cycle
 * starts with freshly jittered endpoints. Stop ends the loop at the next hidden phase.
 * RandomizeValues lays the midpoints as a random walk, and Update supplies the x coordinates
 * itself.
 */
using UnityEngine;

public class Shock : LightningController
{
    Vector3 m_range;

    bool m_bShowShock;

    // Use this for initialization
    void Start()
    {
        // Start runs before the first Update once StartLightning enables the component, so these
        // speeds replace the base defaults of 10 and 5 before any crawling.
        m_crawlSpeed = 3;
        m_trailSpeed = 2;
    }

    public override void StartLightning(Vector3 p_startPos, Vector3 p_endPos, float p_scatterDelta, float p_timer = 0, float p_xRange = 0, float p_yRange = 0, float p_zRange = 0)
    {
        // The base call already runs this class's ResetValues and RandomizeValues, but with the
        // previous range and base points, so both the jitter and the path are redone below with
        // the new values.
        base.StartLightning(p_startPos, p_endPos, p_scatterDelta, p_timer, p_xRange, p_yRange, p_zRange);
        m_range = new Vector3(p_xRange, p_yRange, p_zRange);
        m_baseStartPos = p_startPos;
        m_baseEndPos = p_endPos;
        // The start moves back by up to the range on each axis and the end moves forward by up to
        // it: with range (1, 0, 0), start x 0 and end x 10, start x lands in [-1, 0] and end x in
        // [10, 11].
        m_currStartPos = m_baseStartPos + new Vector3(UnityEngine.Random.Range(-m_range.x, 0), UnityEngine.Random.Range(-m_range.y, 0), UnityEngine.Random.Range(-m_range.z, 0));
        m_currEndPos = m_baseEndPos + new Vector3(UnityEngine.Random.Range(0, m_range.x), UnityEngine.Random.Range(0, m_range.y), UnityEngine.Random.Range(0, m_range.z));
        RandomizeValues();
        m_timer2 = 2;
    }

    public override void ResetValues(float p_timer = 0)
    {
        m_currStartPos = m_baseStartPos + new Vector3(UnityEngine.Random.Range(-m_range.x, 0), UnityEngine.Random.Range(-m_range.y, 0), UnityEngine.Random.Range(-m_range.z, 0));
        m_currEndPos = m_baseEndPos + new Vector3(UnityEngine.Random.Range(0, m_range.x), UnityEngine.Random.Range(0, m_range.y), UnityEngine.Random.Range(0, m_range.z));
        base.ResetValues(p_timer);
    }

    void Update()
    {
        switch (m_state)
        {
            case LightningState.Init:
                m_timer -= Time.deltaTime;
                m_timer2 -= Time.deltaTime;

                Vector3[] vertsInit = new Vector3[m_length];

                if (m_timer <= 0)
                {
                    m_bShowShock = !m_bShowShock;
                    m_timer = 0.05f;
                }
                // After 2 s the arc stays shown, Normal begins, and m_timer becomes the 1 to 3 s
                // pause spent hidden after the first crawl.
                if (m_timer2 <= 0)
                {
                    m_bShowShock = true;
                    m_state = LightningState.Normal;
                    m_timer = Random.Range(1.0f, 3.0f);
                }

                if (m_bShowShock)
                {
                    // Each vertex sits at its midpoint, pushed 0.1 along its normal plus (0.05,
                    // 0.05, 0) or its negative by vertex parity, which gives the strip its width;
                    // when hidden, all vertices stay at the origin.
                    for (int i = 0; i < m_length; i++)
                    {
                        int index = (int)(i * 0.25f);

                        if (m_timer > 0)
                        {
                            vertsInit[i] = m_curBaseMidPos[index];

                            if (i % 2 == 0) { vertsInit[i] += m_normals[i] * 0.1f + new Vector3(0.05f, 0.05f, 0); }
                            else { vertsInit[i] += m_normals[i] * 0.1f + new Vector3(-0.05f, -0.05f, 0); }
                        }
                    }
                }

                m_mesh.vertices = vertsInit;
                break;
            case LightningState.Normal:
                bool bIsShowing = true;

                // The phases run in order: the head advances by m_trailSpeed to the last midpoint,
                // the tail follows by m_crawlSpeed, and then both rest there while the hidden
                // countdown runs. With 100 midpoints and speeds 2 and 3, the head needs 50 frames
                // (2, 4, ..., 98, 99) and the tail 33 (3, 6, ..., 99).
                if (m_ceilIndexCounter == m_midLength - 1)
                {
                    if (m_floorIndexCounter == m_midLength - 1)
                    {
                        m_timer -= Time.deltaTime;

                        bIsShowing = false;

                        // Stop only takes effect here, once the arc is fully retracted and hidden.
                        if (m_bStop)
                        {
                            enabled = false;
                        }

                        // This starts a new cycle: ResetValues re-jitters the endpoints and zeroes
                        // both counters, and its 3.5 to 4 s becomes the next hidden pause; the
                        // state stays Normal.
                        if (m_timer <= 0)
                        {
                            ResetValues(Random.Range(3.5f, 4.0f));
                            RandomizeValues();
                        }
                    }
                    else
                    {
                        m_floorIndexCounter = Mathf.Clamp(m_floorIndexCounter + m_crawlSpeed, 0, m_midLength - 1);
                    }
                }
                else
                {
                    m_ceilIndexCounter = Mathf.Clamp(m_ceilIndexCounter + m_trailSpeed, 0, m_midLength - 1);
                }

                Vector3[] vertsCrawl = new Vector3[m_length];

                // add missing
                float missingX = (m_currEndPos.x - m_currStartPos.x) / m_midLength;
                // x is replaced with an even spread, startX + (endX - startX) * index /
                // m_midLength, because RandomizeValues puts midpoint 0 on m_currStartPos; y and z
                // keep the random walk. Vertices before the tail collapse onto the tail midpoint.
                for (int i = 0; i < m_floorIndexCounter * 4; i++)
                {
                    vertsCrawl[i] = m_curBaseMidPos[m_floorIndexCounter];
                    vertsCrawl[i].x = missingX * m_floorIndexCounter;
                    vertsCrawl[i].x = m_curBaseMidPos[0].x + missingX * m_floorIndexCounter;
                }

                // Only the vertices between tail and head follow their own midpoints, so this is
                // the visible stretch.
                for (int i = m_floorIndexCounter * 4; i < m_ceilIndexCounter * 4; i++)
                {
                    int index = (int)(i * 0.25f);
                    vertsCrawl[i] = m_curBaseMidPos[index];
                    vertsCrawl[i].x = missingX * index;
                    vertsCrawl[i].x = m_curBaseMidPos[0].x + missingX * index;
                }

                // Vertices past the head collapse onto the head; when both counters sit on the
                // last midpoint, every vertex lands there and the arc vanishes.
                for (int i = m_ceilIndexCounter * 4; i < m_length; i++)
                {
                    vertsCrawl[i] = m_curBaseMidPos[m_ceilIndexCounter];
                    vertsCrawl[i].x = missingX * m_ceilIndexCounter;
                    vertsCrawl[i].x = m_curBaseMidPos[0].x + missingX * m_ceilIndexCounter;
                }

                for (int i = 0; i < m_length; i++)
                {
                    if (bIsShowing)
                    {
                        if (i % 2 == 0) { vertsCrawl[i] += m_normals[i] * 0.1f + new Vector3(0.05f, 0.05f, 0); }
                        else { vertsCrawl[i] += m_normals[i] * 0.1f + new Vector3(-0.05f, -0.05f, 0); }
                    }
                }

                m_mesh.vertices = vertsCrawl;
                break;
        }
    }

    /// <summary>
    /// Builds the path as a random walk from m_currStartPos, ignoring the base positions. Because
    /// prevX, prevY and prevZ are zeroed at the end of every iteration, each step reads them as 0,
    /// so each step is independent and uniform within half the range per axis; with a zero range,
    /// all midpoints stay on the start point.
    /// </summary>
    public override void RandomizeValues()
    {
        for (int i = 0; i < m_midLength; i++)
        {
            m_curBaseMidPos[i] = m_baseMidPos[i];

            if (i != 0)
            {

                float randX = prevY + Random.Range(-m_range.x + prevX, m_range.x - prevX) * 0.5f;
                float randY = prevY + Random.Range(-m_range.y + prevY, m_range.y - prevY) * 0.5f;
                float randZ = prevZ + Random.Range(-m_range.z + prevZ, m_range.z - prevZ) * 0.5f;

                m_curBaseMidPos[i] = m_curBaseMidPos[i - 1] + new Vector3(randX, randY, randZ);
                prevX = randX;
                prevY = randY;
                prevZ = randZ;
            }
            else
            {
                m_curBaseMidPos[i] = m_currStartPos;
            }

            // Thickness is 0 once the tail sits on the last midpoint.
            if (m_floorIndexCounter == m_midLength - 1)
            {
                m_randScales[i] = 0;
            }
            else
            {
                m_randScales[i] = Random.Range(m_minScale, m_maxScale);
            }

            prevX = 0;
            prevY = 0;
            prevZ = 0;
        }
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
