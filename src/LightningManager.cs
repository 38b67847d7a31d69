/*
 * Bakes the five lightning animation sets once and then plays them on demand for the emperor's
 * attacks. Set 0 hits a single point and is used when an attack is not deflected. Sets 1 to 3 each
 * end on a line segment tied to one of the defender's clash poses. Set 4 runs from the return
 * sources back toward the emperor. Which deflect set plays depends on the defender's
 * GetClashPositionIndex, so the pose order in the defender and the A, B, C order here must match.
 */
using UnityEngine;

public class LightningManager : MonoBehaviour
{
	public static LightningManager Instance;

	private enum LightningManagerState
	{
		EmperorAttack = 0,
		ReturnLightning = 1,
		Shock = 2,
	};

	private LightningManagerState m_state;

	public Transform m_tEmperor;

	public Transform[] m_starts;
	public Transform[] m_ends1;
	public Transform[] m_ends2;
	public Transform[] m_deflects;
    public Transform[] m_emperorEnds;

	public EmperorDefenderLightsaber m_defender;

	public Transform[] m_bakedSources;
	public Transform[] m_bakedDeflectsA;
	public Transform[] m_bakedDeflectsB;
	public Transform[] m_bakedDeflectsC;
    public Transform[] m_bakedDeflectsReturn;

	public LightningController[] m_lightnings;
	public LightningController[] m_staticLightnings;

	public float m_interval = 4f;
    public ParticleSystem m_lightningSource;

    [SerializeField]
    private Lightning m_lightning;

	private int m_length;

	void Awake ()
	{
		// A later instance overwrites this field, and there is no duplicate check.
		Instance = this;
	}

	void Start ()
	{
		m_length = m_lightnings.Length;

		Vector3[] bakedSources = new Vector3[m_bakedSources.Length];
		for (int i = 0; i < m_bakedSources.Length; i++)
		{
			bakedSources[i] = m_bakedSources[i].position;
		}

        // Start runs after every object's Awake has run, so Lightning has already allocated its
        // sets. Indices 0 to 4 fit the default m_bakedCount of 5, and an index outside that range
        // only logs an error. Passing the same point twice makes every bolt in set 0 end exactly
        // there.
        m_lightning.BakeAnimationSet(0, bakedSources, m_ends2[0].position, m_ends2[0].position, false);
        // The deflect sets pass true for focus. Lightning then uses its envelope that tapers sway
        // near the target, and picks a random end between 10% and 90% of the way along the two
        // points.
        m_lightning.BakeAnimationSet(1, bakedSources, m_bakedDeflectsA[0].position, m_bakedDeflectsA[1].position, true);
        m_lightning.BakeAnimationSet(2, bakedSources, m_bakedDeflectsB[0].position, m_bakedDeflectsB[1].position, true);
        m_lightning.BakeAnimationSet(3, bakedSources, m_bakedDeflectsC[0].position, m_bakedDeflectsC[1].position, true);

        Vector3[] bakedReturnSources = new Vector3[m_bakedDeflectsReturn.Length];
        for (int j = 0; j < m_bakedDeflectsReturn.Length; j++)
        {
            bakedReturnSources[j] = m_bakedDeflectsReturn[j].position;
        }
        // The return bolts end somewhere between the first and last emperor end points.
        m_lightning.BakeAnimationSet(4, bakedReturnSources, m_emperorEnds[0].position, m_emperorEnds[m_emperorEnds.Length - 1].position, false);
	}

    public void StartLightnings1(bool p_bIsDeflected)
    {
        if (p_bIsDeflected)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(14, 0.0f, 1.0f, 1.0f, false, 0, true);
        }
        else
        {
            SoundManager.instance.PlayGameplayClipAtIndex(17, 0.0f, 1.0f, 1.0f, false, 0, true);
        }
        if (p_bIsDeflected)
        {
            // A clash index of 0, 1 or 2 maps to sets 1, 2 or 3. The three StartLightnings methods
            // differ only in the deflect sound and in how long the deflected animation lasts: 3.5,
            // 5 or 8 seconds. An undeflected hit always plays set 0 for one second.
            m_lightning.StartBakedAnimationSet(1 + m_defender.GetClashPositionIndex(), 3.5f);
        }
        else
        {
            m_lightning.StartBakedAnimationSet(0, 1);
        }
    }

	public void StartLightnings2 (bool p_bIsDeflected)
    {
        if (p_bIsDeflected)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(15, 0.0f, 1.0f, 1.0f, false, 0, true);
        }
        else
        {
            SoundManager.instance.PlayGameplayClipAtIndex(17, 0.0f, 1.0f, 1.0f, false, 0, true);
        }
        if (p_bIsDeflected)
        {
            m_lightning.StartBakedAnimationSet(1 + m_defender.GetClashPositionIndex(), 5);
        }
        else
        {
            m_lightning.StartBakedAnimationSet(0, 1);
        }
	}

	public void StartLightnings3 (bool p_bIsDeflected)
	{
        if (p_bIsDeflected)
        {
            SoundManager.instance.PlayGameplayClipAtIndex(16, 0.0f, 1.0f, 1.0f, false, 0, true);
        }
        else
        {
            SoundManager.instance.PlayGameplayClipAtIndex(17, 0.0f, 1.0f, 1.0f, false, 0, true);
        }
        if (p_bIsDeflected)
        {
            m_lightning.StartBakedAnimationSet(1 + m_defender.GetClashPositionIndex(), 8);
        }
        else
        {
            m_lightning.StartBakedAnimationSet(0, 1);
        }
    }

    public void ReturnLightning()
    {
        SoundManager.instance.PlayGameplayClipAtIndex(14, 0.0f, 1.0f, 1.0f, false, 0, true);
        m_lightningSource.Play();
        m_lightning.StartBakedAnimationSet(4, 3.5f);
    }

    public void SetColor(Color p_color)
    {
        // Reading .material gives this renderer its own material instance, and only the first
        // element of m_lightnings is tinted.
        m_lightnings[0].GetComponent<Renderer>().material.SetColor("_TintColor", p_color);
    }
}
