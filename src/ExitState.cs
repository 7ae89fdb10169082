/// <summary>
/// Two exit outcomes, Cleared (0) and GameOver (1), with no other values.
/// </summary>
public enum ExitState {
	Cleared,
	GameOver
}
