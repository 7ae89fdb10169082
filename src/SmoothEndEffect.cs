//	画面を暗くして次のシーンへ（FadeEndEffect と同じ）
public static class SmoothEndEffect
{
	public static void Raise(string level, float period, float wait)
	{
		// Passes all three arguments on unchanged to FadeEndEffect.Raise.
		FadeEndEffect.Raise(level, period, wait);
	}
}
