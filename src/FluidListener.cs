/*
 * Holds the force a flow applies, for other components to set and read.
 */
using UnityEngine;

//	流れから受ける力
public class FluidListener : MonoBehaviour
{
	public Vector3 force = Vector3.zero;

	public static FluidListener Attach(GameObject obj)
	{
		var it = obj.GetComponent<FluidListener>();
		return it != null ? it : obj.AddComponent<FluidListener>();
	}
}
