/*
 * Runs the ball-levitation training minigames. setMinigame sets up the UI, music, difficulty and
 * timers for one of four TrainingRemote modes, then schedules showUI and startGame after the intro
 * delay; cancelIntro runs them at once instead. startGame launches spawnCoroutine, which waits
 * about five seconds and spawns a holo ring or an obstacle depending on the mode. Other components
 * report results through scorePass and scoreMiss, which update the score, streak multiplier, lives
 * and HUD. Each mode ends its own way: the tutorial check, the pass goal, the countdown in
 * timerRun, or lives running out in TrainingRemote4.
 */
using UnityEngine;
using System.Collections;

public class BallMinigameManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first Awake and never cleared here.
	/// </summary>
	public static BallMinigameManager instance;

	Minigames m_currentMinigame;

	bool m_bHasHoloRings;
	bool m_bHasObstacles;

	/// <summary>
	/// Index of the last praise clip played by scorePass, used to avoid playing the same clip twice
	/// in a row.
	/// </summary>
	int m_VOCursor;
	/// <summary>
	/// Seconds since the last pass while a ring is showing in TrainingRemote2; scorePass resets it,
	/// and Update plays a hint when it passes 15.
	/// </summary>
	float m_VOTimer;

	/// <summary>
	/// Evaluated when the component is constructed, before Awake, so GameData.instance must already
	/// exist; the difficulty's integer value indexes the goal table.
	/// </summary>
	readonly int m_passGoal = Constants.TR2_GOAL_COUNT[(int)GameData.instance.GetDifficultySetting ()];
	/// <summary>
	/// Holds the weighted score rather than a plain count, since scorePass adds the multiplied
	/// value; passScore exposes it.
	/// </summary>
	int m_passes;
	int m_misses;
	bool m_bHasPassGoal;

	int m_passScoreValue;
	[SerializeField]
	int m_passScoreMultiplier;
	[SerializeField]
	int m_passScoreStreak;

	bool m_bHasTimeLimit;
	int m_totalTimeSequences;
	int m_timeSequenceCount;
	float[] m_timeLimits;
	[SerializeField]
	float m_timeElapsed;
	/// <summary>
	/// Full length of the current countdown, kept as the denominator for the time meter fraction.
	/// </summary>
	float m_currentTimeLimit;
	float m_timeRemaining;

	/// <summary>
	/// Gate for startGame: a spawn only starts when this is true, and spawnCoroutine clears it
	/// until someone sets it again through the property.
	/// </summary>
	bool m_bIsReadyToSpawn;
	bool m_bGameStarted;

	int m_livesRemaining;

	int m_difficultyLevel;

	[SerializeField]
	BallController m_ballController;
	[SerializeField]
	ObstacleManager m_obstacleManager;
	[SerializeField]
	HoloRingManager m_holoRingManager;
	[SerializeField]
	SoundManager m_minigameSoundManager;
	[SerializeField]
	BallScoreTicker m_scoreTicker;

	[SerializeField]
	bool m_bHasReachedTop;
	[SerializeField]
	bool m_bHasReachedBottom;

	/// <summary>
	/// One-shot voice hint flags; the TR3 pair is set once per component and never cleared here.
	/// </summary>
	bool m_yodaGuidance;
	bool m_yodaTR3Obstacle;
	bool m_yodaTR3Holoring;

	public bool bIsIntroPlaying;

	public Minigames currentMinigame
	{
		get{ return m_currentMinigame; }
	}

	public int passScore
	{
		get{ return m_passes; }
	}

	public float timeElapsed
	{
		get{ return m_timeElapsed; }
	}

	public bool bIsReadyToSpawn
	{
		get{ return m_bIsReadyToSpawn; }
		set{ m_bIsReadyToSpawn = value; }
	}

	public bool HasGameStarted
	{
		get{ return m_bGameStarted; }
	}

	public int livesRemaining
	{
		get{ return m_livesRemaining; }
	}

	public int difficultyLevel
	{
		get { return m_difficultyLevel; }
	}

	void Awake()
	{
		// Only one instance is kept as the singleton. A later copy destroys its own GameObject
		// and leaves the static reference on the first.
		if (instance != null) {
			Destroy (gameObject);
			return;
		}
		instance = this;

		m_passes = 0;
		m_misses = 0;

		m_passScoreValue = 15;

		// Countdown lengths in seconds: 120, 240 and 480.
		m_timeLimits = new float[]
		{ 2.0f * 60f, 4.0f * 60f, 8.0f * 60f };
		m_timeElapsed = 0f;

		//	NOTE: keep the time mechanic disabled for now
		m_bHasTimeLimit = false;

		m_totalTimeSequences = 3;
		m_timeSequenceCount = 0;
		m_timeRemaining = 0f;
		m_currentTimeLimit = 0f;

		m_bHasPassGoal = false;

		m_bIsReadyToSpawn = true;

		m_livesRemaining = 3;

		m_passScoreMultiplier = 1;
		m_passScoreStreak = 0;

		m_bHasReachedTop = false;
        m_bHasReachedBottom = false;
		bIsIntroPlaying = true;

		m_VOCursor = 0;
		m_VOTimer = 0f;
	}

	void Start()
	{
		ThinkGearData.ResetValues ();
	}

	void Update()
	{
		// A zero ring position is treated as no ring present, so the hint timer only runs while a
		// ring is up and no hint has played since the last pass.
		if (m_currentMinigame == Minigames.TrainingRemote2) {
			Vector3 l_holoRingPos = m_holoRingManager.GetHoloRingPosition ();
			if (m_yodaGuidance == false && l_holoRingPos != Vector3.zero) {
				m_VOTimer += Time.deltaTime;
				if (m_VOTimer > 15f) {
					m_yodaGuidance = true;
					if (m_ballController.GetPosition ().y > l_holoRingPos.y) {
						// Random.Range(0, 100) yields 0 to 99, so values above 50 pick the first
						// clip 49 times in 100. The ball being above the ring picks the 22/25
						// pair, otherwise 21/24.
						int l_clipIndex = UnityEngine.Random.Range (0, 100) > 50 ? 22 : 25;
						m_minigameSoundManager.PlayGameplayClipAtIndex (l_clipIndex, 0f, 0.5f, 1.0f, false, -1, true);
					} else {
						int l_clipIndex = UnityEngine.Random.Range (0, 100) > 50 ? 21 : 24;
						m_minigameSoundManager.PlayGameplayClipAtIndex (l_clipIndex, 0f, 0.5f, 1.0f, false, -1, true);
					}
				}
			}
		}
	}

	void showScore()
	{
		BallStatsHUDManager.instance.togglePassLabelActive (true);
	}

	void showTimer()
	{
		BallStatsHUDManager.instance.toggleTimeMeterActive (true);
	}

	void showUI()
	{
		ThinkGearData.ShowUI (true, -1f);
	}

	void showLevelProgress()
	{
		UIController.Instance.ToggleLevelProgress (true);
		LevelProgressBarManager.Instance.ResetStatus ();
	}

	public void startGame()
	{
		GameData.instance.setFirstPlayMinigame ();
		bIsIntroPlaying = false;
		m_bGameStarted = true;
		// If the flag is already false, the game is marked started but nothing spawns.
		if (m_bIsReadyToSpawn == true) {
			StartCoroutine (spawnCoroutine ());
		}
	}

	IEnumerator spawnCoroutine()
	{
		float respawnInterval = 5.0f;
		float timePassed = 0f;

		// Cleared first so that a second startGame while this is waiting does not start another
		// spawn.
		m_bIsReadyToSpawn = false;

		// Time.deltaTime is read and summed once per step, so the loop ends once the summed values
		// reach five seconds.
		while (timePassed < respawnInterval) {
			timePassed += Time.deltaTime;
			yield return new WaitForSeconds (Time.deltaTime);
		}

		// Values 49 to 99 (51 of 100) spawn a ring; 0 to 48 spawn an obstacle.
		int randomSeed = Random.Range (0, 100);

		switch (m_currentMinigame) {
		case Minigames.TrainingRemote1:
			break;
		case Minigames.TrainingRemote2:
			HoloRingManager.instance.spawnHoloRing ();
			break;
		case Minigames.TrainingRemote3:
			if (randomSeed >= 49) {
				HoloRingManager.instance.spawnHoloRing ();
				// The first ring in TrainingRemote3 plays a single direction hint, chosen by
				// comparing the ball's height with the ring's.
				if (!m_yodaTR3Holoring) {
					Vector3 l_holoRingPos = m_holoRingManager.GetHoloRingPosition ();
					if (m_ballController.GetPosition ().y > l_holoRingPos.y) {
						Debug.Log ("Holo Ring - Lower");
						m_minigameSoundManager.PlayGameplayClipAtIndex (22, 0f, 0.5f, 1.0f, false, -1, true);
					} else {
						Debug.Log ("Holo Ring - Raise");
						m_minigameSoundManager.PlayGameplayClipAtIndex (21, 0f, 0.5f, 1.0f, false, -1, true);
					}
					m_yodaTR3Holoring = true;
				}
			} else {
				ObstacleManager.instance.spawnObstacle ();
				if (!m_yodaTR3Obstacle) {
					m_minigameSoundManager.PlayGameplayClipAtIndex (23, 0f, 0.5f, 1.0f, false, -1, true);
					m_yodaTR3Obstacle = true;
				}
			}
			break;
		case Minigames.TrainingRemote4:
			if (randomSeed >= 49)
				HoloRingManager.instance.spawnHoloRing ();
			else
				ObstacleManager.instance.spawnObstacle ();
			break;
		}
	}

	public void setMinigame(Minigames p_minigame)
	{
		HoloMirrorCombiner.instance.SelectRenderingForMinigame (p_minigame);
		m_currentMinigame = p_minigame;

		// Intro length before showUI and startGame run. TrainingRemote4 leaves it at 0.
		float delay = 0f;

		// Cleared so EndlessGameOver ignores calls until startGame runs again.
		m_bGameStarted = false;

		switch (p_minigame) {
		case Minigames.TrainingRemote1:
			HoloProjectionEffect.instance.gameObject.SetActive (false);
			HoloProjectionEffect.instance.hardDeactivate ();
			//	NOTE: disable UI
			m_bHasHoloRings = false;
			m_bHasObstacles = false;
			BallStatsHUDManager.instance.togglePassLabelActive (false);
			BallStatsHUDManager.instance.toggleTimeLabelActive (false);
			BallStatsHUDManager.instance.toggleLivesLabelActive (false);
			BallStatsHUDManager.instance.toggleTimeMeterActive (false);
			m_minigameSoundManager.SwitchBgmSet (0);
			m_minigameSoundManager.StartBGM (1f, 3f);
			m_minigameSoundManager.PlayGameplayClipAtIndex (4, 3f, 0.1f, 1.0f, false, -1, false);
			// The repeat period is Time.smoothDeltaTime as read at this moment, not a live
			// per-frame value.
			InvokeRepeating ("checkTutorialWinCondition", 22f, Time.smoothDeltaTime);
			delay = 22f;
			break;
		case Minigames.TrainingRemote2:
			// deactivate hololens projection
			HoloProjectionEffect.instance.hardDeactivate ();
			m_bHasHoloRings = true;
			m_bHasObstacles = false;
			BallStatsHUDManager.instance.togglePassLabelActive (false);
			BallStatsHUDManager.instance.toggleTimeLabelActive (false);
			BallStatsHUDManager.instance.toggleLivesLabelActive (false);
			BallStatsHUDManager.instance.toggleTimeMeterActive (false);
			setDifficulty (0);
			m_bHasPassGoal = true;
			m_minigameSoundManager.SwitchBgmSet (1);
			m_minigameSoundManager.StartBGM (0.5f, 3f);
			m_minigameSoundManager.PlayGameplayClipAtIndex (6, 3f, 0.1f, 1.0f, false, -1, false);
			delay = 17f;
			Invoke ("showLevelProgress", 17f);
			break;
		case Minigames.TrainingRemote3:
			// deactivate hololens projection
			HoloProjectionEffect.instance.hardDeactivate ();
			m_bHasHoloRings = true;
			m_bHasObstacles = true;
			m_bHasTimeLimit = true;
			// Difficulty picks both the countdown slot (1 to 3) and the level (0 to 2); default
			// covers JediMaster and any other value.
			switch (GameData.instance.GetDifficultySetting ()) {
			case DifficultySetting.Padawan:
				m_timeSequenceCount = 1;
				setDifficulty (0);
				InvokeRepeating ("timerRun", 21f, 1.0f);
				break;
			case DifficultySetting.JediKnight:
				m_timeSequenceCount = 2;
				setDifficulty (1);
				InvokeRepeating ("timerRun", 21f, 1.0f);
				break;
			default:
				m_timeSequenceCount = 3;
				setDifficulty (2);
				InvokeRepeating ("timerRun", 21f, 1.0f);
				break;
			}
			// Slot minus one indexes the limits: Padawan 120 s, JediKnight 240 s, otherwise 480 s.
			// The full length is copied so the meter ratio starts at 1.
			m_timeRemaining = m_timeLimits [m_timeSequenceCount - 1];
			m_currentTimeLimit = m_timeRemaining;
			BallStatsHUDManager.instance.updateTimeMeter (1.0f);
			BallStatsHUDManager.instance.togglePassLabelActive (false);
			BallStatsHUDManager.instance.toggleTimeLabelActive (false);
			BallStatsHUDManager.instance.toggleTimeMeterActive (false);
			BallStatsHUDManager.instance.toggleLivesLabelActive (false);
			BallStatsHUDManager.instance.updateLivesLabel ();
			m_minigameSoundManager.SwitchBgmSet (2);
			m_minigameSoundManager.StartBGM (0.75f, 3f);
			m_minigameSoundManager.PlayGameplayClipAtIndex (8, 3f, 0.1f, 1.0f, false, -1, false);
			delay = 21f;

			Invoke ("showTimer", 21f);
			Invoke ("showScore", 21f);
			break;
		case Minigames.TrainingRemote4:
			// deactivate hololens projection
			HoloProjectionEffect.instance.hardDeactivate ();
			m_bHasHoloRings = true;
			m_bHasObstacles = true;
			m_bHasTimeLimit = false;
			BallStatsHUDManager.instance.togglePassLabelActive (true);
			BallStatsHUDManager.instance.toggleTimeLabelActive (false);
			BallStatsHUDManager.instance.toggleTimeMeterActive (false);
			BallStatsHUDManager.instance.toggleLivesLabelActive (true);
			BallStatsHUDManager.instance.updateLivesLabel ();
			setDifficulty (2);
			m_minigameSoundManager.SwitchBgmSet (2);
			m_minigameSoundManager.StartBGM (0.75f, 3f);
			break;
		}

		Invoke ("showUI", delay);
		Invoke ("startGame", delay);
	}

	/// <summary>
	/// Clamps to 0..2 and resets the remaining time to that slot, e.g. 5 becomes 2 and sets 480 s.
	/// </summary>
	public void setDifficulty(int p_difficulty)
	{
		if (p_difficulty < 0)
			p_difficulty = 0;
		if (p_difficulty > 2)
			p_difficulty = 2;

		m_difficultyLevel = p_difficulty;
		switch (p_difficulty) {
		case 0:
			m_timeRemaining = m_timeLimits [0];
			break;
		case 1:
			m_timeRemaining = m_timeLimits [1];
			break;
		case 2:
			m_timeRemaining = m_timeLimits [2];
			break;
		}
	}

	IEnumerator delayInputCoroutine(float p_duration)
	{
		// Freezes ball input for the given seconds and then re-enables it.
		BallController.instance.toggleAbleToMove (false);

		yield return new WaitForSeconds (p_duration);

		BallController.instance.toggleAbleToMove (true);
	}

	/// <summary>
	/// The tutorial is won in two stages: the ball first rises into the top fifth of its range,
	/// then returns to the minimum height.
	/// </summary>
	void checkTutorialWinCondition()
	{
		if (m_currentMinigame != Minigames.TrainingRemote1)
			return;

		// Adds twice the smoothed frame time on each call.
		m_timeElapsed += Time.smoothDeltaTime * 2f;

		if (!m_bHasReachedTop) {
			// The opening prompt plays once, only when the SFX source is free, and locks input for
			// 3 s while it plays.
			if (!m_yodaGuidance && !m_minigameSoundManager.IsSFXSourceBusy ()) {
				StartCoroutine (delayInputCoroutine (3f));
				m_minigameSoundManager.PlayGameplayClipAtIndex (11, 1.5f, 0.5f, 1.0f, false, -1, true);
				m_yodaGuidance = true;
			}
			// 80% of the way up the range, e.g. min 0 and max 10 give 8.
			float maxHeight = 0.8f * (BallController.instance.maximumYPos - BallController.instance.minimumYPos) + BallController.instance.minimumYPos;
			if (BallController.instance.ballPosition >= maxHeight) {
				m_bHasReachedTop = true;
				if (!m_minigameSoundManager.IsSFXSourceBusy ())
					m_minigameSoundManager.PlayGameplayClipAtIndex (12, 1f, 0.5f, 1.0f, false, -1, true);
				StartCoroutine (delayInputCoroutine (6f));
			}
		}

		// Checked only after the top was reached, so starting at the bottom does not count.
		if (!m_bHasReachedBottom && m_bHasReachedTop) {
			if (BallController.instance.ballPosition <= BallController.instance.minimumYPos) {
				//	TRIGGER CONGRATULATIONS
				m_bHasReachedBottom = true;
				BallController.instance.toggleAbleToMove (false);
				if (!m_minigameSoundManager.IsSFXSourceBusy ())
					m_minigameSoundManager.PlayGameplayClipAtIndex (5, 2f, 0.25f, 1.0f, false, -1, true);
				// Polling stops here so the win sequence runs only once.
				CancelInvoke ("checkTutorialWinCondition");
				UIController.Instance.FadeMindwaveBar (false, 1f);
				GameData.instance.WonMinigame (Minigames.TrainingRemote1);
				UIController.Instance.FadeScreenToColor (Color.black, 2f, 7f);
				UIController.Instance.PreventMindwaveInput (7f, 8f);
				Invoke ("EndOfGame", 9f);
			}
		}
	}

	//	NOTE: reduce the time limit count
	void timerRun()
	{
		// Called once per second, so both values count whole seconds. The meter shows the
		// remaining fraction, e.g. 60 of 120 gives 0.5.
		++m_timeElapsed;
		--m_timeRemaining;

		BallStatsHUDManager.instance.updateTimeMeter (m_timeRemaining/m_currentTimeLimit);

		if (m_timeRemaining <= 0f) {
			//	TRIGGER CONGRATULATIONS
			CancelInvoke ("timerRun");
			// No default case, so other settings play no closing clip but still win.
			switch (GameData.instance.GetDifficultySetting ()) {
			case DifficultySetting.Padawan:
				m_minigameSoundManager.PlayGameplayClipAtIndex (7, 0.0f, 0.25f, 1.0f, false, -1, true);
				break;
			case DifficultySetting.JediKnight:
				m_minigameSoundManager.PlayGameplayClipAtIndex (9, 0.0f, 0.25f, 1.0f, false, -1, true);
				break;
			case DifficultySetting.JediMaster:
				m_minigameSoundManager.PlayGameplayClipAtIndex (10, 0.0f, 0.25f, 1.0f, false, -1, true);
				break;
			}
			// Records GameData's current minigame rather than m_currentMinigame.
			GameData.instance.WonMinigame (GameData.instance.currentMinigame);
			UIController.Instance.FadeScreenToColor (Color.black, 2f, 3f);
			UIController.Instance.PreventMindwaveInput (3f, 8f);
			Invoke ("EndOfGame", 5f);
		}
	}

	void checkPassGoal()
	{
		// Only TrainingRemote2 uses the goal; clearing the flag keeps the win from firing again as
		// passes keep counting.
		if (m_bHasPassGoal && m_currentMinigame == Minigames.TrainingRemote2 && m_passes >= m_passGoal) {
			//	TRIGGER CONGRATULATIONS
			m_bHasPassGoal = false;

			m_minigameSoundManager.PlayGameplayClipAtIndex (5, 0f, 0.25f, 1.0f, false, -1, true);
			GameData.instance.WonMinigame (Minigames.TrainingRemote2);
			UIController.Instance.FadeScreenToColor (Color.black, 2f, 5f);
			UIController.Instance.PreventMindwaveInput (5f, 8f);
			Invoke ("EndOfGame", 7f);
		}
	}

	//	call the Main Screen Prompt
	void EndOfGame()
	{
		Minigames l_prevGame = GameData.instance.currentMinigame;
		// Every mode except the tutorial gets the congratulations screen.
		bool l_congratsScreen = l_prevGame != Minigames.TrainingRemote1;
		// Advances the enum by one, or by two after TrainingRemote3, so this depends on the
		// Minigames declaration order.
		GameData.instance.currentMinigame += (l_prevGame == Minigames.TrainingRemote3) ? 2 : 1;

		UIController.Instance.FadeTextInOut (4f, 0f, string.Empty);
		UIController.Instance.FadeScreenToColor (Color.clear, 2f, 4f);
		MainScreenController.Instance.EndOfGame (l_prevGame, GameData.instance.currentMinigame, true, l_congratsScreen);
	}

	void EndlessGameOver()
	{
		// scoreMiss can schedule this more than once once lives reach zero; the started flag lets
		// only the first call run.
		if (!m_bGameStarted)
			return;

		m_bGameStarted = false;

		//	NOTE: save and evaluate the score
		GameData.instance.WonMinigame (Minigames.TrainingRemote4);
		MainScreenController.Instance.SwitchToGame (MainScreenController.Instance.GetCurrentGame (), true);
		string l_message = TextLocalization.Get ("GAME_SCORE") + " " + passScore.ToString ();
		// A score above the saved best is stored and the message gets the new-best prefix.
		if (passScore > GameData.instance.GetBallScore ()) {
			GameData.instance.SetBallScore (passScore);
			l_message = TextLocalization.Get ("GAME_NEWBEST") + " " + l_message + " !";
		}

		UIController.Instance.FadeScreenToColor (Color.clear, 2f, 4f);
		UIController.Instance.FadeTextInOut (4f, 0f, l_message);
	}

	public void scorePass(int p_value)
	{
		// Only TrainingRemote3 and later apply the streak multiplier. The multiplier
		// is read before it is raised below, so the first pass after a miss scores p_value times
		// 1, the next p_value times 2, up to a cap of 5.
		int l_value = currentMinigame >= Minigames.TrainingRemote3 ? p_value * m_passScoreMultiplier : p_value;
		m_passes += l_value;

		//	NOTE: this is to play yoda voice lines upon passing holorings
		int l_clipIndex = UnityEngine.Random.Range (15, 21);
		if (l_clipIndex == m_VOCursor) {
			if (l_clipIndex < 20)
				m_VOCursor = l_clipIndex + 1;
			else
				m_VOCursor = 15;
		} else
			m_VOCursor = l_clipIndex;
		// Clearing guidance lets Update count toward another hint after 15 s.
		m_VOTimer = 0f;
		m_yodaGuidance = false;
		m_minigameSoundManager.PlayGameplayClipAtIndex (m_VOCursor, 0.5f, 1f, 1.0f, false, -1, false);

		//	NOTE: update the score ticker display
		if (currentMinigame >= Minigames.TrainingRemote3)
			m_scoreTicker.scoreTick (l_value);
		else if (currentMinigame == Minigames.TrainingRemote2) {
			LevelProgressBarManager.Instance.SetValue ((float)m_passes / (float)m_passGoal);
		}

		m_passScoreStreak += 1;
		m_passScoreMultiplier += 1;
		if (m_passScoreMultiplier < 1)
			m_passScoreMultiplier = 1;
		if (m_passScoreMultiplier > 5)
			m_passScoreMultiplier = 5;

		BallStatsHUDManager.instance.updateLabels (m_passes, m_misses);
		// Checked after the HUD update so the label shows the final count before the win sequence.
		checkPassGoal ();
	}

	public void scoreMiss()
	{
		m_passScoreStreak = 0;
		m_passScoreMultiplier = 1;

		++m_misses;

		// Lives drop in every mode, but only TrainingRemote4 ends the game. Lives can go below
		// zero, and each further miss schedules another EndlessGameOver.
		--m_livesRemaining;
		HoloMirrorCombiner.instance.DoDistortionPulse (0.2f, 25.0f, 50.0f, 0.075f);
		if (m_livesRemaining <= 0 && currentMinigame == Minigames.TrainingRemote4) {
			UIController.Instance.FadeScreenToColor (Color.black, 0.5f, 0f);
			Invoke ("EndlessGameOver", 0.5f);
		}

		BallStatsHUDManager.instance.updateLivesLabel ();
	}

	void resetGame()
	{
		if (currentMinigame == Minigames.TrainingRemote2) {
			LevelProgressBarManager.Instance.SetValue (0);
		}

		HoloMirrorCombiner.instance.DoDistortionPulse (0.75f, 0f, 290f, 0.15f);

		m_passes = 0;
		m_misses = 0;
		BallStatsHUDManager.instance.updateLabels (m_passes, m_misses);

		m_timeElapsed = 0f;
		// Modes other than TrainingRemote3 leave the slot at 0, so the clamp maps -1 to index 0
		// (120 s).
		int timeSequence = m_timeSequenceCount - 1;
		m_timeRemaining = m_timeLimits [Mathf.Clamp (timeSequence, 0, 2)];

		BallController.instance.resetBall ();
		HoloRingManager.instance.resetHoloRings ();
		ObstacleManager.instance.resetObstacles ();
		BallStatsHUDManager.instance.updateLevelLabel ();

		m_livesRemaining = 3;
		BallStatsHUDManager.instance.updateTimeMeter (1f);
	}

	public void cancelIntro()
	{
		//	NOTE: stops the Hardcoded sound intro.
		m_minigameSoundManager.StopSFXSource ();

		//	NOTE: skip tutorial prompts by starting the checkTutorialWinCondition upon skipping the tutorial sound clips.
		if (currentMinigame == Minigames.TrainingRemote1) {
			// Restarts tutorial polling right away, with a period of Time.deltaTime as read now.
			CancelInvoke ("checkTutorialWinCondition");
			InvokeRepeating ("checkTutorialWinCondition", 0f, Time.deltaTime);
		}

		// The pending delayed calls are cancelled before running them directly, so showUI and
		// startGame do not run a second time.
		CancelInvoke ("showUI");
		CancelInvoke ("startGame");
		showUI ();
		startGame ();
	}
}
