/// <summary>
/// Three camera angle choices, EyeLevel, Normal and High, valued 0 to 2.
/// </summary>
public enum CameraAngle {
	EyeLevel,
	Normal,
	High
}
