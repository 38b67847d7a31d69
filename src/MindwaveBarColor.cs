/*
 * Integer-backed bar colour choice: Meditation at zero or Attention at one.
 */
using UnityEngine;

public enum MindwaveBarColor : int 
{
	Meditation,
	Attention
}
