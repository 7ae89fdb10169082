//	GameObject.layer に使うレイヤー番号（8 は GUI、9 は水、11 は背景）
public enum Layer
{
	Physics = 10,
}
