/*
 * Keeps a shared list of enabled water volumes, adding each on enable and removing it on disable,
 * and holds that volume's surface height, tint, drag and buoyancy for WaterListener to read.
 */
using UnityEngine;
using System.Collections.Generic;

//	水（このオブジェクトのコライダーの中が水中）
public class WaterEmitter : MonoBehaviour
{
	internal static readonly List<WaterEmitter> emitters = new List<WaterEmitter>();

	//	水面の高さ
	public float waterLevel = 0;
	public Color waterColor = new Color(0.2f, 0.4f, 0.8f, 0.5f);
	public float drag = 3;
	public Vector3 buoyancy = Vector3.up * 40;

	public static WaterEmitter Attach(GameObject obj)
	{
		var it = obj.GetComponent<WaterEmitter>();
		return it != null ? it : obj.AddComponent<WaterEmitter>();
	}

	void OnEnable()
	{
		emitters.Add(this);
	}

	void OnDisable()
	{
		emitters.Remove(this);
	}
}
