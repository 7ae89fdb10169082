/// <summary>
/// Init, Play and Finished alias Restart, Playing and Central, leaving three distinct values.
/// </summary>
public enum PlayState {
	Playing,
	Restart,
	Central,
	Init = Restart,
	Play = Playing,
	Finished = Central
}
