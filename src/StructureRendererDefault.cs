/*
 * Builds mesh renderers for the structure data of a StructureProcessor on the same object, then
 * swaps, fades or hides them each frame. Awake creates one RenderPath of combined-mesh child
 * objects and one RenderState per renderer info. Paths are linked by index, so a state can cycle
 * through them on a timer. CreateInstances turns each cell face into a small textured quad or
 * half-quad, and CreateMeshes merges those into batches under vertex and index caps. Update tests
 * non-water structures against the boxes from GetTransparentAreas and fades out those lying at
 * lower z over that open space.
 */
using UnityEngine;
using System.Collections.Generic;

public class StructureRendererDefault : MonoBehaviour
{
    /// <summary>
    /// Display state for one info. current is the path being shown. timer is the fade time left,
    /// set to 0.5 when opacity flips and counted down to 0. area holds the structure's cell bounds,
    /// and opaque is the last result of the overlap test.
    /// </summary>
    private class RenderState
    {
        public RenderPath current = null;
        public float timer = 0f;
        public IntBounds area;
        public bool isWater = false;
        public bool opaque;
    }

    /// <summary>
    /// Objects built for one info, plus its place in an animation chain. next is shown after this
    /// path has been current for period seconds, and timer counts that time. before is the path
    /// whose next points here. A null next means the path never advances.
    /// </summary>
    private class RenderPath
    {
        public GameObject[] objects = null;

        public float period = 0f;
        public float timer = 0f;

        public RenderPath before = null;
        public RenderPath next = null;
    }

    /// <summary>
    /// Per-mesh caps used by CreateMeshes: a batch closes before adding an instance would push its
    /// vertex or index total past these.
    /// </summary>
    private const int VERT_MAX = 65536;
    private const int INDEX_MAX = 65536;
    /// <summary>
    /// V_GAP lowers side, front and back faces slightly in CreateInstances. UV_GAP insets the top
    /// of each rectangle's texture sample in CreateRectangle.
    /// </summary>
    private const float V_GAP = 0.0001f;
    private const float UV_GAP = 0.0005f;

    public Texture texture;
    public Texture waterTexture1;
    public Texture waterTexture2;

    private Material opaqueMaterial;
    private Material transparentMaterial;
    private Material waterMaterial;
    private Material flowWaterMaterial;

    /// <summary>
    /// One entry per renderer info, in the same order as the processor's rendererInfos.
    /// </summary>
    private List<RenderState> states;

    private Vector3 preMin = Vector3.zero;
    private Vector3 preMax = Vector3.zero;

