using UnityEngine;

/// <summary>
/// This parameterless Destroy differs in signature from Unity's static Object.Destroy.
/// </summary>
public interface IDestructibleManager {
	// For destroying objects in a manager
	void Destroy();
}
