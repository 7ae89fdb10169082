/*
 * Draws a closed circle outline of `radius` in the object's local XZ plane, using the LineRenderer
 * already on the object and a flat colour taken from `color`.
 */
using UnityEngine;

public class ColorLine : MonoBehaviour {
    private const int LINE_COUNT = 32;
    public Color color = Color.black;
    public float width = 2.0f;
    public float radius = 3.0f;

	void Start () {
        // A one-pixel texture holding `color`, drawn with an unlit shader, gives the line a flat
        // colour that lighting does not change.
        Texture2D line = new Texture2D(1, 1);
        line.SetPixel(0, 0, color);
        line.Apply();
        LineRenderer lineRenderer = gameObject.GetComponent<LineRenderer>();
        lineRenderer.castShadows = false;
        lineRenderer.receiveShadows = false;
        lineRenderer.SetWidth(width, width);
        lineRenderer.material = new Material(Shader.Find("Unlit/Texture"));
        lineRenderer.material.mainTexture = line;
        // The circle has 33 vertices for 32 segments, because the last vertex repeats the first
        // and closes the loop.
        lineRenderer.SetVertexCount(LINE_COUNT + 1);
        lineRenderer.useWorldSpace = false;
        // For example, i = 8 gives an angle of π/2, so that vertex is (0, 0, radius).
        for(int i = 0; i <= LINE_COUNT; i++) {
            lineRenderer.SetPosition(i, new Vector3(
                Mathf.Cos(2.0f * i * Mathf.PI / LINE_COUNT),
                0f, Mathf.Sin(2.0f * i * Mathf.PI / LINE_COUNT)) * radius);
        }
    }
}
