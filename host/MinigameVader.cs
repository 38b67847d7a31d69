using UnityEngine;
using UnityEngine.StandIn;

// The Vader duel and the Emperor minigame, and the lightning segment their bolts are drawn with.
// Places: the player at the origin facing +z, Vader 50 ahead, the Emperor 30 ahead.
public static partial class Scenes {
	static void RegisterMinigameVader() {
		Engine.RegisterPrefab("Minigames/Vader", BuildVader);
		Engine.RegisterPrefab("Minigames/Emperor", BuildEmperor);
		Engine.RegisterPrefab("LightningQuadsLine", BuildLightningQuadsLine);
	}

	// A lightsaber blade: the particle blade with its emitter and renderer.
	static ParticlesLightsaber Blade(string p_name, Transform p_parent) {
		return Add<ParticlesLightsaber>(p_name, p_parent, typeof(ParticleEmitter), typeof(ParticleRenderer));
	}

	static T At<T>(T p_c, float p_x, float p_y, float p_z) where T : Component {
		p_c.transform.localPosition = new Vector3(p_x, p_y, p_z);
		return p_c;
	}

	static BlinkFlashEffect Blink(string p_name, Transform p_parent) {
		BlinkFlashEffect l_b = Add<BlinkFlashEffect>(p_name, p_parent, typeof(MeshRenderer));
		Set(l_b, "m_renderer", l_b.GetComponent<MeshRenderer>());
		return l_b;
	}

	// The game controller sits on the root so that its Start runs before Vader's and the player's.
	static GameObject BuildVader() {
		VaderGameController l_game = Add<VaderGameController>("VaderGame", null);
		// The duel's light, which the game sets back to full at its end (the game screen has none).
		Make("Directional Light", l_game.transform, typeof(Light));

		// Vader: a body the returned boxes hit, his hands where lifted boxes are held, his saber.
		VaderController l_vader = At(Add<VaderController>("Vader", l_game.transform, typeof(Animator), typeof(VaderAnimationController)), 0, 0, 50);
		l_vader.gameObject.AddComponent<BoxCollider>().size = new Vector3(6, 12, 8);
		Set(l_vader.GetComponent<VaderAnimationController>(), "m_animator", l_vader.GetComponent<Animator>());
		l_vader.m_tLeft = At(Make("LeftHand", l_vader.transform).transform, -5, 3, -5);
		l_vader.m_tRight = At(Make("RightHand", l_vader.transform).transform, 5, 3, -5);
		// Pulls a lifted box most of the way to its hand at each half-second pull.
		l_vader.m_forceStrength = 60;
		ParticlesLightsaber l_saber = Blade("VaderLightsaber", l_vader.transform);
		l_saber.gameObject.tag = "Lightsaber";
		l_saber.gameObject.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		l_saber.GetComponent<Rigidbody>().useGravity = false;
		l_vader.m_tLightSaber = l_saber.transform;
		l_vader.m_particlesLightsaber = l_saber;
		l_vader.m_vaderSaberLaunch = l_saber.gameObject.AddComponent<VaderSaberLaunch>();
		Set(l_vader, "m_animationController", l_vader.GetComponent<VaderAnimationController>(),
			"m_blinkFlashEffect", Blink("Body", l_vader.transform));
		Set(l_game, "m_lightsaber", l_saber);

		// The boxes he throws, resting on the floor on either side of him.
		At(Add<Floor>("Floor", l_game.transform, typeof(BoxCollider)), 0, -6, 30).GetComponent<BoxCollider>().size = new Vector3(400, 1, 400);
		Transform l_objects = Add<ObjectsController>("Objects", l_game.transform).transform;
		for (int l_i = 0; l_i < 4; l_i++) {
			ForceObject l_box = At(Add<ForceObject>("Box " + l_i, l_objects, typeof(Rigidbody), typeof(BoxCollider), typeof(MeshRenderer)),
				(l_i % 2 == 0 ? -1 : 1) * (9 + 2 * (l_i / 2)), -5, 44 - 3 * (l_i / 2));
			Set(l_box, "m_forceEffect", Add<ParticleSystem>("ForceEffect", l_box.transform));
		}

		// The player: the point boxes are thrown at, and the lightsaber lit for the duel.
		DefenderController l_player = Add<DefenderController>("Player", l_game.transform);
		l_player.m_tForcePosition = At(Make("ForcePosition", l_player.transform).transform, 0, 0, 5);
		l_player.m_tLightSaber = At(Make("PlayerLightsaber", l_player.transform, typeof(Xft.XWeaponTrail)).transform, -3, -4.3f, 20);
		l_player.m_lightsaberBlade = Blade("Blade", l_player.m_tLightSaber);
		Set(l_player, "m_weaponTrail", l_player.m_tLightSaber.GetComponent<Xft.XWeaponTrail>());
		l_player.m_tLightSaber.gameObject.SetActive(false);
		return l_game.gameObject;
	}

