/*
 * Animates a three-ring hologram and a carousel of menu items placed around it. Awake collects the
 * child rings with their Rotators and material instances. Start makes the rings transparent, fades
 * them in and switches Update off. StartRotation records start angles, picks targets and switches
 * Update on. Update then eases each ring to its target and gives motion back to the Rotators. The
 * static members all go through the Instance set in Awake: SetMenuObjects and SetMainObject snap
 * items onto the m_positions anchors, and RotateRingOne drags ring one and the items while
 * overrideRotation is on.
 */
using UnityEngine;
using System;

public class HoloRingAnimator : MonoBehaviour 
{
	public static HoloRingAnimator Instance = null;
	private float m_timer;
	/// <summary>
	/// Index 0, 1 and 2 are the top, middle and bottom rings; m_rotators and m_materials use the
	/// same order.
	/// </summary>
	private Transform[] m_tHoloParts;
	private Rotator[] m_rotators;

	/// <summary>
	/// Slots 0 to 2 hold each ring's start angle and slots 3 to 5 its target, so ring i eases from
	/// m_angles[i] to m_angles[i+3].
	/// </summary>
	private Vector3[] m_angles = new Vector3[6];
	private Material[] m_materials;

	public float m_speed = 1;

	/// <summary>
	/// Anchors indexed by RingMenuObjectPosition (MID, LEF, RIT, HID); an item placed on an anchor
	/// copies its position, scale and rotation.
	/// </summary>
	public Transform[] m_positions;
	private Transform[] m_menuObjects;

	// OVERRIDE ROTATION
	public static bool overrideRotation
	{
		get 
		{ 
			if(Instance)
			{
				return Instance.m_overrideRotation;
			}
			return false;
		}
		set 
		{
			if(Instance)
			{
				// Turning the override on stops ring one's Rotator and records its current yaw in
				// m_ringLastRot, which RotateRingOne adds drag offsets to. Turning it off
				// re-enables that Rotator.
				Instance.m_overrideRotation = value;
				Instance.m_rotators[0].enabled = !Instance.m_overrideRotation;
				Instance.m_ringLastRot = Instance.m_tHoloParts[0].eulerAngles.y;
			}
		}
	}

	private float m_ringLastRot;
	private bool m_overrideRotation;
	private bool m_rotateToRight;
	/// <summary>
	/// Index in m_menuObjects of the item shown at MID; its neighbours come from GetLeftObject and
	/// GetRightObject.
	/// </summary>
	private int m_mainObjectIndex;

	void Awake()
	{
		Instance = this;
		Transform t = transform;
		m_tHoloParts = new Transform[]{ t.FindChild("RingTop"), t.FindChild("RingMid"), t.FindChild("RingBot") };
		m_rotators = new Rotator[]{ m_tHoloParts[0].GetComponent<Rotator>(), m_tHoloParts[1].GetComponent<Rotator>(), m_tHoloParts[2].GetComponent<Rotator>()};
		// Renderer.material returns a per-renderer instance, so the alpha fades do not alter the
		// shared material asset.
		m_materials = new Material[]{m_tHoloParts[0].GetComponent<Renderer>().material, m_tHoloParts[1].GetComponent<Renderer>().material,m_tHoloParts[2].GetComponent<Renderer>().material};
	}

	void Start()
	{
		ResetMaterialsAlpha();
		FadeIn();
		// Update is needed only during a StartRotation ease, so the component disables itself
		// here.
		enabled = false;
	}

	public void FadeIn(bool p_bInitSpin = true)
	{
		
		#region VFX
		// When p_bInitSpin is set, a HoloRingStartRot on any ring is enabled; rings without one
		// are skipped.
		if(p_bInitSpin)
		{
			for(int i = 0; i < 3; ++i)
			{
				HoloRingStartRot holoRingStartRot = m_tHoloParts[i].GetComponent<HoloRingStartRot>();
				if(holoRingStartRot)
				{
					holoRingStartRot.enabled = true;
				}
				
			}
		}
		#endregion
		// The tween starts from ring 0's current alpha, and each step writes the same alpha to all
		// three rings.
		TweenCustom.Add(gameObject, 
		                m_materials[0].color.a, 
		                1, 
		                1,
		                delegate(float p_val) {
			Color c = m_materials[0].color;
			Color c1 = m_materials[1].color;
			Color c2 = m_materials[2].color;
			c.a = p_val;
			c1.a = p_val;
			c2.a = p_val;
			m_materials[0].color = c;
			m_materials[1].color = c1;
			m_materials[2].color = c2; 
		}, 
		GGEaseFunctions.CubicEaseInOut);

	}

