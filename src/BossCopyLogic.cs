using UnityEngine;

public class BossCopyLogic : MonoBehaviour
{

	float f1;
	float f2;
	float f3;
	float f4;
	float f5;
	float f6;

	float timer = 0;

	AllyListener allyListener;
	DirectionParameter directionParameter;
	AttackListener attackListener;
	GameObject child;

	// Use this for initialization
	void Awake ()
	{
		ShadowCaster.Attach (gameObject, float.NaN);

		allyListener = AllyListener.Attach (gameObject);
		allyListener.radius = 100;

		directionParameter = DirectionParameter.Attach (gameObject);

		attackListener = AttackListener.Attach (gameObject);

		child = transform.FindChild ("BossCopyBarrierView").gameObject;
		child.SetActiveRecursively (false);

		f1 = Random.Range (0.4f, 0.5f);
		f2 = Random.Range (0.4f, 0.5f);
		f3 = Random.Range (0.4f, 0.5f);
	
		f4 = Random.Range (0, Mathf.PI * 2);
		f5 = Random.Range (0, Mathf.PI * 2);
		f6 = Random.Range (0, Mathf.PI * 2);

		transform.position = new Vector3 (
			Mathf.Sin (f4) * 8, 
			Mathf.Sin (f5) + 2, 
			Mathf.Sin (f6) * 8);
	}

	// Update is called once per frame
	void Update ()
	{
		directionParameter.direction = allyListener.Direction;

		child.SetActiveRecursively (false);
		if (allyListener.Direction.magnitude < 0.6f)
			child.SetActiveRecursively (true);
		if (attackListener.damage > 0.0f) {
			ExplosionEffect.Raise (transform.position, true, true);
			Destroy (gameObject);
		}

		timer += Time.deltaTime;
	}

	void FixedUpdate ()
	{
		Vector3 targetPosition = new Vector3 (
			Mathf.Sin (timer * f1 + f4) * 8, 
			Mathf.Sin (timer * f2 + f5) + 2, 
			Mathf.Sin (timer * f3 + f6) * 8);
		rigidbody.AddForce ((targetPosition - transform.position - rigidbody.velocity * Time.deltaTime) * 
			(1.2f / Time.deltaTime / Time.deltaTime),
			ForceMode.Acceleration);
	}
}
