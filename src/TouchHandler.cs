using UnityEngine;

/// <summary>
/// Base of every screen that takes gestures from a TouchController. The gestures do nothing
/// unless a screen overrides them.
/// </summary>
public class TouchHandler : MonoBehaviour
{
	/// <summary>
	/// Signed horizontal drag, in pixels, of the touch in progress (positive to the right); 0 when
	/// no finger is down. Written by the TouchController.
	/// </summary>
	[HideInInspector]
	public float touchMove;

	public virtual void TapToSelect() {}

	/// <summary>
	/// The finger moved to the left.
	/// </summary>
	public virtual void SwipeLeft() {}

	/// <summary>
	/// The finger moved to the right.
	/// </summary>
	public virtual void SwipeRight() {}

	/// <summary>
	/// Called before the screen is taken down.
	/// </summary>
	public virtual void ExitScreen() {}
}
