//	ゲームを待たせる出来事（コンベアで運ぶ間など）：BeginEvent から EndEvent まで SystemSingleton.waiting
public static class BasicEvent
{
	public static void BeginEvent()
	{
		SystemSingleton.waiting = true;
	}

	//	待ちを解く（yield return で受けて次のフレームへ）
	public static object EndEvent()
	{
		SystemSingleton.waiting = false;
		return null;
	}
}
