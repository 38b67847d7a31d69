using UnityEngine;
using UnityEngine.StandIn;

// The Kylo Ren and BB8 minigames (MainScreenController.LoadKyloRen / LoadBB8).
public static partial class Scenes {
	static void RegisterMinigameKylo() {
		Engine.RegisterPrefab("Minigames/KyloRen", BuildKyloRen);
		Engine.RegisterPrefab("Minigames/BB8", BuildBB8);
	}

	// The saber lies on the ground between the player (-z) and Kylo Ren (+z); in mid-air its local
	// z is the tug position (win at -80, lose at +80).
	static GameObject BuildKyloRen() {
		KyloRenGameController l_game = Add<KyloRenGameController>("KyloRen", null);
		Transform l_t = l_game.transform;
		GameObject l_trees = Make("Trees", l_t);
		Make("Tree", l_trees.transform, typeof(MeshRenderer));

		Transform l_kylo = Make("Kylo Ren", l_t, typeof(Animator), typeof(AnimatorController)).transform;
		l_kylo.localPosition = new Vector3(0, 0, 110);
		Transform l_kyloSaber = Make("Kylo Lightsaber", l_kylo).transform;
		ParticlesLightsaber[] l_kyloBlades = Many<ParticlesLightsaber>(3, "Blade", l_kyloSaber);
		Transform l_hand = Make("Hand", l_kylo).transform;
		l_hand.localPosition = new Vector3(0.5f, 1.5f, -1);

		Transform l_saber = Make("Lightsaber", l_t).transform;
		l_saber.localPosition = new Vector3(0, -2, 0);
		Transform l_zPivot1 = Make("ZPivot1", l_saber).transform;
		Transform l_rotPivot2 = Make("RotPivot2", l_zPivot1).transform;
		Transform l_rotPivot1 = Make("RotPivot1", l_rotPivot2).transform;
		Transform l_zPivot2 = Make("ZPivot2", l_rotPivot1).transform;
		ParticlesLightsaber l_blade = Add<ParticlesLightsaber>("Blade", l_zPivot2);
		ParticleSystem l_glow = Add<ParticleSystem>("Glow", l_zPivot2);

		Transform l_leftBlocker = Make("Left Camera Blocker", l_t, typeof(SpriteRenderer)).transform;
		Transform l_rightBlocker = Make("Right Camera Blocker", l_t, typeof(SpriteRenderer)).transform;
		KyloRenSnowController l_snow = Add<KyloRenSnowController>("Snow", l_t, typeof(ParticleSystem));

		Set(l_game, "m_goTreeRoot", l_trees, "m_tKyloRenRoot", l_kylo, "m_tEnemy", l_kylo, "m_tGoalEnemy", l_hand,
			"m_tLightsaber", l_saber, "m_tLightsaberZPivot1", l_zPivot1, "m_tLightsaberZPivot2", l_zPivot2,
			"m_tLightsaberRotPivot1", l_rotPivot1, "m_tLightsaberRotPivot2", l_rotPivot2,
			"m_tMidAirTarget", KyloPoint("MidAirTarget", l_t, 0, 5, 0), "m_tGoalPlayer", KyloPoint("GoalPlayer", l_t, 0, 3, -105),
			"m_tGoalPlayer2", KyloPoint("GoalPlayer2", l_t, 0.3f, 2.5f, -107),
			"m_tWinOutroRootCameraPos", KyloPoint("WinOutroCamera", l_t, 0, 3, -120),
			"m_tLoseOutroRootCameraPos", KyloPoint("LoseOutroCamera", l_t, 0, 8, 60),
			"m_particlesKyloRenLightsaber", l_kyloBlades, "m_particlesLightsaber", l_blade,
			"m_animController", l_kylo.GetComponent<AnimatorController>(),
			// The winds play on the game screen SoundManager's alternate sources 3 and 4.
			"m_wind1AudioSource", SoundManager.instance.m_alternateSources[3], "m_wind2AudioSource", SoundManager.instance.m_alternateSources[4],
			"m_tLeftCameraBlocker", l_leftBlocker, "m_tRightCameraBlocker", l_rightBlocker,
			"m_glow", l_glow, "m_snowController", l_snow,
			// Kylo Ren's pulls: the code's (3, 20) and factor 2 overpower a steady focus, so it could never win.
			"m_posLerpRange", new FloatPair(7, 20), "m_randomPullFactor", 1f,
			// The idle sway: one slow swing out and back each way.
			"m_idleCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1), new Keyframe(0.75f, -1), new Keyframe(1, 0)));
		return l_game.gameObject;
	}

	static Transform KyloPoint(string p_name, Transform p_parent, float p_x, float p_y, float p_z) {
		Transform l_t = Make(p_name, p_parent).transform;
		l_t.localPosition = new Vector3(p_x, p_y, p_z);
		return l_t;
	}

	// BB8's body with the animator states whose entry plays a droid sound.
	static GameObject BuildBB8() {
		BB8PlatformerController l_bb8 = Add<BB8PlatformerController>("BB8", null, typeof(Rigidbody), typeof(Animator));
		Transform l_pivot = Make("Pivot", l_bb8.transform).transform;
		Transform l_model = Make("Model", l_pivot).transform;
		Set(l_bb8, "m_tPivot", l_pivot, "m_tBB8ModelParent", l_pivot, "m_tBB8Model", l_model, "m_tHead", Make("Head", l_model).transform,
			"m_tFlap1", Make("Flap1", l_model).transform, "m_tFlap2", Make("Flap2", l_model).transform);
		l_bb8.GetComponent<Rigidbody>().isKinematic = true;
		Animator l_anim = l_bb8.GetComponent<Animator>();
		l_anim.defaultState = "Entrance";
		l_anim.AddStateBehaviour("Entrance", new BB8Entrance());
		l_anim.AddStateBehaviour("Cheer", new BB8Cheer());
		l_anim.AddStateBehaviour("Startled", new BB8Startled());
		return l_bb8.gameObject;
	}
}
