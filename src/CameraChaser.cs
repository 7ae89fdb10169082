/*
 * Each LateUpdate eases pitch toward the angle's entry in PITCHES, then places the camera DISTANCE
 * units back along that tilt from point, following target when one is set.
 */
using UnityEngine;

//	カメラを point（target がいればその位置）の手前上から見させる（CameraSingleton の Look, Chase, Visit が動かす）
public class CameraChaser : MonoBehaviour
{
	//	CameraAngle ごとの見下ろす角度
	private static readonly float[] PITCHES = { 10, 40, 70 };
	private const float DISTANCE = 8;

	public GameObject target = null;
	public Vector3 point = Vector3.zero;
	public CameraAngle angle = CameraAngle.Normal;
	private float pitch = PITCHES[(int)CameraAngle.Normal];
	private Vector3 placed;

	void Awake()
	{
		placed = transform.position;
	}

	//	揺れなど、ほかが足した分はそのまま残す
	public void Place()
	{
		Quaternion rotation = Quaternion.Euler(pitch, 0, 0);
		Vector3 wanted = point - rotation * Vector3.forward * DISTANCE;
		transform.position += wanted - placed;
		// The rotation is set outright, then GraphicsSingleton's extra roll is applied on top.
		transform.rotation = rotation * GraphicsSingleton.cameraDeltaRotation;
		placed = wanted;
	}

	void LateUpdate()
	{
		if (target != null) point = target.transform.position;
		// A factor of 3·deltaTime closes 5% of the gap per frame at 60 fps, so going from 10 to 40
		// first moves to 11.5.
		pitch = Mathf.Lerp(pitch, PITCHES[(int)angle], 3 * Time.deltaTime);
		Place();
	}
}