    /// <summary>
    /// Needs a StructureProcessor on the same GameObject, whose rendererInfos drive everything
    /// built here. All renderer objects are created once here; afterwards they are only enabled,
    /// disabled or given other materials.
    /// </summary>
    private void Awake()
    {
        var processor = gameObject.GetComponent<StructureProcessor>();
        var renderInfos = processor.rendererInfos;

        opaqueMaterial = new Material(Shader.Find("Commons/OpaqueFloorShader"));
        opaqueMaterial.mainTexture = texture;
        transparentMaterial = new Material(Shader.Find("Commons/TransparentFloorShader"));
        transparentMaterial.mainTexture = texture;
        // Only one of the two water materials is created, matching processor.flowWater. The same
        // flag later picks the water builder, so each water object gets the material that exists.
        if (processor.flowWater)
        {
            flowWaterMaterial = new Material(Shader.Find("Commons/FlowWaterShader"));
            flowWaterMaterial.mainTexture = waterTexture1;
            flowWaterMaterial.SetTexture("_MainTex2", waterTexture2);
        }
        else
        {
            waterMaterial = new Material(Shader.Find("Commons/WaterShader"));
            waterMaterial.mainTexture = waterTexture1;
            waterMaterial.SetTexture("_MainTex2", waterTexture2);
        }

        // All paths are allocated before linking because an info's next may point at a later
        // index.
        RenderPath[] paths = new RenderPath[renderInfos.Length];
        for (int i = 0; i < paths.Length; i++)
        {
            paths[i] = new RenderPath();
        }

        states = new List<RenderState>(paths.Length);

        int counter = 0;

        // 周期設定
        // 連鎖・作成
        for (int i = 0; i < renderInfos.Length; i++)
        {
            paths[i].period = renderInfos[i].period;
            paths[i].timer = 0f;

            // next is an index into the same info array, and a negative value ends the chain.
            // Example: infos with next 1, 2, 0 form a loop of three paths that Update steps
            // through forever.
            int next = renderInfos[i].next;
            if (next >= 0)
            {
                paths[i].next = paths[next];
                paths[next].before = paths[i];
            }
            else
            {
                paths[i].next = null;
            }

            // The first cell's shape sets the kind for the whole info: TransparentBox means water,
            // anything else means floor. Each info therefore needs at least one cell.
            if (renderInfos[i].cells[0].shape == StructureShape.TransparentBox)
            {
                if (processor.flowWater)
                {
                    paths[i].objects = CreateFlowWaterRenderer(renderInfos[i]);
                }
                else
                {
                    paths[i].objects = CreateWaterRenderer(renderInfos[i]);
                }
            }
            else
            {
                paths[i].objects = CreateFloorRenderer(renderInfos[i]);
            }

            // デバッグ用
            counter += paths[i].objects.Length;

            // Each info gets its own state that starts on its own path, even when that path is
            // also a link in another info's chain.
            var state = new RenderState();
            state.area = renderInfos[i].area;
            state.current = paths[i];
            state.isWater = renderInfos[i].cells[0].shape == StructureShape.TransparentBox;
            state.opaque = true;
            states.Add(state);
        }

        // デバッグ用
        DebugSingleton.WriteInt("Renderers", counter, false, false);
        DebugSingleton.WriteInt("Renderers(Active)", 0, false, false);

        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Each frame: compute the open-space boxes, then for each non-water state advance its chain,
    /// re-test opacity against every box, and set each object's material, alpha and enabled flag.
    /// Water states are skipped entirely, so their objects stay as built.
    /// </summary>
    void Update()
    {
        Vector3[] mins;
        Vector3[] maxs;

        GetTransparentAreas(out mins, out maxs);

        int count = 0;
        foreach (var state in states)
        {
            if (state.isWater) continue;

            // Only chained paths time out. Once current has been shown longer than period, its
            // objects are hidden, current moves to next and that path's timer restarts. The
            // display loop below then enables the new objects. With period 0.5 at 60 fps this
            // happens after roughly 31 frames.
            if (state.current.next != null)
            {
                state.current.timer += Time.deltaTime;
                if (state.current.timer > state.current.period)
                {
                    foreach (var obj in state.current.objects) obj.renderer.enabled = false;
                    state.current = state.current.next;
                    state.current.timer = 0f;
                }
            }

            // The state stays opaque only if, for every box, the structure either reaches past the
            // box's min z or misses it in y or x, each test widened by half a cell. Example:
            // area.max.z 3 against box min z 4 gives 3.5 > 4, which is false. If x and y also
            // overlap, the state turns transparent. With min z 3 it stays opaque.
            bool opaque = true;
            for (int i = 0; i < mins.Length; i++)
            {
                opaque &=
                    (state.area.max.z + 0.5f >  mins[i].z) ||
                    (state.area.max.y + 0.5f <  mins[i].y) ||
                    (state.area.min.y - 0.5f  > maxs[i].y) ||
                    (state.area.max.x + 0.5f <  mins[i].x) ||
                    (state.area.min.x - 0.5f  > maxs[i].x);
            }

            // A flip in opacity restarts a 0.5 s fade, which the clamp at the end of this loop
            // counts down.
            if (state.opaque != opaque)
            {
                state.timer = 0.5f;
                state.opaque = opaque;
            }

            // 表示
            foreach (var obj in state.current.objects)
            {
                // Objects are drawn only while the camera's z is below the area's max z; otherwise
                // they are hidden whatever the opacity.
                if (GraphicsSingleton.cameraPosition.z < state.area.max.z)
                {
                    // Slow mode has no fade: it uses the shared opaque material and simply shows
                    // or hides the object.
                    if (SystemSingleton.slow)
                    {
                        // もっとも高速な描画方法
                        obj.renderer.sharedMaterial = opaqueMaterial;
                        obj.renderer.enabled = state.opaque;
                    }
                    else if (state.opaque)
                    {
                        obj.renderer.enabled = true;
                        // Fading in: reading renderer.material gives this renderer its own copy of
                        // the transparent material. Its alpha is 1 − timer, rising from 0.5 to 1
                        // as timer falls from 0.5 to 0.
                        if (state.timer > 0f)
                        {
                            if (obj.renderer.sharedMaterial == opaqueMaterial)
                                obj.renderer.material = transparentMaterial;
                            obj.renderer.material.color = new Color(1f, 1f, 1f, 1f - state.timer);
                        }
                        else
                        {
                            // When the fade ends, the per-renderer copy is destroyed and the
                            // shared opaque material is restored, so copies exist only while
                            // fading or transparent.
                            if (obj.renderer.sharedMaterial != opaqueMaterial)
                                Destroy(obj.renderer.sharedMaterial);
                            obj.renderer.sharedMaterial = opaqueMaterial;
                        }
                        
                        count++;
                    }
                    else
                    {
                        // Fading out: alpha follows timer from 0.5 down to 0, and the object is
                        // disabled once timer reaches 0. A transparent structure therefore ends up
                        // hidden rather than drawn at zero alpha.
                        if (obj.renderer.sharedMaterial == opaqueMaterial)
                            obj.renderer.material = transparentMaterial;
                        obj.renderer.enabled = state.timer > 0f;
                        obj.renderer.material.color = new Color(1f, 1f, 1f, state.timer);
                        if (state.timer > 0f)
                        {
                            count++;
                        }
                    }
                }
                else
                {
                    obj.renderer.enabled = false;
                }
            }

            // Keeps timer within 0..1. Example: timer 0.5 with a delta of 0.2 becomes 0.3, and it
            // stops at 0.
            state.timer = Mathf.Clamp01(state.timer - Time.deltaTime);
        }

        // デバッグ用
        DebugSingleton.WriteInt("Renderers(Active)", count, true, true);
    }

    /// <summary>
    /// Builds the open-space boxes around the rounded world centre for the opacity test in Update.
    /// Distances come from WorldSingleton.Raycast. A NaN result counts as no hit and leaves that
    /// side of the box unbounded.
    /// </summary>
    void GetTransparentAreas(out Vector3[] mins, out Vector3[] maxs)
    {
        var center = IntVector3.Round(WorldSingleton.center);
        float topDist = WorldSingleton.Raycast(center, Side3D.Top);
        if (WorldSingleton.structureRenderMode == StructureRenderMode.X_RAY)
        {
            float botDist = WorldSingleton.Raycast(center, Side3D.Bottom);
            // X-ray mode makes one box per cell going down from the centre. The count is the
            // rounded distance to the floor below, kept within 1..8, or 8 when nothing is hit.
            // Example: botDist 3.4 rounds to 3, giving boxes at centre y, y − 1 and y − 2.
            int length = Mathf.Clamp(Mathf.RoundToInt(float.IsNaN(botDist) ? 8f : botDist), 1, 8);

            mins = new Vector3[length];
            maxs = new Vector3[length];

            for (int i = 0; i < length; i++)
            {
                Vector3 min, max;
                GetTransparentArea(center - new IntVector3(0, i, 0), out min, out max);
                mins[i] = min;
                maxs[i] = max;
            }

            // Only the first box is stretched up to just short of the ceiling above. max.y starts
            // at the centre's y, so topDist 4 gives y + 3.499.
            if (!float.IsNaN(topDist))
            {
                maxs[0].y += topDist - 0.501f;
            }
            else
            {
                maxs[0].y = float.MaxValue;
            }
        }
        else
        {
            // Otherwise a single box starts one cell above the centre. Subtracting 1.501 rather
            // than 0.501 removes that extra cell, because topDist is measured from the centre.
            // Example: centre y 5 and topDist 4 give a box from y 5.501 to 8.499.
            Vector3 min, max;
            GetTransparentArea(center + IntVector3.up, out min, out max);

            if (!float.IsNaN(topDist))
            {
                max.y += topDist - 1.501f;
            }
            else
            {
                max.y = float.MaxValue;
            }

            mins = new Vector3[] { min };
            maxs = new Vector3[] { max };
        }
    }

    /// <summary>
    /// Makes a box at pos reaching left and right to just before the walls the raycasts find, and
    /// 0.499 below pos in y. max.y and both z values stay at pos, so Update uses only its min z.
    /// Example: pos.x 10 with leftDist 3 gives min.x 7.501.
    /// </summary>
    void GetTransparentArea(IntVector3 pos, out Vector3 min, out Vector3 max)
    {
        min = pos;
        max = pos;

        float leftDist = WorldSingleton.Raycast(pos, Side3D.Left);
        float rightDist = WorldSingleton.Raycast(pos, Side3D.Right);

        if (!float.IsNaN(leftDist))
        {
            min.x -= leftDist - 0.501f;
        }
        else
        {
            min.x = float.MinValue;
        }

        min.y -= 0.499f;

        if (!float.IsNaN(rightDist))
        {
            max.x += rightDist - 0.501f;
        }
        else
        {
            max.x = float.MaxValue;
        }
    }

    /// <summary>
    /// Turns an info's cells into one or more combined meshes, each on a child object at the area
    /// centre, because CreateInstances made positions relative to that centre. The per-face meshes
    /// are destroyed afterwards, since CombineMeshes has copied their data. Objects start enabled
    /// with the opaque material.
    /// </summary>
    GameObject[] CreateFloorRenderer(StructureRendererInfo info)
    {
        var instances = CreateInstances(info.cells, info.area.center);
        var meshes = CreateMeshes(instances);

        GameObject[] objs = new GameObject[meshes.Count];
        for (int i = 0; i < meshes.Count; i++)
        {
            // Only bounds.center is used, and it equals info.area.center.
            var bounds = new Bounds(
                info.area.center,
                info.area.size + IntVector3.one
            );

            objs[i] = new GameObject("StructureRenderer");
            objs[i].transform.parent = transform;
            objs[i].transform.position = bounds.center;
            var meshFilter = objs[i].AddComponent<MeshFilter>();
            meshFilter.sharedMesh = meshes[i];
            var renderer = objs[i].AddComponent<MeshRenderer>();
            renderer.sharedMaterial = opaqueMaterial;
            renderer.castShadows = false;
            renderer.receiveShadows = false;
            renderer.useLightProbes = false;
        }

        for (int i = 0; i < instances.Count; i++)
        {
            Destroy(instances[i].mesh);
        }
        instances.Clear();

        return objs;
    }
    
    /// <summary>
    /// Built like CreateFloorRenderer but with waterMaterial, which exists only when flowWater is
    /// off. Update never touches these objects after this.
    /// </summary>
    GameObject[] CreateWaterRenderer(StructureRendererInfo info)
    {
        var instances = CreateInstances(info.cells, info.area.center);
        var meshes = CreateMeshes(instances);

        GameObject[] objs = new GameObject[meshes.Count];
        for (int i = 0; i < meshes.Count; i++)
        {
            var bounds = new Bounds(
                info.area.center,
                info.area.size + IntVector3.one
            );
            
            objs[i] = new GameObject("StructureRenderer");
            objs[i].transform.parent = transform;
            objs[i].transform.position = bounds.center;
            var meshFilter = objs[i].AddComponent<MeshFilter>();
            meshFilter.sharedMesh = meshes[i];
            var renderer = objs[i].AddComponent<MeshRenderer>();
            renderer.sharedMaterial = waterMaterial;
            renderer.castShadows = false;
            renderer.receiveShadows = false;
            renderer.useLightProbes = false;
        }
        
        for (int i = 0; i < instances.Count; i++)
        {
            Destroy(instances[i].mesh);
        }
        instances.Clear();
        
        return objs;
    }
    
    /// <summary>
    /// Unlike the other builders, this gives every cell face its own object. Each instance is
    /// combined alone, so N faces yield N objects using flowWaterMaterial.
    /// </summary>
    GameObject[] CreateFlowWaterRenderer(StructureRendererInfo info)
    {
        var instances = CreateInstances(info.cells, info.area.center);
        var objs = new List<GameObject>(instances.Count);
        
        for (int i = 0; i < instances.Count; i++)
        {
            var meshes = CreateMeshes(instances.GetRange(i, 1));
            foreach (var mesh in meshes)
            {
                var bounds = new Bounds(
                    info.area.center,
                    info.area.size + IntVector3.one
                );
                
                var obj = new GameObject("StructureRenderer");
                obj.transform.parent = transform;
                obj.transform.position = bounds.center;
                var meshFilter = obj.AddComponent<MeshFilter>();
                meshFilter.sharedMesh = mesh;
                var renderer = obj.AddComponent<MeshRenderer>();
                renderer.sharedMaterial = flowWaterMaterial;
                renderer.castShadows = false;
                renderer.receiveShadows = false;
                renderer.useLightProbes = false;

                objs.Add(obj);
            }
        }
        
        for (int i = 0; i < instances.Count; i++)
        {
            Destroy(instances[i].mesh);
        }
        instances.Clear();
        
        return objs.ToArray();
    }

    /// <summary>
    /// Builds a unit quad in the xy plane, centred on the origin, as four half-size quarters. Each
    /// quarter is textured from a quarter of its own tile in an 8×8 atlas: tl's top-left, tr's
    /// top-right, bl's bottom-left and br's bottom-right. The TRS transform from t, r and s is
    /// applied when CombineMeshes merges the instance.
    /// </summary>
    CombineInstance CreateRectangle(int tl, int tr, int bl, int br, Vector3 t, Quaternion r, Vector3 s)
    {
        Mesh mesh = new Mesh();

        // Vertices 0–3 form the top-left quarter, 4–7 top-right, 8–11 bottom-left and 12–15
        // bottom-right. Within each quarter the order is top-left, top-right, bottom-left,
        // bottom-right.
        mesh.vertices = new Vector3[]
        {
            new Vector3(-0.5f, +0.5f, 0f),
            new Vector3(+0.0f, +0.5f, 0f),
            new Vector3(-0.5f, +0.0f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            new Vector3(+0.0f, +0.5f, 0f),
            new Vector3(+0.5f, +0.5f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            new Vector3(+0.5f, +0.0f, 0f),
            
            new Vector3(-0.5f, +0.0f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(+0.0f, -0.5f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            new Vector3(+0.5f, +0.0f, 0f),
            new Vector3(+0.0f, -0.5f, 0f),
            new Vector3(+0.5f, -0.5f, 0f)
        };

        float width = 0.0625f; // テクスチャ幅
        float height = 0.062f; // テクスチャ高

        // Tile n sits at column n % 8 and row n / 8 counted from the top, so u starts at column/8
        // and the tile's top v is (8 − row)/8. Example: tl = 9 gives tlx = 0.125 and tly = 0.875 −
        // 0.0005 = 0.8745. That quarter then samples u 0.125–0.1875 and v 0.8125–0.8745.
        float tlx = (tl % 8) / 8f;
        float tly = (8 - tl / 8) / 8f - UV_GAP;
        // tr and br add width (half a tile) to sample the tile's right half. bl and br subtract
        // height to start in its lower half.
        float trx = (tr % 8) / 8f + width;
        float try_ = (8 - tr / 8) / 8f - UV_GAP;
        float blx = (bl % 8) / 8f;
        float bly = (8 - bl / 8) / 8f - height;
        float brx = (br % 8) / 8f + width;
        float bry = (8 - br / 8) / 8f - height;

        mesh.uv = new Vector2[]
        {
            new Vector2(tlx     , tly         ),
            new Vector2(tlx + width , tly         ),
            new Vector2(tlx     , tly - height),
            new Vector2(tlx + width , tly - height),

            new Vector2(trx     , try_        ),
            new Vector2(trx + width , try_        ),
            new Vector2(trx     , try_ - height),
            new Vector2(trx + width , try_ - height),

            new Vector2(blx     , bly         ),
            new Vector2(blx + width , bly         ),
            new Vector2(blx     , bly - height),
            new Vector2(blx + width , bly - height),
            
            new Vector2(brx     , bry         ),
            new Vector2(brx + width , bry         ),
            new Vector2(brx     , bry - height),
            new Vector2(brx + width , bry - height)
        };

        // Each quarter has two triangles, (a, b, c) and (d, c, b), over its four listed vertices;
        // they share the top-right to bottom-left diagonal.
        mesh.triangles = new int[]
        {
            0,  1,  2,
            3,  2,  1,

            4,  5,  6,
            7,  6,  5,

            8,  9,  10,
            11, 10, 9,

            12, 13, 14,
            15, 14, 13
        };

        // Normals point along local +z, and the instance rotation turns them along with the face
        // when combined.
        Vector3[] normals = new Vector3[16];
        for (int i = 0; i < 16; i++)
        {
            normals[i] = Vector3.forward;
        }
        mesh.normals = normals;
        
        return new CombineInstance()
        {
            mesh = mesh,
            subMeshIndex = 0,
            transform = Matrix4x4.TRS(t, r, s)
        };
    }

    /// <summary>
    /// Builds the half of the unit quad where x ≥ y, split on the diagonal from (−0.5, −0.5) to
    /// (0.5, 0.5). It is made of a triangle in the top-right quarter, a triangle in the bottom-left
    /// quarter and the whole bottom-right quarter. These are textured from tiles tr, bl and br as
    /// in CreateRectangle, and the top-left quarter is left empty.
    /// </summary>
    CombineInstance CreateTriangle1(int tl, int tr, int bl, int br, Vector3 t, Quaternion r, Vector3 s)
    {
        Mesh mesh = new Mesh();
        
        mesh.vertices = new Vector3[]
        {
            new Vector3(+0.5f, +0.5f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            new Vector3(+0.5f, +0.0f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(+0.0f, -0.5f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            new Vector3(+0.5f, +0.0f, 0f),
            new Vector3(+0.0f, -0.5f, 0f),
            new Vector3(+0.5f, -0.5f, 0f)
        };
        
        // This shape uses a larger 0.001 inset, and a height of width minus that inset. Example:
        // tr = 9 gives trx = 0.1875 and try_ = 0.874, the right half of tile 9.
        float uv_gap = 0.001f;
        float width = 0.0625f;        // テクスチャ幅
        float height = width - uv_gap; // テクスチャ高
        
        float tlx = (tl % 8) / 8f;
        float tly = (8 - tl / 8) / 8f - uv_gap;
        float trx = (tr % 8) / 8f + width;
        float try_ = (8 - tr / 8) / 8f - uv_gap;
        float blx = (bl % 8) / 8f;
        float bly = (8 - bl / 8) / 8f - height;
        float brx = (br % 8) / 8f + width;
        float bry = (8 - br / 8) / 8f - height;
        
        // UVs follow the vertex order: entries 0–2 use tr, 3–5 use bl and 6–9 use br.
        mesh.uv = new Vector2[]
        {
            new Vector2(trx + width, try_        ),
            new Vector2(trx        , try_ - height),
            new Vector2(trx + width, try_ - height),
            
            new Vector2(blx + width, bly         ),
            new Vector2(blx        , bly - height),
            new Vector2(blx + width, bly - height),
            new Vector2(brx        , bry         ),
            new Vector2(brx + width, bry         ),
            new Vector2(brx        , bry - height),
            new Vector2(brx + width, bry - height)
        };
        
        mesh.triangles = new int[]
        {
            2, 1, 0,
            5, 4, 3,
            6, 7, 8,
            9, 8, 7
        };
        
        Vector3[] normals = new Vector3[10];
        for (int i = 0; i < 10; i++)
        {
            normals[i] = Vector3.forward;
        }
        mesh.normals = normals;
        
        return new CombineInstance()
        {
            mesh = mesh,
            subMeshIndex = 0,
            transform = Matrix4x4.TRS(t, r, s)
        };
    }

    /// <summary>
    /// Mirror of CreateTriangle1 for the half where x + y ≤ 0, split on the diagonal from (−0.5,
    /// 0.5) to (0.5, −0.5). It is made of a triangle in the top-left quarter, the whole bottom-left
    /// quarter and a triangle in the bottom-right quarter, textured from tl, bl and br. The
    /// top-right quarter is empty, and no UV inset is applied.
    /// </summary>
    CombineInstance CreateTriangle2(int tl, int tr, int bl, int br, Vector3 t, Quaternion r, Vector3 s)
    {
        Mesh mesh = new Mesh();
        
        mesh.vertices = new Vector3[]
        {
            new Vector3(-0.5f, +0.5f, 0f),
            new Vector3(-0.5f, +0.0f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            new Vector3(-0.5f, +0.0f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(+0.0f, -0.5f, 0f),
            new Vector3(+0.0f, +0.0f, 0f),
            new Vector3(+0.0f, -0.5f, 0f),
            new Vector3(+0.5f, -0.5f, 0f)
        };
        
        float width = 0.0625f;        // テクスチャ幅
        float height = 0.0625f; // テクスチャ高
        
        float tlx = (tl % 8) / 8f;
        float tly = (8 - tl / 8) / 8f;
        float trx = (tr % 8) / 8f + width;
        float try_ = (8 - tr / 8) / 8f;
        float blx = (bl % 8) / 8f;
        float bly = (8 - bl / 8) / 8f - height;
        float brx = (br % 8) / 8f + width;
        float bry = (8 - br / 8) / 8f - height;
        
        mesh.uv = new Vector2[]
        {
            new Vector2(tlx        , tly         ),
            new Vector2(tlx        , tly - height),
            new Vector2(tlx + width, tly - height),
            
            new Vector2(blx        , bly         ),
            new Vector2(blx + width, bly         ),
            new Vector2(blx        , bly - height),
            new Vector2(blx + width, bly - height),
            new Vector2(brx        , bry         ),
            new Vector2(brx        , bry - height),
            new Vector2(brx + width, bry - height)
        };
        
        mesh.triangles = new int[]
        {
            1, 0, 2,
            3, 4, 5,
            6, 5, 4,
            8, 7, 9
        };
        
        Vector3[] normals = new Vector3[10];
        for (int i = 0; i < 10; i++)
        {
            normals[i] = Vector3.forward;
        }
        mesh.normals = normals;
        
        return new CombineInstance()
        {
            mesh = mesh,
            subMeshIndex = 0,
            transform = Matrix4x4.TRS(t, r, s)
        };
    }

    /// <summary>
    /// Converts each cell into a CombineInstance positioned relative to center. Each face is moved
    /// half a cell out to its side and rotated to match. Tile indices are passed as index2, index1,
    /// index3, index4 for top-left, top-right, bottom-left and bottom-right. A cell whose side
    /// matches no case adds nothing, so the list can be shorter than cells.
    /// </summary>
    public List<CombineInstance> CreateInstances(StructureRendererCell[] cells, Vector3 center)
    {
        List<CombineInstance> instances = new List<CombineInstance>(cells.Length);
        
        foreach (var cell in cells)
        {
            Vector3 t = (Vector3)cell.position - center; // 位置
            Quaternion r = Quaternion.identity;          // 回転
            Vector3 s = Vector3.one;                     // スケール

            switch (cell.side)
            {
                case RenderSide.Left:
                    {
                        // Left, right, front and back faces are lowered by V_GAP; top and bottom
                        // faces are not.
                        t += new Vector3(-0.5f, -V_GAP, 0f);
                        r = Quaternion.Euler(new Vector3(0f, 90f, 0f));
                        // On the Left side BSlope gives a CreateTriangle1 wall and FSlope a
                        // CreateTriangle2 wall. Right swaps these two, and Front and Back do the
                        // same for LSlope and RSlope. Any other shape gets a full rectangle.
                        if (cell.shape == StructureShape.BSlope)
                        {
                            instances.Add(
                                CreateTriangle1(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                        else if (cell.shape == StructureShape.FSlope)
                        {
                            instances.Add(
                                CreateTriangle2(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                        else
                        {
                            instances.Add(
                                CreateRectangle(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                    }
                    break;

                case RenderSide.Right:
                    {
                        t += new Vector3(+0.5f, -V_GAP, 0f);
                        r = Quaternion.Euler(new Vector3(0f, -90f, 0f));
                        if (cell.shape == StructureShape.FSlope)
                        {
                            instances.Add(
                                CreateTriangle1(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                        else if (cell.shape == StructureShape.BSlope)
                        {
                            instances.Add(
                                CreateTriangle2(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                        else
                        {
                            instances.Add(
                                CreateRectangle(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                    }
                            break;

                case RenderSide.Top:
                    {
                        // Top and bottom faces are always full rectangles, whatever the shape.
                        t += new Vector3(0f, +0.5f, 0f);
                        r = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                        instances.Add(
                            CreateRectangle(
                                cell.index2,
                                cell.index1,
                                cell.index3,
                                cell.index4,
                                t, r, s)
                        );
                    }
                    break;
                    
                case RenderSide.Bottom:
                    {
                        t += new Vector3(0f, -0.5f, 0f);
                        r = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
                        instances.Add(
                            CreateRectangle(
                                cell.index2,
                                cell.index1,
                                cell.index3,
                                cell.index4,
                                t, r, s)
                        );
                    }
                    break;
                    
                case RenderSide.Front:
                    {
                        t += new Vector3(0f, -V_GAP, -0.5f);
                        r = Quaternion.identity;
                        if (cell.shape == StructureShape.LSlope)
                        {
                            instances.Add(
                                CreateTriangle1(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                        else if (cell.shape == StructureShape.RSlope)
                        {
                            instances.Add(
                                CreateTriangle2(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                        else
                        {
                            instances.Add(
                                CreateRectangle(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                    }
                    break;

                case RenderSide.Back:
                    {
                        t += new Vector3(0f, -V_GAP, +0.5f);
                        r = Quaternion.Euler(new Vector3(0f, 180f, 0f));
                        if (cell.shape == StructureShape.RSlope)
                        {
                            instances.Add(
                                CreateTriangle1(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                        else if (cell.shape == StructureShape.LSlope)
                        {
                            instances.Add(
                                CreateTriangle2(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                        else
                        {
                            instances.Add(
                                CreateRectangle(
                                    cell.index2,
                                    cell.index1,
                                    cell.index3,
                                    cell.index4,
                                    t, r, s)
                            );
                        }
                    }
                    break;

                // A slope face stays at the cell centre, tilted 45° about x and then turned about
                // y for the slope's direction. Scaling y by √2 stretches the quad to the cell's
                // diagonal: its half-height of 0.7071 at 45° covers 0.5 in y and 0.5 in z, so it
                // spans the cell from one edge to the opposite one.
                case RenderSide.Slope:
                    {
                        switch (cell.shape)
                        {
                            case StructureShape.FSlope:
                                r = Quaternion.Euler(new Vector3(45f, 0f, 0f));
                                break;

                            case StructureShape.BSlope:
                                r = Quaternion.Euler(new Vector3(45f, 180f, 0f));
                                break;

                            case StructureShape.LSlope:
                                r = Quaternion.Euler(new Vector3(45f, 90f, 0f));
                                break;

                            case StructureShape.RSlope:
                                r = Quaternion.Euler(new Vector3(45f, -90f, 0f));
                                break;
                        }

                        s = new Vector3(1f, 1.4142135f, 1f); // √2
                        instances.Add(
                            CreateRectangle(
                                cell.index2,
                                cell.index1,
                                cell.index3,
                                cell.index4,
                                t, r, s)
                        );
                    }
                    break;

                default:
                    break;
            }
        }

        return instances;
    }
    
    /// <summary>
    /// Merges consecutive instances into meshes, starting a new one whenever the next instance
    /// would push the running vertex or index total past its cap. Example: a rectangle has 16
    /// vertices and 24 indices, so the index cap binds first. 2730 rectangles fit (65520 indices),
    /// and the 2731st opens the next mesh. An empty list still yields one mesh, combined from an
    /// empty range.
    /// </summary>
    public List<Mesh> CreateMeshes(List<CombineInstance> instances)
    {
        List<Mesh> meshes = new List<Mesh>();

        int offset = 0;
        int vertexCount = 0;
        int indexCount = 0;

        for (int i = 0; i < instances.Count; i++)
        {
            int v = instances[i].mesh.vertexCount;
            int ind = instances[i].mesh.triangles.Length;

            if (vertexCount + v > VERT_MAX || indexCount + ind > INDEX_MAX)
            {
                // 結合
                Mesh mesh = new Mesh();
                // This batch is instances offset..i−1. Instance i opens the next batch, so the
                // counters restart at its own sizes rather than at zero.
                mesh.CombineMeshes(instances.GetRange(offset, i - offset).ToArray());
                meshes.Add(mesh);

                // リセット
                offset = i;
                vertexCount = v;
                indexCount = ind;
            }
            else
            {
                vertexCount += v;
                indexCount += ind;
            }
        }

        // The last open batch is flushed here, since the loop closes a batch only when it would
        // overflow.
        var lastMesh = new Mesh();
        lastMesh.CombineMeshes(instances.GetRange(offset, instances.Count - offset).ToArray());
        meshes.Add(lastMesh);

        return meshes;
    }
}
