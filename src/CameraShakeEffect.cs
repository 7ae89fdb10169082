/*
 * Raise creates a standalone object that offsets the main camera in each LateUpdate and destroys
 * itself once period has passed.
 */
using UnityEngine;

//	メインカメラを period 秒、最大 magnitude だけ揺らす（だんだん弱く）
public class CameraShakeEffect : MonoBehaviour
{
	private float period, magnitude, timer = 0;
	private Vector3 offset = Vector3.zero;

	public static void Raise(float period, float magnitude)
	{
		var it = new GameObject("CameraShakeEffect").AddComponent<CameraShakeEffect>();
		it.period = period;
		it.magnitude = magnitude;
	}

	void LateUpdate()
	{
		timer += Time.deltaTime;
		Camera camera = Camera.main;
		if (camera != null)
		{
			camera.transform.position -= offset;
			// The previous offset is removed before the new one is added, so the camera ends where
			// it would be without shaking. Halfway through period, the amplitude is half of
			// magnitude.
			offset = timer < period ? Random.insideUnitSphere * magnitude * (1 - timer / period) : Vector3.zero;
			camera.transform.position += offset;
		}
		if (timer >= period) Destroy(gameObject);
	}
}
