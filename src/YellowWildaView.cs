/*
 * Picks the sprite cell from the parent's state every frame. The row is the parent's direction
 * quadrant minus one. The column is 2 for Die or Damage, 1 for Launch and 0 for anything else,
 * including Charge.
 */
using UnityEngine;

public class YellowWildaView : MonoBehaviour
{
	// 部品
	private DirectionParameter directionParameter; // 方向保持
	private ViewParameter viewParameter; // 見た目設定
	private TextureCell cell; // 見た目コンポーネント
	
	private float timer;


	/// <summary>
	/// 初期化
	/// </summary>
	void Start()
	{
		cell = TextureCell.Attach(gameObject);
		// The parameters are read from the parent object, so this view needs a parent that holds
		// the enemy's state.
		directionParameter = DirectionParameter.Attach(transform.parent.gameObject);
		viewParameter = ViewParameter.Attach(transform.parent.gameObject);
	}
	
	
	/// <summary>
	/// 見た目調整
	/// </summary>
	void Update()
	{
		// テクスチャ座標
		cell.verticalIndex = directionParameter.quadrant - 1;
		// A null view, set on each action's deactivation, falls through to default column 0.
		switch (viewParameter.view)
		{
		case "Die":
			cell.horizontalIndex = 2;
			break;
		
		case "Damage":
			cell.horizontalIndex = 2;
			break;

		case "Launch":
			cell.horizontalIndex = 1;
			break;

		default:
			cell.horizontalIndex = 0;
			break;
		}

		timer += Time.deltaTime;
	}
}
