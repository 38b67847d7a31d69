using System;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

// Training remote 1-4: one prefab for the four stages. World units: the ball sits at x 0, z -37 and
// moves in y between its ground (-6.5) and top (-1.5); rings and obstacles cross it along x (from
// x +-10) or z (from -30), at the heights their scripts pick (-6 to -2).
public static partial class Scenes {
	const float TrBallZ = -37f;

	static void RegisterMinigameTr() {
		Engine.RegisterPrefab("Minigames/TrainingRemote", BuildTrainingRemote);
	}

	static GameObject BuildTrainingRemote() {
		BallMinigameManager l_game = Add<BallMinigameManager>("TrainingRemote", null);
		Transform l_root = l_game.transform;

		// The ball: a trigger sphere tagged as the rings and obstacles expect; its model bobs and turns.
		BallController l_ball = Add<BallController>("TrainingBall", l_root, typeof(SphereCollider));
		l_ball.gameObject.tag = "TrainingBall";
		l_ball.GetComponent<SphereCollider>().isTrigger = true;
		l_ball.transform.position = new Vector3(0, -6.5f, TrBallZ);
		Make("Model", l_ball.transform, typeof(MeshRenderer), typeof(BallModelController), typeof(TrainingRemoteMove));

		// Rings: a trigger sphere is the hole (HoloRing: a pass), two trigger boxes are the rim above
		// and below it (HoloRingCollide: a miss). HoloRing scales y by difficulty from TR3 on (up to 5.7: a
		// hole of 0.08 stays clear of a ball resting on the ground).
		HoloRingManager l_rings = Add<HoloRingManager>("HoloRings", l_root);
		TrRing("HoloRingVertical", l_rings.transform, new Vector3(0, -4.5f, TrBallZ), "m_isVertical", 1.5f, Vector3.zero);
		TrRing("HoloRingHorizontal", l_rings.transform, new Vector3(10, -4.5f, TrBallZ), "m_isHorizontal", 0.08f, new Vector3(0.2f, 0.2f, 1));
		TrRing("HoloRingZ", l_rings.transform, new Vector3(0, -4.5f, -30), "m_isForward", 0.08f, new Vector3(1, 0.2f, 0.2f));

		// Obstacles: one of each type; each picks its own side, height, size and speed.
		ObstacleManager l_obstacles = Add<ObstacleManager>("Obstacles", l_root);
		Type l_typeEnum = typeof(Obstacle).GetField("m_obstacleType", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).FieldType;
		foreach (string l_type in Enum.GetNames(l_typeEnum)) {
			Obstacle l_obs = Add<Obstacle>(l_type, l_obstacles.transform, typeof(Rigidbody), typeof(BoxCollider));
			l_obs.transform.position = new Vector3(10, -4, TrBallZ);
			l_obs.GetComponent<Rigidbody>().useGravity = false;
			Set(l_obs, "m_obstacleType", Enum.Parse(l_typeEnum, l_type));
			Make("Model", l_obs.transform, typeof(MeshRenderer));
			Make("Particles", l_obs.transform, typeof(ParticleSystem));
		}

		BallScoreTicker l_ticker = Add<BallScoreTicker>("ScoreTicker", l_root);
		l_ticker.transform.position = new Vector3(0, 0, TrBallZ);
		Label("", l_ticker.transform, "Score");

		Set(l_game, "m_ballController", l_ball, "m_obstacleManager", l_obstacles, "m_holoRingManager", l_rings,
			"m_minigameSoundManager", Sound(l_root, 26), "m_scoreTicker", l_ticker);
		return l_game.gameObject;
	}

	static void TrRing(string p_name, Transform p_parent, Vector3 p_pos, string p_kind, float p_radius, Vector3 p_rim) {
		HoloRing l_ring = Add<HoloRing>(p_name, p_parent, typeof(Rigidbody), typeof(SphereCollider));
		l_ring.transform.position = p_pos;
		Set(l_ring, p_kind, true);
		l_ring.GetComponent<Rigidbody>().useGravity = false;
		SphereCollider l_hole = l_ring.GetComponent<SphereCollider>();
		l_hole.isTrigger = true;
		l_hole.radius = p_radius;
		GameObject l_model = Make("Model", l_ring.transform, typeof(HoloRingModelEffect), typeof(HoloRingStartRot));
		Set(l_model.GetComponent<HoloRingModelEffect>(), "m_ringSegments", new[] {
			Make("Segment 0", l_model.transform, typeof(MeshRenderer)).transform,
			Make("Segment 1", l_model.transform, typeof(MeshRenderer)).transform,
			Make("Segment 2", l_model.transform, typeof(MeshRenderer)).transform });
		if (p_rim == Vector3.zero) return;
		foreach (float l_side in new[] { 1f, -1f }) {
			BoxCollider l_rim = Add<BoxCollider>(l_side > 0 ? "RimTop" : "RimBottom", l_ring.transform, typeof(HoloRingCollide));
			l_rim.isTrigger = true;
			l_rim.size = p_rim;
			l_rim.transform.localPosition = new Vector3(0, 0.35f * l_side, 0);
		}
	}
}
