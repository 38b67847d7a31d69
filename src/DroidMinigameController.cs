/*
 * Runs the droid minigame as a series of numbered waves: after an intro delay it spawns each wave
 * through DroidController, and waveFinish advances the counter and spawns the next. The wave
 * counter drives the droid mix, the concentration threshold shown in the mindwave bar and the
 * music. Reaching the difficulty's wave limit, or an early-exit wave for the two lower
 * difficulties, starts the win sequence, which fades out and calls the main screen's end-of-game
 * handler. When health reaches zero, restartMinigame plays a failure sequence, restores health and
 * resumes from the checkpoint wave of the current droid type.
 */
using UnityEngine;
using System.Collections;

public class DroidMinigameController : MonoBehaviour {

	/// <summary>
	/// A field initializer, so the difficulty is read when the component is constructed; when the
	/// wave counter equals this value, waveSpawnCoroutine jumps to the winning case 9.
	/// </summary>
	private readonly int m_maxWaves = Constants.DROID_MAX_WAVES[(int)GameData.instance.GetDifficultySetting ()];
	private int m_currentWaveNumber;
	private bool m_gameComplete;
	/// <summary>
	/// The UI shows this as a fraction, value / 100; it uses tier 0 for B1 waves, 1 for B2 waves
	/// and 2 for droideka waves.
	/// </summary>
	private int m_concentrationRequired;
	public bool bIsIntroPlaying;

    public static DroidMinigameController instance;

	public SoundManager m_minigameSoundManager;

	public int concentrationRequired { get { return m_concentrationRequired;}}
	public int currentWave { get { return m_currentWaveNumber;}}

	void Awake () {

		// Make this script a singleton
		if (instance) {
			Destroy(this.gameObject);
		}

		instance = this;

		// Initialize variables
		m_currentWaveNumber = 0;
		m_gameComplete = false;
		m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH[0];
		
		bIsIntroPlaying = true;
	}

	void Start () {
		HoloMirrorCombiner.instance.SetRedColor (1f);
		// Hard-deactivates every pooled droid so the scene starts empty before the first wave.
		DroidController.instance.deactivateAll ();

		Light directionalLight = FindObjectOfType<Light>();
		directionalLight.intensity = 4f;

		// The 16-second delay covers the intro; cancelIntro cancels these two invokes by name and
		// calls both methods at once, so the strings must match the method names.
		Invoke("spawnNextWave", 16.0f);
		Invoke("showUI", 16.0f);

		UIController.Instance.SetHealth(1f);

		m_minigameSoundManager.StartBGM(0.6f, 3f);
		m_minigameSoundManager.PlayGameplayClipAtIndex(0, 2f, 0.1f, 1f, false, -1, false);
	}

	void showUI() {
        GameData.instance.setFirstPlayMinigame ();
		bIsIntroPlaying = false;
		// For example, a required value of 60 is passed as 0.6.
		ThinkGearData.ShowUI (true, m_concentrationRequired / 100f);
	}

	///////////////////////////////////////////////////////////////////////
	// waveFinish will be called after the current wave has been downed.
	// It moves on to the next wave and spawns it
	///////////////////////////////////////////////////////////////////////
	public void waveFinish() {
		HoloMirrorCombiner.instance.SetRedColor (1f);
		m_currentWaveNumber++;
		spawnNextWave ();
	}
		
	///////////////////////////////////////////////////////////////////////
	// spawnNextWave will get the next wave of droids
	// if we reach our stop, end game
	///////////////////////////////////////////////////////////////////////
	public void spawnNextWave() {
		StartCoroutine (waveSpawnCoroutine ());
	}

