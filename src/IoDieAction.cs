/*
 * Io's game-over action. Condition asks to take over once the stage level is 0, and OnActivate
 * shows the Die view, ends the game through ProgressSingleton and raises the game-over effect.
 */
using UnityEngine;

public class IoDieAction : MonoBehaviour
{
    ViewParameter viewParameter;

    float timer;

    Decision Condition()
    {
        if(ProgressSingleton.StageData.Level == 0)
            return Decision.Occupy;
        return Decision.Idle;
    }
    void Awake()
    {
        viewParameter = ViewParameter.Attach(gameObject);
    }
    void OnActivate()
    {
        viewParameter.view = "Die";
        ProgressSingleton.GameOverGame();
        GameOverEffect.Raise(1, 3);
    }
}
