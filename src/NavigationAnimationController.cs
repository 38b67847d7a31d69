/*
 * Loops two images along fixed paths of local positions. Each step tweens one image from the point
 * at its counter to the next point with cubic easing. The tween's completion callback starts the
 * next step, so the loop keeps going until RemoveAnimations drops the tweens for both objects.
 * StartAnimations relies on Start having cached the GameObjects that the tweens are keyed by.
 */
using UnityEngine;

/// <summary>
/// Navigation animation controller.
/// </summary>
public class NavigationAnimationController : MonoBehaviour 
{

    [SerializeField] RectTransform m_rtSwipe;
    [SerializeField] RectTransform m_rtTap;


    GameObject m_goSwipe;
    GameObject m_goTap;

    /// <summary>
    /// There are six points, and the last one leads back to the first through the modulo step, so
    /// the path closes.
    /// </summary>
    Vector3[] m_swipePoints = new Vector3[]
    {
        new Vector3(-130, -90, 0),
        new Vector3(-130, 30, 0),
        new Vector3(60, 30, 0),
        new Vector3(60, -90, 0),
        new Vector3(60, 30, 0),
        new Vector3(-130, 30, 0)
    };

    Vector3[] m_tapPoints = new Vector3[]
    {
        new Vector3(-33, -18, 0),
        new Vector3(-33, -96, 0),
        new Vector3(-33, 30, 0),
        new Vector3(-33, -18, 0)
    };

	// Use this for initialization
	void Start () 
	{
        m_goSwipe = m_rtSwipe.gameObject;
        m_goTap = m_rtTap.gameObject;
	}


    /// <summary>
    /// Animates the swipe image.
    /// </summary>
    /// <param name="p_counter">Counter.</param>
    void AnimateSwipeImage(int p_counter)
    {
        // Step 2 goes from (60,30) down to (60,-90) and step 5 goes from (-130,30) back to
        // (-130,-90), and these last 0.5. All other steps last 0.8.
        float l_duration = p_counter == 2 || p_counter == 5 ? 0.5f : 0.8f;
        // Wraps around so that step 5 targets point 0, since (5 + 1) % 6 = 0.
        int l_nextIndex = (p_counter + 1) % m_swipePoints.Length;


        TweenCustom.Add(m_goSwipe, 0, 1, 
                        l_duration,
                        (float p_percent) =>
                        {
                            m_rtSwipe.localPosition = Vector3.Lerp(m_swipePoints[p_counter], m_swipePoints[l_nextIndex], p_percent);
                        },
                        GGEaseFunctions.CubicEaseInOut,
                        () =>
                        {
                            AnimateSwipeImage(l_nextIndex);
                        }, false);


    }


    /// <summary>
    /// Animates the tap image.
    /// </summary>
    /// <param name="p_counter">Counter.</param>
    void AnimateTapImage(int p_counter)
    {
        // Step 0 takes 0.7, step 1 takes 0.3, and steps 2 and 3 take 0.2.
        float l_duration = p_counter == 0 ? 0.7f : 
                           p_counter == 1 ? 0.3f : 0.2f;
        int l_nextIndex = (p_counter + 1) % m_tapPoints.Length;

        TweenCustom.Add(m_goTap, 0, 1, 
                        l_duration,
                        (float p_percent) =>
                        {
                            m_rtTap.localPosition = Vector3.Lerp(m_tapPoints[p_counter], m_tapPoints[l_nextIndex], p_percent);
                        },
                        GGEaseFunctions.CubicEaseInOut,
                        () =>
                        {
                            AnimateTapImage(l_nextIndex);
                        }, false);
    }

    /// <summary>
    /// Starts the animations.
    /// </summary>
    public void StartAnimations()
    {
        AnimateSwipeImage(0);
        AnimateTapImage(0);
    }


    /// <summary>
    /// Removes the animations.
    /// </summary>
    public void RemoveAnimations()
    {
        TweenCustom.Remove(m_goSwipe);
        TweenCustom.Remove(m_goTap);
    }
}
