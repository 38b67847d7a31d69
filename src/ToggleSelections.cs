using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A toggle control.
/// Setup the selections, during OnClick each will correspond to the
/// OnClick event respectively
/// </summary>
public class ToggleSelections : MonoBehaviour
{

    public string[] m_locKey;
    public UnityEvent[] m_callbacks;

    string[] m_label;
    int m_length;

    int m_index;


    void Awake()
    {
        // Labels are sized from the keys at Awake, so LocalizeLabel must run before any label is
        // read or the entries stay null.
        m_length = m_locKey.Length;
        m_label = new string[m_length];
    }


    public void LocalizeLabel()
    {
        for(int i = 0; i < m_locKey.Length; i++)
        {
            m_label[i] = TextLocalization.Get(m_locKey[i]);
        }
    }


    public void SetIndex(int p_index)
    {
        m_index = p_index;
    }


    public int GetLength()
    {
        if(m_locKey != null)
        {
            return m_locKey.Length;
        }

        return 0;
    }


    /// <summary>
    /// Callback is triggered when the button is tapped.
    /// </summary>
    /// <returns>The label.</returns>
    public string CallCallback()
    {
        // Pre-increment then wrap: with 3 selections, index 2 goes to 0. The first tap after
        // SetIndex(0) selects entry 1, and m_callbacks needs at least m_length entries.
        m_index = ++m_index % m_length;
        m_callbacks[m_index].Invoke();

        return m_label[m_index];
    }


    /// <summary>
    /// Gets the current selection.
    /// </summary>
    /// <returns>The current selection.</returns>
    public string GetCurrentSelection()
    {
        return m_label[m_index];
    }
}
