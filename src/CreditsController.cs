/*
 * Scrolls a credits panel upward each frame and restarts it at the bottom once it passes a height
 * computed in Awake. RollCredits with a callback activates the scroll and stores the callback. A
 * tap while active tells MainScreenController to remove the credits touch handler and hide the
 * canvas, then invokes the callback and clears it.
 */
using UnityEngine;
using System;

public class CreditsController : TouchHandler {
    public static CreditsController instance;

    [SerializeField]
    private RectTransform m_rtCredits;

    [SerializeField]
    private RectTransform m_rtLastEntry;

    [SerializeField]
    private float m_speed = 1f;

    private bool m_bIsActive;
    private Vector3 m_pos;
    private float m_yTargetPos;

    private Action m_callback;

    private bool m_bIsPaused;
    private float m_prevRealTime;
    private float m_currentRealTime;

    public bool creditsActive {
        get {
            return m_bIsActive;
        }
    }

    private float deltaTime {
        get {
            // At a timeScale of 0 this uses the real time between the last two Update calls, so
            // the credits keep scrolling while the game is paused.
            return Time.timeScale > 0 ? Time.deltaTime : Time.realtimeSinceStartup - m_prevRealTime;
        }
    }

    void Awake() {
        if (instance) {
            Destroy(this.gameObject);
            return;
        }

        instance = this;
        // The target is three quarters of this panel's height plus the last entry's distance from
        // its anchor; for example, a height of 800 and an entry at -1200 give 1800.
        m_yTargetPos = GetComponent<RectTransform>().sizeDelta.y * 0.75f + Mathf.Abs(m_rtLastEntry.anchoredPosition.y);
    }

    public void RollCredits(Action p_callback) {
        m_bIsActive = true;
        enabled = true;

        m_callback = p_callback;

        m_rtCredits.localPosition = new Vector3(0f, -50f, 0f);
        m_pos = m_rtCredits.localPosition;

        m_currentRealTime = Time.realtimeSinceStartup;
    }

    public void RollCredits() {
        m_rtCredits.localPosition = new Vector3(0f, -50f, 0f);
        m_pos = m_rtCredits.localPosition;

        m_currentRealTime = Time.realtimeSinceStartup;
    }
	
    void Update() {
        if (m_bIsPaused) {
            return;
        }

        m_prevRealTime = m_currentRealTime;
        m_currentRealTime = Time.realtimeSinceStartup;

        m_pos = m_rtCredits.localPosition;
        m_pos.y += m_speed * deltaTime;

        m_rtCredits.localPosition = m_pos;

        if (m_pos.y >= m_yTargetPos) {
            RollCredits();
        }
    }

    public void TogglePause(bool p_bIsPaused) {
        m_bIsPaused = p_bIsPaused;
    }

    public override void TapToSelect() {
        if (!m_bIsActive) { return; }
        m_bIsActive = false;

        MainScreenController.Instance.RemoveCreditsTouchHandler();
        MainScreenController.Instance.ToggleCreditsCanvas(false);

        m_callback.Invoke();
        m_callback = null;
    }

    public override void SwipeLeft() { }
    public override void SwipeRight() { }
}
