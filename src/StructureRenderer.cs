/*
 * Builds meshes for a structure's floor and water cells once at startup, then each frame shows,
 * hides and fades the floor pieces around the player. Awake turns each StructureProcessor renderer
 * info into per-face meshes (CreateInstances or CreateWaterInstances), merges them under vertex
 * and index caps in CreateMeshes and hangs each result on a child GameObject. Each info also gets
 * a RenderPath, linked through its next index, and a RenderState holding the shown path and its
 * opacity. Update advances timed paths, gets see-through boxes from GetTransparentAreas and fades
 * floor states lying in front of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class StructureRenderer : MonoBehaviour
{
    /// <summary>
    /// Per merged mesh cap on summed vertex counts; CreateMeshes closes a group before this would
    /// be exceeded.
    /// </summary>
    private const int VERT_MAX = 65536;
    /// <summary>
    /// Per merged mesh cap on summed triangle index counts; for rectangles (24 indices, 16 vertices
    /// each) this cap is reached first, since 2730 rectangles use 65520 indices but only 43680
    /// vertices.
    /// </summary>
    private const int INDEX_MAX = 65536;
    /// <summary>
    /// Downward shift applied to side faces only (not top or bottom) in CreateInstances and
    /// CreateWaterInstances, so vertical faces sit 0.0001 below their cell's height.
    /// </summary>
    private const float V_GAP = 0.0001f;
    /// <summary>
    /// Inset in UV space used by CreateRectangle and CreateWaterRectangle: it pulls a tile's top
    /// edge down and shortens each sub-quad's height so samples stay just inside the tile.
    /// </summary>
    private const float UV_GAP = 0.0005f;

    /// <summary>
    /// Atlas for floor faces, addressed by the face builders as an 8 x 8 grid of tiles.
    /// </summary>
    public Texture texture;
    /// <summary>
    /// Main texture of the water material; waterTexture2 goes into the shader's _MainTex2 slot.
    /// </summary>
    public Texture waterTexture1;
    public Texture waterTexture2;

    /// <summary>
    /// Shared by every floor renderer while it is fully opaque; Update moves a renderer onto its
    /// own copy of transparentMaterial while it fades.
    /// </summary>
    private Material opaqueMaterial;
    private Material transparentMaterial;
    /// <summary>
    /// Only one of waterMaterial and flowWaterMaterial is created in Awake, chosen by
    /// processor.flowWater, and only the builder matching that flag uses it.
    /// </summary>
    private Material waterMaterial;
    private Material flowWaterMaterial;

    /// <summary>
    /// One entry per renderer info, in the same order, filled in Awake and walked every frame by
    /// Update.
    /// </summary>
    private List<RenderState> states;

    private Vector3 preMin = Vector3.zero;
    private Vector3 preMax = Vector3.zero;

    /// <summary>
    /// Per-info display state. timer counts a fade down from 0.5 to 0 seconds after opaque flips;
    /// area is the info's cell bounds, used for both the overlap test and the camera z test;
    /// isWater states are skipped by Update.
    /// </summary>
    private class RenderState
    {
        public RenderPath current;
        public float timer;
        public IntBounds area;
        public bool isWater;
        public bool opaque;
    }

    /// <summary>
    /// One shape step of an info: the GameObjects built from it, how many seconds (period) it stays
    /// before Update moves its state on to next, and the time elapsed so far. A null next means the
    /// step never changes; before is set in Awake on the target of each next link.
    /// </summary>
    private class RenderPath
    {
        public GameObject[] objects;
        public float period;
        public float timer;
        public RenderPath before;
        public RenderPath next;
    }

    /// <summary>
    /// Requires the StructureProcessor on the same GameObject to already hold rendererInfos, and
    /// every info to have at least one cell, since cells[0] decides between the water and floor
    /// builders.
    /// </summary>
    private void Awake()
    {
        // 情報抽出
        var processor = base.gameObject.GetComponent<StructureProcessor>();
        var infos = processor.rendererInfos;

        // マテリアルの作成
        this.opaqueMaterial = new Material(Shader.Find("Commons/OpaqueFloorShader"));
        this.opaqueMaterial.mainTexture = this.texture;
        this.transparentMaterial = new Material(Shader.Find("Commons/TransparentFloorShader"));
        this.transparentMaterial.mainTexture = this.texture;

        // Only the material for the active water mode is created, so the builder choice further
        // down must test this same flag.
        if (processor.flowWater)
        {
            this.flowWaterMaterial = new Material(Shader.Find("Commons/FlowWaterShader"));
            this.flowWaterMaterial.mainTexture = this.waterTexture1;
            this.flowWaterMaterial.SetTexture("_MainTex2", this.waterTexture2);
        }
        else
        {
            this.waterMaterial = new Material(Shader.Find("Commons/WaterShader"));
            this.waterMaterial.mainTexture = this.waterTexture1;
            this.waterMaterial.SetTexture("_MainTex2", this.waterTexture2);
        }

        // リストの作成
        var paths = new RenderPath[infos.Length];

        // All paths are allocated before the linking loop so that a next index can point at an
        // info later in the array.
        for (int i = 0; i < paths.Length; i++)
            paths[i] = new RenderPath();

        this.states = new List<RenderState>(paths.Length);

        // レンダリングアイテムの初期化
        int renderCount = 0;

        for (int i = 0; i < infos.Length; i++)
        {
            paths[i].period = infos[i].period;
            paths[i].timer = 0f;

            // next is an index into infos; a negative value ends the chain and any other value
            // must be in range. A chain that points back to an earlier path forms a loop that
            // Update keeps cycling through.
            int next = infos[i].next;

            if (next >= 0)
            {
                paths[i].next = paths[next];
                paths[next].before = paths[i];
            }
            else
            {
                paths[i].next = null;
            }

            // The first cell's shape classifies the whole info: TransparentBox means water.
            if (infos[i].cells[0].shape == StructureShape.TransparentBox)
            {
                if (processor.flowWater)
                    paths[i].objects = this.CreateFlowWaterRenderer(infos[i]);
                else
                    paths[i].objects = this.CreateWaterRenderer(infos[i]);
            }
            else
            {
                paths[i].objects = this.CreateFloorRenderer(infos[i]);
            }

            // Counts GameObjects, not infos: a floor info that CreateMeshes splits into two meshes
            // adds 2, and a flow-water info adds one per face.
            renderCount += paths[i].objects.Length;

            // RenderState の初期化
            var state = new RenderState();

            state.area = infos[i].area;
            // Every state starts on its own path, including paths that are also reachable as
            // another path's next.
            state.current = paths[i];
            state.isWater = infos[i].cells[0].shape == StructureShape.TransparentBox;
            // Starting opaque with timer 0 means that a state already in front of a transparent
            // box on the first frame flips and fades out over 0.5 seconds instead of vanishing at
            // once.
            state.opaque = true;

            this.states.Add(state);
        }

        DebugSingleton.WriteInt("Renderers", renderCount, false, false);
        DebugSingleton.WriteInt("Renderers(Active)", 0, false, false);

        // 不要オブジェクトの解放
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        return;
    }

    private void Update()
    {
        // 変形の判定に必要な領域を取得
        Vector3[] mins;
        Vector3[] maxs;
        // One box per probed row around the player; mins and maxs share indices, and along z only
        // mins[i].z is used.
        this.GetTransparentAreas(out mins, out maxs);

        // 変形の判定と、不透明・透明状態の更新 
        int activeCount = 0;

        foreach (var state in this.states)
        {
            // Water states are never advanced, faded or culled here; they keep the material and
            // enabled flag they were built with.
            if (state.isWater == true)
                continue;
            
            // 形状の更新 
            if (state.current.next != null)
            {
                // Time accumulates only while the path has a successor; once it passes period, the
                // old objects are hidden and the next path restarts at 0. With period 2 the switch
                // happens on the first frame after just over 2 seconds, and the new path's objects
                // are set up by the loop below in that same frame.
                state.current.timer += Time.deltaTime;

                if (state.current.timer > state.current.period)
                {
                    foreach (var obj in state.current.objects) obj.renderer.enabled = false;
                    state.current = state.current.next;
                    state.current.timer = 0f;
                }
            }

            // 透明領域との交差判定
            bool nextOpaque = true;

            // A state turns transparent only when some box has the area wholly in front of it
            // along z (area.max.z + 0.5 <= mins[i].z) and overlapping it in both x and y with a
            // 0.5 margin; any true term keeps it opaque for that box. Example: area x 2..4 against
            // a box x 5..9 gives 4 + 0.5 = 4.5 < 5, so it stays opaque.
            for (int i = 0; i < mins.Length; i++)
            {
                nextOpaque &= (
                    state.area.max.z + 0.5f > mins[i].z ||
                    state.area.max.y + 0.5f < mins[i].y ||
                    state.area.min.y - 0.5f > maxs[i].y ||
                    state.area.max.x + 0.5f < mins[i].x ||
                    state.area.min.x - 0.5f > maxs[i].x);
            }

            // A flip restarts the fade at 0.5 s; flipping again mid-fade restarts from 0.5 rather
            // than continuing from the current alpha.
            if (state.opaque != nextOpaque)
            {
                state.timer = 0.5f;
                state.opaque = nextOpaque;
            }

            // 状態に応じたオブジェクトの設定
            foreach (var obj in state.current.objects)
            {
                // Objects are drawn only while the camera's z is below the area's max z; otherwise
                // they are hidden whatever the opacity.
                if (GraphicsSingleton.cameraPosition.z < state.area.max.z)
                {
                    // In slow mode no fade is done: the shared opaque material is used and the
                    // object is simply shown or hidden by the opaque flag.
                    if (SystemSingleton.slow == true)
                    {
                        obj.renderer.sharedMaterial = this.opaqueMaterial;
                        obj.renderer.enabled = state.opaque;
                    }
                    else if (state.opaque == true)
                    {
                        obj.renderer.enabled = true;

                        // Fading in: alpha is 1 - timer, rising from 0.5 toward 1. Reading
                        // renderer.material gives this renderer its own copy, so the color change
                        // does not reach the shared transparentMaterial.
                        if (state.timer > 0)
                        {
                            if (obj.renderer.sharedMaterial == this.opaqueMaterial)
                                obj.renderer.material = this.transparentMaterial;
                            obj.renderer.material.color = new Color(1f, 1f, 1f, 1f - state.timer);
                        }
                        else
                        {
                            // When the fade ends, the per-renderer copy made for it is destroyed
                            // before the shared opaque material is restored; the sharedMaterial
                            // check keeps opaqueMaterial itself from being destroyed.
                            if (obj.renderer.sharedMaterial != this.opaqueMaterial)
                                Destroy(obj.renderer.sharedMaterial);
                            obj.renderer.sharedMaterial = this.opaqueMaterial;
                        }

                        activeCount++;
                    }
                    else
                    {
                        // Fading out: alpha equals timer, falling from 0.5 to 0, and the renderer
                        // is disabled once timer reaches 0; until then it counts as active.
                        if (obj.renderer.sharedMaterial == this.opaqueMaterial)
                            obj.renderer.material = this.transparentMaterial;
                        obj.renderer.enabled = state.timer > 0;
                        obj.renderer.material.color = new Color(1f, 1f, 1f, state.timer);

                        if (state.timer > 0)
                            activeCount++;
                    }
                }
                else
                {
                    obj.renderer.enabled = false;
                }
            }

            // Decremented after the objects are set, so the frame of a flip draws with the full
            // 0.5 value; the clamp holds timer at 0 between fades.
            state.timer = Mathf.Clamp01(state.timer - Time.deltaTime);
        }

        DebugSingleton.WriteInt("Renderers(Active)", activeCount, true, true);

        return;
    }

    /// <summary>
    /// Builds axis-aligned boxes around the player's rounded position that Update treats as regions
    /// to see into. top is the upward Raycast distance; a NaN top is taken as an open ceiling and
    /// pushes the box's max y to float.MaxValue.
    /// </summary>
    private void GetTransparentAreas(out Vector3[] mins, out Vector3[] maxs)
    {
        // プレイヤーの位置にあるブロックと、その頭上のブロックを調べる
        var pos = IntVector3.Round(WorldSingleton.center);
        var top = WorldSingleton.Raycast(pos, Side3D.Top);

        if (WorldSingleton.structureRenderMode == StructureRenderMode.Building)
        {
            // プレイヤーのXとYの範囲にある透明なブロックを調べる
            var bottom = WorldSingleton.Raycast(pos, Side3D.Bottom);
            // Number of rows probed, from the downward distance rounded and clamped to 1..8, with
            // NaN counting as 8. Example: bottom 3.4 rounds to 3, so rows pos.y, pos.y - 1 and
            // pos.y - 2 are probed.
            int count = Mathf.Clamp(Mathf.RoundToInt(float.IsNaN(bottom) ? 8 : bottom), 1, 8);

            mins = new Vector3[count];
            maxs = new Vector3[count];

            for (int i = 0; i < count; i++)
            {
                Vector3 min = Vector3.zero;
                Vector3 max = Vector3.zero;

                // Each row yields a box over its own x extent, with y from row - 0.499 up to the
                // row's center.
                this.GetTransparentArea(pos - new IntVector3(0, i, 0), out min, out max);

                mins[i] = min;
                maxs[i] = max;
            }

            // Only the first (player) row is stretched up to the ceiling. Example: pos.y 10 and
            // top 3 give maxs[0].y = 10 + 2.499 = 12.499.
            maxs[0].y = float.IsNaN(top) ? float.MaxValue : maxs[0].y + (top - 0.501f);
        }
        else
        {
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;

            // Outside Building mode a single row one above the player is probed; subtracting 1.501
            // instead of 0.501 offsets the ray having started one row lower, so the ceiling lands
            // at pos.y + top - 0.501 as in Building mode.
            this.GetTransparentArea(pos + IntVector3.up, out min, out max);

            max.y = float.IsNaN(top) ? float.MaxValue : max.y + (top - 1.501f);

            mins = new Vector3[] { min };
            maxs = new Vector3[] { max };
        }

        return;
    }

    /// <summary>
    /// Measures with Raycast how far space reaches left and right of pos and returns a box whose x
    /// range ends 0.501 short of each distance, or is unbounded on a NaN side. y runs from pos.y -
    /// 0.499 to pos.y, and z is pos.z at both ends. Example: pos.x 5 and left 2.5 give min.x = 5 -
    /// 1.999 = 3.001.
    /// </summary>
    private void GetTransparentArea(IntVector3 pos, out Vector3 min, out Vector3 max)
    {
        min = pos;
        max = pos;

        var left = WorldSingleton.Raycast(pos, Side3D.Left);
        var right = WorldSingleton.Raycast(pos, Side3D.Right);

        min.x = float.IsNaN(left) ? float.MinValue : min.x - (left - 0.501f);
        min.y = min.y - 0.499f;

        max.x = float.IsNaN(right) ? float.MaxValue : max.x + (right - 0.501f);

        return;
    }

    /// <summary>
    /// Merges the floor cells' per-face meshes, built relative to the area center, and gives each
    /// merged mesh a child GameObject placed at that center so the faces land back at their cell
    /// positions.
    /// </summary>
    private GameObject[] CreateFloorRenderer(StructureRendererInfo info)
    {
        var instances = this.CreateInstances(info.cells, info.area.center);
        var meshes = this.CreateMeshes(instances);
        var objects = new GameObject[meshes.Count];

        for (int i = 0; i < meshes.Count; i++)
        {
            // ゲームオブジェクトの生成
            var bounds = new Bounds(info.area.center, info.area.size + IntVector3.one);
            var obj = new GameObject("StructureRenderer");

            obj.transform.parent = base.transform;
            // bounds.center equals info.area.center, the same origin CreateInstances subtracted
            // from every cell position.
            obj.transform.position = bounds.center;

            // コンポーネントの接続（メッシュ）
            var mf = obj.AddComponent<MeshFilter>();
            mf.sharedMesh = meshes[i];

            // コンポーネントの接続（マテリアル）
            var mr = obj.AddComponent<MeshRenderer>();
            mr.sharedMaterial = this.opaqueMaterial;
            mr.castShadows = false;
            mr.receiveShadows = false;
            mr.useLightProbes = false;

            objects[i] = obj;
        }

        // 不要になったメッシュを破棄
        for (int i = 0; i < instances.Count; i++)
            Object.Destroy(instances[i].mesh);

        // The per-face meshes destroyed just above were only inputs to CombineMeshes, which copies
        // their data into the merged meshes.
        instances.Clear();

        return objects;
    }

    /// <summary>
    /// Same steps as CreateFloorRenderer but with full-texture water faces and the shared
    /// waterMaterial, which exists only when processor.flowWater is false.
    /// </summary>
    private GameObject[] CreateWaterRenderer(StructureRendererInfo info)
    {
        var instances = this.CreateWaterInstances(info.cells, info.area.center);
        var meshes = this.CreateMeshes(instances);
        var objects = new GameObject[meshes.Count];

        for (int i = 0; i < meshes.Count; i++)
        {
            // ゲームオブジェクトの生成 
            var bounds = new Bounds(info.area.center, info.area.size + IntVector3.one);
            var obj = new GameObject("StructureRenderer");

            obj.transform.parent = base.transform;
            obj.transform.position = bounds.center;

            // コンポーネントの接続（メッシュ） 
            var mf = obj.AddComponent<MeshFilter>();
            mf.sharedMesh = meshes[i];

            // コンポーネントの接続（マテリアル） 
            var mr = obj.AddComponent<MeshRenderer>();
            mr.sharedMaterial = this.waterMaterial;
            mr.castShadows = false;
            mr.receiveShadows = false;
            mr.useLightProbes = false;

            objects[i] = obj;
        }

        // 不要になったメッシュを破棄 
        for (int i = 0; i < instances.Count; i++)
            Object.Destroy(instances[i].mesh);

        instances.Clear();

        return objects;
    }

    /// <summary>
    /// CreateMeshes receives a one-element range per face, so each 16-vertex face yields exactly
    /// one mesh and one GameObject, all sharing flowWaterMaterial; the list is sized by the face
    /// count for that reason.
    /// </summary>
    private GameObject[] CreateFlowWaterRenderer(StructureRendererInfo info)
    {
        // シェーダ側に都合の良い対策がないので、水面 1 つごとに GameObject を作成しマテリアルで対応する。

        var instances = this.CreateWaterInstances(info.cells, info.area.center);
        var objects = new List<GameObject>(instances.Count);

        for (int j = 0; j < instances.Count; j++)
        {
            var meshes = this.CreateMeshes(instances.GetRange(j, 1));

            foreach (var mesh in meshes)
            {
                // ゲームオブジェクトの生成
                var bounds = new Bounds(info.area.center, info.area.size + IntVector3.one);
                var obj = new GameObject("StructureRenderer");

                obj.transform.parent = base.transform;
                obj.transform.position = bounds.center;

                // コンポーネントの接続（メッシュ）
                var mf = obj.AddComponent<MeshFilter>();
                mf.sharedMesh = mesh;

                // コンポーネントの接続（マテリアル）
                var mr = obj.AddComponent<MeshRenderer>();
                mr.sharedMaterial = this.flowWaterMaterial;
                mr.castShadows = false;
                mr.receiveShadows = false;
                mr.useLightProbes = false;

                objects.Add(obj);
            }
        }

        // 不要になったメッシュを破棄
        for (int i = 0; i < instances.Count; i++)
            Object.Destroy(instances[i].mesh);

        instances.Clear();

        return objects.ToArray();
    }

    /// <summary>
    /// Builds a unit face as four 0.5 x 0.5 sub-quads (top-left, top-right, bottom-left,
    /// bottom-right), each textured from its own tile of an 8 x 8 atlas by tl, tr, bl or br, and
    /// wraps it in a CombineInstance moved by t, rotated by r and scaled by s. Each sub-quad
    /// samples the matching quarter of its tile, so four tiles can be stitched into one face.
    /// </summary>
    private CombineInstance CreateRectangle(int tl, int tr, int bl, int br, Vector3 t, Quaternion r, Vector3 s)
    {
        var mesh = new Mesh();

        // 頂点情報の設定
        mesh.vertices = new Vector3[]
        {
            new Vector3(-0.5f,  0.5f, 0f),
            new Vector3(0f,  0.5f, 0f),
            new Vector3(-0.5f, 0f, 0f),
            new Vector3(0f, 0f, 0f),

            new Vector3(0f, 0.5f, 0f),
            new Vector3(0.5f,  0.5f, 0f),
            new Vector3(0f, 0f, 0f),
            new Vector3(0.5f, 0f, 0f),

            new Vector3(-0.5f, 0f, 0f),
            new Vector3(0f, 0f, 0f),
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(0f, -0.5f, 0f),

            new Vector3(0f, 0f, 0f),
            new Vector3(0.5f, 0f, 0f),
            new Vector3(0f, -0.5f, 0f),
            new Vector3(0.5f,  -0.5f, 0f)
        };

        // w is half a tile (1/16 of the atlas); h is the same less UV_GAP.
        float w = 0.0625f;
        float h = 0.0625f - UV_GAP;

        // Tile index n maps to column n % 8 and row n / 8 counted from the top, so its top edge is
        // v = (8 - row) / 8. Example: tl 9 gives u 0.125 and v 0.875 - 0.0005 = 0.8745.
        float tl2u = (tl % 8) / 8f;
        float tl2v = ((8 - (tl / 8)) / 8f) - UV_GAP;

        // tr and br add w to start in the right half of their tile, and bl and br start h lower to
        // use the bottom half, matching each sub-quad's place in the face.
        float tr2u = (tr % 8) / 8f + w;
        float tr2v = ((8 - (tr / 8)) / 8f) - UV_GAP;

        float bl2u = (bl % 8) / 8f;
        float bl2v = ((8 - (bl / 8)) / 8f) - h;

        float br2u = (br % 8) / 8f + w;
        float br2v = ((8 - (br / 8)) / 8f) - h;

        mesh.uv = new Vector2[]
        {
            new Vector2 (tl2u, tl2v),
            new Vector2 (tl2u + w, tl2v),
            new Vector2 (tl2u , tl2v - h),
            new Vector2 (tl2u + w, tl2v - h),

            new Vector2 (tr2u , tr2v),
            new Vector2 (tr2u + w, tr2v),
            new Vector2 (tr2u, tr2v - h),
            new Vector2 (tr2u + w, tr2v - h),

            new Vector2 (bl2u, bl2v),
            new Vector2 (bl2u + w, bl2v),
            new Vector2 (bl2u , bl2v - h),
            new Vector2 (bl2u + w, bl2v - h),

            new Vector2 (br2u, br2v),
            new Vector2 (br2u + w, br2v),
            new Vector2 (br2u, br2v - h),
            new Vector2 (br2u + w, br2v - h)
        };

        // Two triangles per sub-quad, each pair sharing the sub-quad's diagonal vertices.
        mesh.triangles = new int[]
        {
            0, 1, 2,
            3, 2, 1,
            4, 5, 6,
            7, 6, 5,
            8, 9, 10,
            11, 10, 9,
            12, 13, 14,
            15, 14, 13
        };

        // All normals are +z in local space; CombineMeshes turns them with the instance transform.
        var normals = new Vector3[16];

        for (int i = 0; i < 16; i++)
            normals[i] = Vector3.forward;

        mesh.normals = normals;

        var instance = new CombineInstance();
        instance.mesh = mesh;
        instance.subMeshIndex = 0;
        instance.transform = Matrix4x4.TRS(t, r, s);

        return instance;
    }

    /// <summary>
    /// Same geometry as CreateRectangle, but the UVs span the whole water texture instead of atlas
    /// tiles: left sub-quads use u 0 to 0.5 and right ones 0.5 to 1, top ones v 0.9995 down to 0.5
    /// and bottom ones v -0.4995 down to -0.999.
    /// </summary>
    private CombineInstance CreateWaterRectangle(Vector3 t, Quaternion r, Vector3 s)
    {
        var mesh = new Mesh();

        // 頂点情報の設定
        mesh.vertices = new Vector3[]
        {
            new Vector3(-0.5f,  0.5f, 0f),
            new Vector3(0f,  0.5f, 0f),
            new Vector3(-0.5f, 0f, 0f),
            new Vector3(0f, 0f, 0f),

            new Vector3(0f, 0.5f, 0f),
            new Vector3(0.5f,  0.5f, 0f),
            new Vector3(0f, 0f, 0f),
            new Vector3(0.5f, 0f, 0f),

            new Vector3(-0.5f, 0f, 0f),
            new Vector3(0f, 0f, 0f),
            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(0f, -0.5f, 0f),

            new Vector3(0f, 0f, 0f),
            new Vector3(0.5f, 0f, 0f),
            new Vector3(0f, -0.5f, 0f),
            new Vector3(0.5f,  -0.5f, 0f)
        };

        float w = 0.5f;
        float h = 0.4995f;

        float tl2u = 0f;
        float tl2v = 1 - UV_GAP;

        float tr2u = tl2u + w;
        float tr2v = 1 - UV_GAP;

        float bl2u = 0f;
        float bl2v = -h;

        float br2u = tl2u + w;
        float br2v = -h;

        mesh.uv = new Vector2[]
        {
            new Vector2 (tl2u, tl2v),
            new Vector2 (tl2u + w, tl2v),
            new Vector2 (tl2u , tl2v - h),
            new Vector2 (tl2u + w, tl2v - h),

            new Vector2 (tr2u , tr2v),
            new Vector2 (tr2u + w, tr2v),
            new Vector2 (tr2u, tr2v - h),
            new Vector2 (tr2u + w, tr2v - h),

            new Vector2 (bl2u, bl2v),
            new Vector2 (bl2u + w, bl2v),
            new Vector2 (bl2u , bl2v - h),
            new Vector2 (bl2u + w, bl2v - h),

            new Vector2 (br2u, br2v),
            new Vector2 (br2u + w, br2v),
            new Vector2 (br2u, br2v - h),
            new Vector2 (br2u + w, br2v - h)
        };

        mesh.triangles = new int[]
        {
            0, 1, 2,
            3, 2, 1,
            4, 5, 6,
            7, 6, 5,
            8, 9, 10,
            11, 10, 9,
            12, 13, 14,
            15, 14, 13
        };

        var normals = new Vector3[16];

        for (int i = 0; i < 16; i++)
            normals[i] = Vector3.forward;

        mesh.normals = normals;

        var instance = new CombineInstance();
        instance.mesh = mesh;
        instance.subMeshIndex = 0;
        instance.transform = Matrix4x4.TRS(t, r, s);

        return instance;
    }

    /// <summary>
    /// Half-face for slopes covering the part below the line from the bottom-left to the top-right
    /// corner: a triangle in the top-right quarter, a triangle in the bottom-left quarter and a
    /// full bottom-right square, textured from tiles tr, bl and br respectively.
    /// </summary>
    private CombineInstance CreateTriangle1(int tl, int tr, int bl, int br, Vector3 t, Quaternion r, Vector3 s)
    {
        var mesh = new Mesh();

        // 頂点情報の設定
        mesh.vertices = new Vector3[]
        {
            new Vector3(0.5f,  0.5f, 0f),
            new Vector3(0f, 0f, 0f),
            new Vector3(0.5f, 0f, 0f),
            new Vector3(0f, 0f, 0f),

            new Vector3(-0.5f, -0.5f, 0f),
            new Vector3(0f, -0.5f, 0f),
            new Vector3(0f, 0f, 0f),
            new Vector3(0.5f, 0f, 0f),

            new Vector3(0f , -0.5f, 0f),
            new Vector3(0.5f, -0.5f, 0f)
        };

        // Uses its own 0.001 inset instead of UV_GAP, taken off both the tile's top edge and each
        // piece's height.
        float v = 0.001f;
        float w = 0.0625f;
        float h1 = 0.0625f - v;

        float tl2u = (tl % 8) / 8f;
        float tl2v = ((8 - (tl / 8)) / 8f) - v;

        float tr2u = (tr % 8) / 8f + w;
        float tr2v = ((8 - (tr / 8)) / 8f) - v;

        float bl2u = (bl % 8) / 8f;
        float bl2v = ((8 - (bl / 8)) / 8f) - h1;

        float br2u = (br % 8) / 8f + w;
        float br2v = ((8 - (br / 8)) / 8f) - h1;

        // Ten UVs, one per vertex in order: three for the top-right triangle, three for the
        // bottom-left triangle and four for the bottom-right square, each vertex taking the tile
        // point at the same place within its quarter.
        mesh.uv = new Vector2[]
        {
            new Vector2 (tr2u + w, tr2v),
            new Vector2 (tr2u, tr2v - h1),
            new Vector2 (tr2u + w , tr2v - h1),

            new Vector2 (bl2u + w, bl2v),
            new Vector2 (bl2u, bl2v - h1),
            new Vector2 (bl2u + w, bl2v - h1),

            new Vector2 (br2u, br2v),
            new Vector2 (br2u + w, br2v),
            new Vector2 (br2u, br2v - h1),
            new Vector2 (br2u + w, br2v - h1)
        };

        mesh.triangles = new int[]
        {
            2, 1, 0,
            5, 4, 3,
            6, 7, 8,
            9, 8, 7
        };

        var normals = new Vector3[10];

        for (int i = 0; i < 10; i++)
            normals[i] = Vector3.forward;

        mesh.normals = normals;

        var instance = new CombineInstance();
        instance.mesh = mesh;
        instance.subMeshIndex = 0;
        instance.transform = Matrix4x4.TRS(t, r, s);

        return instance;
    }

    /// <summary>
    /// Mirror of CreateTriangle1 covering the part below the line from the top-left to the
    /// bottom-right corner: a triangle in the top-left quarter from tile tl, a full bottom-left
    /// square from bl and a triangle in the bottom-right quarter from br. Unlike the other builders
    /// its UVs have no inset.
    /// </summary>
    private CombineInstance CreateTriangle2(int tl, int tr, int bl, int br ,Vector3 t, Quaternion r, Vector3 s)
    {
        var mesh = new Mesh();

        // 頂点情報の設定
        mesh.vertices = new Vector3[]
        {
            new Vector3(-0.5f,  0.5f, 0f),
            new Vector3(-0.5f, 0f , 0f),
            new Vector3(0f, 0f, 0f),
            new Vector3(-0.5f, 0f, 0f),

            new Vector3(0f, 0f, 0f),
            new Vector3(-0.5f,  -0.5f, 0f),
            new Vector3(0f, -0.5f, 0f),
            new Vector3(0f, 0f, 0f),

            new Vector3(0f , -0.5f, 0f),
            new Vector3(0.5f, -0.5f, 0f)
        };

        float w = 0.0625f;
        float h = 0.0625f;

        float tl2u = (tl % 8) / 8f;
        float tl2v = (8 - (tl / 8)) / 8f;

        float tr2u = (tr % 8) / 8f + w;
        float tr2v = (8 - (tr / 8)) / 8f;

        float bl2u = (bl % 8) / 8f;
        float bl2v = ((8 - (bl / 8)) / 8f) - h;

        float br2u = (br % 8) / 8f + w;
        float br2v = ((8 - (br / 8)) / 8f) - h;

        mesh.uv = new Vector2[]
        {
            new Vector2 (tl2u, tl2v),
            new Vector2 (tl2u, tl2v - h),
            new Vector2 (tl2u + w , tl2v - h),

            new Vector2 (bl2u, bl2v),
            new Vector2 (bl2u + w, bl2v),
            new Vector2 (bl2u, bl2v - h),
            new Vector2 (bl2u + w, bl2v - h),

            new Vector2 (br2u, br2v),
            new Vector2 (br2u, br2v - h),
            new Vector2 (br2u + w, br2v - h)
        };

        mesh.triangles = new int[]
        {
            1, 0, 2,
            3, 4, 5,
            6, 5, 4,
            8, 7, 9
        };

        var normals = new Vector3[10];

        for (int i = 0; i < 10; i++)
            normals[i] = Vector3.forward;

        mesh.normals = normals;

        var instance = new CombineInstance();
        instance.mesh = mesh;
        instance.subMeshIndex = 0;
        instance.transform = Matrix4x4.TRS(t, r, s);

        return instance;
    }

    /// <summary>
    /// Turns each floor cell into one face placed relative to center. The side picks the offset to
    /// the cell's face and the rotation; on side faces the slope shape picks which half-face
    /// builder is used, with the pairing swapped between opposite sides since they face opposite
    /// ways. Every case passes index2 as the top-left tile, index1 as top-right, index3 as
    /// bottom-left and index4 as bottom-right.
    /// </summary>
    public List<CombineInstance> CreateInstances(StructureRendererCell[] cells, Vector3 center)
    {
        var instances = new List<CombineInstance>(cells.Length);

        foreach (var cell in cells)
        {
            var pos = (Vector3)cell.position - center;
            var rot = Quaternion.identity;
            var scale = Vector3.one;

            switch (cell.side)
            {
                case RenderSide.Left:
                    pos += new Vector3(-0.5f, -V_GAP, 0);
                    rot = Quaternion.Euler(new Vector3(0f, 90f, 0f));

                    if (cell.shape == StructureShape.BSlope)
                    {
                        instances.Add(this.CreateTriangle1(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
                    else if (cell.shape == StructureShape.FSlope)
                    {
                        instances.Add(this.CreateTriangle2(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
                    else
                    {
                        instances.Add(this.CreateRectangle(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }

                    break;

                case RenderSide.Right:
                    pos += new Vector3(0.5f, -V_GAP, 0);
                    rot = Quaternion.Euler(new Vector3(0f, -90f, 0f));

                    if (cell.shape == StructureShape.FSlope)
                    {
                        instances.Add(this.CreateTriangle1(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
                    else if (cell.shape == StructureShape.BSlope)
                    {
                        instances.Add(this.CreateTriangle2(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
                    else
                    {
                        instances.Add(this.CreateRectangle(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }

                    break;

                case RenderSide.Top:
                    pos += new Vector3(0, 0.5f, 0);
                    rot = Quaternion.Euler(new Vector3(90f, 0f, 0f));

                    instances.Add(this.CreateRectangle(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));

                    break;

                case RenderSide.Bottom:
                    pos += new Vector3(0, -0.5f, 0);
                    rot = Quaternion.Euler(new Vector3(-90f, 0f, 0f));

                    instances.Add(this.CreateRectangle(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));

                    break;

                case RenderSide.Front:
                    pos += new Vector3(0, -V_GAP, -0.5f);
                    rot = Quaternion.identity;

                    if (cell.shape == StructureShape.LSlope)
                    {
                        instances.Add(this.CreateTriangle1(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
                    else if (cell.shape == StructureShape.RSlope)
                    {
                        instances.Add(this.CreateTriangle2(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
                    else
                    {
                        instances.Add(this.CreateRectangle(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
    
                    break;

                case RenderSide.Back:
                    pos += new Vector3(0, -V_GAP, 0.5f);
                    rot = Quaternion.Euler(new Vector3(0f, 180f, 0f));

                    if (cell.shape == StructureShape.RSlope)
                    {
                        instances.Add(this.CreateTriangle1(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
                    else if (cell.shape == StructureShape.LSlope)
                    {
                        instances.Add(this.CreateTriangle2(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }
                    else
                    {
                        instances.Add(this.CreateRectangle(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, scale));
                    }

                    break;

                // Slope faces get no offset, so they pass through the cell center; the 45 degree
                // tilt plus a y scale of sqrt(2), about 1.414, stretches the unit face across the
                // cell's diagonal. A Slope cell whose shape is not one of the four slopes keeps
                // the identity rotation.
                case RenderSide.Slope:
                    switch (cell.shape)
                    {
                        case StructureShape.FSlope:
                            rot = Quaternion.Euler(new Vector3(45f, 0f, 0f));
                            break;

                        case StructureShape.BSlope:
                            rot = Quaternion.Euler(new Vector3(45f, 180f, 0f));
                            break;

                        case StructureShape.LSlope:
                            rot = Quaternion.Euler(new Vector3(45f, 90f, 0f));
                            break;

                        case StructureShape.RSlope:
                            rot = Quaternion.Euler(new Vector3(45f, -90f, 0f));
                            break;
                    }

                    instances.Add(this.CreateRectangle(cell.index2, cell.index1, cell.index3, cell.index4, pos, rot, new Vector3(1f, Mathf.Sqrt(2), 1f)));

                    break;
            }
        }

        return instances;
    }

    /// <summary>
    /// Water counterpart of CreateInstances with the same offsets and rotations but full-texture
    /// faces and no slope handling; a cell whose side is Slope or any other unlisted value adds no
    /// face.
    /// </summary>
    public List<CombineInstance> CreateWaterInstances(StructureRendererCell[] cells, Vector3 center)
    {
        var instances = new List<CombineInstance>(cells.Length);

        foreach (var cell in cells)
        {
            var pos = (Vector3)cell.position - center;
            var rot = Quaternion.identity;
            var scale = Vector3.one;

            switch (cell.side)
            {
                case RenderSide.Left:
                    pos += new Vector3(-0.5f, -V_GAP, 0);
                    rot = Quaternion.Euler(new Vector3(0f, 90f, 0f));

                    instances.Add(this.CreateWaterRectangle(pos, rot, scale));

                    break;

                case RenderSide.Right:
                    pos += new Vector3(0.5f, -V_GAP, 0);
                    rot = Quaternion.Euler(new Vector3(0f, -90f, 0f));

                    instances.Add(this.CreateWaterRectangle(pos, rot, scale));

                    break;

                case RenderSide.Top:
                    pos += new Vector3(0, 0.5f, 0);
                    rot = Quaternion.Euler(new Vector3(90f, 0f, 0f));

                    instances.Add(this.CreateWaterRectangle(pos, rot, scale));

                    break;

                case RenderSide.Bottom:
                    pos += new Vector3(0, -0.5f, 0);
                    rot = Quaternion.Euler(new Vector3(-90f, 0f, 0f));

                    instances.Add(this.CreateWaterRectangle(pos, rot, scale));

                    break;

                case RenderSide.Front:
                    pos += new Vector3(0, -V_GAP, -0.5f);
                    rot = Quaternion.identity;

                    instances.Add(this.CreateWaterRectangle(pos, rot, scale));

                    break;

                case RenderSide.Back:
                    pos += new Vector3(0, -V_GAP, 0.5f);
                    rot = Quaternion.Euler(new Vector3(0f, 180f, 0f));

                    instances.Add(this.CreateWaterRectangle(pos, rot, scale));

                    break;
            }
        }

        return instances;
    }

    /// <summary>
    /// Packs instances, in order, into as few combined meshes as the vertex and index caps allow; a
    /// group is closed just before the instance that would overflow it, and that instance opens the
    /// next group. Example: rectangles of 16 vertices and 24 indices are packed 2730 per mesh,
    /// because a 2731st would need 65544 indices.
    /// </summary>
    public List<Mesh> CreateMeshes(List<CombineInstance> instances)
    {
        var meshes = new List<Mesh>();
        
        int startIndex = 0;
        int currVertCount = 0;
        int currIndexCount = 0;

        for (int i = 0; i < instances.Count; i++)
        {
            int vertCount = instances[i].mesh.vertexCount;
            int indexCount = instances[i].mesh.triangles.Length;

            if (currVertCount + vertCount > VERT_MAX || currIndexCount + indexCount > INDEX_MAX)
            {
                var mesh = new Mesh();
                mesh.CombineMeshes(instances.GetRange(startIndex, i - startIndex).ToArray());

                meshes.Add(mesh);

                startIndex = i;
                currVertCount = vertCount;
                currIndexCount = indexCount;
            }
            else
            {
                currVertCount += vertCount;
                currIndexCount += indexCount;
            }
        }

        // The open group is always combined after the loop, so an empty list still yields a single
        // mesh combined from no instances.
        var last = new Mesh();
        last.CombineMeshes(instances.GetRange(startIndex, instances.Count - startIndex).ToArray());

        meshes.Add(last);

        return meshes;
    }
}
