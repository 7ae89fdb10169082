/// <summary>
/// RankE through RankA alias None through Crystal, so RankA equals Crystal (4).
/// </summary>
public enum ClearRank {
	None,
	Bronze,
	Silver,
	Gold,
	Crystal,
	RankE = None, RankD, RankC, RankB, RankA
}
