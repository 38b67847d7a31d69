/*
 * Controls one obstacle in the ball minigame. It starts invisible at a random side and height.
 * activate fades it in, then sends it across toward the other side. Passing x = ±5 scores a pass,
 * and touching a TrainingBall scores a miss. Either way it fades out, stops, and tells
 * BallMinigameManager it may spawn again. Tori also bob vertically while moving.
 */
using UnityEngine;
using System.Collections;

public class Obstacle : MonoBehaviour {
	
	#region VARIABLES
	
	private enum ObstacleType {
		Cube,
		Sphere,
		Torus,
		Cylinder
	} //ObstacleType
	
	private Transform m_obstacleTransform;
	private MeshRenderer m_obstacleRenderer;
	private Rigidbody m_obstacleRigidbody;
	private BoxCollider m_obstacleCollider;
	[SerializeField] private ObstacleType m_obstacleType;
	private float[] m_possibleYPositions; 
	private float[] m_possibleXPositions;
	private float[] m_possibleScales;
	private float[] m_possibleSpeeds;
	private int m_scoreValue;
	private bool m_isActive;
	private bool m_isMoving;
	private Vector3 m_initialPosition;
	private float m_secondsActive;
	private float m_speedModifier;
	private ParticleSystem m_particles;

	#endregion VARIABLES
	
	void Awake()
	{
		m_obstacleTransform		= transform.GetComponent<Transform>();
		m_obstacleRenderer 		= transform.GetComponentInChildren<MeshRenderer>();
		m_obstacleRigidbody 	= transform.GetComponent<Rigidbody>();
		m_obstacleCollider		= transform.GetComponent<BoxCollider>();
		m_particles				= transform.GetComponentInChildren<ParticleSystem>();
		
		// Candidate start heights, and the two start sides at x = 10 and x = -10.
		m_possibleYPositions = new float[]{-6f, -5f, -4f, -3.5f, -2f, .2f};
		m_possibleXPositions = new float[]{10f, -10f};
		
		m_initialPosition = m_obstacleTransform.position;
		m_secondsActive = 0f;
		m_speedModifier = 3f;
		m_scoreValue = 10;
		m_isActive = false;
		
		hideOnAwake();
		resetPosition();
	} //Awake
	
	void Start()
	{
		initProperties();
	} //Start
	
	/// <summary>
	/// Speed choices and score depend on the obstacle type set in the Inspector. Spheres are
	/// fastest, and a torus is worth 50 points.
	/// </summary>
	void initProperties()
	{
		m_possibleScales = new float[]{.55f, .84f, 1.13f, 1.25f, 1.7f};
		
		switch (m_obstacleType) 
		{
		case ObstacleType.Cube:
				m_possibleSpeeds = new float[]{.55f, .84f, 1.13f};
				m_scoreValue = 20;
				break;
		case ObstacleType.Cylinder:
				m_possibleSpeeds = new float[]{.55f, .84f, 1.13f};
				m_scoreValue = 20;
				break;
		case ObstacleType.Sphere:
				m_possibleSpeeds = new float[]{1.13f, 1.7f, 1.84f};
				m_scoreValue = 30;
				break;
		case ObstacleType.Torus:
				m_possibleSpeeds = new float[]{.55f, 1.13f, 1.7f};
				m_scoreValue = 50;
				break;
		default:
				Debug.LogError("Obstacle does not have a  type: " + gameObject.name);
				break;
		} // switch
	}
	
	void OnTriggerEnter(Collider p_col)	{
		
		// Hitting a TrainingBall while active counts as a miss and starts the deactivation.
		if (p_col.gameObject.CompareTag("TrainingBall"))
		{	
			if (m_isActive)
			{	
				BallMinigameManager.instance.scoreMiss();	
				deactivate();
			} //if
		}
	} //OnTriggerEnter


	void sineWaveMovement()	{
        // Runs only while moving and after Awake has cached the transform.
        if (m_obstacleTransform == null) {
            return;
        }
        if (!m_isMoving) {
            return;
        }
		// Time.time drives the phase, so every torus bobs in step, about ±0.15 units around its
		// start height with a period of roughly 3.14 seconds.
		float offset_y = Mathf.Sin(Time.time * 2f) * .15f;

		// Set the object position.
		m_obstacleRigidbody.MovePosition(new Vector3(transform.localPosition.x, m_initialPosition.y + offset_y, transform.localPosition.z));
	} //sineWaveMovement
	
    void Update() {

        // Skips all checks while the game is paused.
        if (Time.timeScale == 0) {
            return;
        }

        if (m_isActive) {

	        // Check when obstacle passed the player 
	        if (m_initialPosition.x < 0)
	        {
				if (m_obstacleTransform.position.x >= 5f)
				{
					// Every time object passes player the minigame activates again
					deactivate();
					BallMinigameManager.instance.scorePass(m_scoreValue);
				} //if
		    } //if
			
	        if (m_initialPosition.x > 0)
	        {
				if (m_obstacleTransform.position.x <= -5f)
				{
					// Every time object passes player the minigame activates again
					deactivate();
					BallMinigameManager.instance.scorePass(m_scoreValue);
				} //if
	        } //if

	        if (m_isMoving)	{
		        if (m_obstacleType == ObstacleType.Torus) {
					sineWaveMovement();
				}
			}
		}
	} // Update


