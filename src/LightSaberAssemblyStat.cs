/*
 * Samples the headset attention value while tracking is on and sorts the run into an assembly
 * behavior by its mean and spread. Start sets the difficulty baseline and two mean thresholds,
 * then turns the component off. Update therefore runs only between StartStatTrack and either
 * EndStatTrack or DoneTrack. It takes one sample per interval while attention stays at or above
 * the baseline, and any dip below restarts the run. DoneTrack stops sampling and reads the kept
 * samples through the average and variance helpers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LightSaberAssemblyStat : MonoBehaviour {

    public static LightSaberAssemblyStat Instance;
    
    private readonly int m_assemblyBase = Constants.ASSEMBLY_MINDWAVE_BASE[(int)GameData.instance.GetDifficultySetting()];
    
    private float[] m_averageLevels;
    /// <summary>
    /// Standard-deviation limits: the first applies to the top and low bands, the second to the
    /// middle band.
    /// </summary>
    private float[] m_deviationLevels = new float[2] { 15f, 20f };

    private int m_baseLevel;
    public float m_interval = 0.5f;

    private int m_sampleCount = 0;
    private List<int> m_samples = new List<int>();

    private float m_timer = 0f;

    void Start () 
    {
        Instance = this;

        m_baseLevel = m_assemblyBase;
        enabled = false;
        float difference = 100 - m_baseLevel;
        // Splits the range from baseline to 100 into thirds; a baseline of 40 gives thresholds 60
        // and 80.
        m_averageLevels = new float[] { m_baseLevel + (difference / 3f), m_baseLevel + (difference * 2f / 3f) };
    }

    void Update () 
    {
        int attention = ThinkGearData.Attention;

        if (attention < m_baseLevel)
        {
            // Dropping below the baseline discards the samples gathered so far, so only an
            // unbroken stretch counts.
            ResetValues();
            return;
        }

        m_timer -= Time.deltaTime;
        if (m_timer <= 0)
        {
            // Adding the interval rather than assigning it keeps the sampling cadence steady
            // across uneven frames. Because the timer starts at zero, the first qualifying frame
            // takes a sample at once.
            m_timer += m_interval;
            SetValue(attention);
        }
    }

    public void StartStatTrack()
    {
        enabled = true;
    }

    public void EndStatTrack()
    {
        enabled = false;
        ResetValues();
    }

    public AssemblyBehavior DoneTrack()
    {
        enabled = false;
        // With no samples the average is NaN, every comparison below fails, and the result is
        // Gradual.
        float avg = GetAverageValue();
        float stdev = Mathf.Sqrt(GetVariance(avg));
        AssemblyBehavior output;
        if (avg >= m_averageLevels[1])
        {
            output = AssemblyBehavior.Confident;
        }
        else if (avg >= m_averageLevels[0])
        {
            output = AssemblyBehavior.GradualShifts;
        }
        else
        {
            output = AssemblyBehavior.Gradual;
        }
        
        if (avg > m_averageLevels[1] && stdev < m_deviationLevels[0])
        {
            // The integer overload excludes 10, so values 4 to 9 keep the main behavior six times
            // in ten; otherwise the alternate is chosen.
            int ran = UnityEngine.Random.Range(0, 10);
            if (ran >= 4)
            {
                output = AssemblyBehavior.Confident;
            }
            else
            {
                output = AssemblyBehavior.AlternateConfident;
            }
        }
        else if (avg > m_averageLevels[0] && avg < m_averageLevels[1] && stdev < m_deviationLevels[1])
        {
            int ran = UnityEngine.Random.Range(0, 10);
            if (ran >= 4)
            {
                output = AssemblyBehavior.GradualShifts;
            }
            else
            {
                output = AssemblyBehavior.AlternateGradualShifts;
            }
        }
        else if (avg < m_averageLevels[1] && stdev < m_deviationLevels[0])
        {
                 int ran = UnityEngine.Random.Range(0, 10);
                if (ran >= 4)
                {
                    output = AssemblyBehavior.Gradual;
                }
                else
                {
                    output = AssemblyBehavior.AlternateGradual;
                }
            }
        return output;
    }

    void ResetValues()
    {
        m_timer = 0f;
        m_sampleCount = 0;
    }

    void SetValue(int p_val)
    {
        // The list never shrinks. Only the first m_sampleCount entries belong to the current run,
        // and older entries past that point are stale.
        m_sampleCount++;

        if (m_samples.Count < m_sampleCount)
        {
            m_samples.Add(p_val);
        }
        else
        {
            m_samples[m_sampleCount - 1] = p_val;
        }
    }

    public float GetAverageValue()
    {
        float total = 0f;

        for (int i = 0; i < m_sampleCount; i++)
        {
            total += m_samples[i];
        }

        total = total / m_sampleCount;

        return total;
    }

    public float GetVariance(float p_average)
    {
        float total = 0f;

        for (int i = 0; i < m_sampleCount; i++)
        {
            total += Mathf.Pow((m_samples[i] - p_average), 2f);
        }
        // Population variance: divides by the sample count, not the count minus one.
        total = total / m_sampleCount;

        return total;
    }
}