	/// <summary>
	/// Every wave, including the winning one and a restart, begins 2.5 seconds after spawnNextWave
	/// is called.
	/// </summary>
	private IEnumerator waveSpawnCoroutine () {
		float secondsTilSpawn = 2.5f;
		yield return new WaitForSeconds (secondsTilSpawn);

		// Redirects to the winning case once the difficulty's wave limit is reached; for example,
		// with a limit of 6, finishing wave 5 increments the counter to 6, which becomes 9.
		if (m_currentWaveNumber == m_maxWaves) {
			m_currentWaveNumber = 9;
		}
		// Waves 0 to 2 send one, two, then three B1 droids, waves 3 to 5 the same counts of B2
		// droids, and waves 6 to 8 the same counts of droidekas. Each case sets its concentration
		// tier before spawning.
		switch (m_currentWaveNumber) {
		case 0:
			m_minigameSoundManager.PlayGameplayClipAtIndex (1, 1.5f, 0.1f, 1f, false, 5, true);
			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH [0];
			DroidController.instance.spawnWave (1, 0, 0, true);

			// The transition runs only when another loop is playing, so restarting at wave 0
			// leaves a running base loop alone.
			if (m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Base) {
				m_minigameSoundManager.TransitionBGMLoopTo (SoundManager.BgmLoop.Base, 5f);
            }

			m_minigameSoundManager.PlayGameplayClipAtIndex(Random.Range(18, 20), 8.5f, 1.0f, 1f, false, -1, true);

			break;
		case 1:
			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH [0];
			DroidController.instance.spawnWave (2, 0, 0, true);

			m_minigameSoundManager.PlayGameplayClipAtIndex(Random.Range(22, 25), 0.1f, 1f, 1f, false, -1, true);

			break;
		case 2:
			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH [0];
			DroidController.instance.spawnWave (3, 0, 0, true);

			m_minigameSoundManager.PlayGameplayClipAtIndex(Random.Range(33, 37), 0.1f, 1f, 1f, false, -1, true);

			break;
		case 3:
			// At Padawan the game is won on reaching wave 3, after the three B1 waves, before any
			// B2 wave spawns.
			if (GameData.instance.GetDifficultySetting () == DifficultySetting.Padawan) {
				winMinigame ();
				break;
			}
			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH[1];
			DroidController.instance.spawnWave(0, 1, 0, true);

			m_minigameSoundManager.PlayGameplayClipAtIndex(17, 0.1f, 1f, 0.5f, false, -1, true);

			break;
		case 4:
			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH[1];
			DroidController.instance.spawnWave(0, 2, 0, true);

			m_minigameSoundManager.PlayGameplayClipAtIndex(17, 0.1f, 1f, 0.5f, false, -1, true);

			break;
		case 5:
			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH[1];
			DroidController.instance.spawnWave(0, 3, 0, true);

			m_minigameSoundManager.PlayGameplayClipAtIndex(17, 0.1f, 1f, 0.5f, false, -1, true);

			break;
		case 6:
			// At Jedi Knight the game ends here after the B2 waves; other difficulties go on to
			// the droideka waves and switch the music to the Succeeding loop.
			if (GameData.instance.GetDifficultySetting () == DifficultySetting.JediKnight) {
				winMinigame ();
				break;
			}
			m_minigameSoundManager.PlayGameplayClipAtIndex(2, 1f, 0.1f, 1f, false, 5, true);

			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH[2];
			DroidController.instance.spawnWave(0, 0, 1, true);

			if (m_minigameSoundManager.currentBgmLoop != SoundManager.BgmLoop.Succeeding) {
				m_minigameSoundManager.TransitionBGMLoopTo (SoundManager.BgmLoop.Succeeding, 5f);
			}

			m_minigameSoundManager.PlayGameplayClipAtIndex(15, 0.1f, 1f, 0.5f, false, -1, true);

			break;
		case 7:
			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH[2];
			DroidController.instance.spawnWave(0, 0, 2, true);

			m_minigameSoundManager.PlayGameplayClipAtIndex(16, 0.1f, 1f, 0.5f, false, -1, true);

			break;
		case 8:
			m_concentrationRequired = Constants.DROIDARMY_ATN_PUSH[2];
			DroidController.instance.spawnWave(0, 0, 3, true);
			
			m_minigameSoundManager.PlayGameplayClipAtIndex(16, 0.1f, 1f, 0.5f, false, -1, true);

			break;
		case 9:
			winMinigame ();

			break;
		// Reached only for a wave number outside 0 to 9.
		default:
			Debug.LogError ("EXCEED WAVE");
			break;
		}
		// Runs after every case, winning ones included, resetting the headset values and showing
		// the bar with this wave's threshold.
		ThinkGearData.ResetValues ();
		UIController.Instance.ToggleMindwaveBar (true, m_concentrationRequired / 100f);
	} // spawnNextWave

	// winMinigame marks the minigame as won and starts the end of game sequence
	private void winMinigame () {
		GameData.instance.WonMinigame (Minigames.DroidArmy);
		m_minigameSoundManager.TransitionBGMLoopTo (SoundManager.BgmLoop.Completed, 5f);
		// The end sequence takes about 11 seconds: 5 s, then a difficulty-specific clip, 4.25 s,
		// then a 2 s fade before EndOfGame.
		StartCoroutine(droidEndOfGameCoroutine ());
	}

	private void EndOfGame () {
		MainScreenController.Instance.EndOfGame (Minigames.DroidArmy, Minigames.Dagobah, true, true);
	}
	
