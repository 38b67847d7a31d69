/*
 * Shows or hides this canvas object and sets its draw order.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockerCanvas : BaseCanvas<BlockerCanvas>
{
    public void Show(bool p_bShow)
    {
        this.gameObject.SetActive(p_bShow);
    }

    public void SetOrder(int p_order)
    {
        // A higher sortingOrder draws this canvas above lower ones.
        m_canvas.sortingOrder = p_order;
    }
}
