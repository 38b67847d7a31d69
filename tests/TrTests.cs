using System;
using UnityEngine;
using Xunit;

// Training remote 1-4, each started from the game screen's menu by a new user and driven by
// attention readings: a poor run and a good run, then what the game recorded.
public class TrTests
{
	// A new user (profile 1, saved to a file) on the game screen, headset on and streaming.
	static void NewUser()
	{
		TestGame.Start("GameScreen");
		GameData.instance.SetPlayerProfile(1);
		GameData.instance.SetPlayerName("Ann");
		UnityThinkGear.StartStream();
		TestGame.Do("signal 0", "attention 30", "wait 3");
	}

	static PlayerData Saved()
	{
		PlayerData l_saved = new PlayerData(1);
		l_saved.LoadFromFile();
		return l_saved;
	}

	// The attention that holds the ball at height p_y (it rests on the ground up to 20).
	static int For(float p_y)
	{
		BallController l_ball = BallController.instance;
		return Mathf.Clamp((int)(20 + 80 * (p_y - l_ball.minimumYPos) / (l_ball.maximumYPos - l_ball.minimumYPos)), 0, 100);
	}

	// A player who watches the field: clear of a moving obstacle, else through the ring in play.
	static int Watch()
	{
		foreach (Obstacle l_obs in UnityEngine.Object.FindObjectsOfType<Obstacle>())
			if (l_obs.GetComponent<Rigidbody>().velocity != Vector3.zero)
				return For(l_obs.GetPosition().y > -4.25f ? l_obs.GetPosition().y - 2.2f : l_obs.GetPosition().y + 2.5f);
		foreach (HoloRing l_ring in UnityEngine.Object.FindObjectsOfType<HoloRing>())
			if (l_ring.isActive)	// the vertical ring's hole is on the far side of it from where the ball was
				return For(l_ring.transform.position.y + Math.Sign(l_ring.GetComponent<SphereCollider>().center.y));
		return 45;
	}

	static void Play(int p_seconds, Func<int> p_attention)
	{
		for (int i = 0; i < p_seconds && Time.timeScale > 0; i++)
			TestGame.Do("attention " + p_attention(), "wait 1");
		Assert.Empty(UnityEngine.StandIn.Engine.Errors);
	}

	[Fact]
	public void Tr1_RaiseThenLowerTheBallWinsTheTutorial()
	{
		NewUser();
		TestGame.Do("tap", "wait 6");	// the menu starts on the tutorial's entry
		Assert.Equal(Minigames.TrainingRemote1, GameData.instance.currentMinigame);

		Play(40, () => 50);	// half-hearted: the ball never gets near the top
		Assert.Equal(Minigames.None, GameData.instance.GetCurrentProgress());

		Play(10, () => 95);
		Play(30, () => 5);
		Assert.Equal((int)Minigames.TrainingRemote1, Saved().progress);
		Assert.Equal(1, GameData.instance.GetWinCount((int)Minigames.TrainingRemote1));
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(Minigames.TrainingRemote2, GameData.instance.currentMinigame);
	}

	[Fact]
	public void Tr2_RingsPassedReachTheGoal()
	{
		NewUser();
		TestGame.Do("press CallbacksManagerMainScreen.ActTrainingRemote2", "wait 6");

		Play(60, () => 25);	// the ball stays below every ring
		Assert.Equal(0, BallMinigameManager.instance.passScore);
		Assert.Equal(Minigames.None, GameData.instance.GetCurrentProgress());

		Play(120, Watch);
		Assert.True(BallMinigameManager.instance.passScore >= Constants.TR2_GOAL_COUNT[0]);
		Assert.Equal((int)Minigames.TrainingRemote2, Saved().progress);
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(Minigames.TrainingRemote3, GameData.instance.currentMinigame);
		Assert.Equal(1, GameData.instance.GetWinCountForDifficulty(Minigames.TrainingRemote2, DifficultySetting.Padawan));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Tr3_SurvivingTheTimeWinsAndLeadsToTheCave(bool p_good)
	{
		NewUser();
		TestGame.Do("press CallbacksManagerMainScreen.ActTrainingRemote3", "wait 6");
		// Padawan: 21 s of intro, then 2 minutes; a ball left on the ground is hit by low obstacles.
		Play(160, p_good ? (Func<int>)Watch : () => 10);
		BallMinigameManager l_game = BallMinigameManager.instance;
		if (p_good)
			Assert.True(l_game.passScore >= 100);
		else
			Assert.True(l_game.livesRemaining < 3);
		Assert.Equal((int)Minigames.TrainingRemote4, Saved().progress);	// TR3 also opens TR4
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(Minigames.CrystalCave, GameData.instance.currentMinigame);
	}

	[Fact]
	public void Tr4_GameOverSavesABetterScoreAndRestarts()
	{
		NewUser();
		TestGame.Do("press CallbacksManagerMainScreen.ActTrainingRemote4", "wait 3");
		Play(90, Watch);
		int l_best = BallMinigameManager.instance.passScore;
		Assert.True(l_best > 0);

		// Three misses end the game: the score is kept as the best, and a new game starts.
		for (int i = 0; i < 400 && GameData.instance.GetWinCount((int)Minigames.TrainingRemote4) == 0; i++)
			Play(1, () => 10);
		Assert.True(Saved().ballScore >= l_best);
		l_best = Saved().ballScore;
		TestGame.Do("wait 6");
		Assert.Equal(0, BallMinigameManager.instance.passScore);
		Assert.Equal(3, BallMinigameManager.instance.livesRemaining);

		// A poorer second game leaves the best score alone; each game over counts once.
		for (int i = 0; i < 400 && GameData.instance.GetWinCount((int)Minigames.TrainingRemote4) == 1; i++)
			Play(1, () => 10);
		Assert.Equal(2, GameData.instance.GetWinCount((int)Minigames.TrainingRemote4));
		Assert.Equal(l_best, Saved().ballScore);
	}

	// A torus crossing the field bobs about ±0.15 around the height it started at.
	[Fact]
	public void Tr4_TorusBobsAroundItsHeightAsItCrosses()
	{
		NewUser();
		TestGame.Do("press CallbacksManagerMainScreen.ActTrainingRemote4", "wait 6");
		Obstacle l_torus = GameObject.Find("Torus").GetComponent<Obstacle>();
		float l_min = float.MaxValue, l_max = float.MinValue;
		int l_moving = 0;
		for (int i = 0; i < 3000 && (l_moving == 0 || l_torus.GetComponent<Rigidbody>().velocity != Vector3.zero); i++)
		{
			TestGame.Do("attention " + Watch(), "wait 0.1");
			if (l_torus.GetComponent<Rigidbody>().velocity == Vector3.zero) continue;
			l_moving++;
			l_min = Math.Min(l_min, l_torus.GetPosition().y);
			l_max = Math.Max(l_max, l_torus.GetPosition().y);
		}
		Assert.True(l_moving > 30);
		Assert.InRange(l_max - l_min, 0f, 0.31f);
	}

	[Fact]
	public void Tr1_QuitSavesItPlayedSoATapSkipsTheIntroAfterARestart()
	{
		TestGame.Start("GameScreen");
		TestGame.Do("signal 0", "attention 30", "wait 3", "tap", "wait 30", "quit");
		TestGame.Start("GameScreen", true);
		TestGame.Do("signal 0", "attention 30", "wait 3", "tap", "wait 6", "tap");
		Assert.False(BallMinigameManager.instance.bIsIntroPlaying);
	}
}
