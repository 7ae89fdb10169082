//	画面が InputSingleton に尋ねる操作（操作はその番号のレイヤーで読む）
public static class InputAction
{
	public const int Jump = InputSingleton.MENU_LAYER;
}
