/*
 * Performs a dash: when activated it shows the "Attack" view, plays the dash sound and applies a
 * flat velocity change of 9 to 12 units along `direction`. It switches itself off after just over
 * a second, and deactivation clears the view.
 */
using UnityEngine;

// 突進攻撃のメソッドを呼び出すスクリプト
public class DarkPomAttackAction : MonoBehaviour
{

	AudioClip dashClip;
	ViewParameter viewParameter;
	Decision Condition = Decision.RequestOccupy;

	void Awake ()
	{
		dashClip = Resources.Load<AudioClip> ("General/Charactors/Enemies/Poms/res/PomDash");
		viewParameter = ViewParameter.Attach (gameObject);
	}

	float timer = 0;
	public Vector3 direction;
	float maxSpeed = 5;

	void OnActivate ()
	{
		timer = 0;
		viewParameter.view = "Attack";
		SoundSingleton.Play (dashClip, transform.position);
		direction.y = 0;
		// The vertical part is cleared first so the dash stays flat. The length is capped at 1
		// before scaling, so a direction shorter than one unit gives a weaker dash.
		direction = Vector3.ClampMagnitude (direction, 1) * Random.Range (9f, 12f);
		maxSpeed = Random.Range (5f, 9f);
		rigidbody.AddForce (direction, ForceMode.VelocityChange);
	}

	void Update ()
	{
		if (timer > 1) {
			// Turning the component off is what ends the dash, because timer is reset to 0 on each
			// activation.
			enabled = false;
		}

		timer += Time.deltaTime;
	}

	void FixedUpdate ()
	{

	}

	void OnDeactivate ()
	{
		viewParameter.view = null;
	}

}
