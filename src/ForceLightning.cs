/*
 * Animates a lightning bolt mesh whose vertices come in groups of four per midpoint. After
 * StartLightning, the Init state grows the bolt from the start point toward the end by
 * m_crawlSpeed midpoints per frame. The Normal state then keeps it flickering until m_timer2 runs
 * out, retracts it from the start side and disables the component. RandomizeValues rebuilds the
 * jagged midpoint path on each drawn frame, and both states share the counters, timers and arrays
 * kept in LightningController.
 */
using UnityEngine;

public class ForceLightning : LightningController
{
    /// <summary>
    /// Multiplies each random step of the midpoint path and the bulge envelope in RandomizeValues;
    /// StartLightning overwrites it with the caller's value.
    /// </summary>
    public float m_scatterDelta = 2.5f;

    public override void StartLightning(Vector3 p_startPos, Vector3 p_endPos, float p_scatterDelta, float p_timer = 0, float p_xRange = 0, float p_yRange = 0, float p_zRange = 0)
    {
        base.StartLightning(p_startPos, p_endPos, p_scatterDelta, p_timer);

        // Assigned after the base call, so the RandomizeValues run inside that call still uses the
        // previous scatter value; the new one applies from the first Update.
        m_scatterDelta = p_scatterDelta;
        // Seconds the fully grown bolt keeps flickering before retraction starts; it counts down
        // only in the Normal state.
        m_timer2 = 0.5f;
    }


    void Update()
    {
        switch (m_state)
        {
            case LightningState.Init:
                {
                    // With 400 vertices (100 midpoints) and m_crawlSpeed 10, the head counter
                    // takes the values 0, 10, ..., 90 over ten drawn frames, and the eleventh
                    // Update sees 100 and switches to Normal without drawing.
                    if (m_ceilIndexCounter >= m_midLength)
                    {
                        m_state = LightningState.Normal;
                    }
                    else
                    {
                        Vector3[] verts = new Vector3[m_length];

                        // add missing
                        float missingX = (m_currEndPos.x - m_currStartPos.x) / m_midLength;
                        // Vertices up to the head follow their own midpoint, four vertices per
                        // midpoint (index = i / 4).
                        for (int i = 0; i < m_ceilIndexCounter * 4; i++)
                        {
                            int index = (int)(i * 0.25f);
                            verts[i] = m_curBaseMidPos[index];
                            verts[i].x = m_curBaseMidPos[0].x + missingX * index;
                        }
                        // Vertices past the head all collapse onto the head midpoint, so the
                        // unreached part has no area.
                        for (int i = m_ceilIndexCounter * 4; i < m_length; i++)
                        {
                            verts[i] = m_curBaseMidPos[m_ceilIndexCounter];
                            verts[i].x = m_curBaseMidPos[0].x + missingX * m_ceilIndexCounter;
                        }

                        for (int i = 0; i < m_length; i++)
                        {
                            // On the first Init frame both counters are 0, so the bolt is drawn
                            // without its random thickness.
                            if (m_floorIndexCounter != m_ceilIndexCounter)
                            {
                                int index = (int)(i * 0.25f);
                                verts[i] += m_normals[i] * m_randScales[index];
                            }
                        }

                        // Randomizing after the vertices are built means each frame shows the path
                        // chosen on the frame before.
                        RandomizeValues();

                        m_mesh.vertices = verts;

                        m_ceilIndexCounter += m_crawlSpeed;
                    }

                    break;
                }
            case LightningState.Normal:
                {
                    Vector3[] vertsTop = new Vector3[m_length];
                    Vector3[] vertsBottom = new Vector3[m_length];

                    // Normal spreads x evenly from start to end including both ends, unlike the
                    // Init layout, which divides by m_midLength and stops one step short of the
                    // end.
                    for (int i = 0; i < m_midLength; i++)
                    {
                        m_curBaseMidPos[i].x = Mathf.Lerp(m_currStartPos.x, m_currEndPos.x, i / (float)(m_midLength - 1));
                    }

                    for (int i = 0; i < m_length; i++)
                    {
                        int index = (int)(i * 0.25f);
                        vertsTop[i] = m_curBaseMidPos[index] + m_normals[i] * m_randScales[index];
                        vertsBottom[i] = vertsTop[i] + m_normals[i] * 0.5f;
                    }

                    // Retraction only runs when m_timer has run out; while m_timer2 is still
                    // positive, an expired m_timer is just rearmed to 0.03 to 0.05 seconds.
                    if (m_timer <= 0)
                    {
                        if (m_timer2 <= 0)
                        {

                            // Disabling stops later Updates, but this frame still finishes and
                            // writes its collapsed vertices.
                            if (m_floorIndexCounter == m_midLength - 1)
                            {
                                enabled = false;
                            }
                            // Vertices behind the tail collapse onto the tail midpoint, so the
                            // bolt shrinks from the start side.
                            for (int i = 0; i < m_floorIndexCounter * 4; i++)
                            {
                                vertsTop[i] = m_curBaseMidPos[m_floorIndexCounter];
                            }
                            // The tail is clamped to the last midpoint: with 100 midpoints and
                            // m_crawlSpeed 10 it goes 0, 10, ..., 90, 99.
                            m_floorIndexCounter = Mathf.Clamp(m_floorIndexCounter + m_crawlSpeed, 0, m_midLength - 1);
                        }
                        else
                        {
                            m_timer = Random.Range(0.03f, 0.05f);
                        }
                    }

                    RandomizeValues();

                    // Clamping to [0, current value] keeps both timers from going negative; once
                    // both sit at 0 the tail advances on every frame.
                    m_timer = Mathf.Clamp(m_timer - Time.deltaTime, 0, m_timer);
                    m_timer2 = Mathf.Clamp(m_timer2 - Time.deltaTime, 0, m_timer2);

                    m_mesh.vertices = vertsTop;
                    break;
                }
        }
    }

