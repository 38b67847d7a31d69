using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Value tweens keyed on a GameObject, run on scaled time by a hidden ticker. onUpdate gets the
/// eased value between from and to each frame; onComplete runs once the tween has ended.
/// Tweens on one key run side by side until they end or End or Remove stops them; the trailing
/// bool that some callers pass changes nothing.
/// </summary>
public static class TweenCustom
{
	class Tween
	{
		public GameObject m_key;
		public float m_from, m_to, m_duration, m_elapsed;
		public Action<float> m_onUpdate;
		public Func<float, float> m_ease;
		public Action m_onComplete;

		public void Apply(float p_t)
		{
			if (m_onUpdate != null)
				m_onUpdate(m_from + (m_to - m_from) * (m_ease != null ? m_ease(p_t) : p_t));
		}
	}

	class Ticker : MonoBehaviour
	{
		void Update() { Tick(Time.deltaTime); }
	}

	static List<Tween> s_tweens = new List<Tween>();
	static Ticker s_ticker;

	public static void Add(GameObject p_key, float p_from, float p_to, float p_duration, Action<float> p_onUpdate,
		Action p_onComplete = null, bool p_alongside = false)
	{
		Add(p_key, p_from, p_to, p_duration, p_onUpdate, null, p_onComplete, p_alongside);
	}

	public static void Add(GameObject p_key, float p_from, float p_to, float p_duration, Action<float> p_onUpdate,
		Func<float, float> p_ease, Action p_onComplete = null, bool p_alongside = false)
	{
		if (s_ticker == null)
		{
			// A fresh ticker means a fresh world (first use, or the engine was reset).
			s_tweens.Clear();
			GameObject l_go = new GameObject("TweenCustomTicker");
			l_go.hideFlags = HideFlags.HideAndDontSave;
			UnityEngine.Object.DontDestroyOnLoad(l_go);
			s_ticker = l_go.AddComponent<Ticker>();
		}

		Tween l_tween = new Tween();
		l_tween.m_key = p_key;
		l_tween.m_from = p_from;
		l_tween.m_to = p_to;
		l_tween.m_duration = p_duration;
		l_tween.m_onUpdate = p_onUpdate;
		l_tween.m_ease = p_ease;
		l_tween.m_onComplete = p_onComplete;
		s_tweens.Add(l_tween);
	}

	/// <summary>Finishes the key's tweens now: final value, then their onComplete.</summary>
	public static void End(GameObject p_key)
	{
		foreach (Tween l_tween in s_tweens.FindAll(l_t => l_t.m_key == p_key))
		{
			if (!s_tweens.Remove(l_tween))
				continue;
			l_tween.Apply(1f);
			if (l_tween.m_onComplete != null)
				l_tween.m_onComplete();
		}
	}

	/// <summary>Cancels the key's tweens without callbacks.</summary>
	public static void Remove(GameObject p_key)
	{
		s_tweens.RemoveAll(l_t => l_t.m_key == p_key);
	}

	static void Tick(float p_deltaTime)
	{
		foreach (Tween l_tween in s_tweens.ToArray())
		{
			if (!s_tweens.Contains(l_tween))
				continue;
			if (l_tween.m_key == null)
			{
				s_tweens.Remove(l_tween);
				continue;
			}
			l_tween.m_elapsed += p_deltaTime;
			float l_t = l_tween.m_duration > 0f ? Mathf.Clamp01(l_tween.m_elapsed / l_tween.m_duration) : 1f;
			l_tween.Apply(l_t);
			if (l_t >= 1f && s_tweens.Remove(l_tween) && l_tween.m_onComplete != null)
				l_tween.m_onComplete();
		}
	}
}
