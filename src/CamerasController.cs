/*
 * Holds the front, left and right cameras of the rig and remembers where the rig started.
 * SetToInitPos detaches the rig and puts it back there when a game ends.
 */
using UnityEngine;

public class CamerasController : MonoBehaviour {

	#region VARIABLES
	
	private static CamerasController s_instance = null;
	/// <summary>
	/// Looked up in the scene on first access and cached.
	/// </summary>
	public static CamerasController Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = GameObject.FindObjectOfType<CamerasController>();
			}
			return s_instance;
		}
	}
	
	private Transform m_t;
	
	public Camera m_frontCamera;
	public Camera m_leftCamera;
	public Camera m_rightCamera;
	private Vector3 m_initPos;

	#endregion
	

	#region ENGINE FUNCTIONS

	void Awake () 
	{
		m_t = transform;
		m_initPos = m_t.position;
	}//Awake

	#endregion

	
	#region CUSTOM FUNCTIONS
	
	/// <summary>
	/// Clears the parent first, so the saved world position and zero rotation are applied in world
	/// space.
	/// </summary>
	public void SetToInitPos ()
	{
		m_t.parent = null;
		m_t.position = m_initPos;
		m_t.eulerAngles = Vector3.zero;
	} //SetToInitPos
	
	public Transform GetRootCameraTransform()
	{
		return m_t;
	}
	
	/// <summary>
	/// The front camera also serves as the UI camera.
	/// </summary>
	public Camera GetUICamera()
	{
		return m_frontCamera;
	}//GetUICamera
	
	public Camera GetFrontCamera ()
	{
		return m_frontCamera;
	} //GetFrontCamera
	
	public Camera GetLeftCamera ()
	{
		return m_leftCamera;
	} //GetLeftCamera
	
	public Camera GetRightCamera ()
	{
		return m_rightCamera;
	} //GetRightCamera
	
	#endregion
}
