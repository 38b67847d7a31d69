/*
 * One method deactivates the menu objects, and the other sets allowMovement on each listed
 * TrainingRemoteMove.
 */
using UnityEngine;

public class MenuObjectsManager : MonoBehaviour {
    [SerializeField] private GameObject[] m_menuObjects = null;
    [SerializeField] private TrainingRemoteMove[] m_trMoveListeners = null;
    
    public void DisableMenuObjects() {
        for (int i = 0; i < m_menuObjects.Length; i++) {
            m_menuObjects[i].SetActive(false);
        }
    }
    
    public void OnToggleMenuObjects(bool p_isActive) {
        for (int i = 0; i < m_trMoveListeners.Length; i++) {
            // Only movement flags change here.
            m_trMoveListeners[i].allowMovement = p_isActive;
        }
    }
}
