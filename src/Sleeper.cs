/*
 * Freezes the rigidbody, zeroing its velocity, when it leaves the world's active range and
 * restores its earlier isKinematic when it returns; between changes nothing happens.
 */
using UnityEngine;

//	地形の動かす範囲の外では寝かせる（剛体を止める）
public class Sleeper : MonoBehaviour
{
	private bool sleeping = false;
	private bool kinematic;

	public static Sleeper Attach(GameObject obj)
	{
		var it = obj.GetComponent<Sleeper>();
		return it != null ? it : obj.AddComponent<Sleeper>();
	}

	void Update()
	{
		if (rigidbody == null) return;
		bool far = !WorldSingleton.InLimit(transform.position);
		if (far == sleeping) return;
		sleeping = far;
		if (far)
		{
			kinematic = rigidbody.isKinematic;
			rigidbody.velocity = Vector3.zero;
			rigidbody.isKinematic = true;
		}
		else rigidbody.isKinematic = kinematic;
	}
}
