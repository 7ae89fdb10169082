using Extensions;
using UnityEngine;

public class StageEntryLogic : MonoBehaviour
{
    public int entryId;

    private void Awake()
    {
        bool b1 = ProgressSingleton.EnterScene(entryId);
        bool b2 = ProgressSingleton.EnterScene(-1);
        if (b1 || b2)
        {
            InputSingleton.layer = 2;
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
        if (b2)
        {
            Commenter commenter = Commenter.Attach(gameObject);
            StageStartEffect.Raise(commenter.text[0]);
        }
    }
}
