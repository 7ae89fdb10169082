/*
 * Checks the players Io and Nao, their hub start variants and PlayerInput by building each one
 * with GameTest's prefab builder, holding inputs through Push and Host.Press, and advancing the
 * Host clock by frames or seconds. Results are read back from BasicActor's state, ViewParameter's
 * view, TextureCell indices, material names, the rigidbody and ProgressSingleton's stage data.
 * GameTest's constructor resets the Host before this class's constructor runs, and its Dispose
 * fails any test in which the game threw.
 */
using System;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The players Io and Nao, built as their prefabs are, driven through the player loop by the Player-layer input.
public class PlayerTests : GameTest
{
	public PlayerTests()
	{
		// Set after the base constructor has reset the Host, so every test starts with input read
		// on the player layer.
		InputSingleton.layer = InputSingleton.PLAYER_LAYER;
	}

	// The ground (top at y = 0).
	static void Floor()
	{
		var floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(40, 1, 40);
		// Spawning players at y 0.5 sets the 1 m tall body collider from Prefab on this surface.
		floor.transform.position = new Vector3(0, -0.5f, 0);
	}

	static GameObject Spawn(GameObject prefab, Vector3 at) { return (GameObject)Object.Instantiate(prefab, at, Quaternion.identity); }
	/// <summary>
	/// Each call builds a fresh prefab, so no test shares a player with another; Instantiate
	/// returns Object, hence the cast.
	/// </summary>
	static GameObject Io(Vector3 at) { return Spawn(Prefab("Io", typeof(IoLogic), typeof(IoView), typeof(IoLifeRingLogic)), at); }
	static GameObject Nao(Vector3 at) { return Spawn(Prefab("Nao", typeof(NaoPlayerLogic), typeof(NaoPlayerView), typeof(NaoLifeRingLogic)), at); }

	// A body that touches: a trigger box with the given component.
	static T Thing<T>(Vector3 at) where T : Component
	{
		var thing = new GameObject(typeof(T).Name);
		thing.transform.position = at;
		thing.AddComponent<BoxCollider>().isTrigger = true;
		// The component is returned so a test can set its fields, such as damage or waterLevel,
		// before the next step.
		return thing.AddComponent<T>();
	}

	// How far the player goes in the last second of walking on for the given seconds.
	static float Walked(GameObject player, float seconds)
	{
		// Example: Walked(io, 3) runs 2 s to let the speed settle, then measures x over the final
		// second, so 1.3 to 1.9 is the walking speed in m/s along x only.
		Host.Run(seconds - 1);
		float from = player.transform.position.x;
		Host.Run(1);
		return player.transform.position.x - from;
	}

	static string View(GameObject player) { return player.GetComponent<ViewParameter>().view; }
	static string Current(GameObject player) { return player.GetComponent<BasicActor>().current; }
	static TextureCell Cell(GameObject player, string child) { return player.transform.Find(child).GetComponent<TextureCell>(); }
	/// <summary>
	/// Split keeps the text before the first space, dropping Unity's " (Instance)" suffix on
	/// instanced materials.
	/// </summary>
	static string Material(GameObject player, string child) { return player.transform.Find(child).renderer.sharedMaterial.name.Split(' ')[0]; }

