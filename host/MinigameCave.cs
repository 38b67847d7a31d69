using UnityEngine;
using UnityEngine.StandIn;

// The crystal cave: the manager with its fork and end cave prefabs, and the player with the camera
// holder that the headset rig hangs under. Pieces are joined entrance to exit by CaveManager; the
// player walks their Waypoints (Move).
public static partial class Scenes {
	static void RegisterMinigameCave() {
		Engine.RegisterPrefab("Minigames/CrystalCave", CrystalCavePrefab);
	}

	static GameObject CrystalCavePrefab() {
		CaveManager l_cm = Add<CaveManager>("CrystalCave", null);
		Make("Cave Light", l_cm.transform, typeof(Light));
		l_cm.m_emissiveColor = Color.white;
		l_cm.m_emissiveTo = l_cm.m_emissiveTime = 2f;
		// The first fork is a straight corridor: only its left exit is walked.
		l_cm.m_initialForkPrefab = CaveFork("Initial Fork", new Vector3(0, 0, 1), new Vector3(0, 0, 1));
		l_cm.m_forkPrefabs = new GameObject[5];
		for (int l_i = 0; l_i < 5; l_i++)
			l_cm.m_forkPrefabs[l_i] = CaveFork("Fork " + l_i, new Vector3(-1, 0, 1).normalized, new Vector3(1, 0, 1).normalized);
		l_cm.m_cavePrefabs = new[] { EndCave() };

		CavePlayerController l_player = Add<CavePlayerController>("Player", l_cm.transform, typeof(Move));
		CameraController l_cam = Add<CameraController>("CameraHolder", l_player.transform, typeof(RootCameraHolderController));
		l_cam.transform.localPosition = new Vector3(0, 2, 0);
		Transform l_bob = Make("BobPivot", l_player.transform).transform;
		Set(l_cam.GetComponent<RootCameraHolderController>(), "m_tBobPivot", l_bob, "m_tLookPivot", Make("LookPivot", l_bob).transform);
		l_player.m_move = l_player.GetComponent<Move>();
		l_player.m_cameraController = l_cam;
		Set(l_player, "m_forceEffectRight", Add<ParticleSystem>("Force Right", l_player.transform),
			"m_forceEffectLeft", Add<ParticleSystem>("Force Left", l_player.transform));
		return l_cm.gameObject;
	}

	// A fork: "Entrance"/"Joint" 10 behind its centre, exits 10 ahead along the given headings, each
	// with "Fog", "Joint", "Side" (right of the heading) and the Waypoint centre -> joint.
	static GameObject CaveFork(string p_name, Vector3 p_left, Vector3 p_right) {
		Fork l_fork = Add<Fork>(p_name, null);
		Set(l_fork, "m_crystalRenderers", new Renderer[] { Add<MeshRenderer>("Crystal", l_fork.transform) });
		Make("Joint", Make("Entrance", l_fork.transform).transform).transform.localPosition = new Vector3(0, 0, -10);
		foreach (string l_side in new[] { "Left", "Right" }) {
			Vector3 l_dir = l_side == "Left" ? p_left : p_right;
			Waypoint l_exit = Add<Waypoint>(l_side + " Exit", l_fork.transform);
			Make("Fog", l_exit.transform, typeof(ParticleSystem));
			Transform l_joint = Make("Joint", l_exit.transform).transform;
			l_joint.localPosition = l_dir * 10;
			Make("Side", l_exit.transform).transform.localPosition = l_dir * 10 + new Vector3(l_dir.z, 0, -l_dir.x);
			Set(l_exit, "m_points", new[] { l_fork.transform, l_joint });
			Set(l_fork, "m_" + l_side.ToLower() + "HoloMeshes", new[] { Make(l_side + " Wall", l_exit.transform, typeof(MeshRenderer)).transform });
		}
		return l_fork.gameObject;
	}

	// The end cave: the player walks in to "Stop"; three crystals stand 80-90 ahead (the chosen one
	// is drawn to 60 short of the player), each with "Point light", "CoreEffect" and "HoveringPoint".
	static GameObject EndCave() {
		CrystalCave l_cave = Add<CrystalCave>("End Cave", null, typeof(Waypoint));
		Make("Joint", Make("Entrance", l_cave.transform).transform).transform.localPosition = new Vector3(0, 0, -10);
		Transform l_stop = Make("Stop", l_cave.transform).transform;
		l_stop.localPosition = new Vector3(0, 0, 10);
		Set(l_cave.GetComponent<Waypoint>(), "m_points", new[] { l_stop });
		l_cave.m_targetPoint = Make("TargetPoint", l_cave.transform).transform;
		Set(l_cave, "m_blockersMatRef", new Material((Shader)null), "m_blockers", new Renderer[] { Add<MeshRenderer>("Blocker", l_cave.transform) },
			"m_crystalRenderers", new Renderer[0]);
		Transform l_crystals = Make("Crystals", l_cave.transform).transform;
		for (int l_i = 0; l_i < 3; l_i++) {
			Crystal l_cr = Add<Crystal>("Crystal " + l_i, l_crystals);
			l_cr.transform.localPosition = new Vector3((l_i - 1) * 20, 10, 90 + (l_i == 1 ? 5 : 0));
			l_cr.m_crystalModelIndex = l_i;
			Make("Mesh", l_cr.transform, typeof(MeshRenderer));
			Make("Point light", l_cr.transform, typeof(Light));
			Make("CoreEffect", l_cr.transform, typeof(ParticleSystem));
			Make("HoveringPoint", l_cr.transform).transform.localPosition = new Vector3(0, 5, 0);
		}
		return l_cave.gameObject;
	}
}
