/*
 * Runs a three-state sequence through a Switcher added on activation and destroyed on
 * deactivation. Action0 plays a charge sound, then moves to Action2 after 1.8 s. Action2 warps
 * near the ally repeatedly and counts warps against full. After a full round, it picks a new beat
 * and either keeps warping or goes to Action1. Action1 warps beside the ally, slows time, expands
 * a barrier child, then returns to Action2. Each state raises a warp effect when it is left.
 */
using System;
using UnityEngine;

public class NaoAttackAction1 : MonoBehaviour
{
	private AllyListener allyListener;
	private AttackListener attackListener;
	private ViewParameter viewParameter;
	private ScaleParameter scaleParameter;
	private DamageEmitter damageEmitter;
	private bool attack;
	private float timer;
	private GameObject child;
	private GameObject particle;
	private TextureCell cell;
	private GUITextureEx tex;
	private Switcher switcher;
	private AudioClip clip;
	private int beat;
	private int count;
	private int full = 4;

	private Decision Condition = Decision.RequestOnce;

	void Awake()
	{
		allyListener = AllyListener.Attach(gameObject);
		attackListener = AttackListener.Attach(gameObject);
		viewParameter = ViewParameter.Attach(gameObject);
		scaleParameter = ScaleParameter.Attach(gameObject);
		child = transform.FindChild("NaoBarrierView").gameObject;
		child.SetActiveRecursively(false);
		damageEmitter = child.GetComponent<DamageEmitter>();
		particle = transform.FindChild("Particle System").gameObject;
		particle.SetActiveRecursively(false);
		tex = GUITextureEx.CreateGUITexture(gameObject, Resources.Load<Texture>("General/Charactors/Bosses/Nao/res/Materials/Textures/NaoTexture1"), GraphicsSingleton.Transpose(Vector2.zero, Side2D.Center), 1, new Rect(0, 0, 1, 1), 0.6f);
		tex.enabled = false;
		cell = TextureCell.Attach(child);
		cell.verticalCount = 1;
		cell.horizontalCount = 1;
		clip = Resources.Load<AudioClip>("General/Charactors/Bosses/Nao/res/Sounds/NaoCharge");
	}

	void OnActivate()
	{
		GC.Collect();
		// A fresh Switcher is created on each activation. OnDeactivate destroys it, so its
		// handlers do not outlive the action.
		switcher = gameObject.AddComponent<Switcher>();
		switcher.Add("Action0", Action0);
		switcher.Add("Action1", Action1);
		switcher.Add("Action2", Action2);
		switcher.Switch("Action0");
	}

	void Action0(SwitcherEvent e, float t)
	{
		switch (e)
		{
			case SwitcherEvent.Activate:

				// エフェクトの再生
				SoundEffect.Raise(clip, 0.75f);
				viewParameter.view = "Action1";

				break;

			case SwitcherEvent.Update:

				// 時間経過でアクションを表示
				if (t > 1.8f)
				{
					switcher.Switch("Action2");
				}

				break;

			case SwitcherEvent.Deactivate:

				NaoWarpEffect.Raise(transform.position);

				break;
		}
	}

	void Action1(SwitcherEvent e, float t)
	{
		switch (e)
		{
			case SwitcherEvent.Activate:

				child.SetActiveRecursively(false);
				attackListener.enabled = true;

				// 瞬間移動
				var angle = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
				// The boss lands 1.8 units from the ally at a random angle on the horizontal
				// plane.
				var offset = new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * 1.8f;
				rigidbody.MovePosition(transform.position + allyListener.Direction + offset);

				viewParameter.view = "Action";

				// パーティクルの再生
				particle.particleSystem.Clear();
				particle.SetActive(true);
				scaleParameter.timeScale = 0.3f;

				break;

			case SwitcherEvent.Update:

				// 時間経過で攻撃になる
				if (t > 0.6f)
				{
					scaleParameter.timeScale = 1;
					viewParameter.view = "Attack1";
					attackListener.enabled = false;
					child.SetActive(true);
					particle.SetActive(false);
					// u is t - 0.5 clamped to [0, 1], so it is already 0.1 when this branch starts
					// at 0.6 s. Brightness falls as 1 - u, and the scale is 4 * u^0.1, about 3.2
					// at u 0.1.
					var u = Mathf.Clamp01(t - 0.5f);
					cell.color = new Color(1 - u, 1 - u, 1 - u, 0);
					child.transform.localScale = Vector3.one * 4 * Mathf.Pow(u, 0.1f);
				}

				// ノックバックで攻撃キャンセル
				if (allyListener.State == AllyState.Damaged)
				{
					// Once the ally is damaged, the barrier stops dealing damage for the rest of
					// this activation. Only OnDeactivate re-enables it.
					damageEmitter.enabled = false;
				}

				if (t > 1.6f)
				{
					switcher.Switch("Action2");
				}
				break;

			case SwitcherEvent.Deactivate:

				attackListener.enabled = true;
				child.SetActiveRecursively(false);
				NaoWarpEffect.Raise(transform.position);

				break;
		}
	}

	void Action2(SwitcherEvent e, float t)
	{
		switch (e)
		{
			case SwitcherEvent.Activate:

				// 瞬間移動
				var angle = UnityEngine.Random.Range(0f, 2 * Mathf.PI);
				// The boss lands 2.5 to 3.5 units from the ally in a random horizontal direction.
				var offset = UnityEngine.Random.Range(2.5f, 3.5f) * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
				rigidbody.MovePosition(transform.position + allyListener.Direction + offset);

				viewParameter.view = "Warp";
				// count numbers each warp within the current round of full warps.
				count++;
				break;

			case SwitcherEvent.Update:

				// 拍の消化
				if (t > 1.6f / full)
				{
					// Each warp lasts 1.6 / full seconds, so a round of full warps spans about 1.6
					// s. When count reaches full, a new round begins.
					if (count == full)
					{
						count = 0;
                        // beat advances by 1 or 2, modulo 4, so full becomes 4, 8, 16 or 32. For
                        // example, a beat of 3 gives full 32, with a warp every 0.05 s.
                        beat = (beat + UnityEngine.Random.Range(1, 3)) % 4;
						full = Mathf.RoundToInt(Mathf.Pow(2, beat + 2));
						// One round in four ends in the barrier attack, and otherwise warping
						// continues.
						if (UnityEngine.Random.Range(0, 4) == 0)
						{
							switcher.Switch("Action1");
						}
						else
						{
							switcher.Switch("Action2");
						}
					}
					else
					{
						switcher.Switch("Action2");
					}
				}

				break;

			case SwitcherEvent.Deactivate:

				NaoWarpEffect.Raise(transform.position);

				break;
		}
	}

	void OnDeactivate()
	{
		// Undoes every change the states can leave: the barrier, the emitter, the particles, the
		// listener, the view and the time scale.
		child.SetActive(false);
		damageEmitter.enabled = true;
		particle.SetActive(false);
		attackListener.enabled = true;
		viewParameter.view = null;
		scaleParameter.timeScale = 1;
		Destroy(switcher);
	}
}
