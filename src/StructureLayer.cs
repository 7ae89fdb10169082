//	旧形式のブロックの種類に対応するスキン（default_skin の並び）
public enum StructureLayer
{
	/// <summary>
	/// Members take the values 0 to 6 in this order, so reordering changes them.
	/// </summary>
	Floor,
	BSlope,
	FSlope,
	LSlope,
	RSlope,
	Road,
	Water,
}
