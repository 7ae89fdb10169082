using UnityEngine;

/* Defines the shape of the structure. */
public enum StructureShape {
	/// <summary>
	/// Slope members share StructureType's names but sit at 1–4, not 2–5, so casts between them
	/// mismatch.
	/// </summary>
	Box,
	FSlope,
	BSlope,
	LSlope,
	RSlope,
	TransparentBox,
}