	static GameObject BuildEmperor() {
		EmperorMinigameController l_game = Add<EmperorMinigameController>("EmperorGame", null);

		EmperorController l_emperor = At(Add<EmperorController>("Emperor", l_game.transform, typeof(EmperorAnimation), typeof(Animator)), 0, 0, 30);
		Set(l_emperor.GetComponent<EmperorAnimation>(), "m_animator", l_emperor.GetComponent<Animator>());
		EmperorDefenderLightsaber l_defender = Add<EmperorDefenderLightsaber>("PlayerLightsaber", l_game.transform);
		ParticlesLightsaber l_blade = Blade("Blade", l_defender.transform);
		Set(l_defender, "m_blade", l_blade);
		Set(l_emperor, "m_defenderLightsaber", l_defender,
			"m_bodyBlinkFlashEffect", Blink("Body", l_emperor.transform),
			"m_faceBlinkFlashEffect", Blink("Face", l_emperor.transform),
			"m_smokeParticles", Add<ParticleSystem>("Smoke", l_emperor.transform));
		Set(l_game, "m_defender", l_defender, "m_emperor", l_emperor, "m_lightsaberBlade", l_blade);

		// The bolts: from his hands to the player, to the three blade poses, and back to him.
		LightningManager l_lm = Add<LightningManager>("Lightning", l_game.transform);
		Transform l_t = l_lm.transform;
		l_lm.m_tEmperor = l_emperor.transform;
		l_lm.m_defender = l_defender;
		l_lm.m_bakedSources = new[] { At(Make("HandLeft", l_t).transform, -1, 2, 29), At(Make("HandRight", l_t).transform, 1, 2, 29) };
		l_lm.m_starts = l_lm.m_bakedSources;
		l_lm.m_ends1 = l_lm.m_ends2 = new[] { At(Make("PlayerHit", l_t).transform, 0, 1, 0) };
		l_lm.m_bakedDeflectsA = new[] { At(Make("DeflectA0", l_t).transform, 9.5f, 2.9f, 0), At(Make("DeflectA1", l_t).transform, 10, 2.9f, 0.5f) };
		l_lm.m_bakedDeflectsB = new[] { At(Make("DeflectB0", l_t).transform, 8.5f, 2.6f, 1), At(Make("DeflectB1", l_t).transform, 9, 2.6f, 1.5f) };
		l_lm.m_bakedDeflectsC = new[] { At(Make("DeflectC0", l_t).transform, 9.7f, 2.6f, 1), At(Make("DeflectC1", l_t).transform, 10.2f, 2.6f, 1.5f) };
		l_lm.m_deflects = l_lm.m_bakedDeflectsReturn = new[] { At(Make("ReturnStart", l_t).transform, 8, 2.6f, 1.3f) };
		l_lm.m_emperorEnds = new[] { At(Make("EmperorHitLow", l_t).transform, 0, 0, 30), At(Make("EmperorHitHigh", l_t).transform, 0, 3, 30) };
		l_lm.m_lightnings = new LightningController[] { Add<ForceLightning>("ForceLightning", l_t, typeof(MeshFilter), typeof(MeshRenderer)) };
		l_lm.m_staticLightnings = new LightningController[0];
		l_lm.m_lightningSource = Add<ParticleSystem>("LightningSource", l_t);
		Set(l_lm, "m_lightning", Add<Lightning>("Bolts", l_t));
		return l_game.gameObject;
	}

	// One segment of a lightning line: a stretched middle and a cap at each end.
	static GameObject BuildLightningQuadsLine() {
		LightningQuadsLine l_line = Add<LightningQuadsLine>("LightningQuadsLine", null);
		Set(l_line, "m_segment", Make("Segment", l_line.transform, typeof(MeshRenderer)).transform,
			"m_rightCap", Make("RightCap", l_line.transform, typeof(MeshRenderer)).transform,
			"m_leftCap", Make("LeftCap", l_line.transform, typeof(MeshRenderer)).transform);
		return l_line.gameObject;
	}
}

// Stands in for the physics solver's contact with the floor, which the engine stand-in does not
// have: a body that touches the floor rests on its top instead of falling through.
public class Floor : MonoBehaviour {
	void OnCollisionEnter(Collision p_c) { OnCollisionStay(p_c); }

	void OnCollisionStay(Collision p_c) {
		Rigidbody l_rb = p_c.rigidbody;
		BoxCollider l_box = l_rb == null ? null : l_rb.GetComponent<BoxCollider>();
		if (l_box == null || l_rb.velocity.y > 0) return;
		Vector3 l_pos = l_rb.transform.position;
		l_pos.y = transform.position.y + 0.5f * GetComponent<BoxCollider>().size.y + 0.5f * l_box.size.y * l_rb.transform.lossyScale.y;
		l_rb.transform.position = l_pos;
		l_rb.velocity = new Vector3(l_rb.velocity.x, 0, l_rb.velocity.z);
	}
}
