using UnityEngine;

public class DroidPlayerStats : MonoBehaviour {

    public static DroidPlayerStats instance;

    private int m_playerHealth;
    public int playerHealth { get { return m_playerHealth; } }

    void Awake () {

		// Make this script a singleton
		if (instance) {
			Destroy(this.gameObject);
		}
		instance = this;

		// Init vars
        m_playerHealth = 100;
	}

	// damagePlayer will decrease the player's health and check if the player has died
	public void damagePlayer(int p_dmg) {
		// Health is kept within 0..100, so overkill never goes below 0 and healing never goes
		// above 100.
		m_playerHealth = Mathf.Clamp (m_playerHealth - p_dmg, 0, 100);
        UIController.Instance.SetHealth(m_playerHealth * 0.01f);

        // Check if player has died
        if (m_playerHealth <= 0) {
			DroidMinigameController.instance.restartMinigame ();
		}
	}

} // player stats
