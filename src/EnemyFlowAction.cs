/*
 * Launches the enemy with one velocity change along direction and shows the flow view. The action
 * ends itself after more than half a second.
 */
using UnityEngine;

public class EnemyFlowAction : MonoBehaviour
{
	// 外部パラメータ
	public Vector3 direction;

	// 構成要素
	private Decision Condition = Decision.RequestOccupy;
	private ViewParameter viewParameter;

	// 内部パラメータ
	private float timer;
	float maxSpeed = 5;


	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		viewParameter = ViewParameter.Attach(gameObject);
	}


	/// <summary>
	/// 開始から一度だけ実行
	/// </summary>
	private void OnActivate()
	{
		// 時を戻す
		timer = 0;

		// 見た目変更
		viewParameter.view = "Flow";

		// Example: (0,0,3) clamps to (0,0,1) and becomes (0,0,20). The public field keeps this
		// scaled value after activation.
		direction = Vector3.ClampMagnitude(direction, 1) * 20;

		// 加速
		rigidbody.AddForce(direction, ForceMode.VelocityChange);
	}


	private void Update()
	{
		if (timer > .5f)
		{
			enabled = false;
		}
		timer += Time.deltaTime;
	}


	private void FixedUpdate()
	{
	}


	// 行動終了時に一度だけ
	private void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;
	}
}
