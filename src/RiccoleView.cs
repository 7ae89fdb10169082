/*
 * Picks the sprite cell from the parent's quadrant and view. For views other than die, damage or
 * throw, it shows column 1 when the parent is nearly still and column 0 while it moves.
 */
using UnityEngine;
using System.Collections.Generic;
public class RiccoleView : MonoBehaviour {
	DirectionParameter directionParameter;
	ViewParameter viewParameter;
	TextureCell cell;
	static Dictionary<string, int> viewIndices;
	void Start() {
		cell=TextureCell.Attach(gameObject);
		directionParameter=DirectionParameter.Attach(transform.parent.gameObject);
		viewParameter=ViewParameter.Attach(transform.parent.gameObject);
	}

	void Update() {
		cell.verticalIndex=directionParameter.quadrant-1;
		switch(viewParameter.view) {
		case "Die":
			cell.horizontalIndex=2;
			break;
		case "Damage":
			cell.horizontalIndex=2;
			break;
		case "Throw":
			cell.horizontalIndex=3;
			break;
		default:
			// A column 3 left over from a throw is kept while moving, so the throw frame lingers
			// until speed drops below 0.1.
			if(cell.horizontalIndex!=3)
				cell.horizontalIndex=0;
			if(transform.parent.rigidbody.velocity.magnitude<0.1f)
				cell.horizontalIndex=1;
			break;
		}
	}
}
