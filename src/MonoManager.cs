using UnityEngine;

/// <summary>
/// Used for MonoBehaviour managers.
/// Accesses to methods are possible via [[[ManagerClassName]].Instance]
/// Managers are expected to actually be instantiated only once.
/// Each manager is expected to respond to the application's lifecycle.
/// </summary>
public class MonoManager<T> : MonoBehaviour, IDestructibleManager where T : MonoBehaviour
{
    protected static T s_instance;


    /// <summary>
    /// Accesses the instance to the derived class
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            // Null until Create has run, and null again after the instance is destroyed.
            return s_instance;
        }
    }
		

    /// <summary>
    /// Used as the creator of the manager.
    /// </summary>
    /// <param name="p_parent">Parent transform.</param>
    public static void Create(Transform p_parent)
    {
        // Create the Manager once
        if(s_instance == null)
        {
            // The GameObject is named after the derived type.
            s_instance = Utilities.InstantiateManager<T>(typeof(T).Name, p_parent);
        }
    }
		
    /// <summary>
    /// Awake.
    /// </summary>
    protected virtual void Awake() {}


    /// <summary>
    /// Called when this object is destroyed.
    /// </summary>
    protected virtual void OnDestroy()
    {
        // Clears the static so a later Create can build a new manager.
        s_instance = null;
    }


    /// <summary>
    /// Destroy this instance.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
