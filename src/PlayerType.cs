public enum PlayerType {
	Io,
	Nao
}
