/*
 * Builds each scene from code and drives frames through Host to check how the game's entries,
 * doors, hub, gauges and conveyors act. The constructor resets shared progress and waiting state,
 * registers the player prefabs, and registers scene builders that Host.LoadScene runs. The
 * CentralScene builder stores the hub it builds in a field that the tests inspect later. Helpers
 * place components whose fields are set while the object is inactive, read private fields by
 * reflection, and find the one spawned player by its clone name. Each test sets ProgressSingleton
 * data, loads a scene, then moves the player or steps time and checks progress, loaded scenes,
 * sounds and widget meshes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Entries, doors, the hub of six stages with its gauges, and the conveyors.
public class DoorTests : GameTest
{
	/// <summary>
	/// Replaced each time CentralScene is built, so it always refers to the latest hub; tests read
	/// its object arrays only after loading that scene.
	/// </summary>
	CentralLogic hub;

	public DoorTests()
	{
		// Cleared so no exit record carries into a test; the hub tests check it is null again once
		// CentralScene has loaded.
		ProgressSingleton.exitInfo = null;
		// Doors and the conveyor set this flag, as the tests below show, so each test starts with
		// it false.
		SystemSingleton.waiting = false;
		// the players the entries spawn, whose logic tells the world where they are (no gravity: the spots the doors and entries set stay exact)
		Prefab("Io", typeof(IoLogic), typeof(IoView), typeof(IoLifeRingLogic)).rigidbody.useGravity = false;
		Prefab("Nao", typeof(NaoPlayerLogic), typeof(NaoPlayerView), typeof(NaoLifeRingLogic)).rigidbody.useGravity = false;
		// The Start variants are what the hub's entries spawn; they get no life-ring component,
		// which is passed as null.
		Prefab("IoStart", typeof(IoStartLogic), typeof(IoView), null).rigidbody.useGravity = false;
		Prefab("NaoStart", typeof(NaoStartLogic), typeof(NaoPlayerView), null).rigidbody.useGravity = false;
		// The builder runs on every load of CentralScene, so a reload gives a new hub with fresh
		// arrays.
		Host.RegisterScene("CentralScene", () => hub = Hub());
		Host.RegisterScene("Stage1Scene", () =>
		{
			// The stage entry sits at the origin as entry 0; its Commenter text becomes the title
			// the first test finds in StageStartEffect.
			Put<Commenter>("StageEntry", Vector3.zero, c => { c.text = new[] { "1 HELLO" }; c.gameObject.AddComponent<StageEntryLogic>(); });
			// Entry 2 at x=10 is where a save at entry 2 of this scene puts the player.
			Put<EntryLogic>("Entry", new Vector3(10, 0, 0), e => e.entryId = 2);
			Put<GoalDoorLogic>("GoalDoor", new Vector3(20, 0, 0), d => d.stage = 1);
			// Leads to Stage1bScene's entry 3, which is placed at (7,0,7) there.
			Put<ExitDoorLogic>("ExitDoor", new Vector3(30, 0, 0), d => { d.destination = "Stage1bScene"; d.entryId = 3; });
			Put<SaveBubbleLogic>("SaveBubble", new Vector3(0, 0, 5), b => b.gameObject.AddComponent<BoxCollider>());   // left at entryId -1
		});
		Host.RegisterScene("Stage1bScene", () =>
		{
			// With its entryId left unset, this entry spawns when Stage1bScene is not the saved
			// scene, as the exit-door test shows.
			Put<EntryLogic>("Entry", Vector3.zero);
			Put<EntryLogic>("Entry", new Vector3(7, 0, 7), e => e.entryId = 3);
		});
		Host.RegisterScene("GameOverScene", () => new GameObject("GameOverGUI").AddComponent<GameOverGUI>());
		Host.RegisterScene("RestartScene", () =>
		{
			Put<EntryLogic>("Entry", Vector3.zero);
			// The restart test walks to x=3, 6 and 9 to trigger these three doors.
			Put<RestartDoorLogic>("RestartDoor", new Vector3(3, 0, 0));
			Put<ReturnDoorLogic>("ReturnDoor", new Vector3(6, 0, 0));
			Put<QuitDoorLogic>("QuitDoor", new Vector3(9, 0, 0));
		});
	}

	// An object of the scene at a place: its fields are set before its Awake, as the scene file sets them.
	static T Put<T>(string name, Vector3 at, System.Action<T> set = null, bool active = true) where T : Component
	{
		var go = new GameObject(name);
		go.transform.position = at;
		// Deactivated before AddComponent so the component's Awake waits until set has run;
		// reactivating it runs Awake with the fields already in place.
		go.SetActive(false);
		T it = go.AddComponent<T>();
		if (set != null) set(it);
		// Passing active=false leaves the object dormant, so the hub can enable it later.
		go.SetActive(active);
		return it;
	}
	/// <summary>
	/// A plain inactive object, used for particles and cleared doors whose activeSelf the hub
	/// switches.
	/// </summary>
	static GameObject Off(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	// The hub as CentralScene holds it: entry i (0..7) at (4i,0,0); stage i's door, cleared door and gauge at (4i,0,2).
	static CentralLogic Hub()
	{
		// The hub's arrays are filled inside the setter, so they are in place before the hub's
		// Awake.
		return Put<CentralLogic>("Central", Vector3.zero, central =>
		{
			central.gameObject.AddComponent<GameBackground>();
			// Eight inactive entries at x=0,4,...,28; for example, after leaving stage 2 the test
			// expects the player at (8,0,0), which is entry 2.
			central.startEntries = Enumerable.Range(0, 8).Select(i => Put<StartEntryLogic>("StartEntry", new Vector3(4 * i, 0, 0), null, false).gameObject).ToArray();
			central.particles = Enumerable.Range(0, 7).Select(i => Off("Particle" + i)).ToArray();
			// Gauge index i-1 belongs to stage i, so hub.startGauges[1] is stage 2's gauge at
			// (8,0,2).
			central.startGauges = Enumerable.Range(1, 6).Select(i => Gauge(i, new Vector3(4 * i, 0, 2), false).gameObject).ToArray();
			// Seven doors for stages 1..7, each at the same spot as that stage's gauge; walking to
			// (4,0,2) enters stage 1.
			central.startDoors = Enumerable.Range(1, 7).Select(i => Put<StartExitDoorLogic>("StartDoor", new Vector3(4 * i, 0, 2), d => { d.stage = i; d.destination = "Stage" + i + "Scene"; }, false).gameObject).ToArray();
			// Cleared stages show these instead of their start doors, as the hub test's activeSelf
			// arrays show.
			central.startDoorsCleared = Enumerable.Range(1, 6).Select(i => Off("ClearedDoor")).ToArray();
		});
	}

	static StartGaugeLogic Gauge(int stage, Vector3 at, bool active = true)
	{
		return Put<StartGaugeLogic>("StartGauge", at, g => g.stage = stage, active);
	}

	// Live objects of the stand-in by name: the stage title, which no object of the game holds.
	static List<GameObject> Live(string name)
	{
		// Reads the private static objects list of UnityEngine.Engine by reflection, which also
		// covers objects that no component refers to; null (destroyed) and inactive objects are
		// filtered out.
		var all = (List<GameObject>)typeof(GameObject).Assembly.GetType("UnityEngine.Engine").GetField("objects", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		return all.Where(go => go != null && go.name == name && go.activeInHierarchy).ToList();
	}
	static T Field<T>(object owner, string name)
	{
		// GetField with these flags does not return a base class's private fields, so the field
		// must be declared on the owner's runtime type.
		return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}
	/// <summary>
	/// The widget's private obj holds the mesh that the rectangle helpers read.
	/// </summary>
	static Mesh MeshOf(Component widget) { return Field<GameObject>(widget, "obj").GetComponent<MeshFilter>().sharedMesh; }
	// Width and left texture coordinate of rectangle i of a GUIVertices.
	static float Width(GUIVertices v, int i) { return MeshOf(v).vertices[i * 4].x - MeshOf(v).vertices[i * 4 + 2].x; }
	/// <summary>
	/// Vertex i*4+2 is the rectangle's left corner, as Width shows, so this is the left u; for
	/// example, the game-over penalty icon starts at 2/8.
	/// </summary>
	static float U(GUIVertices v, int i) { return MeshOf(v).uv[i * 4 + 2].x; }

	// The one player alive, as an entry spawned it.
	static GameObject ThePlayer() { return Live("Io(Clone)").Concat(Live("Nao(Clone)")).Concat(Live("IoStart(Clone)")).Concat(Live("NaoStart(Clone)")).Single(); }
	/// <summary>
	/// Spawned straight from the resources rather than by an entry, so its clone is still named
	/// Io(Clone).
	/// </summary>
	static GameObject Io(Vector3 at) { return (GameObject)Object.Instantiate(Resources.Load("General/Charactors/Players/Io/Io"), at, Quaternion.identity); }
	static int Sounds()
	{
		// Gives 0 when the system object has no AudioSource yet; tests compare counts before and
		// after an action.
		AudioSource source = SystemSingleton.systemObject.GetComponent<AudioSource>();
		return source == null ? 0 : source.oneShotCount;
	}
	// Walks the player onto a spot and lets the door there act.
	static void WalkTo(Vector3 at) { ThePlayer().transform.position = at; Host.Step(); }

	/// <summary>
	/// Runs the stage entry path: a fresh entry spawns the saved player type at entry 0 with a
	/// title, and a save at another entry spawns there instead.
	/// </summary>
	[Fact]
	public void StageEntrySpawnsTheSavedPlayerAtTheStartWithTheTitleAndEntriesElsewhere()
	{
		ProgressSingleton.GameData.PlayerType = PlayerType.Nao;
		ProgressSingleton.EnterStage(1, "Stage1Scene");
		// Set to 0 so that the later check for 2 shows the entry switched the input layer.
		InputSingleton.layer = 0;
		Host.LoadScene("Stage1Scene");
		Assert.Equal("Nao(Clone)", ThePlayer().name);
		Assert.Equal(Vector3.zero, ThePlayer().transform.position);
		Assert.Equal(2, InputSingleton.layer);
		Assert.Equal("1 HELLO", Live("StageStartEffect").Single().GetComponent<GUITextEx>().text);
		// The title is gone after about three seconds.
		Host.Run(3.1f);
		Assert.Empty(Live("StageStartEffect"));

		// saved at entry 2 of the stage: that entry spawns Io, the start entry neither spawns nor shows the title
		ProgressSingleton.GameData.PlayerType = PlayerType.Io;
		ProgressSingleton.ExitScene("Stage1Scene", 2);
		Host.LoadScene("Stage1Scene");
		Assert.Equal("Io(Clone)", ThePlayer().name);
		Assert.Equal(new Vector3(10, 0, 0), ThePlayer().transform.position);
		Assert.Empty(Live("StageStartEffect"));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void ExitDoorSavesDestinationAndEntryOnceAndTheEntryThereSpawns()
	{
		// With the saved scene elsewhere, entry 0 spawns.
		Host.LoadScene("Stage1bScene");                      // not the saved scene: entry 0 spawns
		Assert.Equal(Vector3.zero, ThePlayer().transform.position);
		Host.LoadScene("Stage1Scene");                       // nor here: the stage entry is entry 0
		Assert.Equal(Vector3.zero, ThePlayer().transform.position);
		Host.Step();

		// x=30.3 lies within the exit door at x=30.
		WalkTo(new Vector3(30.3f, 0, 0));
		Host.Step(5);
		Assert.True(WorldSingleton.playerObject == null);    // the door took the player away
		Assert.True(Played("DoorSound"));
		// Exactly one one-shot sound over five frames: the door plays its sound once, not once per
		// frame.
		Assert.Equal(1, Sounds());
		Assert.Equal("Stage1bScene", ProgressSingleton.GameData.Scene);
		Assert.Equal(3, ProgressSingleton.GameData.Entry);
		Assert.True(SystemSingleton.waiting);
		Transform eye = Camera.main.transform;                // the camera stays and looks at the door
		// The unit direction from the camera to the door must match the camera's forward vector
		// within 1e-3.
		Assert.True((Vector3.Normalize(new Vector3(30, 0, 0) - eye.position) - eye.forward).magnitude < 1e-3f);

		// About two seconds of waiting pass before the destination loads.
		Host.Run(2.2f);
		Assert.Equal("Stage1bScene", loaded.Last());
		Assert.Equal(new Vector3(7, 0, 7), ThePlayer().transform.position);
	}

	[Fact]
	public void HubStartDoorEntersItsStageSoTheGoalDoorRecordsThatStageOnce()
	{
		// With no player type set by this test, the hub spawns IoStart.
		Host.LoadScene("CentralScene");
		Host.Step();
		Assert.Equal("IoStart(Clone)", ThePlayer().name);

		WalkTo(new Vector3(4, 0, 2));                         // stage 1's door
		// Entering through the door updates progress in the same frame, before any scene load.
		Assert.Equal(1, ProgressSingleton.StageData.Stage);
		Assert.Equal(ProgressSingleton.START_ENTRY, ProgressSingleton.GameData.Entry);
		Assert.Equal(PlayState.Init, ProgressSingleton.GameData.PlayState);
		Host.Run(2.2f);
		Assert.Equal("Stage1Scene", loaded.Last());
		Assert.Single(Live("StageStartEffect"));
		// A fresh entry removes the save bubble, so a bubble-spawned player is never present.
		Assert.Empty(Live("SaveBubble"));                     // gone, and no second player (ThePlayer is single)

		ProgressSingleton.StageData.SetLevel(2);           // a star bubble (issue 9) and the time gauge (issue 6)
		ProgressSingleton.StageData.Time += 42;
		Host.Step();
		float time = ProgressSingleton.StageData.Time + Time.deltaTime;   // Io's logic counts the door's frame too
		int sounds = Sounds();
		WalkTo(new Vector3(20, 0, 0.5f));
		Host.Step(5);
		// The goal door adds exactly one sound.
		Assert.Equal(sounds + 1, Sounds());
		GUITextureEx sign = Live("GoalDoor").Single().GetComponent<GUITextureEx>();
		Assert.True(sign.enabled);
		Assert.Equal(GraphicsSingleton.Transpose(new Vector2(0.15f, 0.05f), Side2D.BottomRight), sign.position);   // the other doors' spot
		Assert.True(ProgressSingleton.GameData.Cleared(1));
		// The stage's accumulated time, including the 42 added above, becomes stage 1's record.
		Assert.Equal(time, ProgressSingleton.GameData.TimeRecord(1));
		Assert.True(ProgressSingleton.GameData.HasLevel(1, 2));
		Assert.Equal(1, ProgressSingleton.exitInfo.Stage);
		Assert.Equal(PlayState.Finished, ProgressSingleton.GameData.PlayState);

		Host.Run(2.2f);
		Assert.Equal("CentralScene", loaded.Last());
		// Back at the hub, entry 1 at (4,0,0) is the spawn spot for stage 1, the stage just left.
		Assert.Equal(new Vector3(4, 0, 0), ThePlayer().transform.position);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void HubSpawnsTheWalkingNaoStartWhoseTimeDoesNotCountAndItsStageSpawnsTheStageNao()
	{
		ProgressSingleton.GameData.PlayerType = PlayerType.Nao;
		Host.LoadScene("CentralScene");
		GameObject nao = ThePlayer();
		Assert.NotNull(nao.GetComponent<NaoStartLogic>());
		float time = ProgressSingleton.StageData.Time;
		// Holding Keyboard Y for half a second walks the hub Nao forward along +z.
		Push("Keyboard Y", 1);
		Host.Run(0.5f);
		Assert.Equal("Walk", nao.GetComponent<ViewParameter>().view);
		Assert.True(nao.rigidbody.velocity.z > 1);
		Push("Keyboard Y", 0);
		Host.Step(2);
		Assert.Equal("Stop", nao.GetComponent<ViewParameter>().view);
		// Walking in the hub adds nothing to the stage time.
		Assert.Equal(time, ProgressSingleton.StageData.Time);

		WalkTo(new Vector3(4, 0, 2));                         // stage 1's door
		Host.Run(2.2f);
		Assert.Equal("Stage1Scene", loaded.Last());
		// Inside the stage, the stage variant Nao spawns rather than NaoStart.
		Assert.Equal("Nao(Clone)", ThePlayer().name);
	}

	[Theory]
	[InlineData(PlayerType.Io)]
	[InlineData(PlayerType.Nao)]
	public void PlayerDyingAtLevelZeroCountsTheGameOverAndTheRestartedStageHasALivePlayerAtLevel25(PlayerType type)
	{
		ProgressSingleton.GameData.PlayerType = type;
		ProgressSingleton.EnterStage(1, "Stage1Scene");
		ProgressSingleton.StageData.Level = 1;
		Host.LoadScene("Stage1Scene");
		// With no life left, the player dies within a few frames.
		ProgressSingleton.StageData.Life = 0;                // its last life lost
		Host.Step(3);
		Assert.Equal("Die", ThePlayer().GetComponent<BasicActor>().current);
		Assert.Equal("Die", ThePlayer().GetComponent<ViewParameter>().view);
		// The death plays out for about four seconds before the game-over scene loads.
		Host.Run(4.1f);
		Assert.Equal("GameOverScene", loaded.Last());
		Host.Step();
		// One game over is counted, shown as two digits.
		Assert.Equal("01", Live("GameOverGUI").Single().GetComponent<GUINumber>().text);
		Tap("Action");
		Host.Run(2.2f);
		Assert.Equal("RestartScene", loaded.Last());

		Host.Step();
		WalkTo(new Vector3(3, 0, 0));
		Host.Run(2.2f);
		Assert.Equal("Stage1Scene", loaded.Last());
		Host.Step(3);
		// The restarted stage runs at level 25, though it had been set to 1 before the death.
		Assert.Equal(25, ProgressSingleton.StageData.Level);
		Assert.NotEqual("Die", ThePlayer().GetComponent<BasicActor>().current);
	}

	[Fact]
	public void RestartDoorReloadsTheSavedSceneReturnDoorGivesUpQuitDoorLeaves()
	{
		// The stage number is 3 but the saved scene is Stage1Scene, so the restart reloads the
		// saved scene, not one named after the stage.
		ProgressSingleton.EnterStage(3, "Stage1Scene");
		// Set to Playing so that the Init check below shows the restart door reset it.
		ProgressSingleton.GameData.PlayState = PlayState.Playing;
		Host.LoadScene("RestartScene");
		Host.Step();
		WalkTo(new Vector3(3, 0, 0));
		Host.Step(3);
		Assert.Equal(1, Sounds());
		Assert.Equal(PlayState.Init, ProgressSingleton.GameData.PlayState);
		Host.Run(2.2f);
		Assert.Equal("Stage1Scene", loaded.Last());

		Host.LoadScene("RestartScene");
		Host.Step();
		WalkTo(new Vector3(6, 0, 0));
		Host.Step(3);
		Assert.Equal(2, Sounds());
		Assert.Equal(ExitState.GameOver, ProgressSingleton.exitInfo.State);
		// Giving up keeps stage 3 in the exit record while StageData's stage drops to 0.
		Assert.Equal(3, ProgressSingleton.exitInfo.Stage);
		Assert.Equal(0, ProgressSingleton.StageData.Stage);
		Host.Run(2.2f);
		Assert.Equal("CentralScene", loaded.Last());
		Assert.Equal(new Vector3(12, 0, 0), ThePlayer().transform.position);   // given up: back at stage 3, nothing pops
		Assert.False(hub.particles[3].activeSelf);
		Assert.Null(ProgressSingleton.exitInfo);

		Host.LoadScene("RestartScene");
		Host.Step();
		WalkTo(new Vector3(9, 0, 0));
		Host.Run(2.2f);
		Assert.True(Host.quitRequested);
		// Still 2: the quit door adds no one-shot sound of its own.
		Assert.Equal(2, Sounds());
	}

	[Fact]
	public void HubOpensClearedAndNextStagesSpawnsAtTheStageLeftAndPopsOnlyWhatIsNew()
	{
		// Clears stage 1 at level 1 and stage 2 at level 2 with 80 extra seconds, so stage 2 is
		// the stage last left.
		ProgressSingleton.EnterStage(1, "Stage1Scene");
		ProgressSingleton.StageData.SetLevel(1);
		ProgressSingleton.ExitStage();
		ProgressSingleton.EnterStage(2, "Stage2Scene");
		ProgressSingleton.StageData.SetLevel(2);
		ProgressSingleton.StageData.Time += 80;
		ProgressSingleton.ExitStage();
		Host.LoadScene("CentralScene");

		bool[] gauges = hub.startGauges.Select(g => g.activeSelf).ToArray();
		// Gauges show for the two cleared stages and for stage 3, the next one.
		Assert.Equal(new[] { true, true, true, false, false, false }, gauges);
		// Only stage 3's start door opens; stages 1 and 2 use their cleared doors.
		Assert.Equal(new[] { false, false, true, false, false, false, false }, hub.startDoors.Select(g => g.activeSelf).ToArray());
		Assert.Equal(new[] { true, true, false, false, false, false }, hub.startDoorsCleared.Select(g => g.activeSelf).ToArray());
		Assert.Equal(new Vector3(8, 0, 0), ThePlayer().transform.position);
		Assert.True(hub.particles[2].activeSelf);
		Assert.True(Played("NextStageSound"));
		Assert.Null(ProgressSingleton.exitInfo);

		// the gauge at stage 2's door, next to the player: the new time and star 2 swell for the scene's first second
		StartGaugeLogic gauge = hub.startGauges[1].GetComponent<StartGaugeLogic>();
		GUIVertices stars = gauge.GetComponents<GUIVertices>()[1];
		Host.Run(0.5f);
		// The new star 2 swells to 0.18 wide while stars 1 and 3 keep 0.08.
		Assert.Equal(0.08f, Width(stars, 0), 3);
		Assert.Equal(0.18f, Width(stars, 1), 2);
		Assert.Equal(0.08f, Width(stars, 2), 3);
		// The new time shows at 0.25 against the usual 0.15; 80 seconds reads as 01:20.
		Assert.Equal(0.25f, gauge.GetComponent<GUINumber>().size, 2);
		Assert.Equal("01:20", gauge.GetComponent<GUINumber>().text);

		// back with a game-over penalty and nothing new: the first entry, the second backdrop, no particles
		ProgressSingleton.GameOverGame();
		Host.LoadScene("CentralScene");
		Host.Step();
		Assert.Equal(Vector3.zero, ThePlayer().transform.position);
		Assert.Equal("StartBackMaterial2", hub.GetComponent<GameBackground>().material.name);
		Assert.False(hub.particles[2].activeSelf);
	}

	[Fact]
	public void StageGaugeFadesItsStarsAndBestTimeInAndOutAroundThePlayer()
	{
		ProgressSingleton.EnterStage(3, "Stage3Scene");
		ProgressSingleton.StageData.SetLevel(1);
		// 125 seconds, which reads 02:05 below.
		ProgressSingleton.StageData.Time += 125;
		ProgressSingleton.ExitStage();
		StartGaugeLogic gauge = Gauge(3, Vector3.zero);
		// Stage 4 has no record and hasStar is false, so its stars stay hidden and its time reads
		// 00:00.
		StartGaugeLogic timeOnly = Put<StartGaugeLogic>("StartGauge", new Vector3(0, 0, 1), g => { g.stage = 4; g.hasStar = false; });
		GameObject player = Io(new Vector3(10, 0, 0));
		Host.Step(2);
		GUIVertices gaugeBase = gauge.GetComponents<GUIVertices>()[0], stars = gauge.GetComponents<GUIVertices>()[1];
		GUINumber time = gauge.GetComponent<GUINumber>();
		Assert.False(gaugeBase.enabled || stars.enabled || time.enabled);

		// At 3 units the gauge appears; at 10 units it stays hidden.
		player.transform.position = new Vector3(3, 0, 0);
		Host.Step(2);
		Assert.True(gaugeBase.enabled && stars.enabled && time.enabled);
		Assert.InRange(gaugeBase.color.a, 0f, 0.05f);          // fading in over half a second
		Host.Run(0.6f);
		Assert.InRange(time.color.a, 0.95f, 1f);
		Assert.Equal("02:05", time.text);
		// Earned stars start at u 0.25, unearned ones at 0.375.
		Assert.Equal(0.25f, U(stars, 0), 3);                  // star 1 earned, 2 and 3 not
		Assert.Equal(0.375f, U(stars, 1), 3);
		Assert.Equal(0.08f, Width(stars, 0), 3);
		Assert.Equal(0.15f, time.size);
		Assert.False(timeOnly.GetComponents<GUIVertices>()[1].enabled);
		Assert.Equal("00:00", timeOnly.GetComponent<GUINumber>().text);

		// Moving away starts a fade-out from full alpha, and the parts are disabled once it ends.
		player.transform.position = new Vector3(10, 0, 0);
		Host.Step(2);
		Assert.True(gaugeBase.enabled);
		Assert.InRange(gaugeBase.color.a, 0.95f, 0.99f);
		Host.Run(0.6f);
		Assert.False(gaugeBase.enabled || stars.enabled || time.enabled);
	}

	[Fact]
	public void GameOverGaugeShowsPenaltiesAndLevelAndTheRankOnceFinished()
	{
		// Two penalties and level 7 read as 02 and 07.
		ProgressSingleton.GameOverGame();
		ProgressSingleton.GameOverGame();
		ProgressSingleton.GameData.Level = 7;
		var gauge = new GameObject("GameOverGauge").AddComponent<GameOverGaugeLogic>();
		Host.Step();
		GUINumber[] numbers = gauge.GetComponents<GUINumber>();
		Assert.Equal(new[] { "02", "07" }, numbers.Select(n => n.text).ToArray());
		GUIVertices icons = gauge.GetComponents<GUIVertices>()[1];
		// Eight vertices make two rectangles, the penalty and level icons.
		Assert.Equal(8, MeshOf(icons).vertexCount);
		Assert.Equal(2f / 8, U(icons, 0), 3);               // the penalty icon

		// Finishing the game with a stored rank adds a third rectangle, giving 12 vertices.
		ProgressSingleton.FinishGame();
		IOSingleton.WriteInt("Root/Record/Rank", (int)ClearRank.Gold);
		Host.Step();
		Assert.Equal(12, MeshOf(icons).vertexCount);        // and the rank
		Assert.Equal(3f / 16, U(icons, 2), 3);
	}

	static TextAsset Conveyors(params int[] cells)
	{
		// The layout is one int holding the cell count, then four ints per cell; for the test
		// data, 16 ints give a count of 4.
		var stream = new MemoryStream();
		var writer = new BinaryWriter(stream);
		writer.Write(cells.Length / 4);
		foreach (int v in cells) writer.Write(v);
		return new TextAsset(stream.ToArray());
	}

	[Fact]
	public void ConveyorCarriesThePlayerCellByCellUntilAStopAndWaitsWhileTheGameWaits()
	{
		// Kind codes as the conveyor cells use them.
		const int Stop = 1, Back = 3, Right = 5, RightJump = 9;
		Texture[] floors = { new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1), new Texture2D(1, 1) };
		var conveyor = Put<GameConveyor>("Conveyor", Vector3.zero, c =>
		{
			// Cells hold x, y, z and kind: from x=0 Right moves to x=1, RightJump leaps to x=3,
			// Back moves to z=1, and Stop ends there.
			c.data = Conveyors(0, 0, 0, Right, 1, 0, 0, RightJump, 3, 0, 0, Back, 3, 0, 1, Stop);
			c.conveyorTexture1 = floors[0]; c.conveyorTexture2 = floors[1]; c.conveyorTexture3 = floors[2]; c.conveyorTexture4 = floors[3];
		});
		GameObject player = Io(Vector3.zero);

		SystemSingleton.waiting = true;                      // a fade or another event: the conveyor waits
		Host.Run(0.5f);
		Assert.Equal(Vector3.zero, player.transform.position);
		SystemSingleton.waiting = false;
		// Once it starts carrying, the conveyor sets waiting itself.
		Host.Step(2);
		Assert.True(SystemSingleton.waiting);
		float top = 0;
		// 150 frames give the whole ride time to finish; the highest point is sampled only while x
		// is between the jump's two ends.
		for (int i = 0; i < 150; i++)
		{
			Host.Step();
			if (player.transform.position.x > 1.5f && player.transform.position.x < 2.5f) top = Mathf.Max(top, player.transform.position.y);
		}
		Assert.Equal(new Vector3(3, 0, 1), player.transform.position);
		Assert.InRange(top, 0.9f, 1f);                      // the jump cell's arc, two cells in one go
		// The ride ends at rest on the stop cell with waiting released.
		Assert.Equal(Vector3.zero, player.rigidbody.velocity);
		Assert.False(SystemSingleton.waiting);
		Assert.True(Played("ConveyorJumpSound"));
		GameObject[] jammers = Field<GameObject[]>(conveyor, "jammers");
		// The order is compared exactly, so a change in the conveyor's jammer order fails here.
		Assert.Equal(new Vector3[] { new Vector3(4, 0, 2), new Vector3(4, 0, 0), new Vector3(2, 0, 2), new Vector3(2, 0, 0) }, jammers.Select(j => j.transform.position).ToArray());
		Assert.All(jammers, j => Assert.True(j.activeSelf));
		GameObject adviser = Field<GameObject>(conveyor, "adviser");
		Assert.True(adviser.activeSelf);
		Assert.Equal(8, adviser.GetComponent<MeshFilter>().sharedMesh.vertexCount);   // the stop and its conveyor neighbour
		// While the player rides or stands on the conveyor, the fourth texture shows.
		Assert.Same(floors[3], Field<Material>(conveyor, "conveyorMaterial").mainTexture);

		// off the conveyors the floor cycles 1, 2, 3, 2; stepping back onto the stop cell sounds and shows the adviser
		player.transform.position = new Vector3(6, 0, 6);
		Host.Step();
		var seen = new List<Texture>();
		for (int i = 0; i < 60; i++)
		{
			Host.Step();
			Texture t = Field<Material>(conveyor, "conveyorMaterial").mainTexture;
			// Records each texture change only once, so the list follows the cycle.
			if (seen.Count == 0 || seen.Last() != t) seen.Add(t);
		}
		Assert.False(adviser.activeSelf);
		Assert.Equal(new[] { floors[0], floors[1], floors[2] }, seen.Distinct().OrderBy(t => System.Array.IndexOf(floors, t)));
		// Stepping back onto the stop cell at (3,0,1) plays the enter sound and shows the adviser
		// again.
		player.transform.position = new Vector3(3, 0, 1);
		Host.Step(2);
		Assert.True(Played("ConveyorEnterSound"));
		Assert.True(adviser.activeSelf);
		Assert.Empty(Host.exceptions);
	}
}
