/*
 * Plays clash particles where this object's collider touches one tagged "Lightsaber", with a 0.05
 * s white screen flash on first contact. While the contact lasts, the particles follow the latest
 * contact point, and they stop on any collision exit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LightsaberEffectsTrigger : MonoBehaviour
{
    [SerializeField]
    ParticleSystem m_clashParticles;
    
    void OnCollisionEnter(Collision p_col)
    {
        if(p_col.collider.gameObject.CompareTag("Lightsaber"))
        {
            StartCoroutine(screenFlashCoroutine());
            // Uses the last contact point in the array as the spark position.
            m_clashParticles.transform.position = p_col.contacts[p_col.contacts.Length - 1].point;
            m_clashParticles.Play();
        }
        
    }

    void OnCollisionStay (Collision p_col)
    {
        if (p_col.collider.gameObject.CompareTag("Lightsaber"))
        {
            m_clashParticles.transform.position = p_col.contacts[p_col.contacts.Length - 1].point;
        }
    }

    /// <summary>
    /// Runs for every collider that leaves, not only tagged ones, so any separation stops the
    /// particles.
    /// </summary>
    void OnCollisionExit (Collision p_col)
    {
        m_clashParticles.Stop();
    }



    IEnumerator screenFlashCoroutine()
    {
        UIController.Instance.FadeScreenToColor(Color.white, 0.05f);
        yield return new WaitForSeconds(0.05f);
        UIController.Instance.FadeScreenToColor(Color.clear, 0.05f);
    }
}
