// Stand-in for the headset maker's Unity plug-in and the headset: raises the readings of
// ThinkGearDevice once a second of real (unscaled) time while streaming, as the headset does.
using System;
using UnityEngine;

public class ThinkGearController : MonoBehaviour
{
	public event Action<int> UpdateRawdataEvent, UpdatePoorSignalEvent, UpdateAttentionEvent, UpdateMeditationEvent, UpdateBlinkEvent;
	public event Action<float> UpdateDeltaEvent, UpdateThetaEvent, UpdateLowAlphaEvent, UpdateHighAlphaEvent,
		UpdateLowBetaEvent, UpdateHighBetaEvent, UpdateLowGammaEvent, UpdateHighGammaEvent;

	float m_timer;
	int m_ticks;

	void Update()
	{
		if (!ThinkGearDevice.Streaming) return;
		if (ThinkGearDevice.Blink != 0)
		{
			int l_blink = ThinkGearDevice.Blink;
			ThinkGearDevice.Blink = 0;
			if (UpdateBlinkEvent != null) UpdateBlinkEvent(l_blink);
		}
		m_timer += Time.unscaledDeltaTime;
		if (m_timer < 1f) return;
		m_timer -= 1f;
		m_ticks++;
		Raise(UpdateRawdataEvent, ThinkGearDevice.Raw);
		Raise(UpdatePoorSignalEvent, ThinkGearDevice.PoorSignal);
		Raise(UpdateAttentionEvent, Wobbled(ThinkGearDevice.Attention));
		Raise(UpdateMeditationEvent, Wobbled(ThinkGearDevice.Meditation));
		Raise(UpdateDeltaEvent, ThinkGearDevice.Delta);
		Raise(UpdateThetaEvent, ThinkGearDevice.Theta);
		Raise(UpdateLowAlphaEvent, ThinkGearDevice.LowAlpha);
		Raise(UpdateHighAlphaEvent, ThinkGearDevice.HighAlpha);
		Raise(UpdateLowBetaEvent, ThinkGearDevice.LowBeta);
		Raise(UpdateHighBetaEvent, ThinkGearDevice.HighBeta);
		Raise(UpdateLowGammaEvent, ThinkGearDevice.LowGamma);
		Raise(UpdateHighGammaEvent, ThinkGearDevice.HighGamma);
	}

	int Wobbled(int p_value)
	{
		int l_w = ThinkGearDevice.Wobble;
		if (m_ticks % 2 == 1 || ThinkGearDevice.PoorSignal >= 200) return p_value;
		return p_value + l_w <= 100 ? p_value + l_w : p_value - l_w;
	}

	static void Raise<T>(Action<T> p_event, T p_value) { if (p_event != null) p_event(p_value); }
}
