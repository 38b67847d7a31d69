/*
 * Minigame identifiers starting with None at zero; LENGTH comes last and equals the count.
 */
using UnityEngine;

public enum Minigames : int
{
	None,
	TrainingRemote1,
	TrainingRemote2,
	TrainingRemote3,
	TrainingRemote4,
	CrystalCave,
	LightsaberParts,
	LightsaberAssembly,
	DroidArmy,
	Dagobah,
	Vader,
	Emperor,
	BB8,
	KyloRen,
	LENGTH
}
