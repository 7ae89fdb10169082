/*
 * Death action: Condition returns Occupy once life is zero or below. OnActivate shows the Die
 * view, raises the death effect at a fixed point, puts the ally at (0, 1, 0) and destroys the boss
 * object.
 */
using UnityEngine;

public class NaoDieAction : MonoBehaviour {
	AllyListener allyListener;
	LifeParameter lifeParameter;
	ViewParameter viewParameter;
	
	Decision Condition () {
		if (lifeParameter.life <= 0) {
			return Decision.Occupy;
		} else {
			return Decision.Idle;
		}
	}
	
	void Awake () {
		allyListener = AllyListener.Attach (gameObject);
		allyListener.radius = 100.0f;
		lifeParameter = LifeParameter.Attach (gameObject);
		viewParameter = ViewParameter.Attach (gameObject);
	}
	
	void OnActivate () {
		viewParameter.view = "Die";
		NaoDieEffect.Raise (new Vector3 (0.0f, 1.5f, 8.0f));
		allyListener.AllyObject.transform.position = new Vector3(0.0f, 1.0f, 0.0f);
		Destroy (gameObject);
	}
}
