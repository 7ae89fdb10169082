using UnityEngine;

//	水の範囲
public class WaterEmitter : MonoBehaviour
{
	//	水面の高さ
	public float waterLevel;

	public static WaterEmitter Attach(GameObject obj)
	{
		var it = obj.GetComponent<WaterEmitter>();
		return it != null ? it : obj.AddComponent<WaterEmitter>();
	}
}
