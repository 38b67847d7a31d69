/*
 * Deactivates every object in the iOS list on Awake, leaving those in the Android list as they
 * are.
 */
using UnityEngine;

public class GameObjectsManager : MonoBehaviour {
    
 
    [SerializeField]
    GameObject[] m_goAndroid = null;
    [SerializeField]
	GameObject[] m_goIOS = null;
    
    void Awake() {
		
		for(int i = 0; i < m_goIOS.Length; i++){
			m_goIOS[i].SetActive(false);
		}
		
    }
}
