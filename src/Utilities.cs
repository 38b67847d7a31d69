using UnityEngine;

public static class Utilities
{
	/// <summary>
	/// A new object named p_name under p_parent holding a T (its Awake runs here).
	/// </summary>
	public static T InstantiateManager<T>(string p_name, Transform p_parent) where T : Component
	{
		GameObject l_go = new GameObject(p_name);
		l_go.transform.SetParent(p_parent, false);
		return l_go.AddComponent<T>();
	}

	/// <summary>
	/// As InstantiateManager, with the Canvas and CanvasGroup that BaseCanvas.Awake looks up.
	/// </summary>
	public static T InstantiateCanvas<T>(string p_name, Transform p_parent) where T : Component
	{
		GameObject l_go = new GameObject(p_name, typeof(Canvas), typeof(CanvasGroup));
		l_go.transform.SetParent(p_parent, false);
		return l_go.AddComponent<T>();
	}
}
