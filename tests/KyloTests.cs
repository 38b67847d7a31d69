using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The two extra challenges, reached from the game screen's ring menu by swiping back past its end.
public class KyloTests
{
	static void Open(int p_swipes)
	{
		TestGame.Start("GameScreen");
		TestGame.Do("signal 0", "attention 50", "wait 2");
		for (int l_i = 0; l_i < p_swipes; l_i++) TestGame.Do("swipe right");
		TestGame.Do("tap");
	}

	static string Completion() { return Object.FindObjectOfType<EndOfGameController>().m_completion.text; }

	[Fact]
	public void KyloRenLostWithoutFocusThenRetriedAndWon()
	{
		Open(2);
		// After the 19 s intro, a focus over the pull threshold frees the saber; then low focus
		// lets Kylo Ren pull it to his end.
		TestGame.Do("wait 30");
		// The intro cross-faded the wind into the second loop.
		Assert.True(SoundManager.instance.m_alternateSources[4].volume > 0);
		TestGame.Do("attention 20", "wait 40");
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(TextLocalization.Get("GAME_CHALLENGEFAILED"), Completion());
		Assert.False(GameData.instance.GetExtraChallengesArray()[1]);

		TestGame.Do("tap", "attention 50", "wait 30", "attention 85", "wait 120");
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(TextLocalization.Get("GAME_CHALLENGECOMPLETE"), Completion());
		Assert.True(GameData.instance.GetExtraChallengesArray()[1]);
		TestGame.Do("tap", "wait 3");
		Assert.Null(GameObject.Find("KyloRen-Container"));
		Assert.True(MainScreenController.Instance.m_bInMenu);
		Assert.Empty(Engine.Errors);
	}

	// The bar shows the current pull threshold (50 at first, rising 4 each 20 s): focus held
	// above it, though under the hardest threshold of 70, pulls the saber free and wins.
	[Fact]
	public void KyloRenWonWithFocusAboveTheShownThreshold()
	{
		Open(2);
		TestGame.Do("wait 30", "attention 63", "wait 60");
		Assert.True(MainScreenController.Instance.IsEndOfGame());
		Assert.Equal(TextLocalization.Get("GAME_CHALLENGECOMPLETE"), Completion());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BB8LoadsAndExits()
	{
		Open(3);
		TestGame.Do("wait 5");
		BB8PlatformerController l_bb8 = Object.FindObjectOfType<BB8PlatformerController>();
		Assert.Equal("BB8-Container", l_bb8.transform.parent.name);
		// Entering the droid's animator states runs their sound hooks.
		string[] l_clips = { "MoveToBreak_1", "Cheer_1", "HeadSpin_1" };
		string[] l_states = { "Entrance", "Cheer", "Startled" };
		for (int l_i = 0; l_i < 3; l_i++)
		{
			l_bb8.GetComponent<Animator>().Play(l_states[l_i]);
			Assert.Equal(l_clips[l_i], SoundManager.instance.m_alternateSources[0].clip.name);
		}
		TestGame.Do("press MainScreenController.SwitchToMainScreen", "wait 3");
		Assert.Null(GameObject.Find("BB8-Container"));
		Assert.True(MainScreenController.Instance.m_bInMenu);
		Assert.Equal(Minigames.BB8, GameData.instance.currentMinigame);
		Assert.Empty(Engine.Errors);
	}
}
