/*
 * Holds the bob and look pivots that CameraController moves. SetRootToChild parents a camera under
 * the look pivot with a fixed downward tilt.
 */
using UnityEngine;

public class RootCameraHolderController : MonoBehaviour {

	#region VARIABLES
	
	private static RootCameraHolderController s_instance = null;
	public static RootCameraHolderController Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = GameObject.FindObjectOfType<RootCameraHolderController>();
			}
			return s_instance;
		}
	}
	
	[SerializeField] private Transform m_tBobPivot;
	[SerializeField] private Transform m_tLookPivot;
	
	private Transform m_t;
	private Vector3 m_rootRot;

	#endregion VARIABLES


	#region CUSTOM FUNCTIONS
	/// <summary>
	/// The first call caches the transform and sets a 10-degree downward pitch. The camera is then
	/// reset to the look pivot's origin.
	/// </summary>
	public void SetRootToChild(Transform p_tRootCam)
	{
		if (m_t == null) 
		{
			m_t = transform;
			m_rootRot = new Vector3(-10f, 0f, 0f);
		}
		
		p_tRootCam.SetParent(m_tLookPivot);
		p_tRootCam.localPosition = Vector3.zero;
		p_tRootCam.localEulerAngles = m_rootRot;
	}
	
	public Transform GetLookPivot()
	{
		return m_tLookPivot;
	}
	
	public Transform GetBobPivot()
	{
		return m_tBobPivot;
	}

	#endregion CUSTOM FUNCTIONS
}
