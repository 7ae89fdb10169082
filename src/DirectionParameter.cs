/*
 * quarter flattens direction, expresses it in the main camera's local axes (world axes if there is
 * no camera) and picks the dominant axis. The result is cached in last for input with no
 * horizontal part.
 */
using UnityEngine;

//	向き（カメラから見た 4 方向: quarter 0..3 = 手前, 右, 奥, 左、quadrant はその 1..4）
public class DirectionParameter : MonoBehaviour
{
	public Vector3 direction = Vector3.zero;
	private int last = 0;

	public static DirectionParameter Attach(GameObject obj)
	{
		var it = obj.GetComponent<DirectionParameter>();
		return it != null ? it : obj.AddComponent<DirectionParameter>();
	}

	public int quarter
	{
		get
		{
			Vector3 d = direction;
			d.y = 0;
			Camera camera = Camera.main;
			if (camera != null) d = camera.transform.InverseTransformDirection(d);
			//	向きがなければ前のまま
			if (d.x == 0 && d.z == 0) return last;
			// Example: camera-local (0.2, 0, -0.9) has the larger |z| and a negative z, so quarter
			// is 0. When |x| equals |z|, the z branch decides.
			if (Mathf.Abs(d.x) > Mathf.Abs(d.z)) last = d.x > 0 ? 1 : 3;
			else last = d.z < 0 ? 0 : 2;
			return last;
		}
	}

	public int quadrant
	{
		get { return quarter + 1; }
	}
}
