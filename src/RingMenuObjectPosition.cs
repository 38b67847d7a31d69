/*
 * Four object positions, MID, LEF, RIT and HID, with MID at zero.
 */
using UnityEngine;

public enum RingMenuObjectPosition
{
	MID,
	LEF,
	RIT,
	HID
};
