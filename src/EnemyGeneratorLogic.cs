using Extensions;
using UnityEngine;

public class EnemyGeneratorLogic : MonoBehaviour
{
    public GameObject prefab;
    public float radius = 5;
    private PlayerListener listener;
    private GeneratorState state;
    private GameObject ins;
    private LifeParameter param;

    private void Awake()
    {
        ins = (GameObject)Instantiate(prefab, transform.position, Quaternion.identity);
        ins.SetActive(false);
        param = ins.GetComponent<LifeParameter>();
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
                ins.SetActive(true);
                state = GeneratorState.Appeared;
                break;
            case GeneratorState.Appeared:
                if (ins == null || param.life <= 0) state = GeneratorState.Destroyed;
                else if (!WorldSingleton.InLimit(ins.collider.bounds))
                {
                    ins.SetActive(false);
                    ins.rigidbody.position = transform.position;
                    ins.rigidbody.velocity = Vector3.zero;
                    state = GeneratorState.Disappeared;
                }
                break;
            case GeneratorState.Disappeared:
                if (WorldSingleton.InLimit(transform.position))
                {
                    ins.SetActive(true);
                    state = GeneratorState.Appeared;
                }
                break;
        }
    }

    private enum GeneratorState { Prenatal, Appeared, Disappeared, Destroyed };
}
