/// <summary>
/// Values start at 1, so Stop is 1, RightJump is 9, and zero names none.
/// </summary>
public enum ConveyorType {
	Stop = 1,
	Front,
	Back,
	Left,
	Right,
	FrontJump,
	BackJump,
	LeftJump,
	RightJump,
}
