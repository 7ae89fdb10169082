/*
 * Each GetDirection call turns the stored heading about the vertical axis by a random angle from
 * -90 to 90 degrees. The first call picks a random starting heading.
 */
using UnityEngine;

//	うろうろする向き（呼ぶたびに前の向きから左右に 90 度まで曲がる、水平の単位ベクトル）
public class Directer : MonoBehaviour
{
	private Vector3 direction = Vector3.zero;

	public static Directer Attach(GameObject obj)
	{
		var it = obj.GetComponent<Directer>();
		return it != null ? it : obj.AddComponent<Directer>();
	}

	public Vector3 GetDirection()
	{
		if (direction == Vector3.zero) direction = Quaternion.AngleAxis(Random.Range(0f, 360f), Vector3.up) * Vector3.forward;
		direction = Quaternion.AngleAxis(Random.Range(-90f, 90f), Vector3.up) * direction;
		return direction;
	}
}
