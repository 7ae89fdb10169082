/*
 * Moves a bullet by `velocity` on each physics step and destroys it once it has lived longer than
 * `period` seconds.
 */
using UnityEngine;

public class NaoBulletLogic : MonoBehaviour {
    public Vector3 velocity;
    public float period = 1.0f;
    private float timer;

    void Update() {
        if (timer > period) {
            Destroy(gameObject);
        }
        timer += Time.deltaTime;
    }

    void FixedUpdate() {
        transform.position += velocity * Time.deltaTime;
    }
}
