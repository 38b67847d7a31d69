using UnityEngine;
using System.Collections;

/// <summary>
/// One ring of the lightsaber parts carrousel. Its parts sit evenly on a circle round the holder
/// (angle 0 is the front, local -Z) and turn at a speed that LerpToSpeed sets, in the row's own
/// direction (+1 or -1). AlignCarrouselToSlot turns the chosen slot to the front, stops the row,
/// hides the other parts and hands input back to the LightsaberPartsManager.
/// </summary>
public class LightsaberCarrouselRow : MonoBehaviour
{
	const float COLOR_LERP_SPEED = 2f;
	const float SPAWN_DELAY = 0.15f;
	const float MAX_ALIGN_TIME = 3f;

	GameObject[] m_parts;
	LightsaberPart[] m_lightsaberParts;
	Material[] m_materials;
	Color[] m_initialColors;
	int[] m_upgradeIndices;
	float m_radius;
	int m_direction;

	float m_angle;
	float m_speed;
	float m_fromSpeed;
	float m_toSpeed;
	float m_speedTime;
	float m_speedTimer;

	bool m_bToInitialColors = true;
	Color m_toColor;
	bool m_bIsAligning;
	bool m_bIsAligned;

	public void Initialize(GameObject[] p_parts, int[] p_upgradeIndices, Transform p_holder, float p_radius, int p_direction)
	{
		m_parts = p_parts;
		m_upgradeIndices = p_upgradeIndices;
		m_radius = p_radius;
		m_direction = p_direction;
		m_lightsaberParts = new LightsaberPart[m_parts.Length];
		m_materials = new Material[m_parts.Length];
		m_initialColors = new Color[m_parts.Length];
		for (int i = 0; i < m_parts.Length; i++)
		{
			m_parts[i].transform.SetParent(p_holder, false);
			m_lightsaberParts[i] = m_parts[i].GetComponent<LightsaberPart>();
			// The parts are still inactive here.
			m_materials[i] = m_parts[i].GetComponentInChildren<Renderer>(true).material;
			m_initialColors[i] = m_materials[i].color;
		}
		LayOutParts();
	}

	void Update()
	{
		for (int i = 0; i < m_materials.Length; i++)
		{
			m_materials[i].color = Color.Lerp(m_materials[i].color, m_bToInitialColors ? m_initialColors[i] : m_toColor, Time.deltaTime * COLOR_LERP_SPEED);
		}

		if (m_bIsAligned)
			return;
		if (!m_bIsAligning)
		{
			m_speedTimer = Mathf.Min(m_speedTimer + Time.deltaTime, m_speedTime);
			m_speed = Mathf.Lerp(m_fromSpeed, m_toSpeed, m_speedTime > 0f ? m_speedTimer / m_speedTime : 1f);
			m_angle += m_direction * m_speed * Time.deltaTime;
		}
		LayOutParts();
	}

	/// <summary>Brings the speed (degrees a second) from where it is to p_speed in p_time seconds.</summary>
	public void LerpToSpeed(float p_speed, float p_time)
	{
		m_fromSpeed = m_speed;
		m_toSpeed = p_speed;
		m_speedTime = p_time;
		m_speedTimer = 0f;
	}

	public void SpawnSequence()
	{
		StartCoroutine(SpawnParts());
	}

	IEnumerator SpawnParts()
	{
		for (int i = 0; i < m_parts.Length; i++)
		{
			m_parts[i].SetActive(true);
			yield return new WaitForSeconds(SPAWN_DELAY);
		}
	}

	public void LerpRowToColor(Color p_color)
	{
		m_toColor = p_color;
		m_bToInitialColors = false;
	}

	public void LerpRowToInitialColors()
	{
		m_bToInitialColors = true;
	}

	/// <summary>
	/// The slot that comes to the front next, going the row's way, among those holding an upgrade
	/// part (p_upgrade) or a plain one; the very next slot when there is none of that kind.
	/// </summary>
	public int GetNextPartSlotNumber(bool p_upgrade)
	{
		int l_next = -1;
		int l_nextOfKind = -1;
		for (int i = 0; i < m_parts.Length; i++)
		{
			if (l_next < 0 || GetDistanceToAngle(i, 0f) < GetDistanceToAngle(l_next, 0f))
				l_next = i;
			if (IsUpgrade(i) == p_upgrade && (l_nextOfKind < 0 || GetDistanceToAngle(i, 0f) < GetDistanceToAngle(l_nextOfKind, 0f)))
				l_nextOfKind = i;
		}
		return l_nextOfKind >= 0 ? l_nextOfKind : l_next;
	}

	/// <summary>
	/// Turns the row on, slowing to a stop, until slot p_slot sits where p_middlePart (a local
	/// position on the ring, zero for the front) is. Returns the part index in that slot.
	/// </summary>
	public int AlignCarrouselToSlot(int p_slot, Vector3 p_middlePart)
	{
		float l_targetAngle = (p_middlePart == Vector3.zero) ? 0f : (float)System.Math.Atan2(p_middlePart.x, -p_middlePart.z) * Mathf.Rad2Deg;
		float l_distance = GetDistanceToAngle(p_slot, l_targetAngle);
		// An ease-out starts at twice its mean speed, so this keeps the row's current speed at first.
		float l_time = Mathf.Clamp(2f * l_distance / Mathf.Max(m_speed, 1f), 0.5f, MAX_ALIGN_TIME);
		m_bIsAligning = true;
		m_speed = 0f;
		TweenCustom.Add(gameObject, m_angle, m_angle + m_direction * l_distance, l_time,
			delegate(float p_angle) { m_angle = p_angle; },
			GGEaseFunctions.QuadraticEaseOut,
			delegate()
			{
				LayOutParts();
				m_bIsAligned = true;
				for (int i = 0; i < m_parts.Length; i++)
				{
					m_parts[i].SetActive(i == p_slot);
				}
				LightsaberPartsManager.instance.ToggleInput(true);
			});
		return p_slot;
	}

	bool IsUpgrade(int p_part)
	{
		return System.Array.IndexOf(m_upgradeIndices, p_part) >= 0;
	}

	float GetSlotAngle(int p_slot)
	{
		return m_angle + p_slot * 360f / m_parts.Length;
	}

	/// <summary>Degrees the row still has to turn, its own way, for the slot to reach p_angle.</summary>
	float GetDistanceToAngle(int p_slot, float p_angle)
	{
		float l_distance = (m_direction * (p_angle - GetSlotAngle(p_slot))) % 360f;
		return l_distance < 0f ? l_distance + 360f : l_distance;
	}

	void LayOutParts()
	{
		for (int i = 0; i < m_parts.Length; i++)
		{
			float l_angle = GetSlotAngle(i) * Mathf.Deg2Rad;
			m_lightsaberParts[i].SetRealPosition(new Vector3(Mathf.Sin(l_angle), 0f, -Mathf.Cos(l_angle)) * m_radius);
		}
	}
}
