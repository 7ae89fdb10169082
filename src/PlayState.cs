public enum PlayState {
	Playing,
	Restart,
	Central
}
