using UnityEngine;
using UnityEngine.StandIn;

// The lightsaber parts carrousel and the lightsaber assembly. Their parts come from the GameData
// prefab (m_part1..4Prefabs, m_insidePrefab, m_crystalPrefabs).
public static partial class Scenes {
	static void RegisterMinigameSaber() {
		Engine.RegisterPrefab("Minigames/LightsaberParts", LightsaberPartsPrefab);
		Engine.RegisterPrefab("Minigames/LightsaberAssembly", LightsaberAssemblyPrefab);
	}

	// Four rows 1.5 apart; parts 4 and 5 of each row are the upgrades.
	static GameObject LightsaberPartsPrefab() {
		LightsaberPartsManager l_pm = Add<LightsaberPartsManager>("LightsaberParts", null);
		l_pm.m_rowOffset = new[] { 0f, 1.5f, 1.5f, 1.5f };
		l_pm.m_indexLightsabersUpgrade = new[] { 4, 5 };
		l_pm.m_minigameAudioManager = Sound(l_pm.transform, 8);
		Make("MiddlePos", l_pm.transform);
		return l_pm.gameObject;
	}

	// The SoundManager sits on the assembly itself; its child 0 holds the six lift points, then
	// the six targets (parts 0-5: handle, switch, inside, crystal, top, cap along X).
	static GameObject LightsaberAssemblyPrefab() {
		GameObject l_root = Sound(null, 4).gameObject;
		l_root.name = "LightsaberAssembly";
		Transform l_points = Make("Positions", l_root.transform).transform;
		float[] l_x = { -3f, -1.5f, 0f, 0f, 1.5f, 3f };
		for (int l_i = 0; l_i < 6; l_i++)
			Make("Lift " + l_i, l_points).transform.localPosition = new Vector3(2f * l_i - 5f, 0f, 1f);
		for (int l_i = 0; l_i < 6; l_i++)
			Make("Target " + l_i, l_points).transform.localPosition = new Vector3(l_x[l_i], -3f, 0f);
		ParticlesLightsaber l_blade = Add<ParticlesLightsaber>("Blade", l_root.transform, typeof(ParticleEmitter), typeof(ParticleRenderer));
		Set(l_blade, "m_emitter", l_blade.GetComponent<ParticleEmitter>(), "m_renderer", l_blade.GetComponent<ParticleRenderer>());
		Material[] l_diffuse = new Material[6];
		for (int l_i = 0; l_i < 6; l_i++)
			l_diffuse[l_i] = new Material { name = "Part diffuse " + l_i };
		Set(l_root.AddComponent<LightSaberAssembly>(), "m_particlesLightsaber", l_blade, "m_lightsaberPartsDiffuse", l_diffuse);
		l_root.AddComponent<LightSaberAssemblyStat>();
		Set(l_root.AddComponent<LightsaberEffectsTrigger>(), "m_clashParticles", Add<ParticleSystem>("ClashParticles", l_root.transform));
		return l_root;
	}
}
