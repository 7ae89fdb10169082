/*
 * When the scene is entered through this entry id, switches input to the player layer and spawns
 * the prefab for the saved player type at this position. Otherwise it does nothing. Player types
 * other than Io and Nao spawn nothing.
 */
using Extensions;
using UnityEngine;

public class EntryLogic : MonoBehaviour
{
    public int entryId;

    private void Awake()
    {
        if (!ProgressSingleton.EnterScene(entryId)) return;
        InputSingleton.layer = InputSingleton.PLAYER_LAYER;
        switch (ProgressSingleton.GameData.PlayerType)
        {
            case PlayerType.Io:
                Instantiate(Resources.Load("General/Charactors/Players/Io/Io"), transform.position, Quaternion.identity);
                break;
            case PlayerType.Nao:
                Instantiate(Resources.Load("General/Charactors/Players/Nao/Nao"), transform.position, Quaternion.identity);
                break;
        }      
    }
}
