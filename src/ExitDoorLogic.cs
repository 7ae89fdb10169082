/*
 * Acts as an exit door. Once a player comes within 0.6 units, it destroys that player, moves the
 * camera here, plays the door sound and records the exit with `destination` and `entryId`. It then
 * shows a saving icon near the bottom-right corner and raises a smooth end effect toward the
 * destination scene. Awake also attaches a light and a Sleeper.
 */
using Extensions;
using UnityEngine;

public class ExitDoorLogic : MonoBehaviour
{
    public int entryId;
    public string destination = "CentralScene";

    private AudioClip doorClip;
    private PlayerListener listener;
    private GUITextureEx tex;

    private void Awake()
    {
        doorClip = Resources.Load<AudioClip>("General/Commons/Exit/res/DoorSound");
        LightCaster.Attach(gameObject, 1.5f);
        listener = PlayerListener.Attach(gameObject);
        listener.radius = 0.6f;
        tex = GUITextureEx.CreateGUITexture(gameObject, Resources.Load<Texture>("General/Commons/Exit/res/SavingTexture"), new Vector2(0.9f, 0.95f), 0.25f, new Rect(0, 0, 1, 1), 1f);
        // The icon is built hidden and is only shown when the exit triggers.
        tex.enabled = false;
        Sleeper.Attach(gameObject);
    }

    private void Update()
    {
        if (!listener.Positive) return;
        Destroy(listener.playerObject);
        CameraSingleton.Visit(transform.position);
        SoundSingleton.Play(doorClip);
        ProgressSingleton.ExitScene(destination, entryId);
        tex.enabled = true;
        tex.position = GraphicsSingleton.Transpose(new Vector2(0.15f, 0.05f), Side2D.BottomRight);
        SmoothEndEffect.Raise(destination, 1f, 1f);
    }
}
