/*
 * Plays a two-phase attack when activated. Particles and a sound start, and for the first
 * MENACE_TIME seconds the object's timeScale is held at 0.3. After that, each frame disables the
 * attack listener, swaps the particles for the barrier child, and grows and brightens that child
 * over the next second. OnDeactivate restores the listener, both visuals and the time scale, so
 * the barrier and its effects last until the action is deactivated.
 */
using UnityEngine;

public class IoShadowAttackAction : MonoBehaviour
{
	#region private

	private AttackListener attackListener;
	private LifeParameter lifeParameter;
	private ViewParameter viewParameter;
	private ScaleParameter scaleParameter;
	private float timer;
	private GameObject child;
	private GameObject particle;
	private TextureCell cell;
	private AudioClip actionClip;

	/// <summary>
	/// Length in seconds of the slowed wind-up before the barrier appears.
	/// </summary>
	private float MENACE_TIME = 0.25f;

	#endregion

	private Decision Condition = Decision.RequestOnce;

	void Awake()
	{
		this.actionClip = Resources.Load<AudioClip>("General/Charactors/Bosses/IoShadow/res/IoShadowActionSound");

		this.attackListener = AttackListener.Attach(this.gameObject);
		this.lifeParameter = LifeParameter.Attach(this.gameObject);
		this.viewParameter = ViewParameter.Attach(this.gameObject);
		this.scaleParameter = ScaleParameter.Attach(gameObject);
		this.child = transform.FindChild("IoShadowBarrierView").gameObject;
		this.child.SetActiveRecursively(false);
		this.particle = transform.FindChild("Particle System").gameObject;
		this.particle.SetActiveRecursively(false);
		this.cell = TextureCell.Attach(child);
		// A 1x1 cell grid makes the barrier child show its whole texture as a single frame.
		cell.verticalCount = 1;
		cell.horizontalCount = 1;
	}

	void OnActivate()
	{
		// パーティクルの再生
		particle.SetActiveRecursively(true);
		// Stop and Clear before Play restart the particle system from empty, so particles left
		// from an earlier activation are not shown.
		particle.particleSystem.Stop();
		particle.particleSystem.Clear();
		particle.particleSystem.Play();
		SoundSingleton.Play(actionClip, transform.position);

		// エフェクトの再生
		viewParameter.view = "Attack";

		this.timer = 0;
	}

	void Update()
	{
		if (timer < MENACE_TIME)
		{
			this.scaleParameter.timeScale = 0.3f;
		}
		else
		{
			this.attackListener.enabled = false;
			this.particle.SetActiveRecursively(false);
			this.child.SetActiveRecursively(true);
			this.scaleParameter.timeScale = 1;
			// t runs from 0 to 1 over the second after the wind-up. For example, at 0.75 s into
			// the action t is 0.5, the colour is mid grey and the scale is 2.5 * 0.5^0.1, about
			// 2.33.
			var t = Mathf.Clamp01(timer - MENACE_TIME);
			cell.color = new Color(t, t, t, 0);
			child.transform.localScale = Vector3.one * 2.5f * Mathf.Pow(t, 0.1f);
		}
		this.timer += Time.deltaTime;
	}

	void OnDeactivate()
	{
		this.attackListener.enabled = true;
		this.particle.SetActiveRecursively(false);
		this.child.SetActiveRecursively(false);
		this.viewParameter.view = null;
		this.scaleParameter.timeScale = 1;
		this.particle.particleSystem.Clear();
	}
}
