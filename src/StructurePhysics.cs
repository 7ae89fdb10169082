/*
 * Builds colliders for the structure's physics areas and toggles them by world limits. Awake takes
 * physicsInfos from a StructureProcessor on the same object and hands each non-transparent area to
 * WorldSingleton.Reset. It then creates a floor and wall pair per box, a mesh collider per slope
 * and a water trigger per transparent box. Each frame, Update enables only colliders whose stored
 * bounds pass WorldSingleton.InLimit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class StructurePhysics : MonoBehaviour
{
	public PhysicMaterial floorMaterial;
	public PhysicMaterial wallMaterial;

	/// <summary>
	/// Parallel lists: index i of each describes the same object, so they are always appended
	/// together.
	/// </summary>
	List<GameObject> colliders;
	List<Bounds> colliderArea;
	StructurePhysicsInfo[] physicsInfos;
	
	void Awake()
	{
		colliders = new List<GameObject>();
		colliderArea = new List<Bounds>();
		
		// This object must carry a StructureProcessor; otherwise GetComponent returns null and the
		// next line throws.
		StructureProcessor processor = gameObject.GetComponent<StructureProcessor>();
		physicsInfos = processor.physicsInfos;

		List<IntBounds> blocks = new List<IntBounds>(physicsInfos.Length);
		foreach (StructurePhysicsInfo info in physicsInfos)
		{
			if (info.shape != StructureShape.TransparentBox)
			{
				blocks.Add(info.area);
			}
		}
		WorldSingleton.Reset(blocks.ToArray());

		// Shapes with no case here get no collider.
		foreach (StructurePhysicsInfo info in physicsInfos)
		{
			switch (info.shape)
			{
			case StructureShape.Box: CreateBoxCollider(info); break;
			case StructureShape.FSlope:
			case StructureShape.BSlope:
			case StructureShape.LSlope:
			case StructureShape.RSlope:
				CreateSlopeCollider(info); break;
			case StructureShape.TransparentBox: CreateTransparentBoxCollider(info); break;
			}
		}

		// The active count starts at 0 and Update rewrites it every frame.
		DebugSingleton.WriteInt("Colliders", colliders.Count, false, false);
		DebugSingleton.WriteInt("Colliders(Active)", 0, false, false);
	}

	void Update()
	{
		int active = 0;
		for (int i = 0; i < colliders.Count; i++)
		{
			// Bounds is a struct, so this is the snapshot taken at creation, not the live
			// collider.
			bool status = WorldSingleton.InLimit(colliderArea[i]);
			colliders[i].collider.enabled = status;
			if (status)
			{
				active++;
			}
		}

		DebugSingleton.WriteInt("Colliders(Active)", active, true, true);
	}

	/// <summary>
	/// Sizes add 1 to the integer extent, so an area spans min-0.5 to max+0.5. The floor slab takes
	/// max.y+0.3 to max.y+0.5 and the wall takes the rest, each shrunk by 0.01. Example: min
	/// (0,0,0), max (2,1,0) gives a floor at y 1.4 scaled (2.99, 0.19, 0.99) and a wall at y 0.4
	/// scaled (2.99, 1.79, 0.99).
	/// </summary>
	void CreateBoxCollider(StructurePhysicsInfo info)
	{
		// 地面になる部分を作る
		GameObject floor = new GameObject("StructureColider");
		floor.layer = (int)Layer.Physics;
		floor.transform.parent = transform;
		BoxCollider floorCollider = floor.AddComponent<BoxCollider>();
		floorCollider.isTrigger = false;
		floorCollider.sharedMaterial = floorMaterial;
		floorCollider.center = Vector3.zero;
		floorCollider.size = Vector3.one;
		Vector3 floorPosition = (info.area.max + info.area.min) / 2.0f;
		floorPosition.y = info.area.max.y + 0.4f;
		floor.transform.position = floorPosition;
		Vector3 floorScale = (Vector3)(info.area.max - info.area.min) + Vector3.one;
		floorScale.y = 0.2f;
		floor.transform.localScale = floorScale - Vector3.one * 0.01f;
		colliders.Add(floor);
		colliderArea.Add(floorCollider.bounds);

		// 壁になる部分を作る
		GameObject wall = new GameObject("StructureColider");
		wall.layer = (int)Layer.Physics;
		wall.transform.parent = transform;
		wall.transform.position = (info.area.max + info.area.min) / 2.0f - new Vector3(0.0f, 0.1f, 0.0f);
		BoxCollider wallCollider = wall.AddComponent<BoxCollider>();
		wallCollider.isTrigger = false;
		wallCollider.sharedMaterial = wallMaterial;
		wallCollider.center = Vector3.zero;
		wallCollider.size = Vector3.one;
		wall.transform.localScale = (Vector3)(info.area.max - info.area.min) + new Vector3(1.0f, 0.8f, 1.0f) - Vector3.one * 0.01f;
		colliders.Add(wall);
		colliderArea.Add(wallCollider.bounds);
	}
	
	/// <summary>
	/// Trigger with no material, centred on the area and covering the same span less 0.01. The
	/// water level is the area's top face, max.y + 0.5.
	/// </summary>
	void CreateTransparentBoxCollider(StructurePhysicsInfo info)
	{
		GameObject water = new GameObject("StructureColider");
		water.layer = 9;
		water.transform.parent = transform;
		water.transform.position = (info.area.min + info.area.max) / 2.0f;
		BoxCollider col = water.AddComponent<BoxCollider>();
		col.isTrigger = true;
		col.center = Vector3.zero;
		col.size = (Vector3)(info.area.max - info.area.min + IntVector3.one) - Vector3.one * 0.01f;
		
		WaterEmitter emitter = WaterEmitter.Attach(water);
		emitter.waterLevel = info.area.max.y + 0.5f;
		
		colliders.Add(water);
		colliderArea.Add(col.bounds);
	}

	/// <summary>
	/// Placed at area.min, the only part of the area used, so size comes from the mesh; the Y
	/// rotation sets the facing: F 0, B 180, L 90, R -90 degrees.
	/// </summary>
	void CreateSlopeCollider(StructurePhysicsInfo info)
	{
		GameObject slope = new GameObject("StructureColider");
		slope.layer = (int)Layer.Physics;
		slope.transform.parent = transform;
		slope.transform.position = info.area.min;
		MeshCollider col = slope.AddComponent<MeshCollider>();
		col.sharedMesh = Resources.Load<Mesh>("General/res/Meshes/slope");
		col.isTrigger = false;
		col.sharedMaterial = floorMaterial;

		switch (info.shape)
		{
		case StructureShape.BSlope: slope.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0)); break;
		case StructureShape.FSlope: slope.transform.rotation = Quaternion.identity; break;
		case StructureShape.LSlope: slope.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0)); break;
		case StructureShape.RSlope: slope.transform.rotation = Quaternion.Euler(new Vector3(0, -90, 0)); break;
		}

		colliders.Add(slope);
		colliderArea.Add(col.bounds);
	}
}
