using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own save folder.
public abstract class GameTest : IDisposable
{
	/// <summary>
	/// Scene names in the order they load, filled through Host.SceneLoaded; tests compare it with
	/// whole expected sequences.
	/// </summary>
	protected readonly List<string> loaded = new List<string>();
	/// <summary>
	/// One new folder per test ("N" gives 32 hex digits with no hyphens), so no test reads
	/// another's saves.
	/// </summary>
	readonly string saveFolder = Path.Combine(Path.GetTempPath(), "io-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		Host.persistentDataPath = saveFolder;
		Host.SceneLoaded = loaded.Add;
	}

	// A test fails too where the game's own code threw inside a message.
	public void Dispose()
	{
		// Taken before Reset, which starts the engine over; only the first exception is wrapped.
		Exception thrown = Host.exceptions.Count > 0 ? Host.exceptions[0] : null;
		Host.Reset();
		// The folder exists only if something was saved; it is deleted with its contents.
		if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
		// Thrown after the cleanup, so the folder is removed even when the test fails this way.
		if (thrown != null) throw new Exception("the game threw", thrown);
	}

	/// <summary>
	/// found is set by the scene's builder while LoadScene runs; if the builder never runs, the
	/// result is null.
	/// </summary>
	protected static T Scene<T>(string scene) where T : Component
	{
		T found = null;
		Host.RegisterScene(scene, () => found = new GameObject(typeof(T).Name).AddComponent<T>());
		Host.LoadScene(scene);
		return found;
	}

	/// <summary>
	/// Press and release fall on separate frames, so code that waits for the press or for the
	/// release sees each one.
	/// </summary>
	protected static void Tap(string button)
	{
		Host.Press(button);
		Host.Step();
		Host.Release(button);
		Host.Step();
	}

	// Holds a direction axis at a value, or lets it go at 0.
	protected static void Push(string axis, float value)
	{
		// Exactly 0 lets the axis go; any other value, negative too, holds it.
		if (value == 0) Host.Release(axis); else Host.Press(axis);
		Host.SetAxis(axis, value);
	}

	protected static bool Played(string clip)
	{
		// Only each source's last one-shot is checked, so a clip followed by another on the same
		// source no longer counts.
		foreach (AudioSource source in SystemSingleton.systemObject.GetComponents<AudioSource>())
			if (source.lastOneShotClip != null && source.lastOneShotClip.name == clip) return true;
		return false;
	}

	// A player as its logic leaves it for the others: the root with AllyEmitter, a child "IoDamage" with a trigger
	// and the DamageListener; the world knows where it is.
	protected static GameObject Player(Vector3 at)
	{
		var player = new GameObject("Io");
		player.transform.position = at;
		var damage = new GameObject("IoDamage");
		damage.transform.parent = player.transform;
		damage.transform.localPosition = Vector3.zero;
		damage.AddComponent<BoxCollider>().isTrigger = true;
		DamageListener.Attach(damage);
		AllyEmitter.Attach(player);
		// The position is set once here and does not follow the object when it moves.
		WorldSingleton.playerObject = player;
		WorldSingleton.playerPosition = at;
		return player;
	}

	// The player's attack barrier, shown for two frames where it overlaps what is there.
	protected static void Strike(Vector3 at)
	{
		var barrier = new GameObject("IoBarrierView");
		barrier.transform.position = at;
		barrier.AddComponent<BoxCollider>().isTrigger = true;
		AttackEmitter.Attach(barrier);
		// Two frames give the overlap time to register before the barrier is destroyed.
		Host.Step(2);
		UnityEngine.Object.Destroy(barrier);
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	// A player's prefab at General/Charactors/Players/<Name>/<Name>: root with Rigidbody and the logic; children
	// <Name>Body (collider), <Name>Damage, <Name>BarrierView, "Particle System", the view, and the life ring.
	protected static GameObject Prefab(string name, Type logic, Type view, Type ring)
	{
		GameObject prefab = Host.CreatePrefab("General/Charactors/Players/" + name + "/" + name);
		Child(prefab, name + "Body").AddComponent<BoxCollider>().size = new Vector3(0.6f, 1, 0.6f);
		Child(prefab, name + "Damage").AddComponent<BoxCollider>().isTrigger = true;
		GameObject barrier = Child(prefab, name + "BarrierView");
		barrier.AddComponent<BoxCollider>().isTrigger = true;
		barrier.AddComponent<MeshRenderer>();
		Child(prefab, "Particle System").AddComponent<ParticleSystem>();
		GameObject viewChild = Child(prefab, name + "View");
		viewChild.AddComponent<MeshRenderer>();
		viewChild.AddComponent(view);
		if (ring != null)
		{
			GameObject ringChild = Child(prefab, name + "LifeRing");
			ringChild.AddComponent<MeshRenderer>();
			ringChild.AddComponent(ring);
		}
		// Added last: AddComponent runs Awake at once, so the logic already finds its children and
		// the Rigidbody.
		prefab.AddComponent<Rigidbody>();
		prefab.AddComponent(logic);
		return prefab;
	}
}
