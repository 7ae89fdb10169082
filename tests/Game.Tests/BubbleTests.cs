/*
 * Tests stage objects against a player built in code: World lays a 40 by 40 floor, a main camera
 * and a player whose "IoBarrierView" child carries a 2.4-unit trigger cube and an AttackEmitter
 * that Strike enables for two frames only. Stand moves the player and copies its object, position
 * and bounds into WorldSingleton, so physics and code that reads WorldSingleton agree on where it
 * is. Objects come from Prefab<T>, which names each prefab uniquely and applies the test's
 * settings to its logic component before Put instantiates it; Flags reads the scene flags that
 * switches, timers and blocks share.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Flags = ProgressSingleton.SceneUserData;

// Bubbles, blocks, switches and flags, and flowing water, met by a player that walks and attacks.
public class BubbleTests : GameTest
{
	GameObject player;
	AttackEmitter attack;
	int prefabs;

	public BubbleTests()
	{
		// Each test starts from a WorldSingleton with no bounds; the push block test resets it
		// again with its own.
		WorldSingleton.Reset(new IntBounds[0]);
		World(new Vector3(0, 1, 0));
	}

	// The floor (cells at y = 0, top at 0.5), the main camera, and the player as the stage objects meet it: GameTest's
	// Player with its Rigidbody and body, and its attack on the "IoBarrierView" child (its AttackEmitter on only while attacking).
	void World(Vector3 at)
	{
		var floor = new GameObject("Floor");
		// Centred at the origin, the floor spans x and z from -20 to 20; a player at y = 1 with a
		// collider 1 high rests on the top at 0.5.
		floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
		new GameObject("MainCamera") { tag = "MainCamera" }.AddComponent<Camera>();
		player = Player(at);
		var barrier = new GameObject("IoBarrierView");
		barrier.transform.parent = player.transform;
		barrier.transform.localPosition = Vector3.zero;
		var area = barrier.AddComponent<BoxCollider>();
		area.isTrigger = true;
		// A 2.4 cube reaches 1.2 from the player's centre on each axis, so bubbles at (1.2, 1.2,
		// 0) are in range of a player at (0, 1, 0).
		area.size = Vector3.one * 2.4f;
		attack = AttackEmitter.Attach(barrier);
		// Off until Strike, so the barrier hits nothing while the scene settles.
		attack.enabled = false;
		player.AddComponent<Rigidbody>();
		player.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1, 0.6f);
		Stand(at);
	}

	void Stand(Vector3 at)
	{
		player.transform.position = at;
		WorldSingleton.playerObject = player;
		WorldSingleton.playerPosition = at;
		// The bounds come from the collider, so Stand needs the BoxCollider added in World.
		WorldSingleton.playerBounds = player.collider.bounds;
	}

	void Strike()
	{
		attack.enabled = true;
		// One Strike is one two-frame window; a test that needs another hit calls Strike again.
		Host.Step(2);
		attack.enabled = false;
	}

	// A prefab as a stage object's: its named children with renderers, a box, a renderer, a Rigidbody if asked, the logic.
	GameObject Prefab<T>(Action<T> set, bool body, params string[] children) where T : Component
	{
		// The counter makes each path unique, as "Test/SwitchBubbleLogic1" then
		// "Test/ToggleBubbleLogic2", so no two prefabs share one.
		GameObject prefab = Host.CreatePrefab("Test/" + typeof(T).Name + ++prefabs);
		foreach (string name in children)
		{
			var child = new GameObject(name);
			child.transform.parent = prefab.transform;
			child.AddComponent<MeshRenderer>();
		}
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<MeshRenderer>();
		if (body) prefab.AddComponent<Rigidbody>();
		T logic = prefab.AddComponent<T>();
		// set acts on the prefab's component, so every copy Put makes has the values.
		if (set != null) set(logic);
		return prefab;
	}

	static T Put<T>(GameObject prefab, Vector3 at) where T : Component
	{
		return ((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<T>();
	}

	T Put<T>(Vector3 at, Action<T> set = null, bool body = false, params string[] children) where T : Component
	{
		return Put<T>(Prefab(set, body, children), at);
	}

	static string Surface(Component bubble, string child)
	{
		// The name of the shared material, which the bubbles swap to show their state.
		return bubble.transform.FindChild(child).renderer.sharedMaterial.name;
	}

	// Pushes towards +x at 2 u/s (as walking does) for the time given or until the condition holds.
	void Push(float seconds, Func<bool> until = null)
	{
		for (float t = 0; t < seconds && (until == null || !until()); t += Host.frameTime)
		{
			// The velocity is set anew each frame, as walking would, and zeroed at the end so the
			// player stops.
			player.rigidbody.velocity = new Vector3(2, 0, 0);
			Host.Step();
		}
		player.rigidbody.velocity = Vector3.zero;
	}

	[Fact]
	public void AccelBubbleDrivesThePlayerAtItsVelocityWhenHit()
	{
		// A strike sets the player's velocity to exactly 6 along +z, and half a second later it is
		// more than 2 along z.
		Put<AccelBubbleLogic>(new Vector3(1.2f, 1.2f, 0), b => b.verocity = new Vector3(0, 0, 6));
		Host.Step();
		Strike();
		Assert.Equal(6f, player.rigidbody.velocity.z);
		Assert.True(Played("AccelSound"));
		Host.Run(0.5f);
		Assert.True(player.transform.position.z > 2f);
	}

	[Fact]
	public void BoundBubbleThrowsTheNearingPlayerBack()
	{
		Put<BoundBubbleLogic>(new Vector3(1.5f, 1, 0));
		player.rigidbody.velocity = new Vector3(3, 0, 0);
		// The player runs at 3 along +x until its velocity reverses; the throw sets exactly -8,
		// and after 0.5 s it is back below x = 0.5.
		for (int i = 0; i < 30 && player.rigidbody.velocity.x > 0; i++) Host.Step();
		Assert.Equal(-8f, player.rigidbody.velocity.x, 3);
		Host.Run(0.5f);
		Assert.True(player.transform.position.x < 0.5f);
	}

	[Fact]
	public void AttackBubbleFliesOffVanishesOnAWallAndComesBackTwoSecondsLater()
	{
		var wall = new GameObject("Wall");
		wall.AddComponent<BoxCollider>().size = new Vector3(1, 4, 4);
		wall.transform.position = new Vector3(4, 1, 0);
		// Gravity off so the bubble waits in place until struck; the wall's near face is at x =
		// 3.5.
		var bubble = Put<AttackBubbleLogic>(new Vector3(1.2f, 1.2f, 0), b => b.rigidbody.useGravity = false, true, "AttackSurface");
		Strike();
		Host.Run(0.2f);
		// Struck, it flies along +x faster than 3.5 with its surface switched to the second
		// material.
		Assert.True(bubble.rigidbody.velocity.x > 3.5f);
		Assert.Equal("AttackBubbleSurfaceMaterial2", Surface(bubble, "AttackSurface"));
		// By 1 s it has met the wall, been deactivated and reset to its first material; still away
		// at 2.3 s, it is back at its start by 2.8 s.
		Host.Run(0.8f);
		Assert.False(bubble.gameObject.activeSelf);
		Assert.Equal("AttackBubbleSurfaceMaterial", Surface(bubble, "AttackSurface"));
		Host.Run(1.3f);
		Assert.False(bubble.gameObject.activeSelf);
		Host.Run(0.5f);
		Assert.True(bubble.gameObject.activeSelf);
		Assert.Equal(new Vector3(1.2f, 1.2f, 0), bubble.transform.position);
	}

	[Fact]
	public void LifeBubbleRestoresLifeAndTheBreakBlockBreaks()
	{
		ProgressSingleton.StageData.Life = 0.5f;
		var bubble = Put<LifeBubbleLogic>(new Vector3(1.2f, 1.2f, 0));
		var block = Put<BreakBlockLogic>(new Vector3(-1, 1, 0));
		Host.Step();
		Assert.Equal(0.5f, ProgressSingleton.StageData.Life);
		// One strike reaches both the bubble at x = 1.2 and the block at x = -1 and destroys both.
		Strike();
		Assert.True(Played("LifeBubbleSound"));
		Assert.True(bubble == null && block == null);
		// Life reaches 1 within a second of the hit.
		Host.Run(1);
		Assert.Equal(1f, ProgressSingleton.StageData.Life);
	}

	[Fact]
	public void LevelBubbleGivesItsStarOnceAStage()
	{
		GameObject prefab = Prefab<LevelBubbleLogic>(b => b.id = 2, false);
		LevelBubbleLogic bubble = null;
		// The callback rebuilds the world and a bubble with id 2 from the same prefab on every
		// load.
		Host.RegisterScene("LevelStage", () => { World(new Vector3(0, 1, 0)); bubble = Put<LevelBubbleLogic>(prefab, new Vector3(1.2f, 1.2f, 0)); });
		Host.LoadScene("LevelStage");
		Strike();
		// Only star 2 is recorded, and the game level reads 30.
		Assert.True(ProgressSingleton.StageData.HasLevel(2));
		Assert.False(ProgressSingleton.StageData.HasLevel(1));
		Assert.Equal(30, ProgressSingleton.GameData.Level);
		Host.Step();
		Assert.True(bubble == null);

		// The reload makes no bubble, and a strike leaves the level at 30.
		Host.LoadScene("LevelStage");
		Host.Step();
		Assert.True(bubble == null);
		Strike();
		Assert.Equal(30, ProgressSingleton.GameData.Level);
	}

	[Fact]
	public void InvincibleBubbleGivesTheBarrierAndItsMusicForThirtySeconds()
	{
		Host.CreatePrefab("General/Bubbles/InvincibleBubble/InvincibleBarrier").AddComponent<InvincibleBarrierLogic>();
		// The stage music is set first so its return can be checked.
		MusicSingleton.clip = Resources.Load<AudioClip>("StageMusic");
		var bubble = Put<InvincibleBubbleLogic>(new Vector3(1.2f, 1.2f, 0));
		var hurt = player.GetComponentInChildren<DamageListener>();
		Strike();
		Host.Step();
		Assert.True(bubble == null);
		// While invincible the player's DamageListener is off; it is still off 29.5 s later and on
		// again a second after that, with the stage music back.
		Assert.False(hurt.enabled);
		Assert.Equal("InvincibleMusic", MusicSingleton.clip.name);
		Host.Run(29.5f);
		Assert.False(hurt.enabled);
		Host.Run(1);
		Assert.True(hurt.enabled);
		Assert.Equal("StageMusic", MusicSingleton.clip.name);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void SaveBubbleSavesTheSceneAndEntryWhereThePlayerStartsNextTime()
	{
		// The second load builds no world, so the player it needs comes from this Io prefab.
		Prefab("Io", typeof(IoLogic), typeof(IoView), typeof(IoLifeRingLogic));
		GameObject prefab = Prefab<SaveBubbleLogic>(b => b.entryId = 3, false);
		bool first = true;
		Host.RegisterScene("SaveStage", () =>
		{
			// Only the first load builds the world; later loads place only the bubble.
			if (first) World(new Vector3(4, 1, 0));
			first = false;
			Put<SaveBubbleLogic>(prefab, new Vector3(5.2f, 1.2f, 0));
		});
		Host.LoadScene("SaveStage");
		Strike();
		// A strike records the scene name and the bubble's entry 3.
		Assert.Equal("SaveStage", ProgressSingleton.GameData.Scene);
		Assert.Equal(3, ProgressSingleton.GameData.Entry);

		Host.LoadScene("SaveStage");
		// A probe of radius 0.1 at the bubble's spot finds an ally, so the player was placed at
		// the saved entry.
		var probe = AllyListener.Attach(new GameObject("Probe"));
		probe.transform.position = new Vector3(5.2f, 1.2f, 0);
		probe.radius = 0.1f;
		Assert.True(probe.Positive);
		Assert.Equal(2, InputSingleton.layer);
	}

	[Fact]
	public void SwitchBubbleSetsItsFlagOnceAndTheToggleBubbleFlipsIt()
	{
		var once = Put<SwitchBubbleLogic>(new Vector3(1.2f, 1.2f, 0), b => b.key = "Door", false, "SwitchSurface");
		var toggle = Put<ToggleBubbleLogic>(new Vector3(-1.2f, 1.2f, 0), b => b.key = "Light", false, "SwitchSurface");
		Host.Step();
		Strike();
		// One strike from the origin reaches both bubbles, 1.2 on either side, and sets both
		// flags.
		Assert.True(Flags.GetBool("Door") && Flags.GetBool("Light"));
		Assert.Equal("SwitchOnBubbleSurfaceMaterial", Surface(once, "SwitchSurface"));
		Assert.Equal("SwitchOnBubbleSurfaceMaterial2", Surface(toggle, "SwitchSurface"));
		Assert.True(Played("SwitchOnSound"));

		// A strike 0.5 s later leaves Light on; one a second after that turns it off, while Door
		// stays on and keeps its on surface.
		Host.Run(0.5f);
		Strike();
		Assert.True(Flags.GetBool("Light"));
		Host.Run(1);
		Strike();
		Assert.True(Flags.GetBool("Door"));
		Assert.False(Flags.GetBool("Light"));
		Assert.Equal("SwitchOnBubbleSurfaceMaterial", Surface(once, "SwitchSurface"));
		Assert.Equal("SwitchOffBubbleSurfaceMaterial", Surface(toggle, "SwitchSurface"));
		Assert.True(Played("SwitchOffSound"));
	}

	[Fact]
	public void TimerBubbleHoldsItsFlagFiveSecondsWithItsGaugeCountingDown()
	{
		var bubble = Put<TimerBubbleLogic>(new Vector3(1.2f, 1.2f, 0), null, false, "TimerSurface");
		var gauge = bubble.GetComponent<TimerGauge>();
		Host.Step();
		Assert.False(gauge.enabled);
		Strike();
		// The test sets no key, and the flag set is Timer1.
		Assert.True(Flags.GetBool("Timer1"));
		Assert.True(gauge.enabled);
		Assert.Equal(5f, gauge.maxTime);
		Assert.Equal("SwitchOnBubbleSurfaceMaterial", Surface(bubble, "TimerSurface"));
		Host.Run(2);
		// The gauge counts down from 5: after 2 s it reads 2.9 to 3.
		Assert.InRange(gauge.time, 2.9f, 3f);
		Assert.True(Played("TimeCountSound"));
		// The flag holds at 4.8 s and is off by 5.1 s, with the gauge off and the off sound and
		// surface.
		Host.Run(2.8f);
		Assert.True(Flags.GetBool("Timer1"));
		Host.Run(0.3f);
		Assert.False(Flags.GetBool("Timer1"));
		Assert.False(gauge.enabled);
		Assert.True(Played("SwitchOffSound"));
		Assert.Equal("SwitchOffBubbleSurfaceMaterial", Surface(bubble, "TimerSurface"));
	}

	[Fact]
	public void IndexedSwitchesShowHowManyOfTheirAndGroupAreOffAndTheGroupsCombine()
	{
		var flags = new GameObject("GameFlags").AddComponent<GameFlags>();
		flags.infos = new[]
		{
			new FlagInfo { type = FlagType.And, keys = new[] { "S1", "S2" }, values = new[] { "All", "Lock1" } },
			new FlagInfo { type = FlagType.Or, keys = new[] { "S1", "S2" }, values = new[] { "Any" } },
		};
		var first = Put<IndexedSwitchBubbleLogic>(new Vector3(1.2f, 1.2f, 0), b => b.key = "S1", false, "SwitchSurface", "SwitchIndex");
		// At x = 8 the second switch is out of reach of a strike from the origin.
		var second = Put<IndexedSwitchBubbleLogic>(new Vector3(8, 1.2f, 0), b => b.key = "S2", false, "SwitchSurface", "SwitchIndex");
		Host.Step(2);
		GameObject index = second.transform.FindChild("SwitchIndex").gameObject;
		Assert.True(index.activeSelf);
		// Both switches of the And group are off, so the index shows 2; Any is false with neither
		// on.
		Assert.Equal(2, index.GetComponent<TextureCell>().index);
		Assert.False(Flags.GetBool("Any"));

		Strike();
		Host.Step();
		Assert.Equal("SwitchOnBubbleSurfaceMaterial", Surface(first, "SwitchSurface"));
		// With one on, the index shows 1 and Any holds, while All and Lock1 stay false.
		Assert.Equal(1, index.GetComponent<TextureCell>().index);
		Assert.True(Flags.GetBool("Any"));
		Assert.False(Flags.GetBool("All") || Flags.GetBool("Lock1"));

		// Standing at x = 6.8 puts the second switch at the barrier's 1.2 reach.
		Stand(new Vector3(6.8f, 1, 0));
		Strike();
		Host.Step();
		// With both on the index hides and both values of the And group hold.
		Assert.False(index.activeSelf);
		Assert.True(Flags.GetBool("All") && Flags.GetBool("Lock1"));
	}

	[Fact]
	public void SwitchBlocksFollowTheirFlagButNeverAppearOnThePlayerAndTheDummyBlockIsOnlySeen()
	{
		// This block sits where the player stands, at (0, 1, 0).
		var appear = Put<SwitchBlockLogic>(new Vector3(0, 1, 0));
		var vanish = Put<SwitchBlockLogic>(new Vector3(3, 1, 0), b => b.inversive = true);
		var dummy = Put<DummyBlockLogic>(new Vector3(-3, 1, 0), b => b.isDummy = true);
		var solid = Put<DummyBlockLogic>(new Vector3(-5, 1, 0));
		Host.Step();
		// Without Lock1 the plain switch block is hidden and off, the inversive one shown and
		// solid, and the dummy seen but with its collider off.
		Assert.False(appear.renderer.enabled || appear.collider.enabled);
		Assert.True(vanish.renderer.enabled && vanish.collider.enabled);
		Assert.True(dummy.renderer.enabled && solid.collider.enabled);
		Assert.False(dummy.collider.enabled);

		// With Lock1 the inversive block vanishes; the plain one stays off while it overlaps the
		// player, and the dummy hides.
		Flags.SetBool("Lock1", true);
		Host.Step(5);
		Assert.False(vanish.renderer.enabled || vanish.collider.enabled);
		Assert.False(appear.renderer.enabled || appear.collider.enabled);
		Assert.False(dummy.renderer.enabled);
		Assert.True(solid.renderer.enabled && solid.collider.enabled);

		// Once the player stands at x = 1.5, clear of the block, it appears within a frame.
		Stand(new Vector3(1.5f, 1, 0));
		Host.Step();
		Assert.True(appear.renderer.enabled && appear.collider.enabled);
	}

	[Fact]
	public void PushBlockMovesOneCellAPushWhileTheCellIsFree()
	{
		WorldSingleton.Reset(new[] { new IntBounds(new IntVector3(4, 1, 0), new IntVector3(4, 1, 0)) });
		var block = Put<PushBlockLogic>(new Vector3(2, 1, 0), null, true);
		Stand(new Vector3(1.2f, 1, 0));
		Host.Step(2);
		// Pushes at 2 units per second from x = 1.2 until the block has passed x = 2.5.
		Push(2, () => block.transform.position.x > 2.5f);
		Host.Run(0.5f);
		// It settles on the next cell, x = 3, which is then held while cell 2 is free again.
		Assert.Equal(new Vector3(3, 1, 0), block.transform.position);
		Assert.False(WorldSingleton.Lockable(new IntVector3(3, 1, 0)));
		Assert.True(WorldSingleton.Lockable(new IntVector3(2, 1, 0)));

		// A second push of 1.5 s leaves it at x = 3.
		Push(1.5f);
		Host.Run(0.5f);
		Assert.Equal(new Vector3(3, 1, 0), block.transform.position);
	}

	[Fact]
	public void SlideBlockSlidesUntilItIsBlocked()
	{
		var block = Put<SlideBlockLogic>(new Vector3(2, 1, 0), null, true);
		Put<BumpBlockLogic>(new Vector3(6, 1, 0), null, true);
		Stand(new Vector3(1.2f, 1, 0));
		Host.Step(2);
		Push(2, () => block.transform.position.x > 2.5f);
		Host.Run(2);
		// One push sends it to x = 5, the cell before the bump block at 6, and that cell is held.
		Assert.Equal(new Vector3(5, 1, 0), block.transform.position);
		Assert.False(WorldSingleton.Lockable(new IntVector3(5, 1, 0)));
	}

	[Fact]
	public void BumpBlockGivesAndSpringsBackToItsCell()
	{
		var block = Put<BumpBlockLogic>(new Vector3(2, 1, 0), null, true);
		Stand(new Vector3(1.2f, 1, 0));
		Host.Step(2);
		float most = 0;
		// Each pass records how far the block is past x = 2, then pushes for one frame.
		for (int i = 0; i < 20; i++, Push(Host.frameTime)) most = Mathf.Max(most, block.transform.position.x - 2);
		Assert.True(most > 0.05f);
		// With the player away at x = -2 the block returns to x = 2 within 2 s, to three decimals,
		// and still holds its cell.
		Stand(new Vector3(-2, 1, 0));
		Host.Run(2);
		Assert.Equal(0f, Vector3.Distance(block.transform.position, new Vector3(2, 1, 0)), 3);
		Assert.False(WorldSingleton.Lockable(new IntVector3(2, 1, 0)));
	}

	[Fact]
	public void FallBlockDropsAfterItIsStoodOnAndComesBack()
	{
		// At x = 30, past the floor's edge at 20, nothing holds it up, yet it stays put for a
		// second until stood on.
		var block = Put<FallBlockLogic>(new Vector3(30, 1, 0), null, true);
		Host.Run(1);
		Assert.Equal(new Vector3(30, 1, 0), block.transform.position);
		Stand(new Vector3(30, 2, 0));
		Host.Run(1.4f);
		// It holds for 1.4 s, drops below 0.7 within the next half second, then is back at (30, 1,
		// 0) two seconds later and still there a second after.
		Assert.Equal(1f, block.transform.position.y);
		Host.Run(0.5f);
		Assert.True(block.transform.position.y < 0.7f);
		Host.Run(2);
		Assert.Equal(new Vector3(30, 1, 0), block.transform.position);
		Host.Run(1);
		Assert.Equal(new Vector3(30, 1, 0), block.transform.position);
	}

	[Fact]
	public void BlinkBlocksTakeTurns()
	{
		var early = Put<BlinkBlockLogic>(new Vector3(2, 1, 0), b => b.early = true);
		var later = Put<BlinkBlockLogic>(new Vector3(3, 1, 0), b => b.later = true);
		var both = Put<BlinkBlockLogic>(new Vector3(4, 1, 0), b => b.early = b.later = true);
		var dummy = Put<BlinkBlockLogic>(new Vector3(5, 1, 0));
		Host.Run(1);
		// After 1 s the early block is shown and solid, as is the one with both flags; the later
		// block is hidden and off.
		Assert.True(early.renderer.enabled && early.collider.enabled && both.collider.enabled);
		Assert.False(later.renderer.enabled || later.collider.enabled || dummy.renderer.enabled);
		// The block with neither flag is not drawn, and its BoxCollider from Prefab is gone.
		Assert.True(dummy.collider == null);
		Host.Run(3);
		// At 4 s early and later are both solid; at 6 s early is gone while later and both are
		// solid.
		Assert.True(early.collider.enabled && later.collider.enabled);
		Host.Run(2);
		Assert.False(early.renderer.enabled || early.collider.enabled);
		Assert.True(later.renderer.enabled && later.collider.enabled && both.collider.enabled);
	}

	[Fact]
	public void AirBubbleRisesAndSwaysInFlowingWaterAndBurstsOutOfIt()
	{
		var water = new GameObject("Water");
		water.transform.position = new Vector3(50, -2, 0);
		var area = water.AddComponent<BoxCollider>();
		area.size = new Vector3(6, 4, 6);
		area.isTrigger = true;
		water.AddComponent<FlowWaterLogic>();
		Host.Step();
		// The level reads 0.5 above the box's centre: -2 + 0.5 = -1.5 here, and 0 + 0.5 = 0.5 once
		// the box is moved up.
		Assert.Equal(-1.5f, water.GetComponent<WaterEmitter>().waterLevel);

		var bubble = new GameObject("PlayerBubble");
		bubble.transform.position = new Vector3(50, -3, 0);
		bubble.AddComponent<PlayerBubbleLogic>();
		float least = 50, most = 50;
		// Each pass samples before stepping, so the first sample is the start at x = 50.
		for (float t = 0; t < 1.5f; t += Host.frameTime, Host.Step())
		{
			least = Mathf.Min(least, bubble.transform.position.x);
			most = Mathf.Max(most, bubble.transform.position.x);
		}
		// After 1.5 s the bubble, started at y = -3, floats within 0.1 of the level and has swayed
		// without leaving 49 to 51 on x.
		Assert.InRange(bubble.transform.position.y, -1.6f, -1.4f);
		Assert.True(least >= 49 && most <= 51 && most - least > 0);

		water.transform.position = new Vector3(50, 0, 0);
		Host.Step();
		Assert.Equal(0.5f, water.GetComponent<WaterEmitter>().waterLevel);
		// With the water raised, the bubble still exists 2 s later and is gone 2 s after that.
		Host.Run(2);
		Assert.True(bubble != null);
		Host.Run(2);
		Assert.True(bubble == null);
	}
}
