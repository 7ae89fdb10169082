/*
 * Drives enemy behaviour frame by frame through Host: each test builds a Pom from a prefab
 * assembled in code, sets it on the constructor's floor, and adds a player, a strike, water or a
 * scene reload as needed. The assertions read BasicActor.current for the running action,
 * ViewParameter.view for what is drawn, and LifeParameter or ProgressSingleton.StageData for life.
 * Actions and the hand-written loops sample state after each Host.Step, so timings are checked to
 * the frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The actor framework and the shared enemy parts, through a Pom built as its prefab is.
public class ActorTests : GameTest
{
	public ActorTests()
	{
		// The ground the Pom stands on (top at y = 0).
		var floor = new GameObject("Floor");
		// A 20 by 1 by 20 box centred at y = -0.5 covers x and z from -10 to 10 only, so a Pom
		// placed at x = 30 has nothing under it.
		floor.AddComponent<BoxCollider>().size = new Vector3(20, 1, 20);
		floor.transform.position = new Vector3(0, -0.5f, 0);
	}

	// Root with Rigidbody, BoxCollider and PomLogic; the child PomView draws the sprite sheet.
	static GameObject Pom(Vector3 at)
	{
		GameObject prefab = Host.CreatePrefab("General/Charactors/Enemies/Poms/Pom");
		var view = new GameObject("PomView");
		view.transform.parent = prefab.transform;
		view.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		view.AddComponent<PomView>();
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<PomLogic>();
		// Components go on the prefab before Instantiate, so the returned copy carries all of
		// them, including the PomView child that the view test reads.
		return (GameObject)Object.Instantiate(prefab, at, Quaternion.identity);
	}

	// The names of the actions the actor runs, in order, for the given time.
	static List<string> Actions(BasicActor actor, float seconds)
	{
		// The list starts with the action already running, so index 1 is the first that follows
		// it; an entry is added only when current differs from the last, so repeats fold into one.
		var seen = new List<string> { actor.current };
		// A destroyed Unity object compares equal to null, so sampling ends once the Pom dies; the
		// check is repeated after the step because that step can destroy it.
		for (float t = 0; t < seconds && actor != null; t += Host.frameTime)
		{
			Host.Step();
			if (actor != null && actor.current != seen[seen.Count - 1]) seen.Add(actor.current);
		}
		return seen;
	}

	[Fact]
	public void PomNoticesThePlayerMenacesThenDashesAtIt()
	{
		GameObject pom = Pom(new Vector3(0, 0.5f, 0));
		// Ten frames let the Pom settle on the floor before the player appears 2.5 units away
		// along +x.
		Host.Step(10);
		GameObject player = Player(new Vector3(2.5f, 0.5f, 0));
		var actor = pom.GetComponent<BasicActor>();

		Host.Step(2);
		Assert.Equal("Menace", actor.current);
		Assert.Equal("Attack", pom.GetComponent<ViewParameter>().view);
		// While menacing the Pom stands still; only the dash moves it.
		Assert.Equal(0f, pom.rigidbody.velocity.magnitude, 3);

		float nearest = float.MaxValue, fastest = 0;
		// Waits up to 60 frames for Menace to turn into Attack, then asserts that it did.
		for (int i = 0; i < 60 && actor.current != "Attack"; i++) Host.Step();
		Assert.Equal("Attack", actor.current);
		for (int i = 0; i < 60; i++)                          // the whole dash: a second
		{
			Host.Step();
			nearest = Mathf.Min(nearest, Vector3.Distance(pom.transform.position, player.transform.position));
			fastest = Mathf.Max(fastest, pom.rigidbody.velocity.x);
		}
		// The dash must pass 4 units per second along +x, toward the player, and come within 0.5
		// of its centre.
		Assert.True(fastest > 4);
		Assert.True(nearest < 0.5f);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void IdlePomChargesHopsAndFallsBackWithoutInterruptingItsJump()
	{
		GameObject pom = Pom(new Vector3(0, 0.5f, 0));
		float top = 0, fallFrom = 0;
		var actor = pom.GetComponent<BasicActor>();
		var seen = new List<string> { actor.current };
		for (int i = 0; i < 150; i++)
		{
			Host.Step();
			top = Mathf.Max(top, pom.transform.position.y);
			if (actor.current == seen[seen.Count - 1]) continue;
			seen.Add(actor.current);
			if (actor.current == "Fall") fallFrom = pom.transform.position.y;
			if (seen.Count == 5) break;
		}

		// The null at both ends means no action before Charge and none after Fall, so one hop is
		// exactly Charge, Jump, Fall; the loop stops at the fifth entry.
		Assert.Equal(new string[] { null, "Charge", "Jump", "Fall", null }, seen);
		// Starting at y = 0.5, a peak of 1.1 to 1.4 means the hop rises 0.6 to 0.9 units.
		Assert.InRange(top, 1.1f, 1.4f);
		// Fall must begin within 0.05 of the peak, so the jump ran to its top before Fall took
		// over.
		Assert.True(fallFrom > top - 0.05f);
		Vector3 p = pom.transform.position;
		// The horizontal distance from the start; more than 1 means the hop also carried it
		// sideways.
		Assert.True(new Vector2(p.x, p.z).magnitude > 1);
	}

	[Fact]
	public void HitEnemyLosesLifeShowsDamageIsKnockedBackAndDropsWhatItWasDoing()
	{
		GameObject pom = Pom(new Vector3(0, 0.5f, 0));
		Host.Step(10);
		// Life 2, so one hit leaves 1 instead of killing it.
		pom.GetComponent<LifeParameter>().life = 2;
		Player(new Vector3(2.5f, 0.5f, 0));
		var actor = pom.GetComponent<BasicActor>();
		Host.Step(2);
		Assert.Equal("Menace", actor.current);

		// The strike comes from x = 1, the player's side, and the knock-back carries the Pom past
		// x = -1.5.
		Strike(new Vector3(1, 0.5f, 0));
		Assert.Equal("Damage", actor.current);
		Assert.Equal("Damage", pom.GetComponent<ViewParameter>().view);
		Assert.Equal(1f, pom.GetComponent<LifeParameter>().life);
		List<string> after = Actions(actor, 1.5f);
		Assert.True(pom.transform.position.x < -1.5f);
		// after[0] is Damage; the next action must not be Attack, so the menace cut short by the
		// hit does not go on into its dash.
		Assert.NotEqual("Attack", after[1]);

		// A disabled listener takes no hit.
		pom.GetComponent<AttackListener>().enabled = false;
		Strike(pom.transform.position);
		Assert.Equal(1f, pom.GetComponent<LifeParameter>().life);
	}

	[Fact]
	public void EnemyWithoutLifeDiesStopsHurtingDropsAFifthOfItsMaxLifeAndIsGone()
	{
		GameObject pom = Pom(new Vector3(0, 0.5f, 0));
		GameObject player = Player(new Vector3(0.8f, 0.5f, 0));
		// Stage life starts at 0.5 so the drop can be measured: 0.5 to 0.7 is a gain of 0.2.
		ProgressSingleton.StageData.Life = 0.5f;
		var hurt = player.GetComponentInChildren<DamageListener>();
		Host.Step(2);

		Strike(new Vector3(-0.8f, 0.5f, 0));
		Host.Step();
		Assert.Equal("Die", pom.GetComponent<BasicActor>().current);
		Assert.Equal("Die", pom.GetComponent<ViewParameter>().view);
		// The player stays 0.8 from the dying Pom, yet no damage arrives in these ten frames.
		for (int i = 0; i < 10; i++, Host.Step()) Assert.Equal(0f, hurt.damage);

		// After 0.5 s the Pom is gone while life is unchanged; the 0.2 arrives within the next
		// second.
		Host.Run(0.5f);
		Assert.True(pom == null);
		Assert.Equal(0.5f, ProgressSingleton.StageData.Life);
		Host.Run(1f);
		Assert.Equal(0.7f, ProgressSingleton.StageData.Life, 4);
	}

	[Fact]
	public void EnemyThatFallsOutOfTheWorldDies()
	{
		GameObject pom = Pom(new Vector3(30, 0.5f, 0));
		List<string> seen = Actions(pom.GetComponent<BasicActor>(), 6);
		Assert.True(pom == null);
		// Only the last two actions are checked: whatever came first, the run ends in Fall then
		// Die.
		Assert.Equal(new[] { "Fall", "Die" }, seen.GetRange(seen.Count - 2, 2));
	}

	[Fact]
	public void EnemyThatFallsIntoWaterDrowns()
	{
		var water = new GameObject("Water");
		water.transform.position = new Vector3(30, -3, 0);
		BoxCollider area = water.AddComponent<BoxCollider>();
		area.size = new Vector3(4, 2, 4);
		area.isTrigger = true;
		// The trigger box spans y from -4 to -2 and x from 28 to 32, so the Pom dropping at x = 30
		// enters it.
		WaterEmitter.Attach(water).waterLevel = -2;
		GameObject pom = Pom(new Vector3(30, 0.5f, 0));

		// Gone long before it could fall out of the world.
		Host.Run(1f);
		Assert.True(pom == null);
	}

	[Fact]
	public void EnemyHurtsThePlayerItTouches()
	{
		GameObject pom = Pom(new Vector3(0, 0.5f, 0));
		// The player stands 0.8 away along +z, touching the Pom.
		GameObject player = Player(new Vector3(0, 0.5f, 0.8f));
		var listener = player.GetComponentInChildren<DamageListener>();
		float damage = 0;
		Vector3 direction = Vector3.zero;
		for (int i = 0; i < 5 && damage == 0; i++)
		{
			Host.Step();
			damage = listener.damage;
			direction = listener.direction;
		}
		Assert.Equal(0.25f, damage);
		Assert.True(direction.z < 0);

		// With the listener disabled the damage stays 0 although the two still touch.
		listener.enabled = false;
		for (int i = 0; i < 5; i++, Host.Step()) Assert.Equal(0f, listener.damage);
	}

	[Fact]
	public void WhatIsDestroyedForeverStaysGoneWhenTheSceneLoadsAgainUntilTheStageIsLeft()
	{
		GameObject prefab = Host.CreatePrefab("General/Bubbles/LifeBubble/LifeBubble");
		prefab.AddComponent<Rigidbody>().useGravity = false;
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<LifeBubbleLogic>();
		Vector3 at = new Vector3(0, 1.2f, 0);
		LifeBubbleLogic bubble = null;
		// The callback runs on each load and points bubble at the new copy, so bubble stays null
		// only when a load made none.
		Host.RegisterScene("Stage", () => bubble = ((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<LifeBubbleLogic>());
		Host.LoadScene("Stage");
		Strike(at);
		Assert.True(bubble == null);

		// The reload brings no bubble back; only after ExitStage does the next load create one
		// again.
		Host.LoadScene("Stage");
		Host.Step();
		Assert.True(bubble == null);
		ProgressSingleton.ExitStage();
		Host.LoadScene("Stage");
		Host.Step();
		Assert.True(bubble != null);
	}

	[Fact]
	public void ViewShowsTheCellOfTheViewNameAndTheFacingQuadrant()
	{
		GameObject pom = Pom(new Vector3(0, 0.5f, 0));
		Material material = pom.transform.FindChild("PomView").renderer.material;
		Host.Step(10);
		// A scale of 0.25 on both axes shows a quarter of the sheet each way, one cell of a 4 by 4
		// grid; the offset picks the cell, here column 1, row 3, and column 3, row 2 once
		// menacing.
		Assert.Equal(new Vector2(0.25f, 0.25f), material.mainTextureScale);
		Assert.Equal(new Vector2(0.25f, 0.75f), material.mainTextureOffset);

		Player(new Vector3(2.5f, 0.5f, 0));
		Host.Step(3);
		Assert.Equal("Menace", pom.GetComponent<BasicActor>().current);
		Assert.Equal(new Vector2(0.75f, 0.5f), material.mainTextureOffset);
	}
}
