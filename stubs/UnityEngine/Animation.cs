// Stand-in for the Unity engine: an Animator that only tracks the current state name, to enter its behaviours; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo { }

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, string> m_states = new Dictionary<int, string>();
		readonly Dictionary<string, List<StateMachineBehaviour>> m_behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
		public float speed = 1f;
		// Host API (not Unity's): the controller's entry state, entered when the animator is enabled.
		public string defaultState;

		protected internal override void OnStandInEnable()
		{
			if (defaultState != null) Play(defaultState, 0, 0f);
		}

		// Host API (not Unity's): behaviours entered with a state.
		public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
		{
			if (!m_behaviours.TryGetValue(stateName, out var l_list)) m_behaviours[stateName] = l_list = new List<StateMachineBehaviour>();
			l_list.Add(behaviour);
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (layer < 0) layer = 0;
			if (float.IsNegativeInfinity(normalizedTime) && m_states.TryGetValue(layer, out string l_state) && l_state == stateName) return;
			m_states[layer] = stateName;
			if (m_behaviours.TryGetValue(stateName, out var l_list))
				foreach (StateMachineBehaviour l_b in l_list.ToArray()) l_b.OnStateEnter(this, new AnimatorStateInfo(), layer);
		}

		// The state changes at once; the blend time is ignored.
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTime);
		}

		public void SetLayerWeight(int layerIndex, float weight) { }
	}
}
