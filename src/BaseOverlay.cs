/*
 * Shows and hides an overlay canvas, adding it to OverlayMngr's display on open and removing it on
 * close, and exposes interaction and draw-order controls.
 */
using UnityEngine;

public abstract class BaseOverlay<T> : BaseCanvas<T>, ICanvasInteractable where T : MonoBehaviour {
    protected override void Awake() {
        base.Awake();
        // Overlays start inactive, and Open activates them.
        gameObject.SetActive(false);
    }

    public virtual void Open() {
        gameObject.SetActive(true);
        MonoManager<OverlayMngr>.Instance.AddToDisplay(this);
    }
    
    public virtual void Close() {
        gameObject.SetActive(false);
        MonoManager<OverlayMngr>.Instance.RemoveFromDisplay(this);
    }

    public void EnableInteraction(bool p_bEnable) {
        m_canvasGroup.interactable = p_bEnable;
    }

    public void SetSortingOrder(int p_order) {
        m_canvas.enabled = false;
        m_canvas.sortingOrder = p_order;
        m_canvas.enabled = true;
    }

    public virtual void OnClickBack() {
        Close();
    }
}
