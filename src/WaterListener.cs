/*
 * Looks up the first listed WaterEmitter whose axis-aligned collider bounds, grown by radius on
 * every side, contain this object's position, and gives that water's values or neutral ones
 * outside water. Each property repeats the search, so reading several scans several times.
 */
using UnityEngine;

//	水の中にいるか（半径 radius までの WaterEmitter のコライダーの中）と、その水の値
public class WaterListener : MonoBehaviour
{
	public float radius = 0;

	public static WaterListener Attach(GameObject obj)
	{
		var it = obj.GetComponent<WaterListener>();
		return it != null ? it : obj.AddComponent<WaterListener>();
	}

	private WaterEmitter Water()
	{
		foreach (WaterEmitter emitter in WaterEmitter.emitters)
		{
			Collider area = emitter.collider;
			// Bounds of size 4 with radius 0.5 become size 5, reaching 2.5 from the centre on each
			// axis.
			if (area != null && new Bounds(area.bounds.center, area.bounds.size + Vector3.one * radius * 2).Contains(transform.position)) return emitter;
		}
		return null;
	}

	public bool positive
	{
		get { return Water() != null; }
	}

	public float waterLevel
	{
		get { WaterEmitter water = Water(); return water != null ? water.waterLevel : 0; }
	}

	public Color waterColor
	{
		get { WaterEmitter water = Water(); return water != null ? water.waterColor : Color.clear; }
	}

	//	水の外では 0
	public float drag
	{
		get { WaterEmitter water = Water(); return water != null ? water.drag : 0; }
	}

	public Vector3 buoyancy
	{
		get { WaterEmitter water = Water(); return water != null ? water.buoyancy : Vector3.zero; }
	}
}
