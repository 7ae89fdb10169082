/*
 * When the scene is entered through this entry id or the start entry, spawns the prefab for the
 * saved player type at this position. On the start entry it also attaches a Commenter and raises
 * the stage-start effect with the Commenter's first text.
 */
using Extensions;
using UnityEngine;

public class StageEntryLogic : MonoBehaviour
{
    public int entryId;

    private void Awake()
    {
        // Both EnterScene calls are made up front rather than inside a short-circuit ||, so the
        // start-entry call always runs even when this entry matched.
        bool entered = ProgressSingleton.EnterScene(entryId);
        bool started = ProgressSingleton.EnterScene(ProgressSingleton.START_ENTRY);
        if (entered || started)
        {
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
        if (started)
        {
            Commenter commenter = Commenter.Attach(gameObject);
            // Indexing text[0] requires the Commenter to hold at least one entry.
            StageStartEffect.Raise(commenter.text[0]);
        }
    }
}
