/*
 * Shows the parent's life as a ring. The shown value eases toward LifeParameter.life and picks a
 * cell of a texture sheet, and the ring stays visible for a while after each change.
 */
using UnityEngine;

public class LifeRingLogic : MonoBehaviour
{
	TextureCell textureCell;
	LifeParameter param;
	
	float life;
	float afterEffect = 3.0f;
	float timer = 5.0f;
	
	void Reflect()
	{
		// For life in 0..maxLife the index runs 0..63, filling columns 0-7 of rows 8-15; life 5 of
		// 10 gives floor(31.5) = 31, which is column 7, row 11.
		int index = Mathf.FloorToInt(life / param.maxLife * 63);
		textureCell.horizontalIndex = index % 8;
		textureCell.verticalIndex = 8 + index / 8;
	}
	void Awake ()
	{
		textureCell = TextureCell.Attach(gameObject);
		textureCell.horizontalCount = 16;
		textureCell.verticalCount = 16;
	}

	void Start ()
	{
		param = LifeParameter.Attach(transform.parent.gameObject);
		life = param.life;
		Reflect();
	}

	void Update ()
	{
		if (Mathf.Abs(param.life - life) > 0.0001)
		{
			// Moves at most 1.5 per second, so with a deltaTime of 0.02 each step is at most 0.03.
			life += Mathf.Clamp(param.life - life, -1.5f * Time.deltaTime, 1.5f * Time.deltaTime);
			Reflect();
			timer = afterEffect;
		}
		renderer.enabled = false;
		if (timer > 0)
		{
			timer -= Time.deltaTime;
			renderer.enabled = true;
		}
	}
}
