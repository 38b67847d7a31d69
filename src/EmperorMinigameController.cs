/*
 * Runs the minigame's player side, covering blade colour set-up, player health with its hit
 * feedback, and the losing sequence. Other code calls damagePlayer. When health reaches zero,
 * damagePlayer calls endGame, which shuts the defender's saber down. endGame then uses Invoke to
 * call LoseEndGame seven seconds later, which resets the emperor and hands control to the main
 * screen.
 */
using UnityEngine;
using System.Collections;

public class EmperorMinigameController : MonoBehaviour
{
    public static EmperorMinigameController instance;
    [SerializeField]
    private EmperorDefenderLightsaber m_defender;
    [SerializeField]
    private EmperorController m_emperor;
    [SerializeField]
    private ParticlesLightsaber m_lightsaberBlade;

    private int m_playerHealth;

    /// <summary>
    /// A second instance destroys its own object and leaves instance on the first.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        m_playerHealth = 100;
    }

    private void Start()
    {
        SoundManager.instance.PlayGameplayClipAtIndex(0, 1.0f, 0.1f, 1.0f, false, -1, false);
        int lightsaberColor = GameData.instance.GetLightsaberColor();
        // A stored colour of 0 is replaced by blade colour 1, and any other value is cast to the
        // enum directly.
        m_lightsaberBlade.SetMaterial((ParticlesLightsaber.BladeColor)(lightsaberColor != 0 ? lightsaberColor : 1));
        m_lightsaberBlade.CreateParticles();
    }

    public void damagePlayer(int p_damage)
    {
        StartCoroutine(damageScreenEffect());
        // Negative damage heals. For example, 90 minus -20 gives 110, which the check below caps
        // at 100.
        m_playerHealth -= p_damage;
        UIController.Instance.SetHealth(m_playerHealth, 100);
        if (m_playerHealth <= 0)
        {
            m_playerHealth = 0;
            endGame();
        }
        if (m_playerHealth > 100)
        {
            m_playerHealth = 100;
        }
    }

    IEnumerator damageScreenEffect()
    {
        yield return new WaitForSeconds(0.2f);
        HoloMirrorCombiner.instance.DoDistortionPulse(0.3f, 0.0f, 75.0f, 0.15f);
        UIController.Instance.SetVignetteColor(new Color32(255, 0, 0, 140));
        HoloMirrorCombiner.instance.LightColorTo(Color.red, 0.0f);
        UIController.Instance.ToggleVignette(true, false);
        yield return new WaitForSeconds(0.3f);
        HoloMirrorCombiner.instance.LightColorTo(Constants.EMPEROR_COLOR, 0.0f);
        UIController.Instance.ToggleVignette(false, false);
        HoloMirrorCombiner.instance.DoDistortionPulse(0.3f, 0.0f, 75.0f, 0.15f);
    }

    public void endGame()
    {
        m_defender.toggleSaberActive(false);
        SoundManager.instance.PlayGameplayClipAtIndex(1, 0.0f, 1.0f, 1.0f, false, -1, true);
        UIController.Instance.FadeScreenToColor(Color.black, 6.0f, 1.0f);
        // Mindwave input stays blocked for nine seconds, which covers the six-second fade and the
        // call to LoseEndGame at seven seconds.
        UIController.Instance.PreventMindwaveInput(0.0f, 9.0f);
        // Invoke finds the method by name, so renaming LoseEndGame breaks the call silently.
        Invoke("LoseEndGame", 7.0f);
    }

    void LoseEndGame()
    {
        m_emperor.resetEmperor();
        UIController.Instance.ToggleHealthUI(false);
        GameData.instance.currentMinigame = Minigames.Emperor;
        UIController.Instance.FadeScreenToColor(Color.clear, 2.0f, 0.0f);
        MainScreenController.Instance.EndOfGame(Minigames.Emperor, Minigames.Emperor, false, true);
    }
}
