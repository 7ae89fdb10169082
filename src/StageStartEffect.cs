/*
 * Shows the title as centred GUI text near the screen's middle and destroys its object after three
 * seconds.
 */
using UnityEngine;

//	ステージの始めに題名を画面の中ほどに出し、しばらくして消す
public static class StageStartEffect
{
	public static void Raise(string title)
	{
		var obj = new GameObject("StageStartEffect");
		GUITextEx text = GUITextEx.CreateGUIText(obj, title, GraphicsSingleton.Transpose(new Vector2(0f, 0.43f), Side2D.Center), 0.1f, 0.7f);
		text.centered = true;
		Object.Destroy(obj, 3);
	}
}
