/*
 * Loads conveyor tiles from a binary asset, draws them as floor quads merged into as few meshes as
 * the vertex and index caps allow, and moves the player along them. Each frame Update rounds the
 * player position to a tile. A Stop tile enables four blocking colliders on its diagonal
 * neighbours and an overlay showing it and its direct neighbours. Any other tile starts DoConvey,
 * which moves the player tile by tile through DoMove inside an event until a Stop tile is reached.
 * The shared `timer` animates whichever material is active, and Awake builds every object Update
 * later uses.
 */
using Extensions;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameConveyor : MonoBehaviour
{
    public Texture conveyorTexture1;
    public Texture conveyorTexture2;
    public Texture conveyorTexture3;
    public Texture conveyorTexture4;
    public PhysicMaterial conveyorPhysicMaterial;
    /// <summary>
    /// Expected layout: an Int32 count, then count records of four Int32 values (x, y, z, type).
    /// </summary>
    public TextAsset data;

    private Material conveyorMaterial;
    private Material adviserMaterial;

    private List<GameObject> renderers;
    private GameObject adviser;
    private Mesh adviserMesh;

    private AudioClip enterClip;
    private AudioClip jumpClip;

    private Conveyor[] conveyors;
    /// <summary>
    /// Per-mesh caps used when splitting the combined floor; 65536 is the number of vertices a
    /// 16-bit index can address.
    /// </summary>
    private const int VERT_MAX = 65536;
    private const int INDEX_MAX = 65536;

    private float timer;
    /// <summary>
    /// Four unit box colliders placed on the diagonal neighbours of the current Stop tile and
    /// hidden at all other times.
    /// </summary>
    private GameObject[] jammers;
    /// <summary>
    /// True when the player stood on any tile at the last detection, or has just arrived at a Stop
    /// tile through PrepareJammers.
    /// </summary>
    private bool entered;

    private Conveyor ReadConveyor(BinaryReader reader)
    {
        // Object initializers run in written order, so the four reads consume x, y, z and type in
        // the file's order.
        return new Conveyor { x = reader.ReadInt32(), y = reader.ReadInt32(), z = reader.ReadInt32(), type = (ConveyorType)reader.ReadInt32() };
    }

    public Conveyor[] ReadConveyors()
    {
        // With no asset this returns an empty array, and PrepareRenderers then still builds one
        // empty combined mesh.
        if (data == null) return new Conveyor[] { };
        using (MemoryStream stream = new MemoryStream(data.bytes))
        using (BinaryReader reader = new BinaryReader(stream))
        {
            // The count read first sizes the array. If the asset holds fewer records, BinaryReader
            // throws EndOfStreamException.
            Conveyor[] conveyors = new Conveyor[reader.ReadInt32()];
            for (int i = 0; i < conveyors.Length; i++)
                conveyors[i] = ReadConveyor(reader);
            return conveyors;
        }
    }

    private void Awake()
    {
        enterClip = Resources.Load<AudioClip>("General/Commons/Conveyor/res/ConveyorEnterSound");
        jumpClip = Resources.Load<AudioClip>("General/Commons/Conveyor/res/ConveyorJumpSound");
        conveyors = ReadConveyors();
        PrepareColliders();
        PrepareRenderers();
        // The per-tile meshes built in PrepareRenderers are unreferenced once combined, so this
        // collection and unload can reclaim them.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    private void PrepareJammers(Conveyor current)
    {
        // Example: a Stop tile at (3, 0, 5) gets jammers at (4, 0, 6), (4, 0, 4), (2, 0, 6) and
        // (2, 0, 4).
        jammers[0].transform.position = current.position + new IntVector3(1, 0, 1);
        jammers[1].transform.position = current.position + new IntVector3(1, 0, -1);
        jammers[2].transform.position = current.position + new IntVector3(-1, 0, 1);
        jammers[3].transform.position = current.position + new IntVector3(-1, 0, -1);
        for (int i = 0; i < jammers.Length; i++) jammers[i].SetActive(true);
        UpdateAdviser(current);
        adviser.transform.position = current.position;
        // Setting the field here means Update sees the player as already entered, so arriving by
        // conveyor does not replay the enter sound.
        entered = true;
    }

    private void Update()
    {
        IntVector3 playerPos = IntVector3.Round(WorldSingleton.playerPosition);
        // While the system is waiting, detection is skipped and `entered` keeps its previous
        // value.
        if (!SystemSingleton.waiting)
        {
            // This local shadows the field. It records whether any tile matches this frame and is
            // copied back after the loop.
            bool entered = false;
            for (int i = 0; i < conveyors.Length; i++)
            {
                if (playerPos == conveyors[i].position)
                {
                    entered = true;
                    if (conveyors[i].type == ConveyorType.Stop)
                    {
                        // The field still holds last frame's value, so the sound and jammer setup
                        // happen once per arrival, not on every frame spent standing there.
                        if (!this.entered)
                        {
                            SoundSingleton.Play(enterClip);
                            PrepareJammers(conveyors[i]);
                        }
                    }
                    else
                    {
                        for (int j = 0; j < jammers.Length; j++) jammers[j].SetActive(false);
                        StartCoroutine(DoConvey(conveyors[i]));
                    }
                    // Only the first tile at the player's position is acted on.
                    break;
                }
            }
            this.entered = entered;
        }

        timer += EventTime.deltaTime;
        if (this.entered && !SystemSingleton.waiting)
        {
            adviser.SetActive(true);
            // timer % 1 splits each second into quarters showing textures 1, 2, 3, 2; for example,
            // timer 2.6 gives 0.6 and so texture 3. The material not being animated shows texture
            // 4.
            if (timer % 1 < 0.25f) adviserMaterial.mainTexture = conveyorTexture1;
            else if (timer % 1 < 0.5f) adviserMaterial.mainTexture = conveyorTexture2;
            else if (timer % 1 < 0.75f) adviserMaterial.mainTexture = conveyorTexture3;
            else adviserMaterial.mainTexture = conveyorTexture2;
            conveyorMaterial.mainTexture = conveyorTexture4;
        }
        else
        {
            // Off a conveyor, the floor animates and the overlay material is held on texture 4.
            adviser.SetActive(false);
            if (timer % 1 < 0.25f) conveyorMaterial.mainTexture = conveyorTexture1;
            else if (timer % 1 < 0.5f) conveyorMaterial.mainTexture = conveyorTexture2;
            else if (timer % 1 < 0.75f) conveyorMaterial.mainTexture = conveyorTexture3;
            else conveyorMaterial.mainTexture = conveyorTexture2;
            adviserMaterial.mainTexture = conveyorTexture4;
        }

    }

    private IEnumerator DoMove(Conveyor current)
    {
        // This local counter is separate from the field, so each move starts from zero.
        float timer = 0;
        switch (current.type)
        {
            case ConveyorType.FrontJump:
            case ConveyorType.BackJump:
            case ConveyorType.LeftJump:
            case ConveyorType.RightJump:
                SoundSingleton.Play(jumpClip);
                break;
        }
        while (true)
        {
            Vector3 offset = Vector3.zero;
            switch (current.type)
            {
                case ConveyorType.Front:
                    // Moves run at 2 units per second. The jump variants add a height of 1 - 4(t -
                    // 0.5)^2, which is 0 at t = 0, peaks at 1 when t = 0.5, and returns to 0 at t
                    // = 1.
                    offset = new Vector3(0, 0, -timer * 2);
                    break;
                case ConveyorType.Back:
                    offset = new Vector3(0, 0, timer * 2);
                    break;
                case ConveyorType.Left:
                    offset = new Vector3(-timer * 2, 0, 0);
                    break;
                case ConveyorType.Right:
                    offset = new Vector3(timer * 2, 0, 0);
                    break;
                case ConveyorType.FrontJump:
                    offset = new Vector3(0, 1 - 4 * (timer - 0.5f) * (timer - 0.5f), -timer * 2);
                    break;
                case ConveyorType.BackJump:
                    offset = new Vector3(0, 1 - 4 * (timer - 0.5f) * (timer - 0.5f), timer * 2);
                    break;
                case ConveyorType.LeftJump:
                    offset = new Vector3(-timer * 2, 1 - 4 * (timer - 0.5f) * (timer - 0.5f), 0);
                    break;
                case ConveyorType.RightJump:
                    offset = new Vector3(timer * 2, 1 - 4 * (timer - 0.5f) * (timer - 0.5f), 0);
                    break;
            }
            // The offset is applied from the start tile's position each frame, not accumulated
            // from the player's current position.
            WorldSingleton.playerObject.transform.position = current.position + offset;
            switch (current.type)
            {
                case ConveyorType.Front:
                case ConveyorType.Back:
                case ConveyorType.Left:
                case ConveyorType.Right:
                    // The end test comes after positioning, so the last frame can overshoot
                    // slightly. At timer 0.52, for example, the player sits 1.04 units along, and
                    // DoConvey then snaps it to the tile.
                    if (timer > 0.5f) yield break;
                    break;
                case ConveyorType.FrontJump:
                case ConveyorType.BackJump:
                case ConveyorType.LeftJump:
                case ConveyorType.RightJump:
                    if (timer > 1) yield break;
                    break;
            }
            timer += EventTime.deltaTime;
            yield return 0;
        }
    }

    private IEnumerator DoConvey(Conveyor current)
    {
        // The event spans the whole ride and is only ended when a Stop tile is reached.
        BasicEvent.BeginEvent();
        while (true)
        {
            yield return StartCoroutine(DoMove(current));
            // The next cell matches DoMove's travel: one cell for plain moves and two for jumps.
            // Front moves toward -z and Back toward +z.
            IntVector3 pos = current.position;
            switch (current.type)
            {
                case ConveyorType.Front:
                    pos += IntVector3.back;
                    break;
                case ConveyorType.Back:
                    pos += IntVector3.front;
                    break;
                case ConveyorType.Left:
                    pos += IntVector3.left;
                    break;
                case ConveyorType.Right:
                    pos += IntVector3.right;
                    break;
                case ConveyorType.FrontJump:
                    pos += IntVector3.back * 2;
                    break;
                case ConveyorType.BackJump:
                    pos += IntVector3.front * 2;
                    break;
                case ConveyorType.LeftJump:
                    pos += IntVector3.left * 2;
                    break;
                case ConveyorType.RightJump:
                    pos += IntVector3.right * 2;
                    break;
            }
            current.position = pos;
            for (int i = 0; i < conveyors.Length; i++)
                if (current.position == conveyors[i].position) current = conveyors[i];
            // Clearing velocity and snapping to the exact cell removes DoMove's overshoot before
            // the next step.
            WorldSingleton.playerObject.rigidbody.velocity = Vector3.zero;
            WorldSingleton.playerObject.transform.position = current.position;
            if (current.type == ConveyorType.Stop)
            {
                // Jammers and the overlay are set up only after the event has ended.
                yield return BasicEvent.EndEvent();
                PrepareJammers(current);
                yield break;
            }
            yield return 0;
        }

    }

    private void PrepareColliders()
    {
        jammers = new GameObject[4];
        // The four colliders are created once here and only moved and toggled later.
        for (int i = 0; i < jammers.Length; i++)
        {
            GameObject obj = new GameObject("ConveyorCollider");
            obj.hideFlags = HideFlags.HideInHierarchy;
            obj.layer = (int)Layer.Physics;
            BoxCollider collider = obj.AddComponent<BoxCollider>();
            collider.isTrigger = false;
            collider.sharedMaterial = conveyorPhysicMaterial;
            collider.center = Vector3.zero;
            collider.size = Vector3.one;
            obj.transform.localScale = Vector3.one;
            obj.SetActive(false);
            jammers[i] = obj;
        }
    }

    private void PrepareRenderers()
    {
        List<CombineInstance> combinee = new List<CombineInstance>();
        for (int i = 0; i < conveyors.Length; i++)
        {
            Mesh mesh = new Mesh();
            // One quad per tile lies near the bottom of the unit cell centred on the tile.
            mesh.vertices = new Vector3[]
            { 
                new Vector3(-0.5f, -0.499f, 0.5f),
                new Vector3(0.5f, -0.499f, 0.5f),
                new Vector3(-0.5f, -0.499f, -0.5f),
                new Vector3(0.5f, -0.499f, -0.5f)
            };
            float texytrans = 0.0005f;
            // The atlas is a 4-by-4 grid: the type picks column cell % 4 and row cell / 4 from the
            // top. For example, cell 5 gives u 0.25 to 0.5 and v 0.7495 down to 0.5. The 0.0005
            // inset therefore trims only the top edge.
            int cell = (int)conveyors[i].type;
            float u = (cell % 4) / 4f;
            float v = (4 - cell / 4) / 4f - texytrans;
            float tu = 0.25f;
            float tv = 0.25f - texytrans;
            mesh.uv = new Vector2[]
            {
                new Vector2(u, v),
                new Vector2(u + tu, v),
                new Vector2(u, v - tv),
                new Vector2(u + tu, v - tv)
            };
            // Both triangles wind clockwise seen from above, so the quad faces up, matching the up
            // normals.
            mesh.triangles = new int[] { 0, 1, 2, 3, 2, 1 };
            Vector3[] normals = new Vector3[4];
            for (int j = 0; j < 4; j++) normals[j] = Vector3.up;
            mesh.normals = normals;
            CombineInstance instance = new CombineInstance
            {
                mesh = mesh,
                subMeshIndex = 0,
                transform = Matrix4x4.TRS(conveyors[i].position, Quaternion.identity, Vector3.one)
            };
            combinee.Add(instance);
        }
        List<Mesh> meshes = new List<Mesh>();
        int start = 0;
        int vertc = 0, indc = 0;
        // Each tile adds 4 vertices and 6 indices, so the index cap is reached first. Tile 10922
        // would bring the count to 65538, so it starts a new batch, and the first mesh holds 10922
        // tiles (65532 indices).
        for (int i = 0; i < combinee.Count; i++)
        {
            int meshVertC = combinee[i].mesh.vertexCount;
            int meshIndC = combinee[i].mesh.triangles.Length;
            if (vertc + meshVertC > VERT_MAX || indc + meshIndC > INDEX_MAX)
            {
                Mesh combined = new Mesh();
                // The batch flushed covers start to i - 1; tile i begins the next batch with the
                // counts reset to its own size.
                combined.CombineMeshes(combinee.GetRange(start, i - start).ToArray());
                meshes.Add(combined);
                start = i;
                vertc = meshVertC;
                indc = meshIndC;
            }
            else
            {
                vertc += meshVertC;
                indc += meshIndC;
            }
        }
        // The final batch is always flushed, even when it is empty.
        Mesh lastMesh = new Mesh();
        lastMesh.CombineMeshes(combinee.GetRange(start, combinee.Count - start).ToArray());
        meshes.Add(lastMesh);

        renderers = new List<GameObject>(meshes.Count);
        // A single material is shared by every floor renderer, so the texture swap in Update
        // animates all tiles at once.
        conveyorMaterial = new Material(Shader.Find("Commons/OpaqueFloorShader"));
        conveyorMaterial.mainTexture = conveyorTexture1;

        foreach (Mesh mesh in meshes)
        {
            GameObject obj = new GameObject("ConveyorRenderer");
            obj.hideFlags = HideFlags.HideInHierarchy;
            obj.transform.position = Vector3.zero;
            MeshFilter filter = obj.AddComponent<MeshFilter>();
            filter.sharedMesh = mesh;
            MeshRenderer renderer = obj.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = conveyorMaterial;
            renderer.castShadows = true;
            renderer.receiveShadows = true;
            renderer.useLightProbes = false;
            renderers.Add(obj);
        }

        // The overlay has its own material, so it can animate while the floor stays still, and the
        // other way round.
        adviserMaterial = new Material(Shader.Find("Commons/OpaqueFloorShader"));
        adviserMaterial.mainTexture = conveyorTexture1;
        adviser = new GameObject("ConveyorAdviser");
        adviser.hideFlags = HideFlags.HideInHierarchy;
        adviser.transform.position = Vector3.zero;
        // The overlay mesh stays empty until UpdateAdviser fills it.
        adviserMesh = new Mesh();
        MeshFilter advf = adviser.AddComponent<MeshFilter>();
        advf.sharedMesh = adviserMesh;
        MeshRenderer advr = adviser.AddComponent<MeshRenderer>();
        advr.sharedMaterial = adviserMaterial;
        advr.castShadows = true;
        advr.receiveShadows = true;
        advr.useLightProbes = false;
        adviser.SetActive(false);
    }

    /// <summary>
    /// Rebuilds the overlay around the origin: one quad for the given tile, plus one for each tile
    /// directly left, right, back or in front of it. PrepareJammers moves the overlay to the tile
    /// afterwards. At y -0.498 it sits 0.001 above the floor quads, so it draws over them.
    /// </summary>
    private void UpdateAdviser(Conveyor conveyor)
    {
        List<Vector3> verts = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        adviserMesh.Clear();
        float texytrans = 0.0005f;
        int quadCount = 1;
        float tu = 0.25f;
        float tv = 0.25f - texytrans;
        verts.AddRange(new Vector3[]
        { 
            new Vector3(-0.5f, -0.498f, 0.5f),
            new Vector3(0.5f, -0.498f, 0.5f),
            new Vector3(-0.5f, -0.498f, -0.5f),
            new Vector3(0.5f, -0.498f, -0.5f)
        });
        // The centre quad uses the same atlas mapping as the floor quads.
        Vector2 first = new Vector2(((int)conveyor.type % 4) / 4f, (4 - ((int)conveyor.type) / 4) / 4f - texytrans);
        uvs.AddRange(new Vector2[]
        {
            first,
            first + new Vector2(tu, 0f),
            first + new Vector2(0f, -tv),
            first + new Vector2(tu, -tv)
        });
        // Each tile matches at most one offset. Every match adds 4 vertices, 4 UVs and one quad to
        // the count; for example, two neighbours give 3 quads and 12 vertices.
        for (int i = 0; i < conveyors.Length; i++)
        {
            if (conveyor.position + IntVector3.left == conveyors[i].position)
            {
                verts.AddRange(new Vector3[]
                { 
                    new Vector3(-1.5f, -0.498f, 0.5f),
                    new Vector3(-0.5f, -0.498f, 0.5f),
                    new Vector3(-1.5f, -0.498f, -0.5f),
                    new Vector3(-0.5f, -0.498f, -0.5f)
                });
                Vector2 second = new Vector2(((int)conveyors[i].type % 4) / 4f, (4 - ((int)conveyors[i].type) / 4) / 4f - texytrans);
                uvs.AddRange(new Vector2[]
                {
                    second,
                    second + new Vector2(tu, 0f),
                    second + new Vector2(0f, -tv),
                    second + new Vector2(tu, -tv)
                });
                quadCount++;
            }
            else if (conveyor.position + IntVector3.right == conveyors[i].position)
            {
                verts.AddRange(new Vector3[]
                { 
                    new Vector3(0.5f, -0.498f, 0.5f),
                    new Vector3(1.5f, -0.498f, 0.5f),
                    new Vector3(0.5f, -0.498f, -0.5f),
                    new Vector3(1.5f, -0.498f, -0.5f)
                });
                Vector2 second = new Vector2(((int)conveyors[i].type % 4) / 4f, (4 - ((int)conveyors[i].type) / 4) / 4f - texytrans);
                uvs.AddRange(new Vector2[]
                {
                    second,
                    second + new Vector2(tu, 0f),
                    second + new Vector2(0f, -tv),
                    second + new Vector2(tu, -tv)
                });
                quadCount++;
            }
            else if (conveyor.position + IntVector3.back == conveyors[i].position)
            {
                verts.AddRange(new Vector3[]
                { 
                    new Vector3(-0.5f, -0.498f, -0.5f),
                    new Vector3(0.5f, -0.498f, -0.5f),
                    new Vector3(-0.5f, -0.498f, -1.5f),
                    new Vector3(0.5f, -0.498f, -1.5f)
                });
                Vector2 second = new Vector2(((int)conveyors[i].type % 4) / 4f, (4 - ((int)conveyors[i].type) / 4) / 4f - texytrans);
                uvs.AddRange(new Vector2[]
                {
                    second,
                    second + new Vector2(tu, 0f),
                    second + new Vector2(0f, -tv),
                    second + new Vector2(tu, -tv)
                });
                quadCount++;
            }
            else if (conveyor.position + IntVector3.front == conveyors[i].position)
            {
                verts.AddRange(new Vector3[]
                { 
                    new Vector3(-0.5f, -0.498f, 1.5f),
                    new Vector3(0.5f, -0.498f, 1.5f),
                    new Vector3(-0.5f, -0.498f, 0.5f),
                    new Vector3(0.5f, -0.498f, 0.5f)
                });
                Vector2 second = new Vector2(((int)conveyors[i].type % 4) / 4f, (4 - ((int)conveyors[i].type) / 4) / 4f - texytrans);
                uvs.AddRange(new Vector2[]
                {
                    second,
                    second + new Vector2(tu, 0f),
                    second + new Vector2(0f, -tv),
                    second + new Vector2(tu, -tv)
                });
                quadCount++;
            }
        }        
        // Vertices are assigned before triangles because Unity rejects triangle indices beyond the
        // mesh's current vertex count; the earlier Clear makes this safe on rebuild.
        adviserMesh.vertices = verts.ToArray();
        List<int> indices = new List<int>();
        for (int i = 0; i < quadCount; i++)
        {
            // Quad i uses vertices 4i to 4i + 3 with the same winding as the floor quads.
            indices.AddRange(new int[] { 
                i * 4, i * 4 + 1, i * 4 + 2, 
                i * 4 + 3, i * 4 + 2, i * 4 + 1 });
        }
        adviserMesh.triangles = indices.ToArray();
        Vector3[] normals = new Vector3[verts.Count];
        for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.up;
        adviserMesh.normals = normals;
        adviserMesh.uv = uvs.ToArray();
    }
}
