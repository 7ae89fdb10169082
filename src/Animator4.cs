/*
 * Cycles the attached TextureCell through four side-by-side frames, one frame per period seconds
 * of accumulated time.
 */
using UnityEngine;

//	テクスチャの横 4 コマを順に回して見せる
public class Animator4 : MonoBehaviour
{
	//	1 コマの時間
	public float period = 0.1f;
	private float timer = 0;
	private TextureCell cell;

	public static Animator4 Attach(GameObject obj)
	{
		var it = obj.GetComponent<Animator4>();
		return it != null ? it : obj.AddComponent<Animator4>();
	}

	void Awake()
	{
		cell = TextureCell.Attach(gameObject);
		cell.horizontalCount = 4;
		cell.verticalCount = 1;
	}

	void Update()
	{
		timer += Time.deltaTime;
		// With period 0.1, a timer of 0.35 gives floor(3.5) = 3, and at 0.45 it wraps to 4 % 4 =
		// 0.
		cell.index = Mathf.FloorToInt(timer / period) % 4;
	}
}
