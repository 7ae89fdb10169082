using UnityEngine;

public class EnemyWaitAction : MonoBehaviour
{
	// 構成要素
	private Decision Condition = Decision.RequestOccupy;
	private ViewParameter viewParameter;


	// 外部パラメータ
	public string viewName = "Wait";
	public float period = 1;


	// 内部パラメータ
	private float timer;


	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		viewParameter = ViewParameter.Attach(gameObject);
	}


	/// <summary>
	/// 行動開始
	/// </summary>
	void OnActivate()
	{
		// 見た目変更
		viewParameter.view = viewName;

		timer = 0;
	}


	/// <summary>
	/// 処理
	/// </summary>
	void Update()
	{
		// Ends on the first frame after timer exceeds period; a zero period still lasts two
		// frames.
		if (timer > period)
		{
			// アクションをやめる
			enabled = false;
		}

		timer += Time.deltaTime;
	}


	/// <summary>
	/// 行動終了
	/// </summary>
	void OnDeactivate()
	{
		// 見た目解除
		viewParameter.view = null;
	}
}
