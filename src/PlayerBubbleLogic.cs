/*
 * Makes a bubble with a random scale from 0.3 to 0.6 that rises 1 unit per second. It sways
 * sinusoidally around its spawn x, with a random amplitude between −1 and 1, and is destroyed once
 * its WaterListener no longer reports water.
 */
using UnityEngine;

public class PlayerBubbleLogic : MonoBehaviour {
    private WaterListener listener;
    private float timer = 0f;
    private float originalX;
    private float swing;

    void Awake() {
        Animator4.Attach(gameObject);
        transform.localScale = Vector3.one * Random.Range(0.3f, 0.6f);
        originalX = transform.position.x;
        swing = Random.Range(-1f, 1f);
        listener = WaterListener.Attach(gameObject);
        listener.radius = 0.1f;
    }

    void Update() {
        Vector3 newPosition = transform.position;
        newPosition.x = originalX + swing * Mathf.Sin(timer);
        newPosition.y += Time.deltaTime;
        transform.position = newPosition;
        timer += Time.deltaTime;
        // The water check is skipped for the first 0.03 s of the bubble's life.
        if(timer > 0.03f && !listener.positive) Destroy(gameObject);
    }
}
