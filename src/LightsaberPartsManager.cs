/*
 * Runs a mind-controlled minigame in which four rows of lightsaber parts spin as carousels and the
 * player's attention reading picks one part per row. Awake instantiates each row's prefabs and
 * builds the alternating rows. Start schedules the row spawn and the delayed start of input. While
 * input is on, Update builds up time spent above the base attention and steps m_currentMark
 * through m_timerMarks. Each mark after the first slows and then locks the row at m_currentMark -
 * 1. After the last mark the four chosen parts are rotated, spread out, recorded as a win and
 * handed to the assembly minigame.
 */
using UnityEngine;
using System.Collections;

public class LightsaberPartsManager : MonoBehaviour
{
	public float[]		m_rowOffset;
	public int[]		m_indexLightsabersUpgrade;
	
	public static LightsaberPartsManager instance;
	public SoundManager m_minigameAudioManager;
	
	private float 		ENDOFGAME_DELAY = 15f;
	private float 		STARTOFGAME_DELAY = 18f;
	private float		CARROUSELSPAWN_DELAY = 2f;
	
	public float		m_normalSpeed = 30f;
	public float		m_spawnSpeed = 35f;
	
	public float		m_rowSpawnDelayMin = 0.5f;
	public float		m_rowSpawnDelayMax = 2f;
	
	public float		m_radius = 10f;
	
	public Vector3		m_carrouselPosition = Vector3.zero;
	
	/// <summary>
	/// Cumulative seconds of unbroken above-base attention. The first mark (5) only ends a warm-up,
	/// and marks 1 to 4 (20, 25, 32, 34) each choose the part for rows 0 to 3.
	/// </summary>
	public float[]		m_timerMarks = new float[5] { 5, 20, 25, 32, 34 };

	private int			m_nRows = 4;
	private Transform	m_tMiddlePos;
	
	public float		m_endPositionSpacingDistance = 1f;
	
	private GameObject[][] m_parts;
	private LightsaberCarrouselRow[] m_carrousel;

	private int			m_holoLayer;
	/// <summary>
	/// Base attention for the current difficulty. Readings must exceed it to build up time, and it
	/// is passed to the attention UI as a 0 to 1 fraction.
	/// </summary>
	private readonly int m_baseAttention	= Constants.PARTS_MINDWAVE_BASE[(int) GameData.instance.GetDifficultySetting()];
	
	private int[]		m_chosenParts;
	
	private float		m_markTimer;
	private float		m_upgradeTimer;
	private float		m_VOTimer;
	private int			m_VOCursor;
	

	private int			m_currentMark;
	
	private bool		m_getInput;
	private bool		m_colorNeedsReset;

	
	private Quaternion 	m_rightQuaternion = new Quaternion(0f, 0f, 0.7f, 0.7f);

	private int 		m_totalParts;
	
	public bool bIsIntroPlaying;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
		
		bIsIntroPlaying = true;
		// Must be looked up before InstantiateFromList runs, because that method puts every part
		// on this layer.
		m_holoLayer = LayerMask.NameToLayer("Holo");
		m_parts = new GameObject[m_nRows][];
		InstantiateFromList(GameData.instance.m_part1Prefabs, out m_parts[0]);
		InstantiateFromList(GameData.instance.m_part2Prefabs, out m_parts[1]);
		InstantiateFromList(GameData.instance.m_part3Prefabs, out m_parts[2]);
		InstantiateFromList(GameData.instance.m_part4Prefabs, out m_parts[3]);
		
