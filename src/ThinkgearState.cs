/*
 * Two-valued state, Online or Offline, with Online as the default zero value.
 */
using UnityEngine;

public enum ThinkgearState
{
	Online,
	Offline
}
