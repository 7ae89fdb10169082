public enum ClearRank {
	None,
	Bronze,
	Silver,
	Gold,
	Crystal
}
