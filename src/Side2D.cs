/// <summary>
/// Corners are the OR of two edge bits, and Center is zero, meaning no edge bit.
/// </summary>
public enum Side2D {
	TopLeft = Top | Left,
	Top = 1 << 0,
	TopRight = Top | Right,
	Left = 1 << 1,
	Center = 0,
	Right = 1 << 2,
	BottomLeft = Bottom | Left,
	Bottom = 1 << 3,
	BottomRight = Bottom | Right
}