    /// <summary>
    /// Rebuilds m_curBaseMidPos as a smoothed random walk in y and z, shaped by a cosine envelope,
    /// then adds the straight-line base positions back; it also picks a new thickness per midpoint.
    /// </summary>
    public override void RandomizeValues()
    {
        // While the game is paused, the previous path and thicknesses are kept, so the bolt
        // freezes.
        if (Time.timeScale == 0)
        {
            return;
        }

        for (int i = 0; i < m_midLength; i++)
        {
            m_curBaseMidPos[i] = m_baseMidPos[i];

            if (i != 0)
            {
                // Averaging the last step with a new value in [-0.5, 0.5] keeps each step in that
                // range and ties it to the previous one; prevY and prevZ persist between calls.
                float randY = prevY + Random.Range(-0.5f, 0.5f);
                randY /= 2;
                float randZ = prevZ + Random.Range(-0.5f, 0.5f);
                randZ /= 2;
                prevY = randY;
                prevZ = randZ;

                // Steps accumulate from the previous midpoint, which at this point holds its
                // scaled value but not yet its base position.
                m_curBaseMidPos[i] = m_curBaseMidPos[i - 1] + new Vector3(0, randY, randZ) * m_scatterDelta;
                // Cosine envelope over the signed distance from the middle index: with 100
                // midpoints and m_scatterDelta 2.5, i = 5 gives cos(0.45 * PI) * 2.5 ≈ 0.39, i =
                // 25 gives about 1.77 (clamped to 1), and i = 99 gives about 0.08 (raised to 0.3
                // in the second half).
                float randomScale = Mathf.Cos(-GetDistanceFactor(i, (int)(m_midLength * 0.5f), true) * Mathf.PI * 0.5f) * m_scatterDelta;
                if (i >= m_midLength * 0.5f) { randomScale = Mathf.Clamp(randomScale, 0.3f, 1); }
                else { randomScale = Mathf.Clamp(randomScale, 0, 1); }
                // This scales the whole accumulated vector, not only the random offset.
                m_curBaseMidPos[i] *= randomScale;
                // Adds an arch in y that is 0 at both ends and 0.05 at the middle midpoint.
                m_curBaseMidPos[i].y += Mathf.Sin(Mathf.Lerp(0, Mathf.PI, i / ((float)m_midLength - 1))) * 0.05f;
            }
            else
            {
                m_curBaseMidPos[i] = m_baseMidPos[i];
            }

            // Once the tail has reached the last midpoint, every thickness drops to 0.
            if (m_floorIndexCounter == m_midLength - 1)
            {
                m_randScales[i] = 0;
            }
            else
            {
                m_randScales[i] = Random.Range(m_minScale, m_maxScale);
            }
        }

        // Base positions are added only after the walk, so every step above built on offsets
        // alone; midpoint 0 stays exactly on its base position.
        for (int i = 0; i < m_midLength; i++)
        {
            if (i != 0)
            {
                m_curBaseMidPos[i] += m_baseMidPos[i];
            }
        }
    }

    /// <summary>
    /// The signed form returns (index - target) / target, which is -1 at index 0 and 0 at the
    /// target; the other form returns 1 at the target and falls linearly to 0 at a target's
    /// distance away. A target of 0 divides by zero.
    /// </summary>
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
