//	画面を暗くしてゲームオーバー画面へ
public static class GameOverEffect
{
	/// <summary>
	/// Fades to black over period, waits, then loads GameOverScene.
	/// </summary>
	public static void Raise(float period, float wait)
	{
		FadeEndEffect.Raise("GameOverScene", period, wait);
	}
}