	private void hideOnAwake()
	{
		Color matColor = m_obstacleRenderer.material.color;
		matColor.a = 0;
		m_obstacleRenderer.material.color = matColor;
	} //hideOnAwake
	
	private void resetPosition() {

		int l_randomNumber = Random.Range(0,100);
		float l_randomPosY = m_possibleYPositions[Random.Range(0,5)];
		int orientation = 0;
		// Values 0 to 48 (49 of 100) put the obstacle on the left at x = -10; the rest put it on
		// the right.
		if (l_randomNumber < 49)
			orientation = 1;
		m_obstacleTransform.position = new Vector3(m_possibleXPositions[orientation], l_randomPosY, m_obstacleTransform.position.z);	
		// The start point is saved because Update compares against it to tell the travel
		// direction.
		m_initialPosition = m_obstacleTransform.position;
	} //resetPosition
	
    public void activate() {
		HoloProjectionEffect.instance.activate();
		StartCoroutine(activationCoroutine());
	} //activate
	
	
	IEnumerator activationCoroutine() {
		// Blocks further spawning until deactivate sets the flag back.
		BallMinigameManager.instance.bIsReadyToSpawn = false;
		
		resetPosition();
		m_particles.Play();

		transform.localScale = Vector3.one * m_possibleScales[Random.Range(0,4)];
		m_speedModifier = m_possibleSpeeds[Random.Range(0,2)];
		
		// Enable the obstacle
		m_isActive = true;
		
		// The obstacle only starts moving after the fade-in finishes.
		yield return StartCoroutine(fadeIn());
		startMove();
	} //activationCoroutine
	
	
    /// <summary>
    /// Deactivates and then lets the manager spawn the next obstacle.
    /// </summary>
    public void deactivate() {
		StartCoroutine(deactivationCoroutine());
		m_secondsActive = 0f;
		
		BallMinigameManager.instance.bIsReadyToSpawn = true;
		BallMinigameManager.instance.startGame();
	} //deactivate
	
	
	/// <summary>
	/// Deactivates without notifying the manager.
	/// </summary>
	public void deactivateWithoutRespawn() {
		StartCoroutine(deactivationCoroutine());
		m_secondsActive = 0f;
	} //deactivateWithoutRespawn
	

	IEnumerator deactivationCoroutine() {
		// This runs before the first yield, so Update and OnTriggerEnter stop scoring in the same
		// frame.
		m_isActive = false;
		
		m_particles.Stop();
		
		yield return StartCoroutine(fadeOut());
		HoloProjectionEffect.instance.deactivate();
		stopMove();
	} //deactivationCoroutine


	private void respawn() {
		StartCoroutine(respawnCoroutine());
	}
	
	IEnumerator respawnCoroutine() {
		float respawnInterval = 3.0f;
		float timePassed = 0.0f;			
				
		while(timePassed < respawnInterval) {
			timePassed += Time.deltaTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
		ObstacleManager.instance.spawnObstacle();    
	}
		
	private void startMove()
	{
		if (m_obstacleRigidbody == null) { Debug.LogError("No HoloRing Rigidbody!"); return; }
		
		int orientation = 1;
		// Obstacles on the left move right, and those on the right move left.
		if (m_obstacleTransform.position.x < 0)
			orientation = 1;
		else
			orientation = -1;
		
		// From TrainingRemote3 onward, speed grows with elapsed time; 100 seconds adds 0.5.
		if (BallMinigameManager.instance.currentMinigame >= Minigames.TrainingRemote3)
			m_speedModifier += BallMinigameManager.instance.timeElapsed * 0.005f;
		
		m_obstacleRigidbody.velocity = Vector3.right * m_speedModifier * orientation;
		m_isMoving = true;
	} //startMove

	public void stopMove()
	{
		m_isMoving = false;
		if (m_obstacleRigidbody == null) { Debug.LogError("No HoloRing Rigidbody!"); return; }

		m_obstacleRigidbody.velocity = Vector3.zero;
	} //stopMove

	/// <summary>
	/// Raises alpha by 0.2 per step with a 0.01-second wait, so from 0 it is opaque after five
	/// steps. fadeOut mirrors this.
	/// </summary>
	IEnumerator fadeIn() {	
		Color matColor = m_obstacleRenderer.material.color;

		while (matColor.a < 1f)  {
			matColor.a += 0.2f;
			if (matColor.a > 1f) matColor.a = 1f;
			m_obstacleRenderer.material.color = matColor;
			yield return new WaitForSeconds(0.01f);
		}
	} //fadeIn
	
	
	IEnumerator fadeOut() {
		Color matColor = m_obstacleRenderer.material.color;
		
		while (matColor.a > 0f)  {
			matColor.a -= 0.2f;
			if (matColor.a < 0f) matColor.a = 0f;
			m_obstacleRenderer.material.color = matColor;
			yield return new WaitForSeconds(0.01f);
		}
	} //fadeOut
	
	
	public Vector3 GetPosition() {
		return m_obstacleTransform.position;
	} //GetPosition

}
