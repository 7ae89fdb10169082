/// <summary>
/// Player is an alias of Io, so Player and Io are both 0.
/// </summary>
public enum PlayerType {
	Io,
	Nao,
	Player = Io
}
