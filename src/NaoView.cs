/*
 * Picks Nao's material and sprite cell every frame from the parent's view name. The four materials
 * load once in Awake. The row follows the facing quarter, and the column animates from one running
 * timer with a frame length and column offset per view. The timer is never reset when the view
 * changes, so each animation starts partway through its cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaoView : MonoBehaviour
{

	DirectionParameter directionParameter;
	ViewParameter viewParameter;
	Material actionMaterial;
	Material walkMaterial;
	Material stopMaterial;
	Material warpMaterial;
	TextureCell cell;

	float timer = 0;
	string preView = "";
	static Dictionary<string, int> di;

	// Use this for initialization
	void Awake ()
	{
		actionMaterial = Resources.Load<Material> ("General/Charactors/Bosses/Nao/res/Materials/NaoActionMaterial");
		walkMaterial = Resources.Load<Material> ("General/Charactors/Bosses/Nao/res/Materials/NaoWalkMaterial");
		stopMaterial = Resources.Load<Material> ("General/Charactors/Bosses/Nao/res/Materials/NaoStopMaterial");
		warpMaterial = Resources.Load<Material> ("General/Charactors/Bosses/Nao/res/Materials/NaoWarpMaterial");
	}

	void Start (){
		cell = TextureCell.Attach (gameObject);
		directionParameter = DirectionParameter.Attach (transform.parent.gameObject);
		viewParameter = ViewParameter.Attach (transform.parent.gameObject);
	}

	// Update is called once per frame
	void Update ()
	{
		// This row is overridden below only by "Action1".
		cell.verticalIndex = directionParameter.quarter;

		switch (viewParameter.view) {
		case "Die":
			cell.horizontalIndex = 0;
			renderer.sharedMaterial = actionMaterial;
			break;
		case "Damage":
			// Damage flickers between columns 0 and 1 every 0.1 s.
			cell.horizontalIndex = (int)(timer / 0.1f) % 2;
			renderer.sharedMaterial = actionMaterial;
			break;
		case "Menace":
			cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 2;
			renderer.sharedMaterial = actionMaterial;
			break;
		case "Attack":
			cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 2;
			renderer.sharedMaterial = actionMaterial;
			break;
		case "Action1":
			// t repeats from 0 to 1 every 2 s, and s·t·(4t² − 6t + 2 + 1/s) equals t plus a cubic
			// wobble that is zero at 0, 0.5 and 1.
			float t = timer / 2 % 1;
			float s = 0.3f;
			// This gives a frame from 0 to 15. For example, t 0.25 gives 0.306·16 → 4, t 0.5 gives
			// 8, and t 1 wraps to 0.
			int index = (int)(s * t * (4 * t * t - 6 * t + 2 + 1 / s) * 16) % 16;
			// The 16 frames fill a 4×4 block at columns 4 to 7, replacing the facing row.
			cell.verticalIndex = index / 4;
			cell.horizontalIndex = index % 4 + 4;
			renderer.sharedMaterial = warpMaterial;
			break;
		case "Warp":
			cell.horizontalIndex = (int)(timer / 0.2f) % 4;
			renderer.sharedMaterial = warpMaterial;
			break;
		case "Swim":
			cell.horizontalIndex = (int)(timer / 0.2f) % 4 + 4;
			renderer.sharedMaterial = actionMaterial;
			break;
		case "Jump":
			cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 6;
			renderer.sharedMaterial = stopMaterial;
			break;
		case "Fall":
			cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 4;
			renderer.sharedMaterial = stopMaterial;
			break;
		case "Walk":
			// Walking loops eight columns at 0.15 s each.
			cell.horizontalIndex = (int)(timer / 0.15f) % 8;
			renderer.sharedMaterial = walkMaterial;
			break;
		default:
			cell.horizontalIndex = (int)(timer / 0.2f) % 4;
			renderer.sharedMaterial = stopMaterial;
			break;
		}

		timer += Time.deltaTime;
	}

}
