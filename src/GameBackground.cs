/*
 * Draws a curved background strip on a separate hidden object on layer 11, using this component's
 * material. Awake creates that object and, for the first instance only, a static mesh that every
 * GameBackground shares. Update shows the strip only while a material with a main texture is set.
 * OnEnable, OnDisable and OnDestroy pass this component's activation and lifetime on to the hidden
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameBackground : MonoBehaviour
{
    private GameObject obj;
    private MeshFilter meshFilter;
    private MeshRenderer meshRenderer;

    public Material material;

    // 使いまわし
    private static Mesh mesh = null;

    private void Awake()
    {
        obj = new GameObject("GameBackground");
        obj.hideFlags = HideFlags.HideInHierarchy;
        obj.layer = 11;
        obj.transform.localScale = Vector3.one * 1.58f;

        if (mesh == null)
        {
            const int SEGMENT = 20;

            mesh = new Mesh();

            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uv = new List<Vector2>();
            List<int> triangles = new List<int>();
            
            // Each of the 20 segments is a quad from x −1 to +1 whose y,z edge follows cos/sin of
            // π·t² for t = i/20. This traces a half circle from (y 1, z 0) to (y −1, z 0), with
            // segments bunched near the start because t is squared. Example: i = 10 gives t² =
            // 0.25, so the edge sits at y = z ≈ 0.707.
            for (int i = 0; i < SEGMENT; i++)
            {
                float t1 = ((float)i) / SEGMENT;
                float t2 = ((float)(i + 1)) / SEGMENT;
                t1 *= t1;
                t2 *= t2;

                float c1 = Mathf.Cos(t1 * Mathf.PI);
                float s1 = Mathf.Sin(t1 * Mathf.PI);
                float c2 = Mathf.Cos(t2 * Mathf.PI);
                float s2 = Mathf.Sin(t2 * Mathf.PI);
                
                vertices.AddRange(new Vector3[] {
                    new Vector3(+1, c1, s1),
                    new Vector3(+1, c2, s2),
                    new Vector3(-1, c1, s1),
                    new Vector3(-1, c2, s2)
                });
                
                triangles.AddRange(new int[] {
                    i * 4, i * 4 + 1, i * 4 + 2,
                    i * 4 + 3, i * 4 + 2, i * 4 + 1
                });

                // v follows a logistic curve of t² centred on 0.5 with slope 13, so it changes
                // fastest mid-arc and hardly at the ends. Example: t² = 0.25 gives 1/(1 + e^3.25)
                // ≈ 0.037, so v ≈ 0.963.
                t1 = 1f / (1f + Mathf.Exp(13f * (0.5f - t1)));
                t2 = 1f / (1f + Mathf.Exp(13f * (0.5f - t2)));

                uv.AddRange(new Vector2[] {
                    new Vector2(1f, 1f - t1),
                    new Vector2(1f, 1f - t2),
                    new Vector2(0f, 1f - t1),
                    new Vector2(0f, 1f - t2)
                });
            }

            mesh.vertices = vertices.ToArray();
            mesh.uv = uv.ToArray();
            mesh.triangles = triangles.ToArray();
        }
        
        meshFilter = obj.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;
        meshRenderer = obj.AddComponent<MeshRenderer>();
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;
        meshRenderer.sharedMaterial = null;
        meshRenderer.useLightProbes = false;
        // Starts hidden; Update decides visibility every frame.
        meshRenderer.enabled = false;
    }

    void Update()
    {
        obj.renderer.enabled = material != null && material.mainTexture != null;
        meshRenderer.sharedMaterial = material;
    }
    
    private void OnEnable()
    {
        if (obj != null)
        {
            obj.SetActiveRecursively(true);
        }
    }
    
    private void OnDisable()
    {
        if (obj != null)
        {
            obj.SetActiveRecursively(false);
        }
    }

    private void OnDestroy()
    {
        Destroy(obj);
    }
}
