/*
 * Occupies when life is zero or below. On activation it sets the Die view, raises the death effect
 * at the current position and destroys the whole object, which removes every component on it.
 */
using UnityEngine;

public class IoShadowDieAction : MonoBehaviour
{
	private LifeParameter lifeParameter;
	private ViewParameter viewParameter;

	private Decision Condition()
	{
		if (lifeParameter.life <= 0)
		{
			return Decision.Occupy;
		}
		else
		{
			return Decision.Idle;
		}
	}

	void Awake()
	{
		this.lifeParameter = LifeParameter.Attach(gameObject);
		this.viewParameter = ViewParameter.Attach(gameObject);
	}


	void OnActivate()
	{
		viewParameter.view = "Die";

		IoShadowDieEffect.Raise(this.transform.position);

		Destroy(this.gameObject);
	}
}
