/*
 * Writes level data in memory in the formats the structure components read: gzipped level buffers,
 * plain body files of blocks, skin files and the old block format. Structure attaches the
 * components to an inactive object and fills their fields first, so they start with their data
 * set. Host.isPlaying switches between edit mode, where the preprocessor turns body and skin into
 * level data, and play, where the processor reads a buffer once. The checks follow that data into
 * colliders, the world map, meshes, materials, fading, animation and the previewer's counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using Xunit;

// The level "Structure": level data made here, read, built into colliders and meshes, and shown as the camera must see it.
public class StructureTests : GameTest
{
	/// <summary>
	/// Short names for the three shapes used most.
	/// </summary>
	const StructureShape BOX = StructureShape.Box, SLOPE = StructureShape.FSlope, WATER = StructureShape.TransparentBox;

	/// <summary>
	/// Corners are given min first, then max, each as x, y, z.
	/// </summary>
	static IntBounds Area(int x0, int y0, int z0, int x1, int y1, int z1) { return new IntBounds(new IntVector3(x0, y0, z0), new IntVector3(x1, y1, z1)); }
	static StructurePhysicsInfo Physics(StructureShape shape, IntBounds area) { return new StructurePhysicsInfo { shape = shape, area = area }; }

	// The faces of one cell (Left, Right, Front, Back, Top, Bottom unless named).
	static IEnumerable<StructureRendererCell> Faces(StructureShape shape, int x, int y, int z, params RenderSide[] sides)
	{
		// With no sides named, a cell gets all six faces, in the order in the comment above.
		if (sides.Length == 0) sides = new[] { RenderSide.Left, RenderSide.Right, RenderSide.Front, RenderSide.Back, RenderSide.Top, RenderSide.Bottom };
		// The four indices are fixed at 1 to 4 so a test can check they come back out of the
		// buffer unchanged.
		return sides.Select(s => new StructureRendererCell { shape = shape, side = s, position = new IntVector3(x, y, z), index1 = 1, index2 = 2, index3 = 3, index4 = 4 });
	}
	static StructureRendererInfo Group(IntBounds area, IEnumerable<StructureRendererCell> cells, int next = -1)
	{
		// A group with no next frame gets period 0; an animated one shows each frame for 0.25 s.
		return new StructureRendererInfo { area = area, cells = cells.ToArray(), next = next, period = next < 0 ? 0f : 0.25f };
	}

	// A level buffer as StructureProcessor.ReadBuffer reads it: gzip; bounds max first; a cell's side before its position.
	static TextAsset Buffer(StructurePhysicsInfo[] physics, StructureRendererInfo[] groups, bool flowWater)
	{
		var raw = new MemoryStream();
		var w = new BinaryWriter(raw);
		// Layout: physics count, each shape and area; group count, each group's area, next, period
		// and cell count, then each cell's shape, side, position and four indices; last the
		// flowWater flag.
		Action<IntVector3> v = p => { w.Write(p.x); w.Write(p.y); w.Write(p.z); };
		Action<IntBounds> b = a => { v(a.max); v(a.min); };
		w.Write(physics.Length);
		foreach (var p in physics) { w.Write((int)p.shape); b(p.area); }
		w.Write(groups.Length);
		foreach (var g in groups)
		{
			b(g.area); w.Write(g.next); w.Write(g.period); w.Write(g.cells.Length);
			foreach (var c in g.cells) { w.Write((int)c.shape); w.Write((int)c.side); v(c.position); w.Write(c.index1); w.Write(c.index2); w.Write(c.index3); w.Write(c.index4); }
		}
		w.Write(flowWater);
		var packed = new MemoryStream();
		// The whole raw stream is compressed at once; closing the gzip stream writes its last
		// block, and MemoryStream.ToArray still works after that close.
		using (var gzip = new GZipStream(packed, CompressionMode.Compress)) gzip.Write(raw.ToArray(), 0, (int)raw.Length);
		return new TextAsset(packed.ToArray());
	}

	// notes C5: two boxes side by side, a water column, a slope.
	static TextAsset SmallLevel()
	{
		// One render group for both box cells, with the faces they share left out (cell 0 has no
		// Right, cell 1 no Left), so it holds 10 faces.
		return Buffer(new[] { Physics(BOX, Area(0, 0, 0, 1, 0, 0)), Physics(WATER, Area(3, 0, 0, 3, 1, 0)), Physics(SLOPE, Area(5, 0, 0, 5, 0, 0)) },
			new[] { Group(Area(0, 0, 0, 1, 0, 0), Faces(BOX, 0, 0, 0, RenderSide.Top, RenderSide.Bottom, RenderSide.Left, RenderSide.Front, RenderSide.Back)
				.Concat(Faces(BOX, 1, 0, 0, RenderSide.Top, RenderSide.Bottom, RenderSide.Right, RenderSide.Front, RenderSide.Back))) }, false);
	}

	// A body file: count, then x, y, z, layer for each block.
	static TextAsset Body(params int[][] blocks)
	{
		var raw = new MemoryStream();
		var w = new BinaryWriter(raw);
		w.Write(blocks.Length);
		// Each block is written as given, so each must hold exactly the four ints x, y, z and
		// layer.
		foreach (int[] b in blocks) foreach (int i in b) w.Write(i);
		return new TextAsset(raw.ToArray());
	}

	// The object a level scene holds: its components get their fields before they wake, as a scene's would.
	static GameObject Structure(Action<GameObject> fill)
	{
		// Tagged MainCamera so Camera.main finds it; it stands at (0, 1, -10), in front of the
		// level and looking along +z.
		var camera = new GameObject("MainCamera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 1, -10);
		var go = new GameObject("Structure");
		// Components on an inactive object don't start until it is activated, so fill can set
		// their fields first.
		go.SetActive(false);
		fill(go);
		go.SetActive(true);
		return go;
	}

	static GameObject PlayLevel(TextAsset buffer, bool renderer = true, Type rendererType = null)
	{
		return Structure(go =>
		{
			go.AddComponent<StructureProcessor>().buffer = buffer;
			var physics = go.AddComponent<StructurePhysics>();
			physics.floorMaterial = new PhysicMaterial();
			physics.wallMaterial = new PhysicMaterial();
			if (!renderer) return;
			// dynamic lets the same field assignments serve both renderer types the theories pass
			// in.
			dynamic structure = go.AddComponent(rendererType ?? typeof(StructureRenderer));
			structure.texture = new Texture2D(8, 8);
			structure.waterTexture1 = new Texture2D(8, 8);
			structure.waterTexture2 = new Texture2D(8, 8);
		});
	}

	static GameObject[] Children(GameObject go, string name)
	{
		// Only direct children with that exact name, in child order.
		return Enumerable.Range(0, go.transform.childCount).Select(i => go.transform.GetChild(i).gameObject).Where(c => c.name == name).ToArray();
	}

	[Fact]
	public void ProcessorReadsALevelBufferOnceInPlay()
	{
		var processor = Structure(go => go.AddComponent<StructureProcessor>().buffer = SmallLevel()).GetComponent<StructureProcessor>();

		Assert.Equal(new[] { BOX, WATER, SLOPE }, processor.physicsInfos.Select(p => p.shape));
		Assert.Equal(new[] { Area(0, 0, 0, 1, 0, 0), Area(3, 0, 0, 3, 1, 0), Area(5, 0, 0, 5, 0, 0) }, processor.physicsInfos.Select(p => p.area));
		var group = Assert.Single(processor.rendererInfos);
		Assert.Equal(Area(0, 0, 0, 1, 0, 0), group.area);
		Assert.Equal(-1, group.next);
		Assert.Equal(10, group.cells.Length);
		// Cell 1's faces follow cell 0's five in Top, Bottom, Right order, so index 7 is its Right
		// face.
		Assert.Equal(RenderSide.Right, group.cells[7].side);
		Assert.Equal(new IntVector3(1, 0, 0), group.cells[7].position);
		Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { group.cells[7].index1, group.cells[7].index2, group.cells[7].index3, group.cells[7].index4 });
		Assert.False(processor.flowWater);
		Assert.Equal(3, processor.bufferInfo.physicsCount);

		// A buffer assigned after the read in play is not read again: the three physics entries
		// and flowWater stay as they were.
		processor.buffer = Buffer(new StructurePhysicsInfo[0], new StructureRendererInfo[0], true);
		Assert.Equal(3, processor.physicsInfos.Length);
		Assert.False(processor.flowWater);
	}

	[Fact]
	public void PreprocessorTurnsBodyAndTheDefaultSkinIntoLevelDataInEditMode()
	{
		Host.isPlaying = false;
		int floor = (int)StructureLayer.Floor, slope = (int)StructureLayer.FSlope, water = (int)StructureLayer.Water;
		StructurePreprocessor preprocessor = null;
		var processor = Structure(go =>
		{
			go.AddComponent<StructureProcessor>();
			preprocessor = go.AddComponent<StructurePreprocessor>();
			// The floors at x 0 and 1 merge into one box from 0 to 1; the slope at 3 and the water
			// at 5 stay single cells.
			preprocessor.body = Body(new[] { 0, 0, 0, floor }, new[] { 1, 0, 0, floor }, new[] { 3, 0, 0, slope }, new[] { 5, 0, 0, water });
		}).GetComponent<StructureProcessor>();

		Assert.Equal(new[] { Physics(BOX, Area(0, 0, 0, 1, 0, 0)), Physics(SLOPE, Area(3, 0, 0, 3, 0, 0)), Physics(WATER, Area(5, 0, 0, 5, 0, 0)) },
			processor.physicsInfos);
		var groups = processor.rendererInfos.OrderBy(g => g.area.min.x).ToArray();
		// Sorted by x: 10 faces for the two boxes, 5 for the slope (one of them a Slope face) and
		// 6 for the water; water in the body sets flowWater.
		Assert.Equal(new[] { 10, 5, 6 }, groups.Select(g => g.cells.Length));
		Assert.Equal(new[] { BOX, SLOPE, WATER }, groups.Select(g => g.cells[0].shape));
		Assert.Contains(groups[1].cells, c => c.side == RenderSide.Slope);
		Assert.True(processor.flowWater);

		// edit mode reads the body again each time
		preprocessor.body = null;
		Assert.Empty(processor.physicsInfos);
		Assert.False(processor.flowWater);
		Assert.Empty(Host.exceptions);
	}

	// A skin file: 16 skins; skin 0 a box with `frames` frames, the others plain boxes.
	static TextAsset Skin(int frames)
	{
		var raw = new MemoryStream();
		var w = new BinaryWriter(raw);
		for (int s = 0; s < 16; s++)
		{
			// Each skin: its name as a length-prefixed string, the shape, a 0, then the frame
			// count.
			w.Write("Skin" + s); w.Write((int)BOX); w.Write(0);
			int count = s == 0 ? frames : 1;
			w.Write(count);
			// Frame f lasts 0.1 * (f + 1) s and writes f into all 26 ints, so a frame can be told
			// apart by index1.
			for (int f = 0; f < count; f++) { w.Write(0.1f * (f + 1)); for (int i = 0; i < 26; i++) w.Write(f); }
		}
		return new TextAsset(raw.ToArray());
	}

	[Fact]
	public void AnimatedSkinFramesLinkIntoOneLoop()
	{
		const int frames = 3;
		Host.isPlaying = false;
		var processor = Structure(go =>
		{
			go.AddComponent<StructureProcessor>();
			var pre = go.AddComponent<StructurePreprocessor>();
			pre.skin = Skin(frames);
			pre.body = Body(new[] { 0, 0, 0, 1 }, new[] { 5, 0, 0, 0 });
		}).GetComponent<StructureProcessor>();

		var infos = processor.rendererInfos;
		// The still block at x 0 gives one group and the block at x 5 one group per frame of skin
		// 0: 4 groups.
		Assert.Equal(frames + 1, infos.Length);
		int still = Array.FindIndex(infos, g => g.area.min.x == 0);
		Assert.Equal(-1, infos[still].next);

		// from the first frame, `next` visits every frame once, in order, and comes back
		int first = Array.FindIndex(infos, g => g.cells[0].index1 == 0 && g.area.min.x == 5);
		int at = first;
		// With 3 frames: frame 0 lasts 0.1 s, then 0.2 s, then 0.3 s, and the third frame's next
		// leads back to the first.
		for (int f = 0; f < frames; f++)
		{
			Assert.Equal(f, infos[at].cells[0].index1);
			Assert.Equal(0.1f * (f + 1), infos[at].period, 4);
			at = infos[at].next;
			Assert.NotEqual(still, at);
		}
		Assert.Equal(first, at);
	}

	[Fact]
	public void OldLevelBecomesTheNewBlockTypes()
	{
		var raw = new MemoryStream();
		var w = new BinaryWriter(raw);
		// An old entry is six ints: x, y, 0, the old type, 0, 0.
		Action<int, int, StructureType> info = (x, y, t) => { w.Write(x); w.Write(y); w.Write(0); w.Write((int)t); w.Write(0); w.Write(0); };
		w.Write(1);
		info(0, 0, StructureType.Floor); info(2, 1, StructureType.Water);
		w.Write(3);
		info(0, 0, StructureType.Road); info(1, 0, StructureType.BSlope); info(2, 1, StructureType.Water);
		var old = new GameObject("Old").AddComponent<StructureOldPreprocessor>();
		old.body = new TextAsset(raw.ToArray());

		// The three entries after the count 3 come back with x 0, 1, 2 and their types as the new
		// layers of the same names; the water keeps y 1.
		var structures = old.ReadOldStructures();
		Assert.Equal(new[] { 0, 1, 2 }, structures.Select(s => s.x));
		Assert.Equal(new[] { (int)StructureLayer.Road, (int)StructureLayer.BSlope, (int)StructureLayer.Water }, structures.Select(s => s.layer));
		Assert.Equal(1, structures[2].y);

		// With no body there is nothing to read and the list is empty.
		old.body = null;
		Assert.Empty(old.ReadOldStructures());
	}

	[Fact]
	public void PhysicsBuildsTheLevelsCollidersAndTheWorldMap()
	{
		var go = PlayLevel(SmallLevel(), false);
		var physics = go.GetComponent<StructurePhysics>();
		var colliders = Children(go, "StructureColider");
		// The box gives two colliders and the water and the slope one each; the debug counter
		// agrees.
		Assert.Equal(4, colliders.Length);
		Assert.Equal(4, DebugSingleton.ints["Colliders"]);

		// a box: a thin floor slab on top of a wall slab
		BoxCollider floor = colliders[0].GetComponent<BoxCollider>(), wall = colliders[1].GetComponent<BoxCollider>();
		Assert.Same(physics.floorMaterial, floor.sharedMaterial);
		Assert.Same(physics.wallMaterial, wall.sharedMaterial);
		Assert.Equal((int)Layer.Physics, floor.gameObject.layer);
		// The floor slab spans y 0.3 to 0.5 and the wall slab -0.5 to 0.3 below it, both 2 wide so
		// one slab covers both cells.
		Assert.InRange(floor.bounds.min.y, 0.29f, 0.31f);
		Assert.InRange(floor.bounds.max.y, 0.49f, 0.5f);
		Assert.InRange(wall.bounds.min.y, -0.5f, -0.49f);
		Assert.InRange(wall.bounds.max.y, 0.29f, 0.3f);
		Assert.InRange(wall.bounds.size.x, 1.98f, 2f);
		Assert.False(floor.isTrigger || wall.isTrigger);

		// water: a trigger that knows its surface
		var water = colliders[2].GetComponent<BoxCollider>();
		Assert.True(water.isTrigger);
		Assert.Equal(9, water.gameObject.layer);
		// The trigger is centred on the water column, y 0 to 1, so (3, 0.5, 0); waterLevel 1.5 is
		// the column's top.
		Assert.Equal(new Vector3(3, 0.5f, 0), water.transform.position);
		Assert.Equal(1.5f, water.GetComponent<WaterEmitter>().waterLevel);

		// a slope: the slope mesh, turned to face its way
		var slope = colliders[3].GetComponent<MeshCollider>();
		Assert.Equal("slope", slope.sharedMesh.name);
		Assert.Equal(new Vector3(5, 0, 0), slope.transform.position);
		Assert.Same(physics.floorMaterial, slope.sharedMaterial);

		// the world map holds the box and the slope, not the water
		Assert.Equal(3f, WorldSingleton.Raycast(new IntVector3(-3, 0, 0), Side3D.Right));
		Assert.Equal(3f, WorldSingleton.Raycast(new IntVector3(2, 0, 0), Side3D.Right));
		Assert.Equal(1f, WorldSingleton.Raycast(new IntVector3(6, 0, 0), Side3D.Left));
		Assert.True(float.IsNaN(WorldSingleton.Raycast(new IntVector3(2, 0, 0), Side3D.Top)));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void PhysicsEnablesOnlyTheCollidersNearThePlayer()
	{
		// A player far away at x 1000 leaves every collider off; once the player is at (2, 1, 0)
		// all four are on.
		WorldSingleton.playerBounds = new Bounds(WorldSingleton.playerPosition = new Vector3(1000, 0, 0), Vector3.one);
		var go = PlayLevel(SmallLevel(), false);
		var colliders = Children(go, "StructureColider").Select(c => c.GetComponent<Collider>()).ToArray();
		Host.Step();
		Assert.All(colliders, c => Assert.False(c.enabled));
		Assert.Equal(0, DebugSingleton.ints["Colliders(Active)"]);

		WorldSingleton.playerBounds = new Bounds(WorldSingleton.playerPosition = new Vector3(2, 1, 0), Vector3.one);
		Host.Step();
		Assert.All(colliders, c => Assert.True(c.enabled));
		Assert.Equal(4, DebugSingleton.ints["Colliders(Active)"]);
	}

	[Fact]
	public void RendererBuildsTheMeshesOfEachGroup()
	{
		var go = PlayLevel(SmallLevel());
		var obj = Assert.Single(Children(go, "StructureRenderer"));
		// The object sits at the centre of its group's area, x 0 to 1.
		Assert.Equal(new Vector3(0.5f, 0, 0), obj.transform.position);
		var mesh = obj.GetComponent<MeshFilter>().sharedMesh;
		// For 10 faces: 16 vertices and 24 triangle indices each, 80 triangles in all.
		Assert.Equal(160, mesh.vertexCount);
		Assert.Equal(240, mesh.triangles.Length);
		Assert.Equal(new Vector3(2, 1, 1), mesh.bounds.size, new Vector3Near());
		var material = obj.GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal("Commons/OpaqueFloorShader", material.shader.name);
		Assert.Same(go.GetComponent<StructureRenderer>().texture, material.mainTexture);
		Assert.False(obj.GetComponent<MeshRenderer>().castShadows);
		Assert.Equal(1, DebugSingleton.ints["Renderers"]);
	}

	[Theory]
	[InlineData(false, 1, "Commons/WaterShader")]
	[InlineData(true, 3, "Commons/FlowWaterShader")]
	public void WaterGetsTheWatersOwnMaterial(bool flowWater, int objects, string shader)
	{
		// Three water faces give 48 vertices in all; flowing water spreads them over 3 objects
		// instead of one.
		var level = Buffer(new[] { Physics(WATER, Area(0, 0, 0, 0, 0, 0)) },
			new[] { Group(Area(0, 0, 0, 0, 0, 0), Faces(WATER, 0, 0, 0, RenderSide.Top, RenderSide.Front, RenderSide.Left)) }, flowWater);
		var go = PlayLevel(level);
		var water = Children(go, "StructureRenderer");
		Assert.Equal(objects, water.Length);
		Assert.Equal(48, water.Sum(o => o.GetComponent<MeshFilter>().sharedMesh.vertexCount));
		var material = water[0].GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal(shader, material.shader.name);
		Assert.NotNull(material.GetTexture("_MainTex2"));
		// Every water object uses the one material, which also carries a second texture.
		Assert.All(water, o => Assert.Same(material, o.GetComponent<MeshRenderer>().sharedMaterial));
	}

	// An upper floor over the player's head, a floor under it, a wall to the right on the player's row and a group past it.
	static GameObject Rooms(Type rendererType = null)
	{
		var upper = Area(0, 2, 0, 1, 2, 0);
		var lower = Area(0, 0, 0, 1, 0, 0);
		var beyond = Area(6, 2, 0, 6, 2, 0);
		// The fourth physics box has no render group, so only three renderers are built.
		return PlayLevel(Buffer(new[] { Physics(BOX, upper), Physics(BOX, lower), Physics(BOX, beyond), Physics(BOX, Area(4, 2, 2, 4, 2, 2)) },
			new[] { Group(upper, Faces(BOX, 0, 2, 0).Concat(Faces(BOX, 1, 2, 0))), Group(lower, Faces(BOX, 0, 0, 0).Concat(Faces(BOX, 1, 0, 0))),
				Group(beyond, Faces(BOX, 6, 2, 0)) }, false), true, rendererType);
	}

	[Theory]
	[InlineData(typeof(StructureRenderer))]
	[InlineData(typeof(StructureRendererDefault))]
	public void RendererFadesOutTheGroupsBetweenTheCameraAndThePlayer(Type rendererType)
	{
		WorldSingleton.structureRenderMode = StructureRenderMode.Road;
		// Road mode; the player at z 2 is past the level, which lies at z 0, seen from the camera
		// at z -10.
		WorldSingleton.playerBounds = new Bounds(new Vector3(0.4f, 1.2f, 2), Vector3.one);
		var renderers = Children(Rooms(rendererType), "StructureRenderer").Select(o => o.GetComponent<MeshRenderer>()).ToArray();
		MeshRenderer upper = renderers[0], lower = renderers[1], beyond = renderers[2];

		// After 6 steps the upper floor has its own transparent copy of the material, fading at
		// alpha 0.3 to 0.45 and still drawn; after 0.5 s more it is hidden, while the lower floor
		// and the far group stay opaque.
		Host.Step(6);
		Assert.Equal("Commons/TransparentFloorShader", upper.sharedMaterial.shader.name);
		Assert.InRange(upper.sharedMaterial.color.a, 0.3f, 0.45f);
		Assert.True(upper.enabled);
		Material fading = upper.sharedMaterial;
		Host.Step();
		Assert.Same(fading, upper.sharedMaterial);					// its own copy, made once
		Host.Run(0.5f);
		Assert.False(upper.enabled);
		Assert.Equal("Commons/OpaqueFloorShader", lower.sharedMaterial.shader.name);
		Assert.Equal("Commons/OpaqueFloorShader", beyond.sharedMaterial.shader.name);
		Assert.Equal(2, DebugSingleton.ints["Renderers(Active)"]);

		// the player steps out in front: the upper floor comes back, then is opaque again
		WorldSingleton.playerBounds = new Bounds(new Vector3(0.4f, 1.2f, -3), Vector3.one);
		// Back in front at z -3 the upper floor is drawn again and fades in with the same copy;
		// once opaque the copy is destroyed, which Unity's == reports as null.
		Host.Step(6);
		Assert.True(upper.enabled);
		Assert.InRange(upper.sharedMaterial.color.a, 0.55f, 0.7f);
		Assert.Same(fading, upper.sharedMaterial);
		Host.Run(0.5f);
		Assert.Equal("Commons/OpaqueFloorShader", upper.sharedMaterial.shader.name);
		Assert.True(fading == null);									// and destroyed once the group is opaque again

		// the camera behind the level sees none of it
		Camera.main.transform.position = new Vector3(0, 1, 10);
		Host.Step();
		Assert.All(renderers, r => Assert.False(r.enabled));
		Assert.Empty(Host.exceptions);
	}

	// An animated block: two frames, each shown for a quarter second in turn.
	[Theory]
	[InlineData(typeof(StructureRenderer))]
	[InlineData(typeof(StructureRendererDefault))]
	public void AnimatedGroupShowsOneFrameAtATime(Type rendererType)
	{
		WorldSingleton.playerBounds = new Bounds(new Vector3(0, 1.2f, -3), Vector3.one);
		var area = Area(0, 0, 0, 0, 0, 0);
		// Two groups on one cell link to each other through next, each frame lasting 0.25 s; the
		// player at z -3 keeps them from fading.
		var level = Buffer(new[] { Physics(BOX, area) }, new[] { Group(area, Faces(BOX, 0, 0, 0), 1), Group(area, Faces(BOX, 0, 0, 0), 0) }, false);
		var frames = Children(PlayLevel(level, true, rendererType), "StructureRenderer").Select(o => o.GetComponent<MeshRenderer>()).ToArray();
		Host.Step();
		Assert.True(frames[0].enabled);
		Host.Run(0.3f);
		Assert.False(frames[0].enabled);
		Assert.True(frames[1].enabled);
	}

	[Fact]
	public void InBuildingsSeeThroughAlsoTakesTheFloorsBelow()
	{
		// In Building mode all three groups are hidden after a second, the lower floor and the far
		// group as well.
		WorldSingleton.structureRenderMode = StructureRenderMode.Building;
		WorldSingleton.playerBounds = new Bounds(new Vector3(0.4f, 1.2f, 2), Vector3.one);
		var renderers = Children(Rooms(), "StructureRenderer").Select(o => o.GetComponent<MeshRenderer>()).ToArray();
		Host.Run(1f);
		Assert.All(renderers, r => Assert.False(r.enabled));
	}

	[Fact]
	public void SlowMachinesSwitchGroupsWithoutFading()
	{
		// slow is shared static state, so the finally block resets it for the other tests.
		SystemSingleton.slow = true;
		try
		{
			WorldSingleton.structureRenderMode = StructureRenderMode.Road;
			WorldSingleton.playerBounds = new Bounds(new Vector3(0.4f, 1.2f, 2), Vector3.one);
			var upper = Children(Rooms(), "StructureRenderer")[0].GetComponent<MeshRenderer>();
			// Slow machines hide the upper floor at the first step and keep the opaque material,
			// with no fade.
			Host.Step();
			Assert.False(upper.enabled);
			Assert.Equal("Commons/OpaqueFloorShader", upper.sharedMaterial.shader.name);
		}
		finally { SystemSingleton.slow = false; }
	}

	[Fact]
	public void PreviewerRebuildsAndCountsTheMeshesInEditMode()
	{
		Host.isPlaying = false;
		var level = SmallLevel();
		var previewer = Structure(go =>
		{
			go.AddComponent<StructureProcessor>().buffer = level;
			go.AddComponent<StructureRenderer>();
			go.AddComponent<StructurePreviewer>();
		}).GetComponent<StructurePreviewer>();
		// The previewer counts the same 160 vertices and 80 triangles the renderer builds for this
		// level.
		Host.Step(2);
		Assert.Equal(160, previewer.vertices);
		Assert.Equal(80, previewer.triangles);
		var meshes = previewer.CreateEditorMeshes();
		Assert.Equal(new Vector3(0.5f, 0, 0), meshes[0].bounds.center, new Vector3Near());

		// Back in play, clearing the buffer leaves the counts as they were.
		Host.isPlaying = true;
		previewer.GetComponent<StructureProcessor>().buffer = null;
		Host.Step();
		Assert.Equal(160, previewer.vertices);
	}

	class Vector3Near : IEqualityComparer<Vector3>
	{
		/// <summary>
		/// Vectors count as equal within a distance of 0.01, or a squared distance of 1e-4.
		/// </summary>
		public bool Equals(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-4f; }
		/// <summary>
		/// A constant hash keeps near vectors from being split by their hashes, which would break
		/// the tolerance.
		/// </summary>
		public int GetHashCode(Vector3 v) { return 0; }
	}
}
