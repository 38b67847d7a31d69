using UnityEngine;

/// <summary>
/// A 'touch' handler after Mindwave was disconnected
/// </summary>
public class MindwaveDisconnectionController : TouchHandler
{
    public static MindwaveDisconnectionController Instance;

    bool m_bCanResume;

	// Use this for initialization
	void Start ()
    {
        // The most recently started instance becomes the static reference.
        Instance = this;
	}


    /// <summary>
    /// Assigns bCanResume value 
    /// depending on whether Mindwave is disconnected or being declined
    /// </summary>
    /// <param name="p_bCanResume">Argument passed.</param>
    public void CanResume(bool p_bCanResume)
    {
        m_bCanResume = p_bCanResume;
    }


    public override void TapToSelect()
    {
        // Taps are ignored until CanResume(true) is called, so a declined connection cannot be
        // resumed by tapping.
        if(!m_bCanResume)
        {
            return;
        }

        ThinkGearData.Instance.DeviceIsTurnedOn();
        UIController.Instance.ShowNoMindwaveUI(false);
    }
}
