/*
 * A menu node that links to neighbouring entries through the prev, next and child references and
 * runs its UnityEvent when activated. Entries of type Toggle fetch a ToggleSelections component in
 * Start, and their label then reads as the base label, a colon and the current selection.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Menu entry.
/// </summary>
public class MenuEntry : MonoBehaviour
{
    public string m_label;
    public string m_locKey;
    public MenuType m_menuType;
    public int m_menuIndex;

    public MenuEntry m_prev;
    public MenuEntry m_next;

    public MenuEntry m_next2;
    public MenuEntry m_next3;
    public MenuEntry m_next4;

    public MenuEntry m_child;

    public UnityEvent m_callback;

    public GameObject m_goMenuObject;

    ToggleSelections m_toggleSelections;

	// Use this for initialization
	void Start () {
        if(m_menuType == MenuType.Toggle)
        {
            // Only Toggle entries get this reference, and the Text overload of ButtonActivate and
            // GetLabel use it for them, so Start must have run before either is called.
            m_toggleSelections = GetComponent<ToggleSelections>();
        }
	}


    /// <summary>
    /// Buttons the activate.
    /// </summary>
    public void ButtonActivate()
    {
        m_callback.Invoke();
    }


    /// <summary>
    /// Callback for Toggles.
    /// </summary>
    /// <param name="p_label">Label.</param>
    public void ButtonActivate(Text p_label)
    {
        // Moves the toggle on to its next selection, which fires that selection's event, and
        // writes the label with the new selection.
        p_label.text = 
            m_label + " : " + m_toggleSelections.CallCallback();
    }


    /// <summary>
    /// Localizes the label.
    /// </summary>
    public void LocalizeLabel()
    {
        m_label = TextLocalization.Get(m_locKey);
    }


    public string GetLabel()
    {
        if(m_menuType == MenuType.Toggle)
        {
            return m_label + " : " + m_toggleSelections.GetCurrentSelection();
        }

        return m_label;
    }


    public GameObject GetObject()
    {
        if(m_goMenuObject == null)
        {
            return null;
        }

        return m_goMenuObject;
    }


    public void EnableMenuObject()
    {
        if(m_goMenuObject != null)
        {
            m_goMenuObject.SetActive(true);
        }
    }
}
