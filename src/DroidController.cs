using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns three pools of droid types, each sized to the number of child spawn points, and moves the
/// members of the current wave into the active list.
/// </summary>
public class DroidController : MonoBehaviour {
	
	public static DroidController instance;

	[SerializeField] private List <Droid> m_listDroidArmy;
	private List <Droid> m_listB1Droid;
	private List <Droid> m_listB2Droid;
	private List <Droid> m_listDroideka;
	private List <DroidSpawnPoint> m_listSpawnPoints;
	private int m_maxNumberOfDroids;
	public int activeDroidCount;

	private int m_currentDroidTarget;
	private Vector3 m_playerTargetPoint;
	public Vector3 playerTargetPoint { get { return m_playerTargetPoint;}}

	void Awake () {

		// Make this script a singleton
		if (instance) {
			Destroy(this.gameObject);
			return;
		}
		instance = this;

		// Initialize lists
		m_listSpawnPoints = new List<DroidSpawnPoint> ();
		m_listDroidArmy = new List<Droid> ();
		m_listB1Droid = new List<Droid> ();
		m_listB2Droid = new List<Droid> ();
		m_listDroideka = new List<Droid> ();

		// List all children that are spawn points
		DroidSpawnPoint[] arraySpawnPoints = transform.GetComponentsInChildren <DroidSpawnPoint> ();
		for (int x = 0; x < arraySpawnPoints.Length; x++) {
			m_listSpawnPoints.Add (arraySpawnPoints[x]);
		}
		// The spawn point count caps the size of a whole wave, not of each type; a spawn point is
		// never shared within a wave.
		m_maxNumberOfDroids = m_listSpawnPoints.Count;

		// Create a pool of each droid type, one per spawn point
		GameObject droidPrefab = Resources.Load <GameObject> ("DroidArmy/B1Droid");
		for (int x = 0; x < m_maxNumberOfDroids; x++) {
			GameObject initDroid = Instantiate <GameObject> (droidPrefab);
			initDroid.transform.parent = transform;
			m_listB1Droid.Add (initDroid.GetComponent<Droid> ());
		} 

		droidPrefab = Resources.Load <GameObject> ("DroidArmy/B2Droid");
		for (int x = 0; x < m_maxNumberOfDroids; x++) {
			GameObject initDroid = Instantiate <GameObject> (droidPrefab);
			initDroid.transform.parent = transform;
			m_listB2Droid.Add (initDroid.GetComponent<Droid> ());
		} 

		droidPrefab = Resources.Load <GameObject> ("DroidArmy/Droideka");
		for (int x = 0; x < m_maxNumberOfDroids; x++) {
			GameObject initDroid = Instantiate <GameObject> (droidPrefab);
			initDroid.transform.parent = transform;
			m_listDroideka.Add (initDroid.GetComponent<Droid> ());
		} 

		// Grab the target for the player
		m_playerTargetPoint = transform.Find ("PlayerTarget").transform.position;


		// Set everything to the initial default state
		m_currentDroidTarget = 0;
	}

	void Start () {
		ThinkGearData.Instance.controller.UpdateBlinkEvent += OnDroidBlinkUpdate;
    }


	// spawnWave will spawn the number of droids to match the input
	public void spawnWave(int p_B1Count, int p_B2Count, int p_droidekaCount, bool p_bWillFire) {
		// Get total droids to spawn
		int totalDroids = p_B1Count + p_B2Count + p_droidekaCount;
		// The active list holds references borrowed from the pools, so clearing it leaves the
		// pooled droids alive.
		m_listDroidArmy.Clear ();

		// Will set droid army to include that many droids
		addB1Droids (p_B1Count);
		addB2Droids (p_B2Count);
		addDroidekas (p_droidekaCount);

		// Check if there are enough spawn points to spawn the wave
		if (totalDroids > m_maxNumberOfDroids) {
			Debug.LogError ("Too many droids to spawn. Maximum is " + m_maxNumberOfDroids.ToString());
			m_listDroidArmy.Clear ();
			return;
		}

		// Figure out offset time for each wave
		float activationOffsetTime = 2.5f;
		// Only one-droid waves get the longer delay; for example a single B1 waits 2.5 + 8 = 10.5
		// seconds and a single droideka waits 6.5.
		if (p_B1Count == 1) {
			// get roll animation time + some offet
			activationOffsetTime += 8.0f;
		} else if (p_droidekaCount == 1) {
			activationOffsetTime += 4.0f;
		}

		// Spawn each droid at its matching spawn point
		for (int x = 0; x < totalDroids; x++) {

			// Get coords for the spawn point
			Vector3 spawnLocation = m_listSpawnPoints [x].transform.position;
			Vector3 spawnRotation = m_listSpawnPoints [x].transform.rotation.eulerAngles;

			// Set that droid's starting position
			m_listDroidArmy [x].transform.position = spawnLocation;
			m_listDroidArmy [x].transform.rotation = Quaternion.Euler(spawnRotation);

			// Tell droid to activate and start traveling
			m_listDroidArmy [x].activate (activationOffsetTime);
            
            // Set inital droid config based on closed/open eyes
            m_listDroidArmy[x].initialConfigDroid(p_bWillFire);

		}

		// Toggle first droid to be the droid to follow
		m_listDroidArmy [0].toggleActiveTarget (true);

		// Set droid counter
		activeDroidCount = totalDroids;

		// Shuffle the list
		shuffleActiveDroids ();

        // Tell the droids their place in the fire queue
        for (int x = 0; x < m_listDroidArmy.Count; x++) {
            m_listDroidArmy [x].setDroidFireQueue (x);
        }
    }


