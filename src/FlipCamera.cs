using UnityEngine;

/// <summary>
/// Negating the projection's x axis renders this camera mirrored left to right. The mirror reverses
/// the triangle winding, so culling is inverted while this camera renders.
/// </summary>
public class FlipCamera : MonoBehaviour {

	#region ENGINE FUNCTIONS
	
	void Start () 
	{
		Matrix4x4 l_projection = GetComponent<Camera>().projectionMatrix;
		l_projection *= Matrix4x4.Scale(new Vector3(-1,1,1));
		GetComponent<Camera>().projectionMatrix = l_projection;
	} //Start

	void OnPreRender ()
	{
		GL.invertCulling = true;
	} //OnPreRender

	void OnPostRender ()
	{
		GL.invertCulling = false;
	} //OnPostRender
	
	#endregion ENGINE FUNCTIONS
}
