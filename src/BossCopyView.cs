/*
 * Draws the boss copy from a 4×4 sprite sheet each frame. The row follows the parent's facing
 * quarter, the column is fixed at 3, and the Nao action material is loaded and assigned every
 * frame.
 */
using UnityEngine;

public class BossCopyView : MonoBehaviour
{

	DirectionParameter directionParameter;
	ViewParameter viewParameter;
	TextureCell cell;

	float timer = 0;
	string preView = "";

	// Use this for initialization
	void Awake ()
	{
		cell = TextureCell.Attach (gameObject);
		cell.verticalCount = 4;
		cell.horizontalCount = 4;
		// Both parameters come from the parent object, so this view must sit on a child of the
		// object whose facing it shows.
		directionParameter = DirectionParameter.Attach (transform.parent.gameObject);
		viewParameter = ViewParameter.Attach (transform.parent.gameObject);
	}

	// Update is called once per frame
	void Update ()
	{
		cell.verticalIndex = directionParameter.quarter;
		cell.horizontalIndex = 3;
		renderer.sharedMaterial = Resources.Load<Material> ("General/Charactors/Bosses/Nao/res/Materials/NaoActionMaterial");
		timer += Time.deltaTime;
	}

}
