/// <summary>
/// Lists four ally states, Free, Action, Damaged and Charge, valued 0 to 3.
/// </summary>
public enum AllyState {
	Free,
	Action,
	Damaged,
	Charge
}