	public void FadeOut(float p_duration = 1)
	{
		// Same tween toward alpha 0 over p_duration; on completion the whole object is
		// deactivated.
		TweenCustom.Add(gameObject, 
		                m_materials[0].color.a, 
		                0, 
		                p_duration,
		                delegate(float p_val) {
			Color c = m_materials[0].color;
			Color c1 = m_materials[1].color;
			Color c2 = m_materials[2].color;
			c.a = p_val;
			c1.a = p_val;
			c2.a = p_val;
			m_materials[0].color = c;
			m_materials[1].color = c1;
			m_materials[2].color = c2; 
		}, 
		GGEaseFunctions.CubicEaseInOut, 
		delegate() {
			gameObject.SetActive(false);
		});
	}

	void Update()
	{
		for(int i = 0; i < 3; ++i)
		{
			// m_timer runs from 0 toward 1, and QuarticEaseOut shapes it so each ring moves fast
			// at first and slows toward its target.
			m_tHoloParts[i].eulerAngles = Vector3.Lerp(m_angles[i], m_angles[i+3], GGEaseFunctions.QuarticEaseOut(m_timer));
		}


		// The ease is cut off at 0.8 rather than 1, and the Rotators take over from there. Ring
		// one then spins about z at -10 after a right turn and +10 after a left one.
		if(m_timer >= 0.8f)
		{
			if(m_rotateToRight)
			{
				m_rotators[0].m_rotationVector = new Vector3(0,0,-10f);
			}
			else
			{
				m_rotators[0].m_rotationVector = new Vector3(0,0,10f);
			}
	
			for(int i = 0; i < 3; ++i)
			{
				m_rotators[i].enabled = true;
			}
			m_timer = 0;
			enabled = false;
		}
		else
		{
			// Each frame adds deltaTime × m_speed, clamped to 0..1; at m_speed 1 the 0.8 stop
			// arrives after about 0.8 s.
			m_timer = Mathf.Clamp(m_timer + Time.deltaTime * m_speed, 0, 1);
		}
	
	}

	/// <summary>
	/// Picks one of the two ranges with about even odds, then a value within it.
	/// </summary>
	private float GetRandomRange(float p_min1, float p_max1, float p_min2, float p_max2)
	{
		if(UnityEngine.Random.value > 0.5f)
		{
			return UnityEngine.Random.Range(p_min1, p_max1);
		}
		else
		{
			return UnityEngine.Random.Range(p_min2, p_max2);
		}
	}

	/// <summary>
	/// Picks from one of two ranges at random, then forces the sign: negative when p_bNegative is
	/// true, positive otherwise.
	/// </summary>
	private float GetRandomRange(float p_min1, float p_max1, float p_min2, float p_max2, bool p_bNegative)
	{
		float value = 0;

		if(UnityEngine.Random.value > 0.5f)
		{
			value = UnityEngine.Random.Range(p_min1, p_max1);
		}
		else
		{
			value = UnityEngine.Random.Range(p_min2, p_max2);
		}

		if(p_bNegative)
		{
			return -Mathf.Abs(value);
		}
		else
		{
			return Mathf.Abs(value);
		}
	}

	/// <summary>
	/// Freezes all three Rotators and takes the current angles as start points. Ring one turns 90°
	/// about z: -90 for right, +90 for left.
	/// </summary>
	public void StartRotation(bool p_right = true)
	{
		for(int i = 0; i < 3; ++i)
		{
			m_angles[i] = m_tHoloParts[i].eulerAngles;
			m_rotators[i].enabled = false;
		}

		m_rotateToRight = p_right;

		float halfTurns = p_right ? -.5f : .5f;
		m_angles[3] = m_angles[0] + new Vector3(0,0,halfTurns * 180);

		// Each later ring turns 180° to 360°, signed opposite to the ring before it. Example for
		// p_right: ring one -90, ring two +180..+360, ring three -180..-360.
		halfTurns = GetRandomRange(-2, -1, 1, 2, halfTurns > 0);
		m_angles[4] = m_angles[1] + new Vector3(0,0,halfTurns * 180);

		halfTurns = GetRandomRange(-2, -1, 1, 2, halfTurns > 0);
		m_angles[5] = m_angles[2] + new Vector3(0,0,halfTurns * 180);


		m_timer = 0;
		// Enabling the component starts Update's ease from m_timer 0.
		enabled = true;
	}

