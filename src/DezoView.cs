/*
 * Loops four frames at 0.15 s each on the row set by the parent's quadrant. For example, timer 0.5
 * gives floor(3.33) % 4 = frame 3.
 */
using UnityEngine;

public class DezoView : MonoBehaviour
{

	DirectionParameter directionParameter;
	TextureCell cell;
	float timer;

	void Start ()
	{
		cell = TextureCell.Attach (gameObject);
		directionParameter = DirectionParameter.Attach (transform.parent.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
	{
		cell.verticalIndex = directionParameter.quadrant - 1;
		cell.horizontalIndex = Mathf.FloorToInt (timer / 0.15f) % 4;
		timer += Time.deltaTime;
	}
}
