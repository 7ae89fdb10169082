/*
 * Draws the ghost pom's sprite cell each frame from the parent's direction and view state. The row
 * follows the direction quadrant and the column follows the view name, and while the view is
 * "Attack" the cell also fades out and back in.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostPomView : MonoBehaviour
{
    DirectionParameter directionParameter;
    ViewParameter viewParameter;
    TextureCell cell;
    float timer;

    static Dictionary<string, int> dic = new Dictionary<string, int>()
    {
        { "", 0 },
        { "Die", 2 },
        { "Damage", 2 },
        { "Attack", 3 },
        { "Charge", 1 }
    };

	void Start()
	{
        cell = TextureCell.Attach(gameObject);
        directionParameter = DirectionParameter.Attach(transform.parent.gameObject);
        viewParameter = ViewParameter.Attach(transform.parent.gameObject);
    }

    void Update()
    {
        // The quadrant is offset by one, so quadrant 1 selects row 0.
        cell.verticalIndex = directionParameter.quadrant - 1;
        cell.color = Color.white;

        if (viewParameter.view == "Attack")
        {
            // Alpha is 4(t − 0.5)² clamped to 0..1. It is 1 at t = 0, 0.25 at t = 0.25, 0 at t =
            // 0.5 and back to 1 at t = 1, so the ghost vanishes mid-attack.
            cell.color = new Color(1, 1, 1, Mathf.Clamp01(4 * (timer - 0.5f) * (timer - 0.5f)));
            cell.horizontalIndex = 3;
            timer += Time.deltaTime;
        }
        else
        {
            cell.color = Color.white;
            switch (viewParameter.view)
            {
                case "Die":
                    cell.horizontalIndex = 2;
                    break;
                case "Damage":
                    cell.horizontalIndex = 2;
                    break;
                case "Charge":
                    cell.horizontalIndex = 1;
                    break;
                default:
                    cell.horizontalIndex = 0;
                    break;
            }
            // Resetting here makes each new "Attack" view start fully opaque.
            timer = 0;
        }
    }
}
