/*
 * Defender clash states: resting, clashing, then losing, winning or attacking.
 */
using UnityEngine;

public enum DefenderClashState
{
    REST,
    CLASHING,
    CLASH_LOSE,
    CLASH_WIN,
    CLASH_ATTACK
}
