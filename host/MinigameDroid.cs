using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// The droid army and Dagobah minigames: what DroidArmyScreenLoader and DagobahScreenLoader load, and
// the three droids DroidController pools.
public static partial class Scenes {
	static void RegisterMinigameDroid() {
		Engine.RegisterPrefab("Minigames/DroidArmy", BuildDroidArmy);
		Engine.RegisterPrefab("Minigames/Dagobah", BuildDagobah);
		Engine.RegisterPrefab("DroidArmy/B1Droid", () => BuildDroid("B1Droid", DroidType.B1_DROID));
		Engine.RegisterPrefab("DroidArmy/B2Droid", () => BuildDroid("B2Droid", DroidType.B2_SUPER));
		Engine.RegisterPrefab("DroidArmy/Droideka", () => BuildDroid("Droideka", DroidType.DROIDEKA));
	}

	// Controller, player stats, its sounds (clips 0-45, six sources), three spawn points (the largest
	// wave) and the point the droids shoot at; the HUD with its health gauge.
	static GameObject BuildDroidArmy() {
		GameObject l_root = Make("DroidArmy", null, typeof(DroidMinigameController), typeof(DroidPlayerStats));
		SoundManager l_sound = Sound(l_root.transform, 46);
		Kids(l_sound, "m_alternateSources", 6);
		l_root.GetComponent<DroidMinigameController>().m_minigameSoundManager = l_sound;
		Transform l_army = Make("DroidController", l_root.transform, typeof(DroidController)).transform;
		for (int l_i = 0; l_i < 3; l_i++)
			Add<DroidSpawnPoint>("SpawnPoint " + l_i, l_army).transform.localPosition = new Vector3((l_i - 1) * 4f, 0f, 20f);
		Make("PlayerTarget", l_army).transform.localPosition = new Vector3(0f, 1.5f, 0f);
		GameObject l_hud = Make("DroidArmyHUD", l_root.transform, typeof(Canvas), typeof(DroidArmyHUDController));
		Add<Image>("HealthGauge", l_hud.transform);
		return l_root;
	}

	// A droid: body, blaster shot and muzzle, force meter, particles, ragdoll; a droideka's shield.
	static GameObject BuildDroid(string p_name, DroidType p_type) {
		GameObject l_go = Make(p_name, null, typeof(Animator), typeof(Rigidbody), typeof(Droid));
		l_go.GetComponent<Rigidbody>().isKinematic = true;
		Droid l_droid = l_go.GetComponent<Droid>();
		GameObject l_shot = Make("BlasterProjectile", l_go.transform, typeof(MeshRenderer));
		l_shot.tag = "BlasterProjectile";
		l_droid.blasterProjectile = l_shot.transform;
		l_droid.blasterPoint = Make("BlasterPoint", l_go.transform).transform;
		l_droid.blasterPoint.localPosition = new Vector3(0f, 1.2f, -0.5f);
		GameObject l_meter = Make("ForcePushMeter", l_go.transform, typeof(ForceMeterPositioner));
		Set(l_meter.GetComponent<ForceMeterPositioner>(), "m_droid", l_droid);
		DroidRagdoll l_ragdoll = Add<DroidRagdoll>("Ragdoll", l_go.transform);
		Make("Spine", l_ragdoll.transform, typeof(Rigidbody), typeof(CharacterJoint)).GetComponent<Rigidbody>().isKinematic = true;
		l_ragdoll.blasterRigidbody = Add<Rigidbody>("Blaster", l_ragdoll.transform);
		l_ragdoll.blasterRigidbody.isKinematic = true;
		Set(l_droid, "m_droidType", p_type, "droidMainBodyRenderer", Add<MeshRenderer>("Body", l_go.transform),
			"m_forcePushMeter", l_meter, "m_forcePushMeterFrame", Make("ForcePushMeterFrame", l_go.transform), "m_ragdoll", l_ragdoll);
		Kids(l_droid, "m_blasterHitParticles", "m_forcePushParticles", "m_muzzleFireParticles");
		if (p_type == DroidType.DROIDEKA) {
			GameObject l_shield = Make("droidekaShield", l_go.transform, typeof(MeshRenderer));
			l_shield.tag = "DroidekaShield";
			Set(l_go.AddComponent<DroidekaShield>(), "m_droidekaShield", l_shield);
		}
		return l_go;
	}

	// The X-wing in the swamp (its model child, held at the top for 5 s to win), its sounds and the
	// water particles.
	static GameObject BuildDagobah() {
		GameObject l_root = Make("Dagobah", null);
		XWingController l_xwing = Add<XWingController>("XWing", l_root.transform);
		l_xwing.transform.localPosition = new Vector3(0f, -12f, 20f);
		Make("XWingModel", l_xwing.transform, typeof(MeshRenderer));
		l_xwing.m_winTimeMark = 5f;
		l_xwing.m_minigameSoundManager = Sound(l_root.transform, 6);
		Kids(l_xwing, "m_renderers", 1);
		l_xwing.dagobahParticleHandler = Add<DagobahParticleHandler>("WaterParticles", l_root.transform);
		Kids(l_xwing.dagobahParticleHandler, "splashUpParticles", 1, "splashDownParticles", "streamParticles", 1,
			"streamMidParticles", 1, "streamEndParticles", 1, "dripParticles", 1);
		return l_root;
	}
}
