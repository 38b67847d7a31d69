// Stand-in for the Unity engine: an Animator that only tracks the current state name and its time; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		internal string m_name;
		public float normalizedTime;
		public float length;
		// Unity accepts the state name or its full path ("Base Layer.Idle").
		public bool IsName(string name) { return m_name != null && (name == m_name || name.EndsWith("." + m_name)); }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	public class Animator : Behaviour
	{
		struct Layer { public string state; public float time, clock, weight; }

		float m_speed = 1f;
		readonly Dictionary<int, Layer> m_layers = new Dictionary<int, Layer>();
		readonly Dictionary<string, float> m_params = new Dictionary<string, float>();
		// Set by the host, standing in for the controller asset.
		readonly Dictionary<string, float> m_lengths = new Dictionary<string, float>();
		readonly Dictionary<string, List<StateMachineBehaviour>> m_behaviours = new Dictionary<string, List<StateMachineBehaviour>>();

		// Host API (not Unity's): state lengths in seconds (default 1) and behaviours entered with a state.
		public void SetStateLength(string stateName, float seconds) { m_lengths[stateName] = seconds; }
		public void AddStateBehaviour(string stateName, StateMachineBehaviour behaviour)
		{
			if (!m_behaviours.TryGetValue(stateName, out var l_list)) m_behaviours[stateName] = l_list = new List<StateMachineBehaviour>();
			l_list.Add(behaviour);
		}

		float Length(string state) { return state != null && m_lengths.TryGetValue(state, out float l_len) && l_len > 0f ? l_len : 1f; }

		Layer Get(int layer)
		{
			if (!m_layers.TryGetValue(layer, out Layer l_l)) l_l = new Layer { clock = Time.time, weight = layer == 0 ? 1f : 0f };
			if (isActiveAndEnabled) l_l.time += (Time.time - l_l.clock) * m_speed;
			l_l.clock = Time.time;
			m_layers[layer] = l_l;
			return l_l;
		}

		public float speed
		{
			get { return m_speed; }
			set { foreach (int l_i in new List<int>(m_layers.Keys)) Get(l_i); m_speed = value; }
		}

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			if (layer < 0) layer = 0;
			Layer l_l = Get(layer);
			if (float.IsNegativeInfinity(normalizedTime) && l_l.state == stateName) return;
			l_l.state = stateName;
			l_l.time = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * Length(stateName);
			m_layers[layer] = l_l;
			if (m_behaviours.TryGetValue(stateName, out var l_list))
				foreach (StateMachineBehaviour l_b in l_list.ToArray()) l_b.OnStateEnter(this, GetCurrentAnimatorStateInfo(layer), layer);
		}

		// The state changes at once; the blend time is ignored.
		public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTime);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Layer l_l = Get(layerIndex);
			float l_len = Length(l_l.state);
			return new AnimatorStateInfo { m_name = l_l.state, length = l_len, normalizedTime = l_l.time / l_len };
		}

		public void SetLayerWeight(int layerIndex, float weight) { Layer l_l = Get(layerIndex); l_l.weight = weight; m_layers[layerIndex] = l_l; }
		public float GetLayerWeight(int layerIndex) { return Get(layerIndex).weight; }

		float Param(string name) { return m_params.TryGetValue(name, out float l_v) ? l_v : 0f; }
		public void SetTrigger(string name) { m_params[name] = 1f; }
		public void ResetTrigger(string name) { m_params[name] = 0f; }
		public void SetBool(string name, bool value) { m_params[name] = value ? 1f : 0f; }
		public bool GetBool(string name) { return Param(name) != 0f; }
		public void SetFloat(string name, float value) { m_params[name] = value; }
		public float GetFloat(string name) { return Param(name); }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public int GetInteger(string name) { return (int)Param(name); }
	}
}
