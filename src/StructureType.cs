/* 構造物の種類を定義する列挙型 */
public enum StructureType {
	Floor,
	Road,
	/// <summary>
	/// The four slope members share names with StructureShape, though each is numbered one higher.
	/// </summary>
	FSlope,
	BSlope,
	LSlope,
	RSlope,
	Water,
}
