/*
 * Picks the sprite cell each frame from the parent's state. The row comes from the facing quadrant
 * and the column from the view name. "Die" and "Damage" share column 2, and a null or unlisted
 * view uses column 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class GreenWildaView : MonoBehaviour {
	DirectionParameter directionParameter;
	ViewParameter viewParameter;
	TextureCell cell;
	float timer=0f;
	static Dictionary<string, int> viewIndices;
	void Start() {
		cell=TextureCell.Attach(gameObject);
		directionParameter=DirectionParameter.Attach(transform.parent.gameObject);
		viewParameter=ViewParameter.Attach(transform.parent.gameObject);
	}
	void Update() {
		// Quadrant 1 maps to row 0.
		cell.verticalIndex=directionParameter.quadrant - 1;
		switch(viewParameter.view) {
		case "Die":
			cell.horizontalIndex=2;
			break;
		case "Damage":
			cell.horizontalIndex=2;
			break;
		case "Charge":
			cell.horizontalIndex=1;
			break;
		case "Launch":
			cell.horizontalIndex=3;
			break;
		default:
			cell.horizontalIndex=0;
			break;
		}
		timer+=Time.deltaTime;
	}
}
