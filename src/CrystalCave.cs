/*
 * Runs the end cave's chosen crystal. Start picks one crystal under the Crystals child and a
 * colour index that depends on difficulty; StartDetachMotion then shakes it and drifts it to its
 * HoveringPoint, where it floats. StartMoveToTarget and ChangeTarget steer it between its floating
 * spot and a point near the player through the shared m_targetPos, and the progress getters
 * measure that trip. The blockers share one material copy, whose alpha starts at zero and fades to
 * black in FadeInBlockers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public class CrystalCave : MonoBehaviour {
	
	public Transform m_targetPoint;

    [SerializeField]
    private Material m_blockersMatRef;
    private Material m_blockersMat;

	[SerializeField]
	private Renderer[] m_blockers;

    [SerializeField]
    private Renderer[] m_crystalRenderers;
	private List<Transform> m_crystals;
	private int m_crystalPick;
    private Transform m_chosen;
    private Crystal m_chosenCrystal;
    private int m_chosenColor;
    private ParticleSystem m_coreEffect;

	bool m_lerpingEffect;

	bool m_movingCrystal;
	bool m_shaking;
	bool m_floating;
	float m_effectSize;
	float m_effectRate;
	float m_effectSpeed;

	Vector3 m_hoveringPoint;

	/// <summary>
	/// These readonly thresholds are indexed by difficulty when the component is created, so
	/// GameData.instance must exist by then, and a later difficulty change does not update them.
	/// </summary>
	private readonly float m_focusThreshold = Constants.CAVE_FOCUS_THRESHOLD[(int) GameData.instance.GetDifficultySetting()];
	private readonly float m_crystalFloatThreshold = Constants.CAVE_FLOAT_THRESHOLD[(int) GameData.instance.GetDifficultySetting()];
	private readonly float m_crystalMoveThreshold = Constants.CAVE_MOVE_THRESHOLD[(int) GameData.instance.GetDifficultySetting()];
	
	public float m_floatingAmplitude = .07f;
	float m_epsilon = 2f;	
	Vector3 m_targetPos;
	Vector3 m_crystalPos;
	Vector3 m_playerPos;
	Quaternion m_randomRotation;
	float m_distance = -1f;
	bool m_bIsMovingToPlayer;
	float m_currDistance;

	#region Initialisation
	void Awake() {
        InitMaterials();

		//Arrange crystal list.
		m_crystals = new List<Transform>();
		Transform crystalsHolder = transform.FindChild("Crystals");
		foreach(Transform child in crystalsHolder){
			m_crystals.Add(child);
		}
		
		m_randomRotation = UnityEngine.Random.rotation;
	}
	
	void Start(){
		//Choose randomly one crystal.
		m_crystalPick = UnityEngine.Random.Range(0, m_crystals.Count);
		m_chosen = m_crystals[m_crystalPick];
        m_chosenCrystal = m_chosen.GetComponent<Crystal>();
        //In which difficulty?
        int availableColors = Constants.CRYSTAL_COLORS.Length;
        if (GameData.instance.GetDifficultySetting() == DifficultySetting.Padawan) {
            availableColors = 3;
        } else if (GameData.instance.GetDifficultySetting() == DifficultySetting.JediKnight) {
            availableColors = 4;
        }
        
        // Random.Range with ints excludes the maximum, and the minimum here is 1, so index 0 is
        // never chosen; for example, Padawan's 3 yields 1 or 2.
        m_chosenColor = UnityEngine.Random.Range(1, availableColors);
        m_chosenCrystal.m_crystalColorIndex = m_chosenColor;
        m_coreEffect = m_chosen.Find("CoreEffect").GetComponent<ParticleSystem>();

        //Where do we move?
		m_hoveringPoint = m_chosen.Find("HoveringPoint").position;
		m_targetPos = m_hoveringPoint;
		
		//Adds invisibility to blockers.
		m_blockersMat.color = new Color(0f, 0f, 0f, 0f);
	}
	#endregion
	
	void Update(){
		//Changes the particles intensity in a certain time frame.
		if(m_lerpingEffect){
			// Each frame moves a fraction of the remaining gap, which approaches the target
			// smoothly; the flag clears once the size is within 0.1, even if the rate has not yet
			// arrived.
			m_coreEffect.startSize = Mathf.Lerp(m_coreEffect.startSize, m_effectSize, Time.deltaTime * m_effectSpeed);
			m_coreEffect.emissionRate = Mathf.Lerp(m_coreEffect.emissionRate, m_effectRate, Time.deltaTime * m_effectSpeed);
			
			if(Mathf.Abs(m_coreEffect.startSize - m_effectSize) < .1f)
				m_lerpingEffect = false;
		}
		
		//Shakes a little the crystal just for the effect.
		if(m_shaking){
			// Slerping toward a new random rotation every frame produces a jitter rather than a
			// steady turn.
			m_chosen.rotation = Quaternion.Slerp(m_chosen.rotation, Random.rotation, Time.deltaTime);
		}
		
		//When the crystal has been chosen, it stays floating around.
		if(m_floating){
			float time = Time.time % (Mathf.PI * 2);
			// The offset is added every frame rather than set, so the crystal drifts along a loop
			// whose step size depends on the frame rate.
			m_chosen.position += new Vector3(Mathf.Sin(time) * m_floatingAmplitude * .1f, 
			                                -Mathf.Sin(time) * m_floatingAmplitude * .1f, 
			                                 Mathf.Cos(time) * m_floatingAmplitude * .1f);
			//Slightly rotates the crystal
			m_chosen.rotation = Quaternion.Slerp(m_chosen.rotation, m_randomRotation, .25f * Time.deltaTime);
			// When the rotation gets close to its random target, a new target is drawn, so the
			// slow spin never settles.
			if(Vector3.Distance(m_chosen.rotation.eulerAngles, m_randomRotation.eulerAngles) < m_epsilon){
				m_randomRotation = Random.rotation;
			}
		}
	}

    private void InitMaterials() {
        // A copy is made so that fading these blockers' alpha leaves the reference material
        // untouched.
        m_blockersMat = new Material(m_blockersMatRef);
        for (int i = 0; i < m_blockers.Length; i++) {
            m_blockers[i].material = m_blockersMat;
        }
    }

    public Transform GetChosenCrystal() {
        return m_chosen;
    }

    public Crystal GetChosenCrystalComponent() {
        return m_chosenCrystal;
    }

    public int GetChosenCrystalColor() {
        return m_chosenColor;
    }

    public int GetChosenCrystalModel() {
        return m_chosenCrystal.m_crystalModelIndex;
    }

	#region Public methods
	///<summary>Starts the particle effect in the core of the chosen crystal if it is not playing yet.</summary>
	public void ActivateCrystalEffect(){
		if(!m_coreEffect.isPlaying)
			m_coreEffect.Play();
	}
	
	public void LerpEffectIntensityTo(float p_size, float p_rate, float p_speed){
		m_effectSize = p_size;
		m_effectRate = p_rate;
		m_effectSpeed = p_speed;
		m_lerpingEffect = true;
	}
	
	#region Moving crystal methods
	public void StartDetachMotion(float p_delay){
		if(!m_movingCrystal && !m_floating){
			m_shaking = true;
			// Invoke calls the method by name, so renaming DoDetachCrystal would break the delayed
			// detach.
			Invoke("DoDetachCrystal", p_delay);
		}
	}
	
	private System.Collections.IEnumerator CrystalMotionMove()
    {
		// Each frame moves a fixed fraction of the remaining gap, about 0.2 × 0.016 ≈ 0.3% at 60
		// fps. Once m_bIsMovingToPlayer is set at the end of the first run, any later run never
		// leaves the loop and keeps chasing whichever m_targetPos ChangeTarget selects.
		while ((m_currDistance = Vector3.Distance(m_chosen.position, m_targetPos)) > m_epsilon || m_bIsMovingToPlayer)
        {
			m_chosen.position = Vector3.Lerp(m_chosen.position, m_targetPos, .2f * Time.deltaTime);
			m_chosen.rotation = Quaternion.Slerp(m_chosen.rotation, m_randomRotation, .4f * Time.deltaTime);
			
			if(Vector3.Distance(m_chosen.rotation.eulerAngles, m_randomRotation.eulerAngles) < m_epsilon){
				m_randomRotation = Random.rotation;
			}
			yield return null;
		}
		m_bIsMovingToPlayer = true;
		m_floating = true;
	}
	
	private void DoDetachCrystal(){
		m_shaking = false;
        // Advances CaveManager's checkpoint counter at the moment the crystal breaks loose.
        CaveManager.instance.IncrementLevelProgressUI();
        StartCoroutine(CrystalMotionMove());
	}
	
	#endregion
	
	#region Lerp blockers' opacity.
	/// <summary>
	/// Starts from the material's current colour, so a second call continues from wherever the
	/// first one left off.
	/// </summary>
	private System.Collections.IEnumerator LerpBlockersColor(Color p_color, float p_time){
		Color initial = m_blockersMat.color;

		float timer = 0f;
		// The loop exits once the timer passes p_time, so p_color itself is set after it.
		while(timer <= p_time) {
            m_blockersMat.color = Color.Lerp(initial, p_color, (timer / p_time));
			timer += Time.deltaTime;
			yield return null;
		}
		m_blockersMat.color = p_color;
		yield break;
	}
	#endregion
	
	#endregion

	#region Public Methods
	public bool StartMoveToTarget(Vector3 p_playerPos)
    {
		// A zero position aims at m_targetPoint, but if the crystal is floating, that target is
		// overwritten just below.
		if(p_playerPos == Vector3.zero) {        
			m_targetPos = m_targetPoint.position;
        }		
		
		if (!m_floating) {
			return false;
		}
		
		m_crystalPos = m_chosen.position;		
		// The crystal first holds its place; ChangeTarget(true) later sends it toward m_playerPos.
		m_targetPos = m_crystalPos; //Assign it first then do the rest

		// Sets a stop point 60 units from the player toward the crystal: a player at (0,0,100) and
		// a crystal at (0,0,300) give (0,0,160), so m_distance is 140.
		m_playerPos = p_playerPos + (m_crystalPos - p_playerPos).normalized * 60; //So it doesn't pass thru player
		
		m_distance = Vector3.Distance(m_playerPos, m_crystalPos);
		
		m_floating = false;
		
		StartCoroutine(CrystalMotionMove());
		
		m_movingCrystal = true;
		
		return true;
	}
	
	///<summary>Fade in the solid color to pose a blocker to player's movement.</summary>
	///<param name="p_time">Blancking time duration from opacity 0 to 1.</param>
	public void FadeInBlockers(float p_time)
    {
		// Moves m_targetPoint onto the crystal and points it at the player; StartMoveToTarget uses
		// this point when it is passed Vector3.zero.
		m_targetPoint.position = m_chosen.position;
		m_targetPoint.LookAt(m_playerPos);
		StartCoroutine(LerpBlockersColor(Color.black, p_time));
	}

    ///<summary>Scales crystal by p_scale.</summary>
    ///<param name="p_time">Lerping time to scale.</param>
    public void ScaleChosenCrystal(float p_scale, float p_time) {
        // Each value the tween reports is applied to all three axes, starting from the current x
        // scale.
        TweenCustom.Add(gameObject, m_chosen.localScale.x, p_scale, p_time, value => m_chosen.localScale = Vector3.one * value);
    }
	
	///Toggles to Follow Target, when finished ALREADY FOLLOWING TARGET.
	public void ChangeTarget(bool p_targetPlayer) {
		m_targetPos = p_targetPlayer ? m_playerPos : m_crystalPos;
		m_currDistance = Vector3.Distance(m_chosen.position, m_targetPos);
	}
	
	public float GetProgress() {
		// Before any move, m_distance is still -1, so progress reads as complete.
		if(m_distance == -1f)
			return 1f;
		float dist = Vector3.Distance(m_playerPos, m_chosen.position);
		// With an m_distance of 140, a crystal 70 away gives 0.5, while one 20 away gives 0.14,
		// which is raised to the 0.4 floor.
		return Mathf.Clamp(dist / m_distance, 0.4f, 1f);
	}
	#endregion

	#region Getters
    public Transform GetRightCrystal() {
        // Crystals are listed in the child order read in Awake, so the last child counts as right
        // and the first as left.
        return m_crystals[m_crystals.Count - 1];
    }

    public Transform GetLeftCrystal() {
        return m_crystals[0];
    }

	public float GetFocusThreshold(){ return m_focusThreshold; }
	public float GetFloatThreshold(){ return m_crystalFloatThreshold; }
	public float GetMoveThreshold(){ return m_crystalMoveThreshold; }
	public float GetDistance(){ return m_currDistance; }
	public float GetProgressToTarget(){
		return Mathf.Clamp(Vector3.Distance(m_chosen.position, m_crystalPos) / Vector3.Distance(m_crystalPos, m_targetPos), 0f, 1f);
	}
	
	public float GetDistanceToGoal() {
        // Reads 1 while the crystal sits at its start point and falls to 0 as it reaches
        // m_playerPos.
        return Mathf.Clamp01(Vector3.Distance(m_chosenCrystal.transform.position, m_playerPos) / Vector3.Distance(m_crystalPos, m_playerPos));
	}
	#endregion

    public void SetCrystalMaterials(Material p_material) {
        for (int i = 0; i < m_crystalRenderers.Length; i++) {
            m_crystalRenderers[i].material = p_material;
        }
    }
}