	[Fact]
	public void IoWalksTheWayItIsPushedFacingItAndStopsWhenLetGo()
	{
		Floor();
		GameObject io = Io(new Vector3(0, 0.5f, 0));
		Host.Step(5);
		Assert.Equal("Stop", View(io));
		Assert.Equal("IoStopMaterial", Material(io, "IoView"));

		Push("Keyboard X", 1);
		Host.Run(1);
		Assert.Equal("Move", Current(io));
		Assert.Equal("Walk", View(io));
		Assert.Equal("IoWalkMaterial", Material(io, "IoView"));
		Assert.True(io.rigidbody.velocity.x >= 1.3f);
		// Facing +x is expected on row 1 of the sheet; facing -x is checked on row 3 below.
		Assert.Equal(1, Cell(io, "IoView").verticalIndex);
		Assert.InRange(Walked(io, 3), 1.3f, 1.9f);              // its speed is capped: it does not keep growing

		Push("Keyboard X", 0);
		Host.Step(2);
		Assert.Equal("Stop", Current(io));
		Assert.Equal("Stop", View(io));
		Host.Run(1);                                          // the ground's friction brings it to rest
		// Exactly zero, not merely small: the player must be fully at rest after a second without
		// input.
		Assert.Equal(Vector3.zero, io.rigidbody.velocity);
		Assert.Equal("Stop", View(io));

		// Move again after its deactivation: the view parameter is still there.
		Push("Keyboard X", -1);
		Host.Run(1);
		Assert.Equal("Walk", View(io));
		Assert.True(io.rigidbody.velocity.x < -1);
		Assert.Equal(3, Cell(io, "IoView").verticalIndex);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void InTheAirIoShowsJumpGoingUpAndFallComingDown()
	{
		GameObject io = Io(new Vector3(0, 5, 0));
		// No floor here; it starts rising at 4 m/s, so a few frames in the actor already reports
		// Fall while the view still shows the rising Jump frames.
		io.rigidbody.velocity = Vector3.up * 4;
		Host.Step(3);
		Assert.Equal("Fall", Current(io));
		Assert.Equal("Jump", View(io));
		Assert.InRange(Cell(io, "IoView").horizontalIndex, 6, 7);

		// By now it is coming down, so the view turns to Fall frames 4 to 5 and the material goes
		// back to the stop sheet.
		Host.Run(0.6f);
		Assert.Equal("Fall", View(io));
		Assert.InRange(Cell(io, "IoView").horizontalIndex, 4, 5);
		Assert.Equal("IoStopMaterial", Material(io, "IoView"));
	}

	[Fact]
	public void HeldActionWindsUpThenTheBarrierHitsWhatIsNearWhileIoCannotBeHurtAndLifeDrains()
	{
		Floor();
		GameObject io = Io(new Vector3(0, 0.5f, 0));
		// Placed 1.2 m to the right, within reach of the barrier but not touching Io's body.
		var enemy = Thing<AttackListener>(new Vector3(1.2f, 0.5f, 0));
		GameObject barrier = io.transform.Find("IoBarrierView").gameObject;
		Host.Step(2);

		Host.Press("Action");
		// Two frames in is still the wind-up: charging, barrier hidden, no damage dealt yet.
		Host.Step(2);
		Assert.Equal("Attack", Current(io));
		Assert.Equal("Menace", View(io));
		Assert.Equal(AllyState.Charge, io.GetComponent<AllyEmitter>().state);
		Assert.True(Played("IoAction"));
		Assert.False(barrier.activeSelf);
		Assert.Equal(0f, enemy.damage);

		float hit = 0;
		// The highest value seen is kept, so a hit on any one of the 30 frames counts.
		for (int i = 0; i < 30; i++, Host.Step()) hit = Mathf.Max(hit, enemy.damage);
		Assert.True(hit > 0);
		Assert.Equal("Attack", View(io));
		Assert.Equal(AllyState.Action, io.GetComponent<AllyEmitter>().state);
		Assert.True(barrier.activeSelf);
		Assert.True(Played("IoAttackSound1") || Played("IoAttackSound2"));

		// An enemy touching Io now does no harm.
		var enemy2 = Thing<DamageEmitter>(new Vector3(-0.6f, 0.5f, 0));
		Host.Run(1);
		Assert.Equal("Attack", Current(io));
		// Life falls from 1 to about 0.87 over this second from holding the barrier, not from
		// enemy2, whose touch would take a whole 0.25.
		Assert.InRange(ProgressSingleton.StageData.Life, 0.86f, 0.88f);
		// Removed before Action is released, so it cannot hurt Io once the barrier is gone.
		Object.Destroy(enemy2.gameObject);

		Host.Release("Action");
		Host.Step(2);
		Assert.Equal("Stop", Current(io));
		Assert.Equal(AllyState.Free, io.GetComponent<AllyEmitter>().state);
		Assert.False(barrier.activeSelf);
		Assert.True(io.GetComponentInChildren<DamageListener>().enabled);
	}

	[Fact]
	public void TouchedIoLosesLifeIsKnockedBackAndCannotMoveForASecond()
	{
		Floor();
		GameObject io = Io(new Vector3(0, 0.5f, 0));
		Host.Step(2);
		Thing<DamageEmitter>(new Vector3(0.8f, 0.5f, 0));
		Host.Step(2);
		Assert.Equal("Damage", Current(io));
		Assert.Equal("Damage", View(io));
		// A plain DamageEmitter touch takes 0.25, from 1 down to 0.75.
		Assert.Equal(0.75f, ProgressSingleton.StageData.Life);
		Assert.Equal(AllyState.Damaged, io.GetComponent<AllyEmitter>().state);
		Assert.True(Played("IoDamageSound1") || Played("IoDamageSound2"));

		Push("Keyboard Y", 1);
		Host.Run(0.5f);
		Assert.Equal("Damage", Current(io));
		// Knocked back along -x, away from the emitter at +0.8.
		Assert.True(io.transform.position.x < -0.3f);
		// The held Y push is ignored during Damage, so z velocity stays exactly 0.
		Assert.Equal(0f, io.rigidbody.velocity.z);

		Host.Run(0.7f);
		// After 1.2 s in all, control returns and the held push moves it along z.
		Assert.Equal("Move", Current(io));
		Assert.True(io.rigidbody.velocity.z > 1);
		Assert.Equal(AllyState.Free, io.GetComponent<AllyEmitter>().state);
		Assert.Equal(0.75f, ProgressSingleton.StageData.Life);
	}

	[Fact]
	public void EmptyLifeCostsALevelRefillsItAndTheRingBreaksShowingTheNewLevel()
	{
		Floor();
		ProgressSingleton.StageData.Life = 0.5f;
		GameObject io = Io(new Vector3(0, 0.5f, 0));
		TextureCell ring = Cell(io, "IoLifeRing");
		Host.Step(2);
		// The ring shows cell (7, 11) while life is at 0.5.
		Assert.Equal(new[] { 7, 11 }, new[] { ring.horizontalIndex, ring.verticalIndex });

		// A 0.5 hit empties the remaining 0.5 of life: the level drops from 25 to 24 and life
		// refills to 1.
		Thing<DamageEmitter>(new Vector3(0.8f, 0.5f, 0)).damage = 0.5f;
		Host.Step(3);
		Assert.Equal(24, ProgressSingleton.StageData.Level);
		Assert.Equal(1f, ProgressSingleton.StageData.Life);
		Assert.True(Played("LifeRingSound"));
		Assert.Equal(8, ring.horizontalCount);

		// Io blinks and takes no hit while it recovers.
		var enemy = Thing<DamageEmitter>(io.transform.position);
		Renderer view = io.transform.Find("IoView").renderer;
		bool blinked = false;
		// OR-ing over ten frames catches a blink on any one of them.
		for (int i = 0; i < 10; i++, Host.Step()) blinked |= !view.enabled;
		Assert.True(blinked);
		Assert.Equal(1f, ProgressSingleton.StageData.Life);
		Object.Destroy(enemy.gameObject);

		Host.Run(1);
		Assert.Equal("24", io.transform.Find("IoLifeRing").GetComponent<GUINumber>().text);
		Host.Run(1.5f);
		// The ring's sheet goes from 8 columns while breaking back to 16 once the break is over.
		Assert.Equal(16, ring.horizontalCount);
	}

	[Fact]
	public void FallingOutOfTheWorldIsAMissAndTheStageStartsAgainALevelDown()
	{
		GameObject prefab = Prefab("Io", typeof(IoLogic), typeof(IoView), typeof(IoLifeRingLogic));
		GameObject io = null;
		// The callback runs on every load, so io points to the newest spawn while first keeps the
		// original to check it was destroyed.
		Host.RegisterScene("Stage", () => io = Spawn(prefab, new Vector3(0, -95, 0)));
		Host.LoadScene("Stage");
		GameObject first = io;
		Host.Run(1.2f);
		Assert.True(first == null);
		Assert.True(Played("IoFallSound"));
		Vector3 camera = Camera.main.transform.position;
		Host.Run(0.5f);
		// The camera stays put while the lost player falls.
		Assert.Equal(camera, Camera.main.transform.position);

		Host.Run(1.6f);
		// SceneLoaded was wired to loaded.Add by GameTest, so two entries mean Stage was loaded
		// once more for the restart.
		Assert.Equal(new[] { "Stage", "Stage" }, loaded);
		Assert.True(io != null);
		Assert.Equal(24, ProgressSingleton.StageData.Level);
		Assert.Equal(1f, ProgressSingleton.StageData.Life);
	}

	[Fact]
	public void InWaterIoSwimsSinksSlowlyTheCameraGoesToEyeLevelAndTheScreenTurnsBlue()
	{
		var water = Thing<WaterEmitter>(Vector3.zero);
		// A 10 m cube centred on Io with the surface at 5 keeps Io under water.
		water.GetComponent<BoxCollider>().size = Vector3.one * 10;
		water.waterLevel = 5;
		GameObject io = Io(Vector3.zero);
		var tint = io.GetComponent<GUIColor>();
		Host.Step(2);
		Assert.Equal(StructureRenderMode.Water, WorldSingleton.structureRenderMode);
		Assert.True(tint.enabled);
		Assert.Equal(water.waterColor, tint.color);

		Push("Keyboard X", 1);
		Host.Run(1);
		Assert.Equal("Swim", View(io));
		Assert.Equal(3f, io.rigidbody.drag);
		Assert.InRange(io.rigidbody.velocity.y, -1f, 0f);
		// Close to a level view at eye height; out of the water the test expects it to look down
		// steeply (forward.y below -0.6).
		Assert.True(Camera.main.transform.forward.y > -0.25f);

		Push("Keyboard X", 0);
		// x 20 is outside the box, whose half-width is 5.
		io.transform.position = new Vector3(20, 0, 0);
		Host.Step(2);
		Assert.Equal(StructureRenderMode.Road, WorldSingleton.structureRenderMode);
		Assert.False(tint.enabled);
		Assert.Equal(0f, io.rigidbody.drag);
		Host.Run(1);
		Assert.True(Camera.main.transform.forward.y < -0.6f);
	}

	[Fact]
	public void TheGaugesCountWhileIoPlaysAndHideWhileTheGameWaits()
	{
		Floor();
		GameObject io = Io(new Vector3(0, 0.5f, 0));
		GUINumber[] numbers = io.GetComponents<GUINumber>();
		GUINumber time = Array.Find(numbers, n => n.text.Contains(":"));
		// The time gauge is the GUINumber whose text has a colon; the level gauge is the other
		// one.
		GUINumber level = Array.Find(numbers, n => n != time);
		Host.Run(2.05f);
		Assert.Equal("00:02", time.text);
		Assert.Equal("25", level.text);

		SystemSingleton.waiting = true;
		Host.Run(1.5f);
		Assert.Equal("00:02", time.text);
		Assert.False(time.enabled || level.enabled);

		SystemSingleton.waiting = false;
		Host.Step(2);
		// 00:03 after only two more frames fits only if time kept counting through the 1.5 s wait
		// (2.05 + 1.5 s) while the shown text stayed frozen.
		Assert.Equal("00:03", time.text);
		Assert.True(time.enabled && level.enabled);
	}

	[Fact]
	public void NaoWalksStopsHoversAsItAttacksFallsAndIsHurtThroughItsOwnActions()
	{
		Floor();
		GameObject nao = Nao(new Vector3(0, 0.5f, 0));
		Push("Keyboard X", 1);
		Host.Run(0.5f);
		Assert.Equal("Walk", View(nao));
		Assert.Equal("NaoWalkMaterial", Material(nao, "NaoView"));
		Assert.InRange(Walked(nao, 3), 1.3f, 1.9f);
		Push("Keyboard X", 0);
		Host.Step(2);
		Assert.Equal("Stop", View(nao));
		Push("Keyboard X", 1);
		Host.Step(2);
		Assert.Equal("Walk", View(nao));
		Push("Keyboard X", 0);

		// Its wind-up is short, and on land the attack lifts it.
		Host.Press("Action");
		Host.Run(0.2f);
		Assert.Equal("Attack", View(nao));
		Assert.True(nao.transform.Find("NaoBarrierView").gameObject.activeSelf);
		Host.Run(1);
		Assert.True(nao.transform.position.y > 0.6f);
		// About 0.05 of life spent on this attack, against about 0.13 for Io's hold in the test
		// above.
		Assert.InRange(ProgressSingleton.StageData.Life, 0.94f, 0.96f);
		Host.Release("Action");
		// Steps until it falls faster than 1.2 m/s, for at most 60 frames, so the test ends even
		// if it never falls.
		for (int i = 0; i < 60 && nao.rigidbody.velocity.y > -1.2f; i++) Host.Step();
		Assert.Equal("Fall", Current(nao));
		Assert.Equal("Fall", View(nao));

		Host.Run(1);
		float life = ProgressSingleton.StageData.Life;
		Thing<DamageEmitter>(nao.transform.position + Vector3.right * 0.8f);
		Host.Step(2);
		Assert.Equal("Damage", View(nao));
		// Compared to four decimals, since life after the attack drain is not a round number.
		Assert.Equal(life - 0.25f, ProgressSingleton.StageData.Life, 4);
		Assert.True(Played("NaoDamageSound1") || Played("NaoDamageSound2"));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void InTheHubIoStartAndNaoStartWalkAndStopButDoNotAttack()
	{
		Floor();
		var players = new[] {
			Spawn(Prefab("IoStart", typeof(IoStartLogic), typeof(IoView), null), new Vector3(-3, 0.5f, 0)),
			Spawn(Prefab("NaoStart", typeof(NaoStartLogic), typeof(NaoPlayerView), null), new Vector3(3, 0.5f, 0)),
		};
		// One push and a held Action reach both players; the test expects both to walk and neither
		// to attack.
		Push("Keyboard Y", 1);
		Host.Press("Action");
		Host.Run(0.5f);
		foreach (GameObject player in players)
		{
			Assert.Equal("Move", Current(player));
			Assert.Equal("Walk", View(player));
			Assert.True(player.rigidbody.velocity.z > 1);
			// Both start at z 0 and move alike, so the world's player z matches either one.
			Assert.Equal(player.transform.position.z, WorldSingleton.playerPosition.z);
		}
		Push("Keyboard Y", 0);
		Host.Step(2);
		foreach (GameObject player in players) Assert.Equal("Stop", View(player));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void PlayerInputTurnsAMouseDragIntoADirectionAndTheOldViewsFollowTheirState()
	{
		var input = new GameObject("Player").AddComponent<PlayerInput>();
		Host.SetMousePosition(new Vector3(100, 100, 0));
		Host.PressMouse(0);
		Host.Step();
		Host.SetMousePosition(new Vector3(110, 100, 0));
		Host.Step();
		Assert.Equal(new Vector3(1, 0, 0), input.direction);
		Host.SetMousePosition(new Vector3(110, 120, 0));
		Host.Step();
		// The drag of (10, 20) from the press point gives the even diagonal rather than the drag's
		// 1:2 ratio, so the direction is expected to snap, not to follow the drag exactly.
		Assert.Equal(new Vector3(1, 0, 1).normalized, input.direction);
		Assert.True(input.moving);
		Host.ReleaseMouse(0);
		Host.PressMouse(1);
		Host.Step();
		// The right button switches to action, and the direction is cleared to zero.
		Assert.Equal(Vector3.zero, input.direction);
		Assert.True(input.actioning && !input.moving);

		// The walk view drops dust under it at each tick while it shows.
		var root = new GameObject("Dezo");
		GameObject dust = Host.CreatePrefab("Dust");
		// Spawned's list is static and may hold objects from earlier tests, so it is emptied
		// before counting dust.
		EnemyTests.Spawned.all.Clear();
		dust.AddComponent<EnemyTests.Spawned>();
		GameObject stop = Child(root, "Stop"), walk = Child(root, "Walk");
		foreach (GameObject view in new[] { stop, walk })
		{
			view.transform.position = new Vector3(0, 1, 0);
			view.AddComponent<MeshRenderer>();
			view.AddComponent<TextureCell>();
		}
		stop.AddComponent<PlayerStopView>();
		walk.AddComponent<PlayerWalkView>().DustPrefab = dust;
		root.BroadcastMessage("FollowState", "Stop", SendMessageOptions.DontRequireReceiver);
		root.BroadcastMessage("FollowDirection", 2, SendMessageOptions.DontRequireReceiver);
		Host.Run(0.6f);
		Assert.True(stop.renderer.enabled && !walk.renderer.enabled);
		// Direction 2 picks row 2 of the walk sheet but column 2 of the stop sheet.
		Assert.Equal(2, walk.GetComponent<TextureCell>().verticalIndex);
		Assert.Equal(2, stop.GetComponent<TextureCell>().horizontalIndex);
		Assert.Empty(EnemyTests.Spawned.all);

		root.BroadcastMessage("FollowState", "Walk", SendMessageOptions.DontRequireReceiver);
		Host.Run(0.3f);
		Assert.True(walk.renderer.enabled && !stop.renderer.enabled);
		// The view sits at y 1, but its first dust appears at the origin below it.
		Assert.Equal(Vector3.zero, EnemyTests.Spawned.all[0].transform.position);
	}
}
