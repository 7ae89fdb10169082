/// <summary>
/// Five fog density levels ordered from None (0) up to Hard (4).
/// </summary>
public enum FogDensity {
	None,
	Sparse,
	Normal,
	Dense,
	Hard
}