    // shuffleActiveDroids will randomize the order of the droids for the fire queue
    private void shuffleActiveDroids () {
        // This is a Fisher-Yates shuffle: Random.Range with int arguments excludes the upper
        // bound, so rand falls in [x, Count).
        for (int x = 0; x < m_listDroidArmy.Count; x++) {
            int rand = Random.Range(x, m_listDroidArmy.Count);
            Droid temp = m_listDroidArmy[rand];
            m_listDroidArmy[rand] = m_listDroidArmy[x];
            m_listDroidArmy[x] = temp;
        }
    }


	// Based on what droids are added from spawnWave, this will move references to those prefab to the droidArmy
		// addB1Droid will add a specific number of B1 Droids to the list of active droids
	private void addB1Droids (int p_count) {
		// Check if there are enough spawn points to spawn the wave
		if (p_count > m_maxNumberOfDroids) {
			Debug.LogError ("Too many droids to spawn. Maximum is " + m_maxNumberOfDroids.ToString());
			return;
		}

		// Add droids to active list
		for (int i = 0; i < p_count; i++) {
			m_listDroidArmy.Add (m_listB1Droid [i]);
		} 
	}

	// addB2Droid will add a specific number of B2 Droids to the list of active droids
	private void addB2Droids (int p_count) {
		// Check if there are enough spawn points to spawn the wave
		if (p_count > m_maxNumberOfDroids) {
			Debug.LogError ("Too many droids to spawn. Maximum is " + m_maxNumberOfDroids.ToString());
			return;
		}

		// Add droids to active list
		for (int i = 0; i < p_count; i++) {
			m_listDroidArmy.Add (m_listB2Droid[i]);
		} 
	}

	// addDroideka will add a specific number of Droidekas to the list of active droids
	private void addDroidekas (int p_count) {
		// Check if there are enough spawn points to spawn the wave
		if (p_count > m_maxNumberOfDroids) {
			Debug.LogError ("Too many droids to spawn. Maximum is " + m_maxNumberOfDroids.ToString());
			return;
		}

		// Add droids to active list
		for (int i = 0; i < p_count; i++) {
			m_listDroidArmy.Add (m_listDroideka[i]);
		} 
	}


    public void droidVictory() {
        // for all active droids in the list, set them to the victory stance
        for (int i = 0; i < m_listDroidArmy.Count; i++) {
            m_listDroidArmy[i].setToVictory ();
        }
    }


    // deactivateAll will deactivate all the droids
    // This is a hard deactivate. This will not play the retreat animation
    public void deactivateAll() {
		Droid currentDroid;

		// Deactivate the active droid list
		for (int i = 0; i < m_listDroidArmy.Count; i++) {
			currentDroid = m_listDroidArmy [i];
			currentDroid.hardDeactivate ();
		}

		// Deactivate the others
		for (int i = 0; i < m_listB1Droid.Count; i++) {
			currentDroid = m_listB1Droid [i];
			currentDroid.hardDeactivate ();
		}
		for (int i = 0; i < m_listB2Droid.Count; i++) {
			currentDroid = m_listB2Droid [i];
			currentDroid.hardDeactivate ();
		}
		for (int i = 0; i < m_listDroideka.Count; i++) {
			currentDroid = m_listDroideka [i];
			currentDroid.hardDeactivate ();
		}

		// Reset number of droids
		activeDroidCount = 0;
		m_listDroidArmy.Clear ();
	}


	// When a droid has been downed, need to update game controller
	public void removeFromActiveList(Droid p_downDroid) {
		// remove from active droid list
		m_listDroidArmy.Remove (p_downDroid);

		// Move on to the nextDroid
		switchTarget ();

		// Tell the other droids to reset their shot count for their dummy blasts
		for (int i = 0; i < m_listDroidArmy.Count; i++) {
			m_listDroidArmy [i].resetDummyShotCount ();
		}
	}
		

	/// <summary>
	/// Advances round-robin and wraps to 0, so exactly one active droid is flagged as the target.
	/// </summary>
	private void switchTarget () {

		// Move on to the next droid
		m_currentDroidTarget++;
		// With an empty list this resets to 0 and the loop below does nothing.
		if (m_currentDroidTarget >= m_listDroidArmy.Count) {
			m_currentDroidTarget = 0;
		}

		// Make the current droid the active target, all others inactive
		for (int i = 0; i < m_listDroidArmy.Count; i++) {
			if (i == m_currentDroidTarget) {
				m_listDroidArmy [i].toggleActiveTarget (true);
			} else {
				m_listDroidArmy [i].toggleActiveTarget (false);
			}
		}
	}

	/// <summary>
	/// Blinks are ignored while paused, while the headset is disconnected, or while it is turned
	/// off.
	/// </summary>
	void OnDroidBlinkUpdate(int value)
    {
		if(MainScreenController.Instance.IsPaused())
			return;

		if (!ThinkGearData.IsConnected )
			return;

        if (ThinkGearData.Instance.bIsTurnedOff)
            return;

        // Switch targeted droid for the player
        switchTarget();
    }

	/// <summary>
	/// Unsubscribes so the headset controller does not keep calling a destroyed object.
	/// </summary>
	void OnDestroy () {
		ThinkGearData.Instance.controller.UpdateBlinkEvent -= OnDroidBlinkUpdate;
	}
} // droid controller
