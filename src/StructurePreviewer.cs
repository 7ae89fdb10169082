/*
 * Shows a preview of the structure in the editor, outside play mode. On every Update it frees the
 * previous meshes and material and rebuilds meshes from the StructureProcessor renderer infos
 * through StructureRenderer. It then totals the vertex and triangle counts and draws the meshes
 * with an editor material textured from the renderer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 预览搭建
/// 目前直接全部加载
/// </summary>
[ExecuteInEditMode()]
public class StructurePreviewer : MonoBehaviour
{
    #region 统计

    /// <summary>
    /// Totals over all meshes built in the last editor Update, including meshes that are not drawn;
    /// both reset to zero at the start of each rebuild.
    /// </summary>
    public int vertices { get; private set; }

    public int triangles { get; private set; }

    #endregion

    List<Mesh> meshes;

    Material material;

    private void OnDestroy()
    {
        DestroyResources();
    }

    void Update()
    {
        if (!Application.isPlaying)
        {
            // Frees the previous frame's meshes and material before rebuilding, so repeated
            // edit-mode Updates do not pile up objects.
            DestroyResources();
            vertices = 0;
            triangles = 0;

            meshes = CreateEditorMeshes();
            if (meshes != null)
            {
                var target = gameObject.GetComponent<StructureRenderer>();
                material = new Material(Shader.Find("System/EditorShader"));
                material.mainTexture = target.texture;

                for (int i = 0; i < meshes.Count; i++)
                {
                    vertices += meshes[i].vertices.Length;
                    triangles += meshes[i].triangles.Length / 3;
                    // The counts include every mesh, but only the first three are passed to
                    // Graphics.DrawMesh.
                    if (i < 3)
                    {
                        Graphics.DrawMesh(meshes[i], Matrix4x4.identity, material, LayerMask.NameToLayer("Default"));
                    }
                }
            }
        }
    }

    void DestroyResources()
    {
        if (material != null)
        {
            DestroyImmediate(material);
        }

        if (meshes != null)
        {
            foreach (var mesh in meshes)
            {
                DestroyImmediate(mesh);
            }

            // Clearing the list stops a later call from destroying the same meshes again.
            this.meshes = null;
        }
    }

    public List<Mesh> CreateEditorMeshes()
    {
        StructureProcessor processor = gameObject.GetComponent<StructureProcessor>(); 
        StructureRenderer renderer = gameObject.GetComponent<StructureRenderer>();

        StructureRendererInfo[] renderInfos = processor.rendererInfos;
        List<StructureRendererCell> cells = new List<StructureRendererCell>();
        foreach (var r in renderInfos)
        {
            // Only renderer infos with a negative next contribute cells to the preview.
            if (r.next < 0) cells.AddRange(r.cells);
        }
        List <CombineInstance> combines = renderer.CreateInstances(cells.ToArray(), Vector3.zero);
        List <Mesh> results = renderer.CreateMeshes(combines);

        // The temporary combine meshes are destroyed once CreateMeshes has built the result meshes
        // from them.
        for (int i = 0; i < combines.Count; i++)
        {
            DestroyImmediate(combines[i].mesh);
        }

        return results;
    }
}
