using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Shows the score gained as text that rises and fades at the ball's height.
/// </summary>
public class BallScoreTicker : MonoBehaviour
{
    private UnityEngine.UI.Text m_scoreTickText;

    void Awake()
    {
        // The first Text found among the children is used; Awake must run before resetTick reads
        // it.
        m_scoreTickText = transform.GetComponentInChildren<UnityEngine.UI.Text>();
    }

    void Start()
    {
        resetTick();
    }

    /// <summary>
    /// Resets tick to zero values
    /// </summary>
    private void resetTick()
    {
        //Set gameObject color to invisible
        Color matColor = m_scoreTickText.color;
        // The text is hidden before each new tick so a previous fade cannot leave it visible.
        matColor.a = 0;
        m_scoreTickText.color = matColor;

        //Position ScoreTicker to be within Ball's transform
        Vector3 currPos = transform.position;
        currPos.y = BallController.instance.ballPosition;
        transform.position = currPos;
    }

    /// <summary>
    /// Ticks up the user's score
    /// </summary>
    /// <param name="p_score">Score increase</param>
    public void scoreTick(int p_score)
    {
        // A tick started while another is still fading runs alongside it, and both write the same
        // colour and position.
        resetTick();

        m_scoreTickText.text = p_score.ToString();

        StartCoroutine(scoreTickCoroutine());
    }

    /// <summary>
    /// Coroutine which fades in the text while moving it upwards, then fades it out.
    /// </summary>
    /// <returns></returns>
    IEnumerator scoreTickCoroutine()
    {
        yield return StartCoroutine(fadeIn());
        yield return new WaitForSeconds(0.2f);
        yield return StartCoroutine(fadeOut());
    }

    /// <summary>
    /// Fades in text.
    /// </summary>
    /// <returns></returns>
    IEnumerator fadeIn()
    {
        Color matColor = m_scoreTickText.color;
        Vector3 newPos = transform.position;

        // Five steps of 0.2 reach full alpha; the text climbs 0.1 per step, about 0.5 units in
        // total.
        while (matColor.a < 1.0f)
        {
            matColor.a += 0.2f;
            newPos.y += 0.1f;
            if (matColor.a > 1.0f)
            {
                matColor.a = 1.0f;
            }
            // The position moves the Text child, while resetTick moves this object, so the rise
            // restarts from the ball height each tick.
            m_scoreTickText.transform.position = newPos;
            m_scoreTickText.color = matColor;
            yield return new WaitForSeconds(0.01f);
        }
    }

    /// <summary>
    /// Fades out text
    /// </summary>
    /// <returns></returns>
    IEnumerator fadeOut()
    {
        Color matColor = m_scoreTickText.color;
        // Alpha is forced to 1 so the fade always runs five steps.
        if (matColor.a < 1)
        {
            matColor.a = 1;
            m_scoreTickText.color = matColor;
        }

        while (matColor.a > 0.0f)
        {
            matColor.a -= 0.2f;
            if (matColor.a < 0.0f)
            {
                matColor.a = 0.0f;
            }
            m_scoreTickText.color = matColor;
            yield return new WaitForSeconds(0.01f);
        }
    }

}
