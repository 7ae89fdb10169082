/*
 * Renders Io's sprite on a child object from damaged, direction and view state held on the parent.
 * The facing quarter picks the sheet row. The view name picks a column, or a timed run of columns,
 * and one of three materials. One running timer drives both the animation and the damage blinking.
 */
using System.Collections.Generic;

using UnityEngine;

public class IoView : MonoBehaviour
{
    DamagedParameter damagedParameter;
    DirectionParameter directionParameter;
    ViewParameter viewParameter;
    TextureCell cell;
	Material IoStopMaterial;
	Material IoWalkMaterial;
    Material IoActionMaterial;
    float timer;
	static Dictionary<string,int> ed;

	void Awake ()
    {
        IoStopMaterial = Resources.Load<Material>("General/Charactors/Players/Io/res/Materials/IoStopMaterial");
        IoWalkMaterial = Resources.Load<Material>("General/Charactors/Players/Io/res/Materials/IoWalkMaterial");
        IoActionMaterial = Resources.Load<Material>("General/Charactors/Players/Io/res/Materials/IoActionMaterial");
    }
    void Start()
    {
        // This runs in Start so the parent's components are looked up after Awake has run.
        cell = TextureCell.Attach(gameObject);

        damagedParameter = DamagedParameter.Attach(transform.parent.gameObject);
        directionParameter = DirectionParameter.Attach(transform.parent.gameObject);
        viewParameter = ViewParameter.Attach(transform.parent.gameObject);
    }
	void Update ()
    {
        cell.verticalIndex = directionParameter.quarter;
        renderer.enabled = true;

        if(damagedParameter.damaged)
        {
            // While damaged, the sprite blinks ten times a second: it is hidden for the first 0.05
            // s of every 0.1 s.
            if (timer % 0.1f < 0.05f)
            {
                renderer.enabled = false;
            }
        }

        switch(viewParameter.view)
        {
            case "Die":
                cell.horizontalIndex = 0;
                renderer.sharedMaterial = IoActionMaterial;
                break;
            case "Damage":
                cell.horizontalIndex = 0;
                renderer.sharedMaterial = IoActionMaterial;
                break;
            case "Menace":
                cell.horizontalIndex = 2;
                renderer.sharedMaterial = IoActionMaterial;
                break;
            case "Attack":
                cell.horizontalIndex = 3;
                renderer.sharedMaterial = IoActionMaterial;
                break;
            case "Swim":
                // Four frames of 0.2 s each in columns 4–7. For example, timer 0.7 gives
                // (int)3.5=3, so column 7.
                cell.horizontalIndex = (int)(timer / 0.2f) % 4 + 4;
                renderer.sharedMaterial = IoActionMaterial;
                break;
            case "Jump":
                cell.horizontalIndex = ((int)(timer / 0.2f)) % 2 + 6;
                renderer.sharedMaterial = IoStopMaterial;
                break;
            case "Fall":
                cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 4;
				renderer.sharedMaterial = IoStopMaterial;
                break;
            case "Walk":
                // Eight frames of 0.15 s each over columns 0–7. For example, timer 1.0 gives
                // (int)6.67=6, so column 6.
                cell.horizontalIndex = ((int)(timer / 0.15f)) % 8;
				renderer.sharedMaterial = IoWalkMaterial;
                break;
            default:
				// Stop, Move and a null view all land here and cycle through columns 0–3.
				cell.horizontalIndex = ((int)(timer / 0.2f)) % 4;
				renderer.sharedMaterial = IoStopMaterial;
                break;
        }

        timer += Time.deltaTime;
	}
}
