/*
 * Keeps one instance per type T, created on demand under a parent and cleared when destroyed, and
 * caches the Canvas and CanvasGroup on the same object.
 */
using UnityEngine;

public abstract class BaseCanvas<T> : MonoBehaviour where T : MonoBehaviour {
    /// <summary>
    /// Each closed type BaseCanvas&lt;T&gt; has its own copy of this field.
    /// </summary>
    protected static T s_instance;

    protected UnityEngine.Canvas m_canvas;
    protected CanvasGroup m_canvasGroup;

    public static T Instance {
        get {
            return s_instance;
        }
    }

    public static void Create(Transform p_parent) {
        if (s_instance == null) {
            s_instance = Utilities.InstantiateCanvas<T>(typeof(T).Name, p_parent);
        }
    }

    protected virtual void Awake() {
        m_canvas = GetComponent<UnityEngine.Canvas>();
        m_canvasGroup = GetComponent<CanvasGroup>();
    }

    protected virtual void OnDestroy() {
        s_instance = null;
    }
}
