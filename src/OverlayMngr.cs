using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Overlay mngr.
/// </summary>
public class OverlayMngr : MonoManager<OverlayMngr>
{
    List<ICanvasInteractable> m_listOverlay;

	// Use this for initialization
	public static new void Create (Transform p_parent) 
    {
		// Create the Manager once
		if(s_instance == null)
		{
			// Hides the base Create, so it must be called as OverlayMngr.Create to take effect.
			s_instance = Utilities.InstantiateManager<OverlayMngr>("OverlayMngr", p_parent);
		}
	}

	void Awake () {
        m_listOverlay = new List<ICanvasInteractable>();

        // Create Blocker Canvas
        BaseCanvas<BlockerCanvas>.Create(this.transform);
        // With no overlays the count is zero, so the blocker starts hidden.
        UpdateBlocker();
    }


    /// <summary>
    /// Adds to display.
    /// </summary>
    /// <param name="p_overlay">Overlay.</param>
    public void AddToDisplay(ICanvasInteractable p_overlay)
    {
        EnableOverlays(false);

        // An overlay added twice keeps its first slot instead of moving to the top, but it is
        // still made interactive.
        if(!m_listOverlay.Contains(p_overlay))
        {
            m_listOverlay.Add(p_overlay);
        }

        UpdateSorting();
        UpdateBlocker();

        // Set the latest overlay input enabled
        p_overlay.EnableInteraction(true);
    }


    /// <summary>
    /// Removes from display.
    /// </summary>
    /// <param name="p_overlay">Overlay.</param>
    public void RemoveFromDisplay(ICanvasInteractable p_overlay)
    {
        if(m_listOverlay.Contains(p_overlay))
        {
            m_listOverlay.Remove(p_overlay);
        }

        EnableOverlays(false);
        // After removal the last remaining entry becomes the interactive one.
        ICanvasInteractable lTopOverlay =  GetTopOverlay();
        if(lTopOverlay != null)
        {
            lTopOverlay.EnableInteraction(true);
        }

        UpdateSorting();
        UpdateBlocker();
    }


    /// <summary>
    /// Updates the disabler position and visibility.
    /// </summary>
    public void UpdateBlocker()
    {
        // Check the number of objects in the menu overlay
        int lOverlayCount = m_listOverlay.Count;

        // Show the blocker only when there is a canvas
        BaseCanvas<BlockerCanvas>.Instance.Show(lOverlayCount > 0);
        // The blocker sits one order below the top overlay: with 3 overlays at 100, 102 and 104,
        // it gets 103 and covers the lower two.
        BaseCanvas<BlockerCanvas>.Instance.SetOrder(100 + ((lOverlayCount - 1) * 2) - 1);
    }


    /// <summary>
    /// Updates the sorting.
    /// </summary>
    public void UpdateSorting()
    {
        int lOverlayCount = m_listOverlay.Count;
        for(int i = 0; i < lOverlayCount; i++)
        {
            // Orders step by 2 so the blocker can fit between neighbours; list order is stacking
            // order.
            m_listOverlay[i].SetSortingOrder(100 + (i * 2));
        }
    }


    /// <summary>
    /// Enables the overlays.
    /// </summary>
    /// <param name="p_bEnable">If set to <c>true</c> p enable.</param>
    void EnableOverlays(bool p_bEnable)
    {
        int lOverlayCount = m_listOverlay.Count;
        for(int i = 0; i < lOverlayCount; i++)
        {
        }
    }


    /// <summary>
    /// Gets the top overlay.
    /// </summary>
    /// <returns>The top overlay.</returns>
    public ICanvasInteractable GetTopOverlay()
    {
        if(m_listOverlay.Count > 0)
        {
            // The last added overlay is the top one.
            return m_listOverlay[m_listOverlay.Count - 1];
        }

        return null;
    }
}
