/*
 * Picks the sprite cell and material for a player sprite from parameters on its parent object. The
 * row is the facing quarter from DirectionParameter. The column is an animation frame chosen by
 * ViewParameter.view from a running timer. While DamagedParameter reports damage, the sprite
 * blinks.
 */
using UnityEngine;
using System.Collections.Generic;

public class NaoPlayerView : MonoBehaviour {
    private DamagedParameter damagedParameter;
    private DirectionParameter directionParameter;
    private ViewParameter viewParameter;
    private TextureCell cell;
    private Material NaoStopMaterial;
    private Material NaoWalkMaterial;
    private Material NaoActionMaterial;
    private float timer = 0f;
    
    void Awake() {
        NaoStopMaterial = Resources.Load<Material>("General/Charactors/Players/Nao/res/Materials/NaoStopMaterial");
        NaoWalkMaterial = Resources.Load<Material>("General/Charactors/Players/nao/res/Materials/NaoWalkMaterial");
        NaoActionMaterial = Resources.Load<Material>("General/Charactors/Players/Nao/res/Materials/NaoActionMaterial");
    }

    void Start() {
        cell = TextureCell.Attach(gameObject);
        // The parameters are attached to the parent, so this view only shows what the parent's
        // logic sets there.
        damagedParameter = DamagedParameter.Attach(transform.parent.gameObject);
        directionParameter = DirectionParameter.Attach(transform.parent.gameObject);
        viewParameter = ViewParameter.Attach(transform.parent.gameObject);
    }

    private static Dictionary<string, int> stateIndices = new Dictionary<string, int> {
		{ "States.Walk.Down", 0 },
		{ "States.Walk.Left", 1 },
		{ "States.Walk.Right", 2 },
		{ "States.Walk.Up", 3 },
        { "States.Stop.Down", 4 },
        { "States.Stop.Left", 5 },
        { "States.Stop.Right", 6 },
		{ "States.Stop.Up", 7 },
    };

    void Update() {
        cell.verticalIndex = directionParameter.quarter;
        renderer.enabled = true;
        // While damaged, the sprite is hidden for the first half of every 0.1 s, which makes it
        // blink ten times a second.
        if(damagedParameter.damaged && timer % 0.1f < 0.05f) renderer.enabled = false;
        switch(viewParameter.view) {
        case "Die":
            cell.horizontalIndex = 0;
            renderer.sharedMaterial = NaoActionMaterial;
            break;
        case "Damage":
            // Alternates columns 0 and 1 every 0.1 s.
            cell.horizontalIndex = (int)(timer / 0.1f) % 2;
            renderer.sharedMaterial = NaoActionMaterial;
            break;
        // "Menace" and "Attack" share columns 2–3, alternating every 0.2 s.
        case "Menace":
            cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 2;
            renderer.sharedMaterial = NaoActionMaterial;
            break;
        case "Attack":
            cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 2;
            renderer.sharedMaterial = NaoActionMaterial;
            break;
        case "Swim":
            // Cycles columns 4–7 at 0.2 s each, so a full cycle takes 0.8 s.
            cell.horizontalIndex = (int)(timer / 0.2f) % 4 + 4;
            renderer.sharedMaterial = NaoActionMaterial;
            break;
        case "Jump":
            // "Jump" and "Fall" use columns 6–7 and 4–5 of the stop sheet, not the action sheet.
            cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 6;
            renderer.sharedMaterial = NaoStopMaterial;
            break;
        case "Fall":
            cell.horizontalIndex = (int)(timer / 0.2f) % 2 + 4;
            renderer.sharedMaterial = NaoStopMaterial;
            break;
        case "Walk":
            // An eight-frame cycle at 0.15 s per frame. For example, timer 0.5 gives frame 3.
            cell.horizontalIndex = (int)(timer / 0.15f) % 8;
            renderer.sharedMaterial = NaoWalkMaterial;
            break;
        default:
            // Any other view, including "Stop", cycles columns 0–3 of the stop sheet.
            cell.horizontalIndex = (int)(timer / 0.2f) % 4;
            renderer.sharedMaterial = NaoStopMaterial;
            break;
        }
        // The timer is never reset, so changing view keeps the running phase instead of starting
        // the new animation at frame 0.
        timer += Time.deltaTime;
    }
}
