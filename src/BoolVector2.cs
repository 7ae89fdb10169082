//	bool の組（右・上）
public struct BoolVector2
{
	public bool x;
	public bool y;

	/// <summary>
	/// Sets both components at once; default(BoolVector2) has both false.
	/// </summary>
	public BoolVector2(bool x, bool y)
	{
		this.x = x;
		this.y = y;
	}
}
