/*
 * Defender states: two idle poses and three deflect outcomes, clash, lose and win.
 */
using UnityEngine;

public enum EmperorDefenderState {Idle, IdleDefensive, DeflectClash, DeflectLose, DeflectWin}