		int l_direction = 1;
		float offset = 0f;
		m_carrousel = new LightsaberCarrouselRow[m_nRows];
		for (int i = 0; i < m_nRows; i++)
		{
			// Offsets accumulate, so offsets {0, 2, 2, 2} place rows at y, y-2, y-4 and y-6 below
			// m_carrouselPosition; m_rowOffset needs at least m_nRows entries.
			offset += m_rowOffset[i];
			
			GameObject l_go = new GameObject("Lightsaber Parts Holder");
			l_go.transform.position = new Vector3(m_carrouselPosition.x, m_carrouselPosition.y - offset, m_carrouselPosition.z);
			l_go.AddComponent< LightsaberCarrouselRow >();
			l_go.transform.SetParent(this.transform);
			m_carrousel[i] = l_go.GetComponent< LightsaberCarrouselRow >();
			m_carrousel[i].Initialize(m_parts[i], m_indexLightsabersUpgrade, l_go.transform, m_radius, l_direction);
			// Rows alternate in sign, which is passed to each row as l_direction.
			l_direction *= -1;
		}
		
		m_chosenParts = new int[m_nRows];
		
	}

	private void Start()
	{
		for (int i = 0; i < m_nRows; i++)
		{
			// -1 means no part has been chosen yet for the row; SelectPartInRow overwrites it with
			// the slot the row aligns to.
			m_chosenParts[i] = -1;
		}

		m_markTimer = 0f;
		m_upgradeTimer = 0f;
		m_VOTimer = 0f;
		// Starts at 1 because clip 0 is played below as the opening voice over.
		m_VOCursor = 1;
	
		// Input stays off for STARTOFGAME_DELAY seconds unless cancelIntro turns it on sooner.
		StartCoroutine(DelayedStartOfGame());

		//		Starts minigame music
		m_minigameAudioManager.StartBGM(0.5f, 3f);
		//		Play the first gameplay voice over
		m_minigameAudioManager.PlayGameplayClipAtIndex(0, 0f, 0.2f, 1f, false, -1, false);

		Invoke("StartCarrouselSpawn", CARROUSELSPAWN_DELAY);
		
		m_tMiddlePos = transform.FindChild("MiddlePos");
	}

	private void Update()
	{
		
		if (MainScreenController.Instance.IsPaused()) 
			return;
		
		if (m_getInput)
		{
			//			Random voice over every 15 seconds
			m_VOTimer += Time.deltaTime;
			if (m_VOTimer > 15 && !m_minigameAudioManager.IsSFXSourceBusy())
			{
				m_VOTimer = 0;
				// Draws 1 to 6. A repeat of the last clip moves to the next index (6 wraps to 1),
				// so the same clip never plays twice in a row.
				int l_random = Random.Range(1, 7);
				if (l_random == m_VOCursor)
				{
					if (l_random < 6) m_VOCursor = l_random + 1;
					else m_VOCursor = 1;
				}
				else
				{
					m_VOCursor = l_random;
				}
				m_minigameAudioManager.PlayGameplayClipAtIndex(m_VOCursor, 0f, 1f, 1f, false, -1, false);
			}

			// All marks passed: every row has a chosen part, so the final presentation starts once
			// and input is switched off.
			if (m_currentMark >= m_timerMarks.Length)
			{
				Transform[] l_tParts = new Transform[m_nRows];
				//				Changes the BGM a little 
				m_minigameAudioManager.TransitionBGMLoopTo(SoundManager.BgmLoop.Completed, 5f);
				
				for (int i = 0; i < m_nRows; i++)
				{
					l_tParts[i] = m_parts[i][m_chosenParts[i]].transform;
					l_tParts[i].GetComponent< LightsaberPart >().Pause();
				}
				
				// Pivot halfway between the top and bottom parts. Row holders are reparented under
				// it so the turn below carries all four parts together.
				m_tMiddlePos.position = (l_tParts[0].position + l_tParts[3].position) * 0.5f;
				for (int j = 0; j < m_nRows; j++)
				{
					l_tParts[j].parent.SetParent(m_tMiddlePos);
				}
				
				
				Quaternion l_initRot = m_tMiddlePos.rotation;
				Vector3 l_initPos = m_tMiddlePos.localPosition;
				// Target equals start, so the tween only rotates, by roughly a quarter turn about
				// z, towards m_rightQuaternion.
				Vector3 l_targetPos = l_initPos;
				TweenCustom.Add(gameObject, 0f, 1f, 2f, 
					delegate(float p_percent)
					{
						m_tMiddlePos.rotation = Quaternion.Lerp(l_initRot, m_rightQuaternion, p_percent);
						m_tMiddlePos.localPosition = Vector3.Lerp(l_initPos, l_targetPos, p_percent);
					},
					GGEaseFunctions.CubicEaseInOut,
					delegate()
					{
						SpreadOutParts(l_tParts);
					});
				
				m_getInput = false;
				return;
			}
			int l_realtimeAttention = ThinkGearData.Attention;
			if (l_realtimeAttention > m_baseAttention)
			{
				m_markTimer += Time.deltaTime;
				if (l_realtimeAttention > 60)
				{
					// Time above 60 counts toward an upgrade, but only while unbroken, since any
					// dip to 60 or lower resets it.
					m_upgradeTimer += Time.deltaTime;
				}
				else
				{
					m_upgradeTimer = 0f;
				}
				
				if (m_currentMark > 0)
				{
					//					Start succeed music
					if (m_minigameAudioManager.currentBgmLoop != SoundManager.BgmLoop.Succeeding)  
						m_minigameAudioManager.TransitionBGMLoopTo(SoundManager.BgmLoop.Succeeding, 5f);
					
					if (m_colorNeedsReset) LerpAllToInitialColors();
					
					float l_timeToMark = m_timerMarks[m_currentMark] - m_timerMarks[m_currentMark - 1];
					
					// During the first marks' span the remaining rows ease to normal speed. After
					// the previous mark, the row being chosen slows linearly.
					if (m_markTimer <= m_timerMarks[0]) LerpToSpeed(m_normalSpeed, m_timerMarks[0]);
					else if (m_markTimer > m_timerMarks[m_currentMark - 1])
						m_carrousel[m_currentMark - 1].LerpToSpeed(((l_timeToMark) - (m_markTimer - m_timerMarks[m_currentMark - 1]) * 0.5f) / (l_timeToMark) * m_normalSpeed, Time.deltaTime);
				}
			}
			else
			{
				//				Start base music
				if (m_minigameAudioManager.currentBgmLoop != SoundManager.BgmLoop.Base)  
					m_minigameAudioManager.TransitionBGMLoopTo(SoundManager.BgmLoop.Base, 5f);
				
				// Dropping to base or lower resets progress, so each mark needs attention held
				// above base without a break.
				m_markTimer = 0f;
				
				if (m_currentMark > 0)
				{
					// Rows dim to a grey scaled by attention: 40 gives 0.2. The speed follows the
					// reading, here 41.
					float l_toColorValue = 0.5f * l_realtimeAttention / 100f;
					LerpAllToColor(new Color(l_toColorValue, l_toColorValue, l_toColorValue));
					LerpToSpeed(l_realtimeAttention + 1, 1f);
				}
			}
			
			
			if (m_markTimer > m_timerMarks[m_currentMark])
			{
				if (m_currentMark != 0) 
				{
					m_getInput = false;
					// Upgrade chance is the share of the held time spent above 60. For example, 7
					// of 21 seconds gives a chance of 1/3.
					bool l_upgrade = (Random.Range(0f, 1f) <= m_upgradeTimer / m_markTimer);
					// Input stays off after a row is chosen until ToggleInput turns it back on.
					SelectPartInRow(m_currentMark - 1, 
					                m_carrousel[m_currentMark - 1].GetNextPartSlotNumber(l_upgrade));
				}
				
				m_currentMark++;
			}
		}
		
	}
	
	private void EndOfGame()
	{
		// Stores the four chosen slot indices in row order for the next minigame.
		GameData.instance.SetLightsaberParts(m_chosenParts[0], m_chosenParts[1], m_chosenParts[2], m_chosenParts[3]);
		
		UIController.Instance.FadeScreenToColor(Color.clear, 2f, 4f);
		UIController.Instance.FadeTextInOut(4f, 0f, string.Empty);
		GameData.instance.currentMinigame = Minigames.LightsaberAssembly;
		MainScreenController.Instance.EndOfGame(Minigames.LightsaberParts, Minigames.LightsaberAssembly, true, true);
	}
	
	private void InstantiateFromList(GameObject[] p_prefabs, out GameObject[] p_objects)
	{
		p_objects = new GameObject[p_prefabs.Length];
		for (int i = 0; i < p_prefabs.Length; i++)
		{
			// Each part gets a LightsaberPart component and starts inactive.
			p_objects[i] = Instantiate(p_prefabs[i]);
			p_objects[i].AddComponent< LightsaberPart >();
			
			p_objects[i].layer = m_holoLayer;
			// Iterating a Transform visits only its direct children, so deeper descendants keep
			// their own layer.
			foreach (Transform t in p_objects[i].transform)
				t.gameObject.layer = m_holoLayer;
			
			p_objects[i].SetActive(false);
		}
	}
	
	public void ToggleInput(bool p_active)
	{
		m_getInput = p_active;
	}
	
	public void StartCarrouselSpawn()
	{
		StartCoroutine("DelayedCarrouselSpawn");
	}
	
	IEnumerator DelayedCarrouselSpawn()
	{
		
		HoloProjectionEffect.instance.activate();
		
		for (int i = 0; i < m_carrousel.Length; i++)
		{
			m_carrousel[i].LerpToSpeed(m_spawnSpeed, 0.1f);
			m_carrousel[i].SpawnSequence();
			// Each row starts at spawn speed, and the next row waits a random 0.5 to 2 seconds by
			// default.
			yield return new WaitForSeconds(Random.Range(m_rowSpawnDelayMin, m_rowSpawnDelayMax));
		}
		
	}
	
	IEnumerator DelayedStartOfGame()
	{
		yield return new WaitForSeconds(STARTOFGAME_DELAY);
		GameData.instance.setFirstPlayMinigame();
		bIsIntroPlaying = false;
		m_getInput = true;
		ThinkGearData.ShowUI(true, m_baseAttention / 100f);
	}

	
	/// <summary>
	/// Rows with index below m_currentMark - 1 are already chosen and are left alone.
	/// m_colorNeedsReset tells Update to restore colours once attention recovers.
	/// </summary>
	public void LerpAllToColor(Color p_toColor)
	{
		for (int i = m_currentMark - 1; i < m_carrousel.Length; i++)
		{
			m_carrousel[i].LerpRowToColor(p_toColor);
		}
		m_colorNeedsReset = true;
	}
	
	public void LerpAllToInitialColors()
	{
		for (int i = m_currentMark - 1; i < m_carrousel.Length; i++)
		{
			m_carrousel[i].LerpRowToInitialColors();
		}
		m_colorNeedsReset = false;
	}
	
	public void LerpToSpeed(float p_speed, float p_time)
	{
		for (int i = m_currentMark - 1; i < m_carrousel.Length; i++)
		{
			m_carrousel[i].LerpToSpeed(p_speed, p_time);
		}
	}
	
	public void SelectPartInRow(int p_row, int p_partNumber)
	{
		// Row 0 aligns relative to the origin. Later rows align to row 0's chosen part, which is
		// why m_chosenParts[0] is read once m_currentMark exceeds 1.
		if (p_row > m_nRows) return;
		
		Vector3 l_middlePart;
		if (m_currentMark > 1)
		{
			l_middlePart = m_parts[0][m_chosenParts[0]].GetComponent< LightsaberPart >().GetRealPosition();
		}
		else
		{
			l_middlePart = Vector3.zero;
		}
		
		m_chosenParts[p_row] = m_carrousel[p_row].AlignCarrouselToSlot(p_partNumber, l_middlePart);
	}
	
	
	private float GetCenterToEndDistance(Transform p_tPart)
	{
		Transform l_tEnd;
		// Prefers a child named Tail and falls back to Head. A part with neither is treated as
		// having zero length.
		if ((l_tEnd = p_tPart.FindChild("Tail")) != null || (l_tEnd = p_tPart.FindChild("Head")) != null)
		{
			return (Vector3.Distance(p_tPart.position, l_tEnd.position));
		}
		return 0.0f;
	}
	
	private void SpreadOutParts(Transform[] p_tParts)
	{
		float[] l_distances = new float[m_nRows];
		for (int i = 0; i < m_nRows; i++)
		{
			l_distances[i] = GetCenterToEndDistance(p_tParts[i]);
			// Holders return under this manager so MiddlePos no longer drives them.
			p_tParts[i].parent.SetParent(this.transform);
		}
		
		Vector3[] l_initPos = new Vector3[4]
		{
			p_tParts[0].position,
			p_tParts[1].position,
			p_tParts[2].position,
			p_tParts[3].position
		};
		
		Vector3[] l_targetPos = new Vector3[4];
		// Parts 1 and 2 sit half the spacing plus their own end distance either side of MiddlePos,
		// and parts 0 and 3 go further out. With spacing 1 and distances 0.5, x offsets are -3,
		// -1, +1 and +3.
		l_targetPos[1] = m_tMiddlePos.position - new Vector3(m_endPositionSpacingDistance * 0.5f + l_distances[1], 0f, 0f);
		l_targetPos[0] = l_targetPos[1] - new Vector3(m_endPositionSpacingDistance + l_distances[0] + l_distances[1], 0f, 0f);
		l_targetPos[2] = m_tMiddlePos.position + new Vector3(m_endPositionSpacingDistance * 0.5f + l_distances[2], 0f, 0f);
		l_targetPos[3] = l_targetPos[2] + new Vector3(m_endPositionSpacingDistance + l_distances[3] + l_distances[2], 0f, 0f);
		
		
		TweenCustom.Add(gameObject, 0f, 1f, 2f, 
			delegate(float p_percent)
			{
				for (int i = 0; i < p_tParts.Length; i++)
				{
					p_tParts[i].position = Vector3.Lerp(l_initPos[i], l_targetPos[i], p_percent);
				}
			},
			GGEaseFunctions.CubicEaseInOut,
			delegate()
			{
				for (int i = 0; i < m_nRows; i++)
				{
					LightsaberPart l_lp = p_tParts[i].GetComponent< LightsaberPart >();
					// The settled local position becomes the part's reference before it starts
					// floating.
					l_lp.SetRealPosition(p_tParts[i].localPosition);
					l_lp.Float();
				}
				End();
			});
	}
	
	private void End()
	{
		GameData.instance.WonMinigame(Minigames.LightsaberParts);
		
		UIController.Instance.FadeScreenToColor(Color.black, 2f, ENDOFGAME_DELAY);
		// Mindwave input is blocked for ENDOFGAME_DELAY plus 8 seconds (23), which outlasts the
		// 17-second wait before EndOfGame.
		UIController.Instance.PreventMindwaveInput(0f, ENDOFGAME_DELAY + 4f + 4f);
		
		Invoke("EndOfGame", ENDOFGAME_DELAY + 2f);
	}
	
	public void IncrementLevelProgress()
	{
		
	}
	
	public void cancelIntro()
	{
		// Skips the intro wait by doing what DelayedStartOfGame does after its delay, and also
		// stops the playing SFX.
		bIsIntroPlaying = false;
		SoundManager.instance.StopSFXSource();
		m_getInput = true;
		ThinkGearData.ShowUI(true, m_baseAttention / 100f);
	}
	
}
