/*
 * Finds the nearest enabled AllyEmitter within radius by scanning the shared emitter list. Each
 * property runs that scan again, so it reflects emitters as they are at the moment of reading.
 */
using UnityEngine;

//	半径 radius の中のいちばん近い仲間（AllyEmitter）を聞く
public class AllyListener : MonoBehaviour
{
	public float radius = 1;

	public static AllyListener Attach(GameObject obj)
	{
		var it = obj.GetComponent<AllyListener>();
		return it != null ? it : obj.AddComponent<AllyListener>();
	}

	private AllyEmitter Nearest()
	{
		AllyEmitter nearest = null;
		// Starting the best distance at radius makes radius the cut-off. Ties use <=, so the later
		// emitter wins: two emitters at distance 1 with radius 1 return the second one.
		float distance = radius;
		foreach (AllyEmitter emitter in AllyEmitter.emitters)
		{
			float d = Vector3.Distance(emitter.transform.position, transform.position);
			if (d <= distance)
			{
				nearest = emitter;
				distance = d;
			}
		}
		return nearest;
	}

	public bool Positive
	{
		get { return Nearest() != null; }
	}

	//	自分から仲間への向き（いなければ 0）
	public Vector3 Direction
	{
		get
		{
			AllyEmitter emitter = Nearest();
			return emitter != null ? emitter.transform.position - transform.position : Vector3.zero;
		}
	}

	public GameObject AllyObject
	{
		get
		{
			AllyEmitter emitter = Nearest();
			return emitter != null ? emitter.gameObject : null;
		}
	}

	public AllyState State
	{
		get
		{
			AllyEmitter emitter = Nearest();
			return emitter != null ? emitter.state : AllyState.Free;
		}
	}
}
