/*
 * Handles Nao falling out of the stage. Condition takes over when the fall listener is positive.
 * OnActivate takes one life unit, starts the end fade with the current level index, sends the
 * camera to the last position, plays the fall sound and destroys the player object.
 */
using UnityEngine;

public class NaoPlayerMissAction : MonoBehaviour
{
    FallListener fallListener;
    LifeParameter lifeParameter;
    ViewParameter viewParameter;
    AudioClip missClip;

    Decision Condition()
    {
        if (fallListener.Positive)
            return Decision.Occupy;
        return Decision.Idle;
    }
    void Awake()
    {
        lifeParameter = LifeParameter.Attach(gameObject);
        fallListener = FallListener.Attach(gameObject);
        viewParameter = ViewParameter.Attach(gameObject);

        missClip = Resources.Load<AudioClip>("General/Charactors/Players/Nao/res/NaoFallSound");
    }
    void OnActivate()
    {
        viewParameter.view = "Die";
        ProgressSingleton.StageData.Life--;
        
        FadeEndEffect.Raise(Application.loadedLevel, 1, 1);

        CameraSingleton.Visit(transform.position);
        SoundSingleton.Play(missClip);

        Destroy(gameObject);
    }
}
