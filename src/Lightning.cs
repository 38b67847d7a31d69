using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Lightning : MonoBehaviour
{
	delegate float EnvelopeDelegate (float p_position);

	public int m_boltsCount = 4;
	public int m_branches = 4;
	public int m_boltResolution = 80;

	public float m_cycle = 1.0f;

	public int m_bakedCount = 5;

	[Range(2, 10)]
	public int m_bakedFactor = 2;

	/// <summary>
	/// Per set: each bolt takes m_branches + 1 consecutive lists, main bolt first, then its
	/// branches.
	/// </summary>
	private List<Vector3>[][] m_bakedBoltsSets;
	private List<int> m_bakedBoltsIndex; //set unused
	private int[] m_bakedInUse; // set in use

	private int m_currentSet = 0;

	private List<Vector3>[] m_bolts;
	private LightningQuadsConnectedLine[] m_quadsLines;

	private bool m_animate;

	private float m_counter;
	private float m_cycleCounter;

	// Animation life duration, inactive by default.
	private float m_duration;

	private Transform[] m_sources;

	private Transform m_target1;
	private Transform m_target2;

	private bool m_focus = true;

	public Color m_color1;
    
	void Awake ()
	{
		// One line renderer per bolt and branch; with the defaults 4 * 5 = 20 lines.
		m_quadsLines = new LightningQuadsConnectedLine[m_boltsCount * (m_branches + 1)];
		for (int i = 0; i < m_quadsLines.Length; i++) {
			m_quadsLines [i] = new LightningQuadsConnectedLine (m_boltResolution + 2, transform);
		}

		m_bakedBoltsSets = new List<Vector3>[m_bakedCount][];

		m_bakedInUse = new int[0];
		m_bakedBoltsIndex = new List<int> ();
		// Holds the start offset of every baked bolt; with the defaults indices 0, 5, ..., 35 for
		// 8 bolts.
		for (int i = 0; i < m_bakedFactor * m_boltsCount * (m_branches + 1); i += (m_branches + 1)) {
			m_bakedBoltsIndex.Add (i);
		}
	}

	void Update ()
	{
		m_counter += Time.deltaTime;
		m_cycleCounter += Time.deltaTime;

		// m_cycleCounter is set to m_cycle at start, so the first pick happens on the very next
		// frame.
		if (m_animate && m_cycleCounter > m_cycle) {

			// The picked bolts move to the in-use list while the previous in-use ones go back to
			// the pool, so two cycles in a row never draw the same bolt.
			PickBakedAnimation (m_boltsCount, ref m_bakedInUse, ref m_bakedBoltsIndex, ref m_bakedBoltsSets [m_currentSet], ref m_bolts);

			// Steps one whole bolt at a time and starts each with a random delay up to 0.2
			// seconds, so bolts do not flash together.
			for (int i = 0; i < m_bolts.Length; i += (m_branches + 1)) {
				StartCoroutine (DrawBoltMobile (i, 0.1f, UnityEngine.Random.Range (0f, 0.2f)));
			}

			m_cycleCounter = 0;
		}

		if (m_animate && m_counter > m_duration) {
			m_animate = false;
			m_counter = 0;
		}
	}

	IEnumerator DrawBoltMobile (int p_boltIndex, float p_durationStay, float p_delay = 0f)
	{
		yield return new WaitForSeconds (p_delay);

		for (int i = 0; i < m_branches + 1 && p_boltIndex + i < m_bolts.Length; i++) {

			// The main bolt (offset 0) is drawn thick and its branches thin.
			float l_scale = (i % (m_branches + 1) == 0) ? 1.1f : 0.25f;

			DrawQuadsLineMobile (
				m_quadsLines [p_boltIndex + i],
				m_bolts [p_boltIndex + i],
				l_scale
			);
		}

		yield return new WaitForSeconds (p_durationStay);

		for (int i = 0; i < m_branches + 1 && p_boltIndex + i < m_bolts.Length; i++) {
			m_quadsLines [p_boltIndex + i].DumpAll ();
		}
	}
	
	private void DrawQuadsLineMobile (LightningQuadsConnectedLine p_quadsConnectedLine, List<Vector3> p_points, float p_thickness = .5f)
	{
		p_quadsConnectedLine.ResetLine (p_points.Count);

		for (int i=1; i < p_points.Count; ++i) {
			p_quadsConnectedLine.Draw (i - 1, p_points [i - 1], p_points [i], p_thickness);
		}
	}

	// Pick from the baked animation and include it in use.
	private void PickBakedAnimation (int p_count, ref int[] p_bakedInUse, ref List<int> p_bakedIndex, ref List<Vector3>[] p_bakedBolts, ref List<Vector3>[] p_bolts)
	{
		// The pool must hold at least p_count entries; m_bakedFactor of 2 or more keeps 4 extra
		// entries after the in-use ones are taken out.
		int[] l_newInUse = new int[p_count];
		p_bolts = new List<Vector3>[p_count * (m_branches + 1)];

		for (int i = 0; i < p_count; i++) {
			int l_rand = UnityEngine.Random.Range (0, p_bakedIndex.Count);
			l_newInUse [i] = p_bakedIndex [l_rand];; 

			for (int j = 0; j < m_branches + 1; j++) {
				p_bolts [i * (m_branches + 1) + j] = p_bakedBolts [p_bakedIndex [l_rand] + j];
			}
			p_bakedIndex.RemoveAt (l_rand);
		}

		// On the very first pick p_bakedInUse is empty, so nothing returns to the pool.
		p_bakedIndex.AddRange (p_bakedInUse);
		p_bakedInUse = l_newInUse;
	}

	// Compute and store several animations of bolts. Independent of the animation and drawing stage, coroutines can be speeded up according to need.
	private List<Vector3>[] BakeAnimation (Vector3[] p_sources, Vector3 p_target1, Vector3 p_target2, int p_bakedFactor, bool p_focus)
	{
		// With the defaults 2 * 4 = 8 bolts, each taking 5 lists, for 40 lists in total.
		int l_bakedCount = p_bakedFactor * m_boltsCount;

		List<Vector3>[] l_bakedBolts = new List<Vector3>[l_bakedCount * (m_branches + 1)];
		Vector3 l_target;

		for (int i = 0; i < l_bakedCount; i++) {

			// Each bolt gets its own random target between 10% and 90% along the target segment.
			if (p_target2 != p_target1) {
				l_target = Vector3.Lerp (p_target1, p_target2, UnityEngine.Random.Range (.1f, .9f));
			} else {
				l_target = p_target1;
			}

			m_focus = p_focus;

			List<Vector3>[] l_newBolts = CreateBranchingBolt (
				                             p_sources [i % p_sources.Length], l_target,
				                             m_boltResolution,
				                             m_branches,
				                             35f, 45f,
				                             .2f, .8f,
				                             .3f,
				                             200f, 10f);

			for(int j = 0; j < l_newBolts.Length; j++)
			{
				l_bakedBolts[i * (m_branches + 1) + j] = l_newBolts[j];
			}

		}

		return l_bakedBolts;
	}

	/// <summary>
	/// Creates a lightning bolt with branches.
	/// </summary>
	/// <returns>0 (average part) and branches are stored in an array</returns>
	/// <param name="p_start">Start position of the main bolt</param>
	/// <param name="p_end">End position of the main bolt</param>
	/// <param name="p_resolution">The number of points to go from start to end position</param>
	/// <param name="p_branches">The number of branches</param>
	/// <param name="p_minAngle">The minumum angle from the main bolt to the branch</param>
	/// <param name="p_maxAngle">The maximum angle from the main bolt to the branch</param>
	/// <param name="p_ratioMin">The minimum offset in point index along the main bolt, range 0 to 1</param>
	/// <param name="p_ratioMax">The maximum offset in point index along the main bolt, range 0 to 1</param>
	/// <param name="p_scale">Allows to scale down the child branch</param>
	/// <param name="p_sway">Perpendicular distance range to create new points along the branch</param>
	/// <param name="p_spin">Direction change range to create new points along the branch</param>
	private List<Vector3>[] CreateBranchingBolt (Vector3 p_start, Vector3 p_end, int p_resolution, int p_branches, float p_minAngle, float p_maxAngle, float p_ratioMin, float p_ratioMax, float p_scale = 1f, float p_sway = 80f, float p_spin = 45)
	{
		List<Vector3> l_bolt0 = CreateBoltPoints (p_start, p_end, p_resolution, m_focus ? AbsoluteEnvelope : (EnvelopeDelegate)ExpEnvelope, p_sway, p_spin);

		List<Vector3>[] l_bolts = new List<Vector3>[p_branches + 1];
		List<int> l_unusedIndices = new List<int> ();

		// The main bolt has p_resolution + 2 points, so p_resolution + 1 is its end.
		Vector3 l_lineOfSight = l_bolt0 [p_resolution + 1] - l_bolt0 [0];
		Vector3 l_tRight = Vector3.Cross (Vector3.right, l_lineOfSight);

		l_tRight = Quaternion.AngleAxis (UnityEngine.Random.Range (0f, 360f), l_lineOfSight) * l_tRight;
		l_tRight.Normalize ();

		// With resolution 80, branches can start from points 16 to 65.
		for (int i = (int)(p_ratioMin * (p_resolution + 2)); i <= (int)(p_ratioMax * (p_resolution + 2)); i++) {
			l_unusedIndices.Add (i);
		}

		l_bolts [0] = l_bolt0;

		// Each start point is used at most once, so fewer branches come out when too few are free.
		for (int i = 0; i < p_branches && l_unusedIndices.Count > 0; i++) {

			int l_rand = UnityEngine.Random.Range (0, l_unusedIndices.Count);
			Vector3 l_start = l_bolt0 [l_unusedIndices [l_rand]];

			Vector3 l_direction = (l_bolt0 [p_resolution + 1] - l_start);

			Quaternion l_rot = Quaternion.AngleAxis (
				(UnityEngine.Random.Range (0, 2) == 0?-1:1) * UnityEngine.Random.Range (p_minAngle, p_maxAngle),
				l_tRight
			);

			Vector3 l_end = l_rot * l_direction;
			l_end *= p_scale;
			l_end += l_start;

			// Branch detail shrinks with the scale and with how far down the main bolt it starts;
			// at index 40 with scale 0.3 it gets 12 points.
			l_bolts [i + 1] = CreateBoltPoints (l_start, l_end, (int)(p_scale * (p_resolution - l_unusedIndices [l_rand])), ExpEnvelope, p_sway, p_spin);	

			l_unusedIndices.RemoveAt (l_rand);
		}
		return l_bolts;
	}

	/// <summary>
	/// Creates a lightning bolt
	/// </summary>
	/// <returns>Points that composed the lightning bolt</returns>
	/// <param name="p_start">Start position</param>
	/// <param name="p_end">End position</param>
	/// <param name="p_resolution">The number of points to go from start to end position</param>
	/// <param name="p_sway">Perpendicular distance range to create new points along the branch</param>
	/// <param name="p_spin">Direction change range to create new points along the branch</param>
	private List<Vector3> CreateBoltPoints (Vector3 p_start, Vector3 p_end, int p_resolution, EnvelopeDelegate p_envelope, float p_sway = 80, float p_spin = 45)
	{
		List<Vector3> l_points = new List<Vector3> ();

		Vector3 l_direction = p_end - p_start;
		// The normal swaps x and y and drops z, giving a perpendicular in the xy plane; a bolt
		// along z alone yields a zero vector.
		Vector3 l_normal = Vector3.Normalize (new Vector3 (l_direction.y, -l_direction.x, 0));
		float l_length = l_direction.magnitude;

		// Temporary List<> with random and sorted values from [0,1] domain.  
		List<float> l_positions = new List<float> ();
		l_positions.Add (0);

		// p_resolution random inner points plus the two fixed ends give p_resolution + 2 points.
		for (int i = 0; i < p_resolution; i++) {
			l_positions.Add (UnityEngine.Random.Range (0f, 1f));
		}

		l_positions.Add (1);
		l_positions.Sort ();

		// Compute the possible offset constrains
		float l_inverseSway = 1f / p_sway;
		float l_prevSway = 0f;
		float l_prevPosition = l_positions [0];

		l_normal = Quaternion.AngleAxis (UnityEngine.Random.Range (0f, 360f), l_direction) * l_normal;

		for (int i = 0; i < l_positions.Count; i++) {

			// 1 - Move the original point
			float l_envelope = p_envelope (l_positions [i]);
			float l_currentSway = UnityEngine.Random.Range (-p_sway, p_sway);
			// Pulls each offset toward the previous one, more when the points are close, so the
			// bolt stays continuous.
			l_currentSway -= (l_currentSway - l_prevSway) * (1 - l_length * l_inverseSway * (l_positions [i] - l_prevPosition));
			l_currentSway *= l_envelope;

			// 2 - Spin the subdiving plane
			l_normal = Quaternion.AngleAxis (UnityEngine.Random.Range (-p_spin, p_spin), l_direction) * l_normal;

			// 3 - Commit the new added position
			Vector3 l_point = p_start + l_positions [i] * l_direction + l_currentSway * l_normal;

			l_points.Add (l_point);
			l_prevSway = l_currentSway;
			l_prevPosition = l_positions [i];
		}
		return l_points;
	}

	// A: 20 (1-p) <- . . .  .  .  .  .(0)
	// B: 1 .   .   .   .   .   .   .  .
	//    0 . 0.05  .  .  .  .  .  .  .1
	float AbsoluteEnvelope (float p_position)
	{
		// Full sway up to 95% of the way, then tapering to zero at the target so the bolt meets
		// its end point.
		return p_position > .95f ? 20 * (1 - p_position) : 1;
	}

	float ExpEnvelope (float p_position)
	{
		// Grows only from 1 at the start to about 1.035 at the end.
		return Mathf.Pow (2, p_position * .05f);
	}

	/// <summary>
	/// Initialize the bolts sets that composed the animations on the specified index, along with initial rotation settings
	/// </summary>
	/// <param name="p_index">The index of the animation set that will be baked</param>
	/// <param name="p_sources">The sources of the bolt/animation</param>
	/// <param name="p_target1">The target source</param>
	/// <param name="p_target2">The target source, its the same as the first unless a random point in the -target1-target2- line is preferred</param>
	/// <param name="p_focus">Bolts are thiner near the target</param>
	public void BakeAnimationSet (int p_index, Vector3[] p_sources, Vector3 p_target1, Vector3 p_target2, bool p_focus)
	{
		if (p_index < 0 || p_index >= m_bakedCount) {
			Debug.LogError ("Lightning - Animation Baking Set index out of range");
			return;
		}

		m_bakedBoltsSets [p_index] = BakeAnimation (p_sources, p_target1, p_target2, m_bakedFactor, p_focus);
	}

	/// <summary>
	/// Starts an animation/bolt set, it will display for a specified time.
	/// </summary>
	/// <param name="p_index">Index of the animation set that starts</param>
	/// <param name="p_duration">Duration of the animation set</param>
	public void StartBakedAnimationSet (int p_index, float p_duration)
	{
		if (p_index < 0 || p_index >= m_bakedCount) {
			Debug.LogError ("Lightning - Animation Baking Set index out of range");
			return;
		}
		m_currentSet = p_index;
		m_animate = true;
		m_duration = p_duration;
		m_counter = 0;
		// Setting the cycle counter to a full cycle makes the first bolts appear on the next frame
		// instead of after one m_cycle.
		m_cycleCounter = m_cycle;
	}
}
