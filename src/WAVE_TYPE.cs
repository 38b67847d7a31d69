/*
 * Five wave bands: DELTA, set explicitly to zero, then THETA, ALPHA, BETA and GAMMA.
 */
using UnityEngine;

public enum WAVE_TYPE
{
	DELTA = 0,
	THETA,
	ALPHA,
	BETA,
	GAMMA
};
