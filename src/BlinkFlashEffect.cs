/*
 * Flashes a renderer's material brighter and back a set number of times. Start stores the base
 * color, read from a named shader property or from the material's main color. pulseEffect runs a
 * coroutine that fades toward a brighter color and back once per repetition, then restores the
 * stored color. Start must run before any pulse.
 */
using UnityEngine;
using System.Collections;

public class BlinkFlashEffect : MonoBehaviour {
    [SerializeField]
    private Renderer m_renderer;
    /// <summary>
    /// The base color each pulse starts from and returns to.
    /// </summary>
    private Color m_originalColor;

    [SerializeField]
    private bool m_bIsUsingCustomShader;

    [SerializeField]
    private string m_colorPropertyName;

	// Use this for initialization
	private void Start () {
        /// Get and store color of m_renderer
        if (m_bIsUsingCustomShader) {
            if (m_colorPropertyName == null) {
                Debug.LogError("Please input color property name!");
                return;
            }

            if (!m_renderer.material.HasProperty(m_colorPropertyName)) {
                Debug.LogError(m_renderer.material + " has no property named " + m_colorPropertyName);
                return;
            }
            m_originalColor = m_renderer.material.GetColor(m_colorPropertyName);
        }
        else {
            m_originalColor = m_renderer.material.color;
        }
	}

    public void pulseEffect(float p_intensity, float p_speed, int p_reps) { 
        StartCoroutine(pulseEffectCoroutine(p_intensity, p_speed, p_reps));
    }

    private IEnumerator pulseEffectCoroutine(float p_intensity, float p_speed, int p_reps) {
        Color originalColor = m_originalColor;
        // Adds p_intensity to each RGB channel and keeps alpha; for example, (0.5, 0.5, 0.5) with
        // 0.3 gives (0.8, 0.8, 0.8).
        Color brighterColor = new Color(originalColor.r + p_intensity, originalColor.g + p_intensity, originalColor.b + p_intensity, originalColor.a);

        int pulses = 0;

        while(pulses < p_reps) {
            float elapsedTime = 0;
            Color currentColor = originalColor;
            
            while(elapsedTime < p_speed) {
                elapsedTime += Time.deltaTime;
                // Lerps from the previous frame's color, with t = elapsed / p_speed, so the color
                // gets close to the target sooner than a linear fade would. Lerp clamps t at 1, so
                // the last frame lands exactly on the target.
                currentColor = Color.Lerp(currentColor, brighterColor, (elapsedTime / p_speed));

                if (m_bIsUsingCustomShader) {
                    m_renderer.material.SetColor(m_colorPropertyName, currentColor);
                }
                else {
                    m_renderer.material.color = currentColor;
                }
                yield return null;
            }

            elapsedTime = 0;
            // The fade back starts from the bright color the first loop ended on.
            while (elapsedTime < p_speed) {
                elapsedTime += Time.deltaTime;
                currentColor = Color.Lerp(currentColor, originalColor, (elapsedTime / p_speed));

                if (m_bIsUsingCustomShader) {
                    m_renderer.material.SetColor(m_colorPropertyName, currentColor);
                }
                else {
                    m_renderer.material.color = currentColor;
                }
                yield return null;
            }

            pulses++;

            yield return null;
        }

        // Writes the stored base color back after the last pulse. A p_reps of zero or less skips
        // the loops and only does this.
        if (m_bIsUsingCustomShader) {
            m_renderer.material.SetColor(m_colorPropertyName, m_originalColor);
        }
        else {
            m_renderer.material.color = m_originalColor;
        }
    }
}
