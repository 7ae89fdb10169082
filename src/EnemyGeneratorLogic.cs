/*
 * Keeps one pre-instantiated, inactive enemy and drives it through a small state machine. The
 * enemy appears with an effect once the player comes within `radius`. When its bounds leave the
 * world limit, it is hidden and parked back at the generator with zero velocity. It reappears once
 * the generator's own position is inside the limit again. After the enemy is gone or its life
 * reaches zero, the state is Destroyed, which no case handles, so the generator stops acting.
 */
using Extensions;
using UnityEngine;

public class EnemyGeneratorLogic : MonoBehaviour
{
    public GameObject prefab;
    public float radius = 5;
    private PlayerListener listener;
    private GeneratorState state;
    private GameObject enemy;
    private LifeParameter lifeParameter;

    private void Awake()
    {
        // The enemy is created inactive in Awake, so its LifeParameter can be fetched once and
        // reused every frame.
        enemy = (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
        enemy.SetActive(false);
        lifeParameter = enemy.GetComponent<LifeParameter>();
        listener = PlayerListener.Attach(gameObject);
        listener.radius = radius;
    }

    private void Update()
    {
        switch (state)
        {
            case GeneratorState.Prenatal:
                if (!listener.Positive) break;
                EnemyAppearEffect.Raise(transform.position);
                enemy.SetActive(true);
                state = GeneratorState.Appeared;
                break;
            case GeneratorState.Appeared:
                // The null check comes first, so a destroyed enemy ends the generator before its
                // life is read.
                if (enemy == null || lifeParameter.life <= 0) state = GeneratorState.Destroyed;
                else if (!WorldSingleton.InLimit(enemy.collider.bounds))
                {
                    enemy.SetActive(false);
                    enemy.rigidbody.position = transform.position;
                    enemy.rigidbody.velocity = Vector3.zero;
                    state = GeneratorState.Disappeared;
                }
                break;
            case GeneratorState.Disappeared:
                if (WorldSingleton.InLimit(transform.position))
                {
                    enemy.SetActive(true);
                    state = GeneratorState.Appeared;
                }
                break;
        }
    }

    /// <summary>
    /// Prenatal is the enum's default value, so it is the starting state of `state`.
    /// </summary>
    private enum GeneratorState { Prenatal, Appeared, Disappeared, Destroyed };
}
