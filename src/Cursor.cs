/*
 * Moves a UI cursor image to follow the pointer across a canvas, fading it in when a touch begins
 * and out when it ends or is canceled. Update stores the first touch's phase in m_touchPhase, and
 * that phase decides both the fades and whether the cursor tracks. Because the field starts at
 * Canceled, the cursor stays still until the first touch begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cursor : MonoBehaviour
{
	[SerializeField]
	private	Camera						m_cam;
	[SerializeField]
	private RectTransform				m_rtCursor;
	[SerializeField]
	private RectTransform				m_rtCursorPanelCanvas;

	/// <summary>
	/// The canvas size is read once in Start, so later resizing of the canvas does not change
	/// cursor placement.
	/// </summary>
	private Rect						m_screenSize;
	private Image						m_imageCursor;
	private TouchPhase					m_touchPhase = TouchPhase.Canceled;

	private void Start ()
	{
		m_screenSize = m_rtCursorPanelCanvas.rect;
		m_imageCursor = m_rtCursor.GetComponent<Image> ();
	}

	private void Update ()
	{
		// Fade in/out cursor
		if (Input.touchCount > 0) {			
			m_touchPhase = Input.GetTouch (0).phase;

			if (m_touchPhase == TouchPhase.Began) {
				FadeInCursor ();
			}
			else if (m_touchPhase == TouchPhase.Ended || m_touchPhase == TouchPhase.Canceled) {
				FadeOutCursor ();
			}
		}

		// The last seen phase persists with no touches, so the cursor stops tracking once the
		// finger lifts (Ended) or the touch is canceled.
		if (m_touchPhase == TouchPhase.Ended || m_touchPhase == TouchPhase.Canceled) {
			return;
		}
               
		// Viewport coordinates run from 0 to 1, so scaling them by the canvas size gives canvas
		// units: (0.5, 0.25) on a 1920 by 1080 canvas gives (960, 270). anchoredPosition is
		// relative to the anchor, so this lines up only with a lower-left anchor.
		Vector3 mousePositionViewport = m_cam.ScreenToViewportPoint (Input.mousePosition);
		m_rtCursor.anchoredPosition = new Vector2 (mousePositionViewport.x * m_screenSize.width, mousePositionViewport.y * m_screenSize.height);
	}

	private void FadeInCursor()
	{
		// The tween starts from the image's current alpha, and the callback writes each value into
		// alpha alone, leaving the colour's RGB unchanged.
		TweenCustom.Add (m_rtCursorPanelCanvas.gameObject, m_imageCursor.color.a, 0.5f, 0.5f, delegate(float p_percent) {
			Color color = m_imageCursor.color;
			color.a = p_percent;
			m_imageCursor.color = color;
		}, null, false);
	}

	private void FadeOutCursor()
	{
		// Same tween as FadeInCursor on the same GameObject, but ending at zero alpha.
		TweenCustom.Add (m_rtCursorPanelCanvas.gameObject, m_imageCursor.color.a, 0f, 0.5f, delegate(float p_percent) {
			Color color = m_imageCursor.color;
			color.a = p_percent;
			m_imageCursor.color = color;
		}, null, false);
	}
}
