/// <summary>
/// Values are 0 to 2, and Bob is the default.
/// </summary>
public enum CameraState {
	// Bobbing the camera back and forth
	Bob, 
	// Standing still and looking to the side of a target
	LookAround,
	// Standing still focusing on the target
	Focus,
};
