using UnityEngine;

public class BallStatsHUDManager : MonoBehaviour
{
	//Singleton
    public static BallStatsHUDManager instance = null;

	//Member Variables
    [SerializeField]
    private UnityEngine.UI.Text m_passValueLabel;
    [SerializeField]
    private UnityEngine.UI.Text m_passLabel;

    [SerializeField]
    private UnityEngine.UI.Text m_timeLabel;
    [SerializeField]
    private UnityEngine.UI.Text m_timeTitleLabel;

    [SerializeField]
    private UnityEngine.UI.Image m_timeMeter;
    [SerializeField]
    private UnityEngine.UI.Image m_timeMeterOutline;

    [SerializeField]
    private UnityEngine.UI.Text m_levelIndicatorLabel;

    [SerializeField]
    private UnityEngine.UI.Text m_livesLabel;
    [SerializeField]
    private UnityEngine.UI.Text m_livesValueLabel;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Updates text for level indicator
    /// </summary>
    public void updateLevelLabel()
    {
        // Levels at or above 3 are clamped to 3.
        int currLevel = (int)BallMinigameManager.instance.currentMinigame >= 3 ? 3 : (int)BallMinigameManager.instance.currentMinigame;
    }

    /// <summary>
    /// Updates the text for the number of times the ball has been bounced away and the number of
    /// times the ball has been passed through HoloRings. This function will take in a new value and set the label appropriately.
    /// </summary>
    /// <param name="p_passVal">The current number of times the ball has been passed through HoloRings.</param>
    /// <param name="p_missVal">The current number of times the ball has been bounced away.</param>
    public void updateLabels(int p_passVal, int p_missVal)
    {
        // The label may be unassigned, in which case nothing is updated.
        if (m_passValueLabel == null)
        {
            return;
        }

        m_passValueLabel.text = p_passVal.ToString();
    }

    /// <summary>
    /// Updates the time remaining for the timer labels.  This function will take in a new value and set the label appropriately.
    /// The time, in seconds, will get converted to a string representing the time in minutes and seconds instead.
    /// </summary>
    /// <param name="p_currentTime">The current time left to display on the label.</param>
    public void updateTimeLabel(float p_currentTime)
    {
        // Fractions are dropped before splitting, e.g. 125.7 s shows as 2:05.
        int minutes = (int)p_currentTime / 60;
        int seconds = (int)p_currentTime % 60;

        // Seconds are padded to two digits; minutes are not.
        m_timeLabel.text = minutes.ToString() + ':' + seconds.ToString("00");
    }
    public void updateTimeMeter(float p_timeRatio)
    {
        // Image fill expects 0 to 1, the fraction of time left.
        m_timeMeter.fillAmount = p_timeRatio;
    }

    /// <summary>
    /// Updates text for lives remaining.
    /// </summary>
    public void updateLivesLabel()
    {
        if (m_livesValueLabel == null)
        {
            return;
        }

        // The value is read from the manager rather than passed in, so call this after lives
        // change.
        m_livesValueLabel.text = BallMinigameManager.instance.livesRemaining.ToString();
    }

    public void toggleLivesLabelActive(bool p_active)
    {
        m_livesLabel.gameObject.SetActive(p_active);
        m_livesValueLabel.gameObject.SetActive(p_active);
    }

    public void toggleTimeLabelActive(bool p_active)
    {
        m_timeLabel.gameObject.SetActive(p_active);
    }

    public void toggleTimeMeterActive(bool p_active)
    {
        m_timeMeter.gameObject.SetActive(p_active);
        m_timeMeterOutline.gameObject.SetActive(p_active);
    }

    public void togglePassLabelActive(bool p_active)
    {
        m_passValueLabel.gameObject.SetActive(p_active);
        // The pass title label is hidden whatever p_active is.
        m_passLabel.gameObject.SetActive(false);
    }
}
