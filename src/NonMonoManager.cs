using UnityEngine;

/// <summary>
/// Used for Non-MonoBehaviour managers.
/// Accesses to methods are possible via [[[ManagerClassName]].Instance]
/// Managers are expected to actually be instantiated only once.
/// Each manager is expected to respond to the application's lifecycle.
/// </summary>
public class NonMonoManager<T> : IDestructibleManager where T : class, new()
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
            return s_instance;
        }
    }
		
	
    /// <summary>
    /// Used as the creator of the manager.
    /// Reflection used to instantiate the child class
    /// </summary>
    public static void Create()
    {
        // Create the Manager once
        if(s_instance == null)
        {
            // Plain construction through the new() constraint; nothing else is set up here.
            s_instance = new T();
        }
    }
		

    /// <summary>
    /// Destroy this instance.
    /// </summary>
    public virtual void Destroy()
    {
        // Only the static is cleared; any references held elsewhere stay alive.
        s_instance = null;
    }
}
