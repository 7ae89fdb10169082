/*
 * Holds the enemy in the air for period seconds. Activation zeroes the velocity and shows the
 * hover view. FixedUpdate adds an acceleration opposite to gravity on every step while the action
 * is enabled. Update disables the action once the timer passes period.
 */
using UnityEngine;

public class EnemyHoverAction : MonoBehaviour
{
	// パラメータ
	public float period = 3;


	// 構成要素
	private Decision Condition = Decision.RequestOccupy;
	private ViewParameter viewParameter;
	private float timer;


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
		viewParameter.view = "Hover";

		// 止まれ
		rigidbody.velocity = Vector3.zero;
	}


	private void Update()
	{
		if (timer > period)
		{
			enabled = false;
		}
		timer += Time.deltaTime;
	}


	private void FixedUpdate()
	{
		if (enabled)
		{
			// 重力を打ち消す
			rigidbody.AddForce(-Physics.gravity, ForceMode.Acceleration);
		}
	}


	// 行動終了時に一度だけ
	private void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;
	}
}
