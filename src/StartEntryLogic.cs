/*
 * Always switches input to the player layer and spawns the start-variant prefab for the saved
 * player type at this position, without checking any entry. The stage field is not read here, and
 * player types other than Io and Nao spawn nothing.
 */
using Extensions;
using UnityEngine;

public class StartEntryLogic : MonoBehaviour
{
    public int stage;

    private void Awake()
    {
        InputSingleton.layer = InputSingleton.PLAYER_LAYER;
        switch (ProgressSingleton.GameData.PlayerType)
        {
            case PlayerType.Io:
                Instantiate(Resources.Load("General/Charactors/Players/IoStart/IoStart"), transform.position, Quaternion.identity);
                break;
            case PlayerType.Nao:
                Instantiate(Resources.Load("General/Charactors/Players/NaoStart/NaoStart"), transform.position, Quaternion.identity);
                break;
        } 
     }
}
