/*
 * Chooses the pom's sprite cell each frame. The row is the parent's direction quadrant minus one,
 * and the column comes from the parent's view name. With no matching view it shows column 1 when
 * the parent body is nearly still and column 0 otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class PomView : MonoBehaviour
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
    };

	void Start()
	{
        cell = TextureCell.Attach(gameObject);
        directionParameter = DirectionParameter.Attach(transform.parent.gameObject);
        viewParameter = ViewParameter.Attach(transform.parent.gameObject);
    }

    void Update()
    {
        cell.verticalIndex = directionParameter.quadrant - 1;
        // A null view, which the actions set on deactivation, falls to the default case, and so
        // does "Charge".
        switch (viewParameter.view)
        {
            case "Die":
                cell.horizontalIndex = 2;
                break;
            case "Damage":
                cell.horizontalIndex = 2;
                break;
            case "Attack":
                cell.horizontalIndex = 3;
                break;
            default:
                cell.horizontalIndex = 0;
                // The threshold is 0.1 units/s, so a speed of 0.05 gives column 1 and a speed of
                // 0.2 stays on column 0.
                if (transform.parent.rigidbody.velocity.magnitude < 0.1f)
                {
                    cell.horizontalIndex = 1;
                }
                break;
        }

        timer += Time.deltaTime;
    }
}
