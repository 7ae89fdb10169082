/*
 * Chooses the Dark Pom's sprite cell each frame. The row comes from the parent's facing quadrant,
 * and the column comes from the parent's current view name.
 */
using UnityEngine;
using System.Collections.Generic;

public class DarkPomView : MonoBehaviour
{

	DirectionParameter directionParameter;
	ViewParameter viewParameter;
	TextureCell cell;

	float timer = 0;

	static Dictionary<string, int> viewIndices;

	// Use this for initialization
	void Start ()
	{
		cell = TextureCell.Attach (gameObject);
		directionParameter = DirectionParameter.Attach (transform.parent.gameObject);
		viewParameter = ViewParameter.Attach (transform.parent.gameObject);
	}

	
	// Update is called once per frame
	void Update ()
	{
		// The quadrant is one-based, so 1 is subtracted to get a zero-based row.
		cell.verticalIndex = directionParameter.quadrant - 1;
		// Die and Damage share column 2. Any other name, including a null view (which C# sends to
		// default), falls back to column 0.
		switch (viewParameter.view) {
		case "Die":
			cell.horizontalIndex = 2;
			break;
		case "Damage":
			cell.horizontalIndex = 2;
			break;
		case "Attack":
			cell.horizontalIndex = 3;
			break;
		case "Charge":
			cell.horizontalIndex = 1;
			break;
		default:
			cell.horizontalIndex = 0;
			break;
		}
		timer += Time.deltaTime;
	}
}
