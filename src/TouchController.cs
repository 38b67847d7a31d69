using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the first finger (or the mouse when no finger is down) into taps, swipes and drags for
/// the handler registered last of those that are active and enabled: an overlay's handler (headset
/// notice, pause, end of game, credits) takes the gestures from the screen beneath until it is
/// removed. Gestures are read on release; times are real time, so taps still work while
/// Time.timeScale is 0 (pause, end-of-game screen).
/// </summary>
public class TouchController : MonoBehaviour
{
	/// <summary>
	/// A release counts as a tap when the touch lasted at most this long (seconds)...
	/// </summary>
	[SerializeField] private float m_tapMaxTime = 0.5f;
	/// <summary>
	/// ...and moved at most this far (pixels).
	/// </summary>
	[SerializeField] private float m_tapMaxMove = 20f;
	/// <summary>
	/// A release counts as a swipe when the horizontal move reaches this (pixels) and is larger
	/// than the vertical one.
	/// </summary>
	[SerializeField] private float m_swipeMinMove = 50f;

	private List<TouchHandler> m_handlers = new List<TouchHandler>();
	private bool m_bIsTouching;
	private Vector2 m_startPos;
	private Vector2 m_move;
	private float m_startTime;

	public void Add(TouchHandler p_handler)
	{
		if (p_handler != null && !m_handlers.Contains(p_handler))
		{
			m_handlers.Add(p_handler);
		}
	}

	public void Remove(TouchHandler p_handler)
	{
		if (p_handler != null)
		{
			p_handler.touchMove = 0f;
		}
		m_handlers.Remove(p_handler);
	}

	void Update()
	{
		if (Input.touchCount > 0)
		{
			Touch l_touch = Input.GetTouch(0);
			switch (l_touch.phase)
			{
				case TouchPhase.Began:
					BeginTouch(l_touch.position);
					break;
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					MoveTouch(l_touch.position);
					break;
				case TouchPhase.Ended:
					MoveTouch(l_touch.position);
					EndTouch(true);
					break;
				case TouchPhase.Canceled:
					EndTouch(false);
					break;
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			BeginTouch(Input.mousePosition);
		}
		else if (Input.GetMouseButton(0))
		{
			MoveTouch(Input.mousePosition);
		}
		else if (Input.GetMouseButtonUp(0))
		{
			MoveTouch(Input.mousePosition);
			EndTouch(true);
		}
	}

	private void BeginTouch(Vector2 p_pos)
	{
		m_bIsTouching = true;
		m_startPos = p_pos;
		m_move = Vector2.zero;
		m_startTime = Time.realtimeSinceStartup;
	}

	private void MoveTouch(Vector2 p_pos)
	{
		// A finger already down when this controller started has no start point to measure from.
		if (!m_bIsTouching)
		{
			return;
		}

		m_move = p_pos - m_startPos;
		foreach (TouchHandler l_handler in GetActiveHandlers())
		{
			l_handler.touchMove = m_move.x;
		}
	}

	private void EndTouch(bool p_bGesture)
	{
		if (!m_bIsTouching)
		{
			return;
		}

		m_bIsTouching = false;
		foreach (TouchHandler l_handler in m_handlers)
		{
			l_handler.touchMove = 0f;
		}

		if (!p_bGesture)
		{
			return;
		}

		float l_absX = Mathf.Abs(m_move.x);
		if (l_absX >= m_swipeMinMove && l_absX > Mathf.Abs(m_move.y))
		{
			Dispatch(m_move.x < 0f ? 1 : 2);
		}
		else if (Time.realtimeSinceStartup - m_startTime <= m_tapMaxTime && m_move.magnitude <= m_tapMaxMove)
		{
			Dispatch(0);
		}
	}

	/// <summary>
	/// 0 tap, 1 swipe left, 2 swipe right. Handlers may add or remove handlers from inside a
	/// gesture: one added now waits for the next gesture, one removed now does not get this one.
	/// </summary>
	private void Dispatch(int p_gesture)
	{
		foreach (TouchHandler l_handler in GetActiveHandlers())
		{
			if (l_handler == null || !m_handlers.Contains(l_handler) || !l_handler.isActiveAndEnabled)
			{
				continue;
			}

			switch (p_gesture)
			{
				case 0:
					l_handler.TapToSelect();
					break;
				case 1:
					l_handler.SwipeLeft();
					break;
				default:
					l_handler.SwipeRight();
					break;
			}
		}
	}

	/// <summary>
	/// The handler that takes the gestures, the last registered of the live, active and enabled
	/// ones, as a list of at most one; destroyed ones are dropped from the list.
	/// </summary>
	private List<TouchHandler> GetActiveHandlers()
	{
		m_handlers.RemoveAll(p_handler => p_handler == null);
		int l_top = m_handlers.FindLastIndex(p_handler => p_handler.isActiveAndEnabled);
		return l_top < 0 ? new List<TouchHandler>() : m_handlers.GetRange(l_top, 1);
	}
}
