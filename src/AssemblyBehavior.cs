using UnityEngine;

/// <summary>
/// Adding new styles at the end keeps existing values unchanged.
/// </summary>
public enum AssemblyBehavior {
	// Always gradually fade in parts
	Gradual, 
	// Randomly gradually fade in parts + cause big holo shifts
	GradualShifts, 
	// Random assembly with mostly bold, soldered connections
	Confident,
	// Random assembly with mostly bold connections + occasional gradual fades
	AlternateConfident,
	// Random assembly with mostly gradual connections alternating changing holo shifts
	AlternateGradual,
	// Random assembly with mostly gradual connections + occasional big holo shifts
	AlternateGradualShifts
};
