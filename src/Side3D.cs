/// <summary>
/// Six face bits with the same values as RenderSide's first six, without Slope.
/// </summary>
public enum Side3D {
	Top = 1 << 0,
	Bottom = 1 << 1,
	Left = 1 << 2,
	Right = 1 << 3,
	Front = 1 << 4,
	Back = 1 << 5,
}
