using UnityEngine;

public static class Utils
{
	//	t (0..1) をS字に曲げて from から to へ（gain が大きいほど急）
	public static float SigmoidLerp(float from, float to, float t, float gain)
	{
		float s0 = Sigmoid(-6 * gain);
		float s1 = Sigmoid(6 * gain);
		float s = Sigmoid(6 * gain * (2 * Mathf.Clamp01(t) - 1));
		return Mathf.Lerp(from, to, (s - s0) / (s1 - s0));
	}

	private static float Sigmoid(float x)
	{
		return 1 / (1 + Mathf.Exp(-x));
	}

	//	min 以上 max 以下
	public static bool Within(int value, int min, int max)
	{
		return min <= value && value <= max;
	}

	//	cols × rows に分けた (col, row) 番目の升（左上から数える）
	public static Rect RectByDivision(int cols, int rows, int col, int row)
	{
		return new Rect((float)col / cols, (float)row / rows, 1f / cols, 1f / rows);
	}

	//	(cx, cy) を中心に一辺 size の正方形
	public static Rect RectByCenterSize(float cx, float cy, float size)
	{
		return new Rect(cx - size / 2, cy - size / 2, size, size);
	}
}