	/// <summary>
	/// Acts only while overrideRotation is on. Ring one's yaw becomes m_ringLastRot + p_value ×
	/// 0.1, and perc is the drag's share of 0.75 of the screen width. Example: a drag of 300 on a
	/// 1600-wide screen turns the ring 30° and gives perc 300 / 1200 = 0.25.
	/// </summary>
	public static void RotateRingOne(float p_value, int p_type = 0)
	{
		if(Instance)
		{
			if(!Instance.m_overrideRotation)
			{
				return;
			}
			Instance.m_tHoloParts[0].eulerAngles = new Vector3(Instance.m_tHoloParts[0].eulerAngles.x, Instance.m_ringLastRot + (p_value * 0.1f), Instance.m_tHoloParts[0].eulerAngles.z);
			float perc = Mathf.Abs(p_value) / (Screen.width * 0.75f);
			perc = Mathf.Clamp01(perc);

			// Any p_type other than 0 turns the ring only and leaves the menu items in place.
			if(p_type != 0)
			{
				return;
			}

			Transform main, left, right;
			main = Instance.m_menuObjects[Instance.m_mainObjectIndex];
			left = Instance.GetLeftObject(Instance.m_mainObjectIndex);
			right = Instance.GetRightObject(Instance.m_mainObjectIndex);

			// A positive drag moves main toward LEF, left toward HID and right into MID, each by
			// perc; a negative drag mirrors this. Items are only lerped here; m_mainObjectIndex
			// stays until SetMainObject is called.
			if(p_value > 0)
			{
				MoveObject(main, Instance.m_positions[(int)RingMenuObjectPosition.MID], Instance.m_positions[(int)RingMenuObjectPosition.LEF], perc);
				MoveObject(left, Instance.m_positions[(int)RingMenuObjectPosition.LEF], Instance.m_positions[(int)RingMenuObjectPosition.HID], perc);
				MoveObject(right, Instance.m_positions[(int)RingMenuObjectPosition.RIT], Instance.m_positions[(int)RingMenuObjectPosition.MID], perc);
				MoveObject(right, Instance.m_positions[(int)RingMenuObjectPosition.RIT], Instance.m_positions[(int)RingMenuObjectPosition.MID], perc);
			}
			else
			{
				MoveObject(main, Instance.m_positions[(int)RingMenuObjectPosition.MID], Instance.m_positions[(int)RingMenuObjectPosition.RIT], perc);
				MoveObject(left, Instance.m_positions[(int)RingMenuObjectPosition.LEF], Instance.m_positions[(int)RingMenuObjectPosition.MID], perc);
				MoveObject(right, Instance.m_positions[(int)RingMenuObjectPosition.RIT], Instance.m_positions[(int)RingMenuObjectPosition.HID], perc);
			}



		}
	}

	private static void MoveObject(Transform p_obj, Transform p_current, Transform p_target, float perc)
	{
		// perc 0 leaves the object on p_current and perc 1 puts it on p_target.
		p_obj.position = Vector3.Lerp(p_current.position, p_target.position, perc);
		p_obj.localScale = Vector3.Lerp(p_current.localScale, p_target.localScale, perc);
		p_obj.eulerAngles = Vector3.Lerp(p_current.eulerAngles, p_target.eulerAngles, perc);
	}

	private void ResetMaterialsAlpha()
	{
		for(int i = 0; i < 3; ++i)
		{
			Color c = m_materials[i].color;
			c.a = 0;
			m_materials[i].color = c;
		}
	}

	public static void SetObjectPosition(Transform p_obj, RingMenuObjectPosition p_pos)
	{
		// Does nothing until Awake has set Instance.
		if(Instance == null)
		{
			return;
		}

		Transform target = Instance.m_positions[(int)p_pos];
		p_obj.position = target.position;
		p_obj.localScale = target.localScale;
		p_obj.eulerAngles = target.eulerAngles;
	}

	public static void SetMenuObjects(Transform[] p_obj)
	{
		if(Instance == null)
		{
			return;
		}

		// The array is kept as given; each item is re-parented under the ring and sits at HID
		// until SetMainObject shows three of them.
		Instance.m_menuObjects = p_obj;

		for(int i= 0; i < p_obj.Length; ++ i)
		{
			Transform t = p_obj[i];
			t.SetParent(Instance.transform);
			SetObjectPosition(t, RingMenuObjectPosition.HID);
		}
	}

	private Transform GetLeftObject(int p_index)
	{
		// Neighbours wrap around: with 4 items, left of 0 is 3 and right of 3 is 0.
		if(p_index > 0)
		{
			return m_menuObjects[p_index-1];
		}
		
		return m_menuObjects[m_menuObjects.Length-1];
	}

	private Transform GetRightObject(int p_index)
	{
		if(p_index < (m_menuObjects.Length-1))
		{
			return m_menuObjects[p_index+1];
		}
		return m_menuObjects[0];
	}

	/// <summary>
	/// Hides every item, then places main, left and right. With one item all three are the same
	/// object, and it ends at RIT because that placement comes last.
	/// </summary>
	public static void SetMainObject(int p_index)
	{
		if(Instance == null)
		{
			return;
		}

		Instance.m_mainObjectIndex = p_index;

		Transform[] tArray = Instance.m_menuObjects;
		foreach(Transform t in tArray)
		{
			SetObjectPosition(t, RingMenuObjectPosition.HID);
		}
				
		Transform main, left, right;
		main = tArray[p_index];
		left = Instance.GetLeftObject(p_index);
		right = Instance.GetRightObject(p_index);
	
		SetObjectPosition(main, RingMenuObjectPosition.MID);
		SetObjectPosition(left, RingMenuObjectPosition.LEF);
		SetObjectPosition(right, RingMenuObjectPosition.RIT);
	}
}