	private IEnumerator droidEndOfGameCoroutine() {

		yield return new WaitForSeconds (5f);

		// Jedi Master plays clip 5, Jedi Knight clip 4, and any other difficulty clip 3.
		DifficultySetting l_difficulty = GameData.instance.GetDifficultySetting ();
			if(l_difficulty ==  DifficultySetting.JediMaster){
				SoundManager.instance.PlayGameplayClipAtIndex(5, 0.0f, 0.3f, 1f, false, -1, true);
			}else if(l_difficulty == DifficultySetting.JediKnight){
				SoundManager.instance.PlayGameplayClipAtIndex(4, 0.0f, 0.3f, 1f, false, -1, true); 
			}else{
				SoundManager.instance.PlayGameplayClipAtIndex(3, 0.0f, 0.3f, 1f, false, -1, true);
			}

		UIController.Instance.ToggleHealthUI (false);
		
        yield return new WaitForSeconds(4.25f);
		
        // reset light values
        HoloMirrorCombiner.instance.SetRedColor(1.0f);
        // Restores standard gravity and the light intensity of 1 that Start raised to 4, and sets
        // the current minigame before control is handed back.
        Physics.gravity = new Vector3(0, -9.81f, 0);
        
        Light directionalLight = FindObjectOfType<Light>();
        directionalLight.intensity = 1.0f;

        GameData.instance.currentMinigame = Minigames.Dagobah;

		UIController.Instance.FadeScreenToColor(Color.black, 2.0f, 0.0f);
		UIController.Instance.PreventMindwaveInput(0.0f, 2.0f);
		// Invoked after the same 2 seconds as the fade, so the handoff happens once the screen is
		// black; it passes true for both flags, unlike LoseEndGame.
		Invoke ("EndOfGame", 2.0f);

	} // end of game


	///////////////////////////////////////////////////////////////////////
	// restartMinigame when failed minigame / blast self
	// hard deactivate droids
	// reset mirror color and decosion to default
	// restore health
	// restart game
	///////////////////////////////////////////////////////////////////////
	public void restartMinigame() {
		// make sure restart is being called only once
		if (m_gameComplete) {
			// damagePlayer calls this each time health ends at zero, so further hits during the
			// restart sequence return here; restartCoroutine clears the flag near its end.
			return;			
		}
		m_gameComplete = true;

		StartCoroutine(restartCoroutine());
	}
		
	private IEnumerator restartCoroutine() {

		// Restart failure sounds
		if (m_currentWaveNumber <= 1) {
			m_minigameSoundManager.PlayGameplayClipAtIndex(44, 0f, 1f, 1f, false, 0, true);
		} else if (m_currentWaveNumber == 2 && DroidController.instance.activeDroidCount > 1) {
			m_minigameSoundManager.PlayGameplayClipAtIndex(45, 0f, 1f, 1f, false, 0, true);
		}
		
		yield return new WaitForSeconds (0.5f);

        // Set droids to victory stance, wait, then fade out
        DroidController.instance.droidVictory();

		yield return new WaitForSeconds (5.0f);	

		UIController.Instance.FadeScreenToColor (Color.black, 2.0f, 1.0f);
		UIController.Instance.PreventMindwaveInput(0.0f, 4.0f);
		// LoseEndGame fires as the 2-second fade completes, while this coroutine waits the same 2
		// seconds before resetting the droids and health.
		Invoke ("LoseEndGame", 2.0f);

		yield return new WaitForSeconds (2.0f);

		// Give some time for the fade
		DroidController.instance.deactivateAll();
		StopAllCoroutines ();

		// Get ready for restart
		UIController.Instance.FadeScreenToColor(Color.clear, 0.1f, 0.0f);
		UIController.Instance.ToggleVignette (false, false);
		HoloMirrorCombiner.instance.SetLightColor (Constants.HOLO_COLOR);
		// Negative damage adds health, and the clamp in damagePlayer caps it at 100, so this
		// restores full health and the health bar.
		DroidPlayerStats.instance.damagePlayer (-100); // full restore
		m_gameComplete = false;

		// Rolls back to the first wave of the current droid type: failing on wave 7 resumes at 6,
		// on wave 4 at 3, and on wave 2 at 0.
		if (m_currentWaveNumber >= 6) 		{ m_currentWaveNumber = 6;				} 
		else if (m_currentWaveNumber >= 3) 	{ m_currentWaveNumber = 3;				} 
		else 								{ m_currentWaveNumber = 0;				}


		// Restart the minigame from the checkpoint wave
		spawnNextWave ();

    }

	private void LoseEndGame () {
		UIController.Instance.ToggleHealthUI (false);
		UIController.Instance.FadeScreenToColor(Color.clear, 2.0f, 0.0f);

		GameData.instance.currentMinigame = Minigames.DroidArmy;
		MainScreenController.Instance.EndOfGame (Minigames.DroidArmy, Minigames.Dagobah, false, false);
	}

	/// <summary>
	/// Skips the 16-second intro: the pending invokes are cancelled so the wave and UI do not start
	/// twice, then both run immediately.
	/// </summary>
	public void cancelIntro () {
		CancelInvoke ("spawnNextWave");
		CancelInvoke ("showUI");
		SoundManager.instance.StopSFXSource ();
		showUI ();
		spawnNextWave ();
	}
} // droid minigame controller
