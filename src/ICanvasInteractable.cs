/*
 * Contract for canvas UI: opening, closing, toggling interaction, sort order and back clicks.
 */
using UnityEngine;

public interface ICanvasInteractable {
	void Open();
	void Close();
	void EnableInteraction(bool p_bEnable);
	void SetSortingOrder(int p_order);
	void OnClickBack();
}
