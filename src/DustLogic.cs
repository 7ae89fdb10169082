/*
 * Hides a dust puff for its first 0.2 seconds, then shrinks it linearly from `size` to zero over
 * `lifeTime` and destroys it.
 */
using UnityEngine;

public class DustLogic : MonoBehaviour {
    public float size = 1f;
    public float lifeTime = 1f;

    private float timer = -0.2f;
    
	void Update () {
        timer += Time.deltaTime;
        renderer.enabled = timer > 0;
        if(timer > 0) {
            transform.localScale = new Vector3(size * (1f - timer / lifeTime), size * (1f - timer / lifeTime), size * (1f - timer / lifeTime));
            if(timer > lifeTime) Destroy(gameObject);
        }
	}
}
