/// <summary>
/// Four render modes, Water, Road, Building and X_RAY, valued 0 to 3.
/// </summary>
public enum StructureRenderMode {
	Water,
	Road,
	Building,
	X_RAY
}
