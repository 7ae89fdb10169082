using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The enemy families, the generator, the dust and the Geoleco pillar, built as their prefabs are.
public class EnemyTests : GameTest
{
	public EnemyTests()
	{
		// The list is static and shared by every test, so it is emptied here. The checks rely on
		// index 0 being the first object spawned in this test.
		Spawned.all.Clear();
		// A fixed seed makes the enemies' random choices repeat from run to run.
		UnityEngine.Random.seed = 7;
		// The ground (top at y = 0).
		var floor = new GameObject("Floor");
		floor.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);
		floor.transform.position = new Vector3(0, -0.5f, 0);
	}

	static GameObject Enemy(string name, Vector3 at, params string[] children)
	{
		return (GameObject)Object.Instantiate(Prefab(name, children), at, Quaternion.identity);
	}

	// Root with Rigidbody (drag stands for the floor's friction), BoxCollider and <name>Logic; the child <name>View
	// draws the sprite sheet; other named children.
	static GameObject Prefab(string name, params string[] children)
	{
		GameObject prefab = Host.CreatePrefab("General/Charactors/Enemies/" + name);
		var view = new GameObject(name + "View");
		view.transform.parent = prefab.transform;
		view.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		view.AddComponent(Type.GetType(name + "View, Assembly-CSharp"));
		foreach (string child in children) new GameObject(child).transform.parent = prefab.transform;
		// Only prefabs that ask for a "Particle System" child get the component, so only the Rock
		// Pom has one.
		if (Array.IndexOf(children, "Particle System") >= 0) prefab.transform.FindChild("Particle System").gameObject.AddComponent<ParticleSystem>();
		prefab.AddComponent<Rigidbody>().drag = 1;
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent(Type.GetType(name + "Logic, Assembly-CSharp"));
		return prefab;
	}

	// Where the player's logic would put it and tell the world.
	static void MoveTo(GameObject player, Vector3 at)
	{
		player.transform.position = at;
		WorldSingleton.playerPosition = at;
	}

	// Steps until done (or the time is up).
	static bool RunUntil(Func<bool> done, float seconds)
	{
		// The condition is checked before each step and once more when time is up. A success on
		// the last frame still counts.
		for (float t = 0; t < seconds; t += Host.frameTime)
		{
			if (done()) return true;
			Host.Step();
		}
		return done();
	}

	// A water volume from y = -1 to 3 around the point.
	static void Water(Vector3 at)
	{
		var water = new GameObject("Water");
		water.transform.position = at + Vector3.up;
		BoxCollider area = water.AddComponent<BoxCollider>();
		area.size = new Vector3(12, 4, 12);
		area.isTrigger = true;
		WaterEmitter.Attach(water).waterLevel = 3;
	}

	// Each Pom holds still while the player is just out of its radius, then attacks it once it steps in.
	[Theory]
	[InlineData("DarkPom", 5, "Attack")]
	[InlineData("GhostPom", 4, "Attack")]
	[InlineData("RockPom", 5, "Action")]
	[InlineData("SkyPom", 5, "Attack")]
	[InlineData("WaterPom", 4, "Attack")]
	public void EachPomAttacksThePlayerWithinItsRadiusInItsOwnWay(string name, float radius, string attack)
	{
		float high = name == "SkyPom" ? 2 : 0;
		if (name == "WaterPom") Water(Vector3.zero);
		Vector3 home = new Vector3(0, 0.5f + high, 0);
		GameObject pom = Enemy(name, home, name == "RockPom" ? new[] { "Particle System" } : new string[0]);
		var actor = pom.GetComponent<BasicActor>();
		// The TextureCell is looked up only after stepping, because the prefab here never adds one
		// itself.
		Host.Step(2);
		var cell = pom.GetComponentInChildren<TextureCell>();
		// Just out of reach, wherever it goes.
		GameObject player = Player(Vector3.zero);
		for (int i = 0; i < 30; i++, Host.Step())
		{
			// The offset is sqrt((r + 0.3)² − high²) so the straight-line distance is r + 0.3 with
			// the pom `high` above the player. For the Sky Pom, r = 5 and high = 2 give sqrt(28.09
			// − 4) ≈ 4.91, and sqrt(4.91² + 2²) = 5.3.
			player.transform.position = pom.transform.position + new Vector3(Mathf.Sqrt(Sq(radius + 0.3f) - high * high), -high, 0);
			Assert.NotEqual("Menace", actor.current);
			Assert.NotEqual("Jump1", actor.current);
		}

		// Just within reach whenever it is idle (but the Sky Pom is left to fly home after its dive).
		Vector3 inside = new Vector3(Mathf.Sqrt(Sq(radius - 0.3f) - high * high), -high, 0);
		var seen = new List<string>();
		float nearest = float.MaxValue, alpha = 1, life = 0, drag = 0, back = 0;
		bool hidden = true, rainbow = false, away = false, after = false;
		// This is the state expected after the attack. The loop stops once it has been reached
		// after the attack and the pom is idle again.
		string then = name == "DarkPom" ? "Jump1" : name == "SkyPom" ? "Hover" : attack;
		for (int i = 0; i < 400 && !(after && actor.current == null); i++)
		{
			// The player is moved only while the pom is idle, so it is never dragged along
			// mid-attack. The Sky Pom is left alone once it has dived, so its flight home can be
			// measured.
			if (actor.current == null && !after && (name != "SkyPom" || !seen.Contains(attack))) player.transform.position = pom.transform.position + inside;
			Vector3 before = pom.rigidbody.velocity;
			Host.Step();
			if (!seen.Contains(actor.current)) seen.Add(actor.current);
			// This records how far from home it ended up when the attack first ended. The Sky Pom
			// must then get more than 1 closer.
			if (back == 0 && seen.Contains(attack) && actor.current != attack) back = Vector3.Distance(pom.transform.position, home);
			after |= seen.Contains(attack) && actor.current == then;
			if (actor.current == attack) nearest = Mathf.Min(nearest, Vector3.Distance(pom.transform.position, player.transform.position));
			if (actor.current == attack && drag == 0) drag = pom.rigidbody.drag;
			if (actor.current == "Menace" || actor.current == attack) alpha = Mathf.Min(alpha, cell.color.a);
			if (actor.current == "Menace") hidden &= !pom.GetComponent<ShadowCaster>().enabled;
			// This counts as a hop back when the velocity gained this step points away from the
			// player, with a dot product below −1.
			if (actor.current == "Jump1") away |= Vector3.Dot(pom.rigidbody.velocity - before, player.transform.position - pom.transform.position) < -1;
			// This runs on the first Action frame only. It strikes once there, and its life must
			// still read 2 afterwards.
			if (actor.current == "Action" && !rainbow)
			{
				rainbow = cell.color != Color.white && pom.GetComponentInChildren<ParticleSystem>().isPlaying;
				Strike(pom.transform.position);
				life = pom.GetComponent<LifeParameter>().life;
			}
		}
		Assert.Contains(attack, seen);
		// The pom must close in well inside its radius. That is below 2.5 for radius 5 and below
		// 1.5 for radius 4.
		Assert.True(nearest < radius - 2.5f, name + " came within " + nearest);
		switch (name)
		{
			// It may also hop back from the player.
			case "DarkPom": Assert.True(away); break;
			// Unseen in mid-dash, and without a shadow from its menace on.
			case "GhostPom": Assert.True(alpha < 0.1f && hidden); break;
			// Its rainbow dash cannot be hurt.
			case "RockPom":
				Assert.True(rainbow);
				Assert.Equal(2f, life);
				RunUntil(() => actor.current != "Action", 1);
				Assert.False(pom.GetComponentInChildren<ParticleSystem>().isPlaying);
				Assert.Equal(Color.white, cell.color);
				break;
			// It flies back home after the dive.
			case "SkyPom": Assert.True(Vector3.Distance(pom.transform.position, home) < back - 1); break;
			// In the water it dashes through the water, with the water's drag.
			case "WaterPom": Assert.DoesNotContain("Attack2", seen); Assert.Equal(3f, drag); break;
		}
		Assert.Empty(Host.exceptions);
	}

	// The Dark Pom hops back from a player steeply below it too, though the way back rises higher than its hop.
	[Fact]
	public void DarkPomHopsBackFromAPlayerSteeplyBelowIt()
	{
		GameObject pom = Enemy("DarkPom", new Vector3(0, 0.5f, 0));
		var actor = pom.GetComponent<BasicActor>();
		Host.Step(2);
		Player(new Vector3(0.5f, -1.5f, 0));
		Assert.True(RunUntil(() => actor.current == "Jump1", 5));
		Host.Step(3);
		// The player is at +x, so the hop must go toward −x and upward.
		Assert.True(pom.rigidbody.velocity.x < 0 && pom.rigidbody.velocity.y > 0, "hop " + pom.rigidbody.velocity);
	}

	// Records each object made from a prefab that carries it (the boss tests use it too).
	internal class Spawned : MonoBehaviour
	{
		public static readonly List<GameObject> all = new List<GameObject>();
		void Awake() { all.Add(gameObject); }
	}

	// A projectile's prefab: Rigidbody, BoxCollider, the listener and emitter its logic fetches, and the logic.
	static void Projectile(string path, string logic, bool gravity)
	{
		GameObject prefab = Host.CreatePrefab("General/Charactors/Enemies/Riccoles/" + path);
		prefab.AddComponent<Spawned>();
		prefab.AddComponent<Rigidbody>().useGravity = gravity;
		prefab.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
		prefab.AddComponent<AttackListener>();
		prefab.AddComponent<DamageEmitter>();
		prefab.AddComponent(Type.GetType(logic + ", Assembly-CSharp"));
	}

	// Each Riccole hops about when idle, and charges, jumps and throws its own projectile at the player.
	[Theory]
	[InlineData("Riccole", "Riccole/RiccoleBomb", "RiccoleBombLogic", true)]
	[InlineData("BeamRiccole", "BeamRiccole/RiccoleBeam", "RiccoleBeamLogic", false)]
	[InlineData("BoomerangRiccole", "BoomerangRiccole/RiccoleBoomerang", "RiccoleBoomerangLogic", false)]
	[InlineData("DarkRiccole", "DarkRiccole/DarkRiccoleBomb", "DarkRiccoleBombLogic", true)]
	[InlineData("HammerRiccole", "HammerRiccole/RiccoleHammer", "RiccoleHammerLogic", true)]
	[InlineData("JetRiccole", "JetRiccole/RiccoleFire", "RiccoleFireLogic", false)]
	public void EachRiccoleThrowsItsProjectileAtThePlayer(string name, string projectile, string logic, bool gravity)
	{
		Projectile(projectile, logic, gravity);
		// The effects carry Spawned too, so an explosion lands at index 1, right after the
		// projectile.
		foreach (string effect in new[] { "ExplosionEffect", "SmallExplosionEffect" })
			Host.CreatePrefab("General/Effects/" + effect).AddComponent<Spawned>();
		bool jet = name == "JetRiccole", beam = name == "BeamRiccole";
		if (beam) Water(Vector3.zero);
		// The Jet Riccole starts 2 up, and the player is set 2 lower, so the player stands on the
		// floor.
		GameObject riccole = Enemy(name, new Vector3(0, jet ? 2.5f : 0.5f, 0));
		var actor = riccole.GetComponent<BasicActor>();
		if (!jet && !beam)
		{
			// Its wander hop goes somewhere.
			Assert.True(RunUntil(() => actor.current == "Jump1", 3));
			Vector3 from = riccole.transform.position;
			Assert.True(RunUntil(() => actor.current == null, 3));
			Vector3 hop = riccole.transform.position - from;
			Assert.True(new Vector2(hop.x, hop.z).magnitude > 0.5f, name + " hopped " + hop);
		}

		GameObject player = Player(riccole.transform.position + new Vector3(3, jet ? -2 : 0, 0));
		var hurt = player.GetComponentInChildren<DamageListener>();
		// The first spawned object is the thrown projectile. This holds only because the list was
		// cleared and the effects come later.
		Assert.True(RunUntil(() => Spawned.all.Count > 0, 3));
		GameObject thrown = Spawned.all[0];
		Assert.NotNull(thrown.GetComponent(logic));
		// The beam is struck as soon as it appears, so its lifetime is measured from the hit.
		if (beam) Strike(thrown.transform.position);
		bool hit = false;
		float scale = 0, time = 0;
		// The 6 s cap is longer than the longest projectile life checked below, the boomerang's 5
		// s.
		RunUntil(() =>
		{
			hit |= hurt.damage > 0;
			time += Host.frameTime;
			if (thrown != null) scale = Mathf.Max(scale, thrown.transform.localScale.x);
			return thrown == null;
		}, 6);
		Assert.True(thrown == null);
		switch (name)
		{
			// The bombs explode where they land.
			case "Riccole": Assert.StartsWith("SmallExplosionEffect", Spawned.all[1].name); break;
			case "DarkRiccole": Assert.StartsWith("ExplosionEffect", Spawned.all[1].name); break;
			// The beam is gone when hit.
			case "BeamRiccole": Assert.True(time < 0.05f); break;
			// The boomerang homes on the player for 5 s.
			case "BoomerangRiccole": Assert.True(hit); Assert.InRange(time, 4.9f, 5.1f); break;
			case "HammerRiccole": Assert.InRange(time, 1.9f, 2.1f); break;
			// The fire grows as it flies at the player, for 3 s.
			case "JetRiccole": Assert.True(hit); Assert.InRange(scale, 1.4f, 1.5f); Assert.InRange(time, 2.9f, 3.1f); break;
		}
		Assert.Empty(Host.exceptions);
	}

	// A Wilda's bullet: a Rigidbody without gravity, a small trigger and the DamageEmitter that hurts the player.
	static void Bullet(string wilda)
	{
		GameObject bullet = Host.CreatePrefab("General/Charactors/Enemies/Wildas/" + wilda + "/" + wilda + "Bullet");
		bullet.AddComponent<Rigidbody>().useGravity = false;
		BoxCollider area = bullet.AddComponent<BoxCollider>();
		area.size = Vector3.one * 0.2f;
		area.isTrigger = true;
		bullet.AddComponent<DamageEmitter>();
	}

	// Each Wilda faces the player in its radius, charges and launches its volley of pooled bullets, and hides them when hit.
	[Theory]
	[InlineData("Wilda", 6, 40)]
	[InlineData("BlackWilda", 6, 20)]
	[InlineData("GreenWilda", 6, 26)]
	[InlineData("OrangeWilda", 6, 40)]
	[InlineData("PinkWilda", 6, 20)]
	[InlineData("YellowWilda", 4, 20)]
	public void EachWildaLaunchesItsVolleyAndHidesItWhenHit(string name, float radius, int count)
	{
		Bullet(name);
		GameObject wilda = Enemy(name, new Vector3(0, 0.5f, 0));
		var actor = wilda.GetComponent<BasicActor>();
		var bullets = new List<Transform>();
		// The root's own Rigidbody is not a child, so only the pooled bullets are counted.
		foreach (Transform child in wilda.transform) if (child.rigidbody != null) bullets.Add(child);
		Assert.Equal(count, bullets.Count);
		Host.Step(2);
		GameObject player = Player(new Vector3(0, 0.5f, radius + 0.3f));
		// While the player is outside the radius, the Wilda must stay idle or falling for the
		// whole second, so RunUntil must return false.
		Assert.False(RunUntil(() => actor.current != null && actor.current != "Fall", 1));

		player.transform.position = new Vector3(0, 0.5f, radius - 0.3f);
		var seen = new List<string>();
		int most = 0;
		bool up = false;
		RunUntil(() =>
		{
			if (!seen.Contains(actor.current)) seen.Add(actor.current);
			int shown = bullets.FindAll(b => b.gameObject.activeSelf).Count;
			most = Mathf.Max(most, shown);
			foreach (Transform b in bullets) up |= b.gameObject.activeSelf && Mathf.Abs(b.rigidbody.velocity.y) > 0.1f;
			return shown == count;
		}, 3);
		Assert.Equal(count, most);
		// Only the Yellow Wilda's volley is three-dimensional.
		Assert.Equal(name == "YellowWilda", up);
		// A player straight along +z must leave the Wilda facing quadrant 3.
		Assert.Equal(3, wilda.GetComponent<DirectionParameter>().quadrant);

		Strike(wilda.transform.position);
		Assert.NotEqual("Launch", actor.current);
		Assert.True(bullets.TrueForAll(b => !b.gameObject.activeSelf));
		Assert.Empty(Host.exceptions);
	}

	// Each Dezo moves in its pattern while its view runs through its four frames.
	[Theory]
	[InlineData("Dezo")]
	[InlineData("ChaseDezo")]
	[InlineData("CircularDezo")]
	[InlineData("LinearDezo")]
	public void EachDezoMovesInItsPattern(string name)
	{
		GameObject prefab = Host.CreatePrefab("General/Charactors/Enemies/Dezos/" + name);
		var view = new GameObject("DezoView");
		view.transform.parent = prefab.transform;
		view.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Transparent/Diffuse"));
		view.AddComponent<TextureCell>();
		view.AddComponent<DezoView>();
		prefab.AddComponent<Rigidbody>().drag = 1;
		prefab.AddComponent<BoxCollider>();
		Component logic = prefab.AddComponent(Type.GetType(name + "Logic, Assembly-CSharp"));
		// These are set on the prefab before Instantiate, so the copy starts with them.
		if (logic is CircularDezoLogic) ((CircularDezoLogic)logic).center = new Vector3(2, 0, 0);
		if (logic is LinearDezoLogic) ((LinearDezoLogic)logic).direction = new Vector3(3, 0, 0);
		Vector3 home = new Vector3(0, 0.5f, 0);
		GameObject dezo = (GameObject)Object.Instantiate(prefab, home, Quaternion.identity);
		GameObject player = Player(new Vector3(0, 0.5f, 6));
		// Only the plain Dezo is pushed 3 off home, so there is something to pull it back from.
		if (name == "Dezo") dezo.rigidbody.position = new Vector3(3, 0.5f, 0);
		var cell = dezo.GetComponentInChildren<TextureCell>();
		var frames = new HashSet<int>();
		var path = new List<Vector3>();
		float alpha = 1;
		for (int i = 0; i < 360; i++)
		{
			Host.Step();
			frames.Add(cell.horizontalIndex);
			path.Add(dezo.transform.position - home);
			alpha = Mathf.Min(alpha, cell.color.a);
		}
		Assert.Equal(new HashSet<int> { 0, 1, 2, 3 }, frames);
		switch (name)
		{
			// Pulled back home.
			case "Dezo": Assert.True(path[299].magnitude < 0.3f); break;
			// Toward the player, at about 1.2 m/s.
			case "ChaseDezo": Assert.InRange(path[59].z, 1, 1.5f); Assert.InRange(path[179].z, 3, 4.5f); break;
			// Round the circle through home in 2 s.
			case "CircularDezo": Assert.True((path[59] - new Vector3(4, 0, 0)).magnitude < 0.3f && path[119].magnitude < 0.3f); break;
			// Out to its end, fades away, and fades in again at home.
			case "LinearDezo": Assert.True(path.Exists(p => p.x > 2.9f) && alpha == 0 && path[239] == Vector3.zero); break;
		}
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void GeneratorSpawnsItsEnemyNearThePlayerBringsItBackWhenOutOfReachAndStopsOnceItIsKilled()
	{
		Bullet("Wilda");
		GameObject wilda = Prefab("Wilda");
		wilda.AddComponent<Spawned>();
		GameObject prefab = Host.CreatePrefab("Generator");
		prefab.AddComponent<EnemyGeneratorLogic>().prefab = wilda;
		Vector3 home = new Vector3(0, 0.5f, 0);
		Object.Instantiate(prefab, home, Quaternion.identity);
		// Instantiating the generator spawns its enemy at once, through the Spawned component on
		// the Wilda prefab.
		GameObject enemy = Spawned.all[0];
		GameObject player = Player(new Vector3(8, 0.5f, 0));
		// At 8 away the player is out of reach, so the enemy stays hidden.
		Host.Step(5);
		Assert.False(enemy.activeSelf);

		MoveTo(player, new Vector3(4, 0.5f, 0));
		Host.Step();
		// Child 0 is the view, which Prefab adds first.
		Assert.True(enemy.activeInHierarchy && enemy.transform.GetChild(0).gameObject.activeInHierarchy);
		// Its pooled bullets stay hidden.
		Assert.Equal(1, Array.FindAll(enemy.GetComponentsInChildren<Transform>(), t => t.gameObject.activeSelf && t.rigidbody != null).Length);

		// Out of the active part of the world: hidden and put back, then shown again as its home is in reach.
		enemy.rigidbody.position = new Vector3(0, 0.5f, 30);
		Host.Step();
		Assert.False(enemy.activeSelf);
		Assert.Equal(home, enemy.transform.position);
		Host.Step();
		Assert.True(enemy.activeSelf);

		Strike(home);
		// This gives the killed enemy a second to be destroyed.
		Host.Run(1);
		Assert.True(enemy == null);
		MoveTo(player, new Vector3(40, 0.5f, 0));
		Host.Step(2);
		MoveTo(player, new Vector3(4, 0.5f, 0));
		Host.Step(2);
		// The list still holds only the destroyed first enemy, so leaving and coming back spawned
		// nothing new.
		Assert.Single(Spawned.all);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void DustShowsAfterAMomentShrinksOverItsLifeAndIsGone()
	{
		var dust = new GameObject("Dust");
		dust.AddComponent<MeshRenderer>();
		DustLogic logic = dust.AddComponent<DustLogic>();
		logic.size = 2;
		logic.lifeTime = 1;
		// With size 2 and a life of 1 s, the dust is still hidden at 0.1 s. By 0.7 s it has shrunk
		// to about half its size, and by 1.3 s it is gone.
		Host.Run(0.1f);
		Assert.False(dust.renderer.enabled);
		Host.Run(0.6f);
		Assert.True(dust.renderer.enabled);
		Assert.InRange(dust.transform.localScale.x, 0.9f, 1.1f);
		Host.Run(0.6f);
		Assert.True(dust == null);
	}

	[Fact]
	public void GeolecoSpreadsItsFloorDropsItsPillarThenShrinksBoth()
	{
		var geoleco = new GameObject("Geoleco");
		geoleco.transform.position = new Vector3(0, 1, 0);
		GameObject body = new GameObject("GeolecoBody"), floor = new GameObject("GeolecoFloor");
		// The chained assignment puts both the body and the floor under the Geoleco.
		body.transform.parent = floor.transform.parent = geoleco.transform;
		// Both start inactive, so the checks below see Raise switch them on.
		body.SetActive(false);
		floor.SetActive(false);
		geoleco.AddComponent<GeolecoLogic>().Raise();

		Host.Run(0.25f);
		Assert.True(floor.activeSelf && !body.activeSelf);
		Assert.InRange(floor.transform.localScale.x, 1.8f, 2.2f);
		Host.Run(0.75f);
		Assert.True(body.activeSelf);
		Assert.Equal(new Vector3(3, 100, 3), body.transform.localScale);
		Assert.InRange(body.transform.position.y, 129, 133);
		Host.Run(0.75f);
		Assert.Equal(100.5f, body.transform.position.y);
		Assert.InRange(body.transform.localScale.x, 1.3f, 1.7f);
		Host.Run(0.35f);
		// By 2.1 s after Raise, both the body and the floor are hidden again.
		Assert.False(body.activeSelf || floor.activeSelf);
	}

	static float Sq(float x) { return x * x; }
}
