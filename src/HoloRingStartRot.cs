/*
 * Eases local rotation from the starting angles to (90, 0, 180×m_factor) over m_duration seconds,
 * then disables itself.
 */
using UnityEngine;

public class HoloRingStartRot : MonoBehaviour 
{	
	public float m_duration=1;
	public float m_factor=1;
	Transform m_t;
	Vector3 m_initEuler;
	Vector3 m_targetEuler;
	
	float m_timer;
	
	void Start () 
	{
		m_t=transform;
		m_initEuler=m_t.localEulerAngles;
		m_targetEuler=new Vector3(90,0,180*m_factor);
	}
	
	void Update () 
	{
		m_timer=Mathf.Clamp01(m_timer+Time.deltaTime/m_duration);
		m_t.localEulerAngles=Vector3.Lerp(m_initEuler,m_targetEuler,GGEaseFunctions.ExponentialEaseInOut(m_timer));
		
		// Clamp01 lands the timer exactly on 1, so this exact comparison holds.
		if (m_timer==1)
		{
			m_timer=0;
			enabled=false;
		}
	}
}
