/*
 * Runs boss fights on a 40 by 40 floor with a main camera and the effect prefabs the bosses spawn,
 * building each boss, its barrier, view and life ring in code before instantiating it. Each prefab
 * made through Prefab gets a Spawned component, and Clones finds live copies in Spawned.all by
 * name, which is how beams, eyeballs, barriers, pillars and effects are counted. Tests set
 * LifeParameter.life directly to push a boss into its next phase, then step or run Host and check
 * actions, views, positions and sounds.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Spawned = EnemyTests.Spawned;

// The boss entry, IoShadow and Nao with their attacks, the boss bullets and copies, through prefabs built as the game loads them.
public class BossTests : GameTest
{
	const string NAO = "General/Charactors/Bosses/Nao/";

	/// <summary>
	/// Unity names an instantiated copy after its source plus "(Clone)", so this keeps the copies
	/// of the named prefab; destroyed ones compare equal to null and are skipped.
	/// </summary>
	static List<GameObject> Clones(string name)
	{
		return Spawned.all.FindAll(g => g != null && g.name == name + "(Clone)");
	}

	public BossTests()
	{
		// Spawned.all is static, so it is emptied for each test; otherwise copies from an earlier
		// test would be counted.
		Spawned.all.Clear();
		// A fixed seed makes the random draws the same on every run, so the counts and timings
		// asserted below repeat.
		Random.seed = 7;
		var floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
		floor.transform.position = new Vector3(0, -0.5f, 0);
		var camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		// The effects are only registered as prefabs; the tests look for their clones after warps,
		// deaths and explosions.
		foreach (string effect in new[] { "WarpEffect", "NaoWarpEffect", "IoShadowDieEffect", "NaoDieEffect", "ExplosionEffect", "EnemyAppearEffect" })
			Prefab("General/Effects/" + effect);
	}

	static GameObject Prefab(string path)
	{
		GameObject prefab = Host.CreatePrefab(path);
		prefab.AddComponent<Spawned>();
		return prefab;
	}

	// A named child; a sprite one has a renderer for its TextureCell.
	static GameObject Child(GameObject parent, string name, bool sprite = false)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		// Only sprite children get a renderer and material, which a TextureCell needs to draw.
		if (sprite) child.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		return child;
	}

	// The root of a boss: a body, and a barrier child that hurts the player it touches.
	static GameObject Boss(string path, string barrier, string view)
	{
		GameObject prefab = Host.CreatePrefab(path);
		// A trigger barrier with a DamageEmitter hurts what enters it without blocking it; the
		// tests check that it turns active and grows while attacking.
		GameObject shield = Child(prefab, barrier, true);
		shield.AddComponent<BoxCollider>().isTrigger = true;
		shield.AddComponent<DamageEmitter>();
		Child(prefab, "Particle System").AddComponent<ParticleSystem>();
		Child(prefab, view, true);
		Child(prefab, "LifeRing", true).AddComponent<LifeRingLogic>();
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<BoxCollider>();
		return prefab;
	}

	static GameObject IoShadow()
	{
		GameObject prefab = Boss("General/Charactors/Bosses/IoShadow/IoShadow", "IoShadowBarrierView", "IoShadowView");
		prefab.transform.FindChild("IoShadowView").gameObject.AddComponent<IoShadowView>();
		prefab.AddComponent<IoShadowLogic>();
		// IoShadow starts at (0, 0.5, 0), standing on the floor's top at y = 0.
		return (GameObject)Object.Instantiate(prefab, new Vector3(0, 0.5f, 0), Quaternion.identity);
	}

	// Nao and the prefabs its attacks load.
	static GameObject Nao()
	{
		// Nao's attacks load these prefabs by path, so they must exist before Nao runs; going
		// through Prefab lets Clones find their copies.
		Prefab(NAO + "NaoEyeBall2");
		Prefab(NAO + "BossBarrier");
		GameObject ball = Prefab(NAO + "NaoEyeBall");
		Child(ball, "NaoEyeBallBeam");
		Child(ball, "NaoEyeBallSurface", true);
		ball.AddComponent<LineRenderer>();
		ball.AddComponent<Rigidbody>().useGravity = false;
		ball.AddComponent<NaoEyeBallLogic>();
		GameObject light = Prefab(NAO + "NaoLightBall");
		Child(light, "NaoLightBallLOD");
		Child(light, "NaoLightBallSurface");
		light.AddComponent<Rigidbody>().useGravity = false;
		light.AddComponent<BoxCollider>().isTrigger = true;
		light.AddComponent<NaoLightBallLogic>();
		GameObject geoleco = Prefab(NAO + "Geoleco");
		Child(geoleco, "GeolecoBody");
		Child(geoleco, "GeolecoFloor");
		geoleco.AddComponent<GeolecoLogic>();

		GameObject prefab = Boss(NAO + "Nao", "NaoBarrierView", "NaoView");
		prefab.transform.FindChild("NaoView").gameObject.AddComponent<NaoView>();
		prefab.AddComponent<NaoLogic>();
		// Nao starts at (0, 0.5, 8), eight units along +z from a player at the origin.
		return (GameObject)Object.Instantiate(prefab, new Vector3(0, 0.5f, 8), Quaternion.identity);
	}

	static void StepUntil(System.Func<bool> done, float seconds)
	{
		// Steps until done holds or the time runs out; done is called once more for the assert, so
		// a lambda with side effects, as in the warp test, runs one extra time.
		for (float t = 0; t < seconds && !done(); t += Host.frameTime) Host.Step();
		Assert.True(done());
	}

	static float Flat(Vector3 v)
	{
		// Distance in the x-z plane only: (3, 5, 4) gives 5 whatever the height.
		return new Vector2(v.x, v.z).magnitude;
	}

	[Fact]
	public void FirstBossEntryBringsIoAndTypesTheTitleOverItsBannerThenFades()
	{
		Prefab("General/Charactors/Players/Io/Io");
		GameObject entry = Host.CreatePrefab("BossEntry");
		// The values are set on the prefab's component, so the copy made on each scene load has
		// them.
		var prefab = entry.AddComponent<BossEntryLogic>();
		prefab.entryId = 1;
		prefab.text = "SHADOW";
		BossEntryLogic logic = null;
		Host.RegisterScene("Boss", () => logic = ((GameObject)Object.Instantiate(entry, new Vector3(2, 0, 3), Quaternion.identity)).GetComponent<BossEntryLogic>());
		ProgressSingleton.EnterStage(6, "Boss");
		Host.LoadScene("Boss");

		// Io's clone stands at the entry's position and entry 1 is recorded as the game's entry.
		Assert.Equal(new Vector3(2, 0, 3), Clones("Io")[0].transform.position);
		Assert.Equal(2, InputSingleton.layer);
		Assert.Equal(1, ProgressSingleton.GameData.Entry);
		GUITextEx[] texts = logic.GetComponents<GUITextEx>();
		var banner = logic.GetComponent<GUIVertices>();
		// At 0.7 s two letters are fixed and the third is fading in on the second GUITextEx, its
		// alpha strictly between 0 and 1.
		Host.Run(0.7f);
		Assert.Equal("SH", texts[0].text);
		Assert.Equal("A", texts[1].text);
		Assert.InRange(texts[1].color.a, 0.01f, 0.99f);
		Assert.Equal(Color.white, banner.color);
		// At 4.3 s in total the whole title is typed, the fading text is empty, and title and
		// banner are at about half alpha.
		Host.Run(1.1f + 2.5f);
		Assert.Equal("SHADOW", texts[0].text);
		Assert.Equal("", texts[1].text);
		Assert.Equal(0.5f, texts[0].color.a, 1);
		Assert.Equal(0.5f, banner.color.a, 1);

		// Back in the boss stage (after a miss): Io is there again, without the title.
		Host.LoadScene("Boss");
		// Exactly one live Io, and the entry makes no title texts on this load.
		Assert.Single(Clones("Io"));
		Assert.Empty(logic.GetComponents<GUITextEx>());
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void IoShadowChasesThePlayerAndAttacksWithItsBarrierWhenNear()
	{
		GameObject shadow = IoShadow();
		GameObject player = Player(new Vector3(6, 0.5f, 0));
		var actor = shadow.GetComponent<BasicActor>();
		// With the player 6 units along +x, the shadow walks toward it faster than 0.5.
		Host.Step(10);
		Assert.Equal("Walk", actor.current);
		Assert.True(shadow.rigidbody.velocity.x > 0.5f);

		// Within five seconds the walk must turn into Attack, and by then the shadow is within 1.8
		// of the player.
		StepUntil(() => actor.current == "Attack", 5);
		Assert.True(Vector3.Distance(shadow.transform.position, player.transform.position) < 1.8f);
		Assert.Equal("Attack", shadow.GetComponent<ViewParameter>().view);
		// At 0.35 s into the attack the barrier is shown and scaled past 1.5, and the
		// AttackListener is off, so a strike cannot land.
		Host.Run(0.35f);
		GameObject barrier = shadow.transform.FindChild("IoShadowBarrierView").gameObject;
		Assert.True(barrier.activeSelf);
		Assert.True(barrier.transform.localScale.x > 1.5f);
		Assert.False(shadow.GetComponent<AttackListener>().enabled);

		// At full life the attack lasts half a second.
		Host.Run(0.3f);
		// By 0.65 s the attack is over and barrier and listener are back as before.
		Assert.NotEqual("Attack", actor.current);
		Assert.False(barrier.activeSelf);
		Assert.True(shadow.GetComponent<AttackListener>().enabled);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void HitIoShadowLosesLifeShowsItOnItsRingFleesAndDiesAtZero()
	{
		GameObject shadow = IoShadow();
		GameObject player = Player(new Vector3(5, 0.5f, 0));
		var actor = shadow.GetComponent<BasicActor>();
		var life = shadow.GetComponent<LifeParameter>();
		GameObject ring = shadow.transform.FindChild("LifeRing").gameObject;
		// Over five seconds with no hit the ring stays hidden.
		Host.Run(5.1f);
		Assert.False(ring.renderer.enabled);

		// Struck from 0.8 on its +x side: life drops to 7 and the knock-back drives it along -x
		// faster than 3.
		Strike(shadow.transform.position + Vector3.right * 0.8f);
		Assert.Equal("Damage", actor.current);
		Assert.Equal(7f, life.life);
		Assert.True(Played("IoShadowDamageSound"));
		Host.Run(0.3f);
		Assert.True(shadow.rigidbody.velocity.x < -3);
		Assert.True(ring.renderer.enabled);

		// After the hit it runs from the player for a while.
		StepUntil(() => actor.current == "Walk", 1);
		TextureCell cell = ring.GetComponent<TextureCell>();
		Assert.Equal((7, 14), (cell.horizontalIndex, cell.verticalIndex));
		Vector3 away = shadow.GetComponent<IoShadowWalkAction>().velocity;
		// A negative dot product of its walk velocity with the direction to the player means it
		// moves away.
		Assert.True(Vector3.Dot(away, player.transform.position - shadow.transform.position) < 0);
		Host.Run(3f);
		Assert.False(ring.renderer.enabled);

		// It also runs while the player charges.
		player.GetComponent<AllyEmitter>().state = AllyState.Charge;
		Host.Step(2);
		Assert.True(Vector3.Dot(shadow.GetComponent<IoShadowWalkAction>().velocity, player.transform.position - shadow.transform.position) < 0);

		// At life 1 the next strike kills: one step later the object is destroyed and its death
		// effect lies within 1 of where it stood.
		life.life = 1;
		Vector3 at = shadow.transform.position;
		Strike(at);
		Host.Step();
		Assert.True(shadow == null);
		Assert.True(Vector3.Distance(at, Clones("IoShadowDieEffect")[0].transform.position) < 1);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void WeakIoShadowJumpsFromAfarWarpsWhenCloseAndDarkens()
	{
		GameObject shadow = IoShadow();
		GameObject player = Player(new Vector3(3, 0.5f, 0));
		var actor = shadow.GetComponent<BasicActor>();
		// At life 6 it jumps toward a player 3 units off; two frames after Jump begins it rises
		// faster than 2.
		shadow.GetComponent<LifeParameter>().life = 6;
		StepUntil(() => actor.current == "Jump", 3);
		Host.Step(2);
		Assert.True(shadow.rigidbody.velocity.y > 2);
		Assert.Equal("Jump", shadow.GetComponent<ViewParameter>().view);

		shadow.GetComponent<LifeParameter>().life = 2;
		Host.Run(2);
		StepUntil(() =>
		{
			// The player is kept 1.9 along +x of the shadow on every check, so it is near whenever
			// Warp starts.
			player.transform.position = shadow.transform.position + new Vector3(1.9f, 0, 0);
			return actor.current == "Warp";
		}, 6);
		// The warp lifts it to y = 1 and leaves the warp effect more than 1 away from it in the
		// x-z plane.
		Assert.Equal(1f, shadow.transform.position.y, 3);
		Assert.True(Flat(shadow.transform.position - Clones("WarpEffect")[0].transform.position) > 1);
		Host.Step();
		// One step later the view uses the second action material.
		Assert.StartsWith("IoShadowActionMaterial2 ", shadow.transform.FindChild("IoShadowView").renderer.sharedMaterial.name);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void NaoAtFullLifeDancesAroundThePlayerByWarpsThenLungesWithItsBarrier()
	{
		GameObject nao = Nao();
		GameObject player = Player(new Vector3(0, 0.5f, 0));
		var view = nao.GetComponent<ViewParameter>();
		Host.Step(2);
		// Two frames in, Nao is already in its first attack, shown as Action1.
		Assert.Equal("Attack1", nao.GetComponent<BasicActor>().current);
		Assert.Equal("Action1", view.view);
		Host.Run(1);
		Assert.True(Played("NaoCharge"));

		Host.Run(1);
		// After 2 s it has warped to 2.5 to 3.5 from the player in the x-z plane, leaving a
		// NaoWarpEffect.
		Assert.Equal("Warp", view.view);
		Assert.InRange(Flat(nao.transform.position - player.transform.position), 2.5f, 3.5f);
		Assert.NotEmpty(Clones("NaoWarpEffect"));

		// Up to 60 s of warps; when the view returns to Attack1 Nao is 1.7 to 1.9 from the player.
		StepUntil(() => view.view == "Attack1", 60);
		Assert.InRange(Flat(nao.transform.position - player.transform.position), 1.7f, 1.9f);
		// Half a second into the lunge the barrier is scaled past 3 and the AttackListener is off.
		Host.Run(0.5f);
		GameObject barrier = nao.transform.FindChild("NaoBarrierView").gameObject;
		Assert.True(barrier.activeSelf);
		Assert.True(barrier.transform.localScale.x > 3);
		Assert.False(nao.GetComponent<AttackListener>().enabled);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void HitNaoTurnsToTheRingOfEyeBeamsThenTheEyeballsThenTheBarrierStorm()
	{
		GameObject nao = Nao();
		GameObject player = Player(new Vector3(0, 0.5f, 0));
		var actor = nao.GetComponent<BasicActor>();
		var life = nao.GetComponent<LifeParameter>();
		Host.Step(2);
		// A strike at Nao's own position leaves life 6 and starts Damage.
		Strike(nao.transform.position);
		Assert.Equal("Damage", actor.current);
		Assert.Equal(6f, life.life);
		Assert.True(Played("DamageSound"));

		// 1.1 s later Attack2 has moved the player to (0, 1, -13).
		Host.Run(1.1f);
		Assert.Equal("Attack2", actor.current);
		Assert.Equal(new Vector3(0, 1, -13), player.transform.position);
		Host.Run(1.3f);
		// 1.3 s further on, twelve NaoEyeBall2 copies each sit 3 units from (0, 2, 0), to three
		// decimals.
		List<GameObject> beams = Clones("NaoEyeBall2");
		Assert.Equal(12, beams.Count);
		foreach (GameObject beam in beams)
			Assert.Equal(3f, Vector3.Distance(beam.transform.position, new Vector3(0, 2, 0)), 3);

		// Life 5 switches to Attack3 within two frames: the beam ring is removed, Nao moves to (0,
		// 0.5, 22) and four eyeballs appear with index 0 to 3 in that order.
		life.life = 5;
		Host.Step(2);
		Assert.Equal("Attack3", actor.current);
		Assert.Empty(Clones("NaoEyeBall2"));
		Assert.True(Vector3.Distance(new Vector3(0, 0.5f, 22), nao.transform.position) < 0.1f);
		List<GameObject> eyes = Clones("NaoEyeBall");
		Assert.Equal(new[] { 0, 1, 2, 3 }, eyes.ConvertAll(e => e.GetComponent<NaoEyeBallLogic>().index));
		// The second cycle is eyeball 1's turn: it aims with its line, then beams.
		Host.Run(2.3f);
		// Only the aiming eyeball's LineRenderer is on, and its surface cell turns red.
		Assert.True(eyes[1].GetComponent<LineRenderer>().enabled);
		Assert.False(eyes[0].GetComponent<LineRenderer>().enabled);
		Assert.Equal(Color.red, eyes[1].transform.FindChild("NaoEyeBallSurface").GetComponent<TextureCell>().color);
		Assert.True(Played("NaoEyeBallCharge"));
		// After 0.6 s of aiming its beam child is active.
		Host.Run(0.6f);
		Assert.True(eyes[1].transform.FindChild("NaoEyeBallBeam").gameObject.activeSelf);
		Assert.True(Played("NaoEyeBallBeam"));

		// The barrier storm rolls the screen over.
		life.life = 4;
		// Within 3.5 s of life 4, Attack4 shows four active barriers and the camera's up points
		// nearly straight down, a dot below -0.99.
		Host.Run(3.5f);
		Assert.Equal("Attack4", actor.current);
		List<GameObject> barriers = Clones("BossBarrier").FindAll(b => b.activeSelf);
		Assert.Equal(4, barriers.Count);
		Assert.True(Vector3.Dot(Camera.main.transform.up, Vector3.up) < -0.99f);
		// At life 3 the camera is upright again within two frames and no barrier copy is left.
		life.life = 3;
		Host.Step(2);
		Assert.True(Vector3.Dot(Camera.main.transform.up, Vector3.up) > 0.99f);
		Assert.Empty(Clones("BossBarrier"));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void WeakNaoStreamsLightBallsGoesUndergroundRaisesPillarsAndDies()
	{
		GameObject nao = Nao();
		GameObject player = Player(new Vector3(0, 0.5f, 0));
		var life = nao.GetComponent<LifeParameter>();
		var hurt = player.GetComponentInChildren<DamageListener>();
		// Life 3 starts Nao in Attack5, the light-ball stream.
		life.life = 3;
		Host.Step(2);
		Assert.Equal("Attack5", nao.GetComponent<BasicActor>().current);
		Host.Run(1);
		List<GameObject> balls = Clones("NaoLightBall").FindAll(b => b.activeSelf);
		Assert.True(balls[0].rigidbody.velocity.z < -4);
		// A light ball hurts the player in its way by half a life.
		player.transform.position = balls[0].transform.position + balls[0].rigidbody.velocity * 0.2f;
		float damage = 0;
		for (int i = 0; i < 30; i++, Host.Step()) damage = Mathf.Max(damage, hurt.damage);
		Assert.Equal(0.5f, damage);
		Assert.True(Played("NaoEmitSound"));

		// Life 2 removes the balls, moves the player to (0, -61, -8) and sets four barriers at
		// exactly 4 units from Nao.
		life.life = 2;
		Host.Run(3);
		Assert.Empty(Clones("NaoLightBall").FindAll(b => b.activeSelf));
		Assert.Equal(new Vector3(0, -61, -8), player.transform.position);
		List<GameObject> barriers = Clones("BossBarrier").FindAll(b => b.activeSelf);
		Assert.Equal(4, barriers.Count);
		foreach (GameObject barrier in barriers)
			Assert.Equal(4f, Vector3.Distance(barrier.transform.position, nao.transform.position), 3);

		// Life 1 destroys those barriers within 1.5 s, starts a looping ShakeSound and raises
		// Geoleco pillars to y = 1 with their floor child active.
		life.life = 1;
		Host.Run(1.5f);
		Assert.True(barriers.TrueForAll(b => b == null));
		// The looping source is picked out by its loop flag among the system object's
		// AudioSources.
		AudioSource loop = System.Array.Find(SystemSingleton.systemObject.GetComponents<AudioSource>(), a => a.loop);
		Assert.True(loop.isPlaying);
		Assert.Equal("ShakeSound", loop.clip.name);
		List<GameObject> pillars = Clones("Geoleco").FindAll(g => g.activeSelf);
		Assert.NotEmpty(pillars);
		Assert.Equal(1f, pillars[0].transform.position.y);
		Assert.True(pillars[0].transform.FindChild("GeolecoFloor").gameObject.activeSelf);

		// At life 0 Nao is gone within two frames, the loop stops, the death effect appears at
		// Nao's start raised by 1, (0, 0.5 + 1, 8), and the player is back at (0, 1, 0).
		life.life = 0;
		Host.Step(2);
		Assert.True(nao == null);
		Assert.False(loop.isPlaying);
		Assert.Equal(new Vector3(0, 1.5f, 8), Clones("NaoDieEffect")[0].transform.position);
		Assert.Equal(new Vector3(0, 1, 0), player.transform.position);
		Assert.Empty(Host.exceptions);
	}

	static T Bullet<T>(Vector3 at) where T : Component
	{
		// A bare object named after the component, with no collider or body unless the test adds
		// them.
		var bullet = new GameObject(typeof(T).Name);
		bullet.transform.position = at;
		return bullet.AddComponent<T>();
	}

	[Fact]
	public void BossBulletsHomeFlyOrCircleAndEndAsTheirCodeSays()
	{
		GameObject player = Player(new Vector3(0, 3, 10));
		var homing = Bullet<BossBulletLogic>(new Vector3(0, 3, 0));
		var wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
		wall.transform.position = new Vector3(5, 3, 5);
		// It starts at z = 4.1, short of the wall's near face at z = 4.5 (centre 5, depth 1), and
		// gets a body and box so it can strike that face.
		var crashing = Bullet<BossBulletLogic>(new Vector3(5, 3, 4.1f));
		crashing.gameObject.AddComponent<Rigidbody>().useGravity = false;
		crashing.gameObject.AddComponent<BoxCollider>();
		var straight = Bullet<BossBullet2Logic>(Vector3.zero);
		straight.direction = Vector3.right;
		var far = Bullet<BossBullet4Logic>(Vector3.zero);
		far.direction = Vector3.forward;
		var circling = Bullet<BossBullet3Logic>(Vector3.zero);
		circling.center = new Vector3(1, 2, 3);
		var nao = Bullet<NaoBulletLogic>(Vector3.zero);
		nao.velocity = new Vector3(0, 0, 5);

		// At 0.5 s two bullets have made an appear effect, the crashing one is destroyed with an
		// explosion near (5, 3, 4), and the Nao bullet at 5 units per second has reached z = 2.5.
		Host.Run(0.5f);
		Assert.Equal(2, Clones("EnemyAppearEffect").Count);
		Assert.True(crashing == null);
		Assert.True(Vector3.Distance(new Vector3(5, 3, 4), Clones("ExplosionEffect")[0].transform.position) < 0.1f);
		Assert.Equal(2.5f, nao.transform.position.z, 1);
		Host.Run(0.5f);
		// At 1 s the homing bullet has gone 2 units toward the player, to (0, 3, 2), the straight
		// one 8 along +x, and the circling one keeps 3 from its centre.
		Assert.True(Vector3.Distance(new Vector3(0, 3, 2), homing.transform.position) < 0.01f);
		Assert.Equal(8f, straight.transform.position.x, 1);
		Assert.Equal(3f, Vector3.Distance(circling.transform.position, circling.center), 3);
		Host.Run(0.2f);
		// The Nao bullet is gone by 1.2 s and the straight one by 2.2 s, while the far one still
		// flies.
		Assert.True(nao == null);
		Host.Run(1);
		Assert.True(straight == null);
		Assert.True(far != null);

		// Near the player the homing bullet slows down with the distance.
		Host.Run(7);
		// By 9.2 s the far bullet is gone and the homing one within 0.1 of the player; it ends a
		// second later while the circling one lasts.
		Assert.True(far == null);
		Assert.True(Vector3.Distance(homing.transform.position, player.transform.position) < 0.1f);
		Host.Run(1);
		Assert.True(homing == null);
		Assert.True(circling != null);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void BossCopyFliesItsOwnPathShowsItsBarrierByThePlayerAndExplodesWhenHit()
	{
		GameObject prefab = Host.CreatePrefab(NAO + "BossCopy");
		Child(prefab, "BossCopyBarrierView");
		Child(prefab, "BossCopyView", true).AddComponent<BossCopyView>();
		prefab.AddComponent<Rigidbody>().useGravity = false;
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<BossCopyLogic>();
		// Instantiate with no position keeps the prefab's; the player waits 20 units up, away from
		// the copy's path.
		var copy = (GameObject)Object.Instantiate(prefab);
		GameObject barrier = copy.transform.FindChild("BossCopyBarrierView").gameObject;
		GameObject player = Player(new Vector3(0, 20, 0));
		var path = new List<Vector3>();
		// Sixty frames of positions: the copy must move more than 0.5 and stay within 8.1 on x and
		// z and between 0.9 and 3.1 in height.
		for (int i = 0; i < 60; i++, Host.Step()) path.Add(copy.transform.position);
		Assert.True(Vector3.Distance(path[0], path[59]) > 0.5f);
		Assert.True(path.TrueForAll(p => Mathf.Abs(p.x) <= 8.1f && p.y > 0.9f && p.y < 3.1f && Mathf.Abs(p.z) <= 8.1f));
		Assert.False(barrier.activeSelf);
		Renderer view = copy.transform.FindChild("BossCopyView").renderer;
		Assert.StartsWith("NaoActionMaterial", view.sharedMaterial.name);
		// The copy shows Nao's action material at column 3.
		Assert.Equal(3, view.GetComponent<TextureCell>().horizontalIndex);

		// Moving the player onto the copy turns its barrier on within one step; a strike then
		// destroys it with an explosion within 0.5.
		player.transform.position = copy.transform.position;
		Host.Step();
		Assert.True(barrier.activeSelf);
		Vector3 at = copy.transform.position;
		Strike(at);
		Assert.True(copy == null);
		Assert.True(Vector3.Distance(at, Clones("ExplosionEffect")[0].transform.position) < 0.5f);
		Assert.Empty(Host.exceptions);
	}
}
