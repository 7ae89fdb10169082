/*
 * Picks a sprite frame and a material for this object each frame from the parent's direction, view
 * name and life. The row comes from the direction's quarter and the column from the view name.
 * Animated views step through columns using a timer that runs without reset. When life is at most
 * a quarter of the maximum, the alternate material set is used.
 */
using UnityEngine;

public class IoShadowView : MonoBehaviour
{
	DirectionParameter directionParameter;
	ViewParameter viewParameter;
	LifeParameter lifeParameter;
	TextureCell cell;
	Material IoStopMaterial;
	Material IoWalkMaterial;
	Material IoActionMaterial;
	Material IoStopMaterial2;
	Material IoWalkMaterial2;
	Material IoActionMaterial2;
	float timer;

	void Awake()
	{
		this.IoStopMaterial = Resources.Load<Material>("General/Charactors/Bosses/IoShadow/res/Materials/IoShadowStopMaterial");
		this.IoWalkMaterial = Resources.Load<Material>("General/Charactors/Bosses/IoShadow/res/Materials/IoShadowWalkMaterial");
		this.IoActionMaterial = Resources.Load<Material>("General/Charactors/Bosses/IoShadow/res/Materials/IoShadowActionMaterial");
		this.IoStopMaterial2 = Resources.Load<Material>("General/Charactors/Bosses/IoShadow/res/Materials/IoShadowStopMaterial2");
		this.IoWalkMaterial2 = Resources.Load<Material>("General/Charactors/Bosses/IoShadow/res/Materials/IoShadowWalkMaterial2");
		this.IoActionMaterial2 = Resources.Load<Material>("General/Charactors/Bosses/IoShadow/res/Materials/IoShadowActionMaterial2");
	}

	void Start()
	{
		cell = TextureCell.Attach(gameObject);
		// All three parameters are read from the parent object, so this component must sit on a
		// child of the boss.
		directionParameter = DirectionParameter.Attach(transform.parent.gameObject);
		viewParameter = ViewParameter.Attach(transform.parent.gameObject);
		lifeParameter = LifeParameter.Attach(transform.parent.gameObject);
	}

	void Update()
	{
		cell.verticalIndex = directionParameter.quarter;
		// With maxLife 8, low life means 2 or less.
		var lowLife = lifeParameter.life <= lifeParameter.maxLife * 1 / 4;
		switch (viewParameter.view)
		{
			case "Die":
				cell.horizontalIndex = 0;
				renderer.sharedMaterial = lowLife ? IoActionMaterial2 : IoActionMaterial;
				break;
			case "Damage":
				cell.horizontalIndex = 0;
				renderer.sharedMaterial = lowLife ? IoActionMaterial2 : IoActionMaterial;
				break;
			case "Menace":
				cell.horizontalIndex = 2;
				renderer.sharedMaterial = lowLife ? IoActionMaterial2 : IoActionMaterial;
				break;
			case "Attack":
				cell.horizontalIndex = 3;
				renderer.sharedMaterial = lowLife ? IoActionMaterial2 : IoActionMaterial;
				break;
			case "Swim":
				// Swim cycles through columns 4 to 7 at 0.2 s each.
				cell.horizontalIndex = (int)(timer / 0.2f) % 4 + 4;
				renderer.sharedMaterial = lowLife ? IoActionMaterial2 : IoActionMaterial;
				break;
			case "Jump":
				// Jump alternates columns 6 and 7 every 0.2 s, and Fall below uses columns 4 and
				// 5.
				cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 6;
				renderer.sharedMaterial = lowLife ? IoStopMaterial2 : IoStopMaterial;
				break;
			case "Fall":
				cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 4;
				renderer.sharedMaterial = lowLife ? IoStopMaterial2 : IoStopMaterial;
				break;
			case "Walk":
				// Walk steps through columns 0 to 7 every 0.15 s.
				cell.horizontalIndex = (int)(timer / 0.15f) % 8;
				renderer.sharedMaterial = lowLife ? IoWalkMaterial2 : IoWalkMaterial;
				break;
			default:
				// Any other name, including the null the actions set on deactivate, loops the idle
				// columns 0 to 3.
				cell.horizontalIndex = (int)(timer / 0.2f) % 4;
				renderer.sharedMaterial = lowLife ? IoStopMaterial2 : IoStopMaterial;
				break;
		}
		// timer is never reset, so an animation may start at any column when the view changes.
		this.timer += Time.deltaTime;
	}
}
