using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine and its own save folder.
public abstract class GameTest : IDisposable
{
	protected readonly List<string> loaded = new List<string>();
	readonly string saveFolder = Path.Combine(Path.GetTempPath(), "io-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Host.Reset();
		Host.persistentDataPath = saveFolder;
		Host.SceneLoaded = loaded.Add;
	}

	public void Dispose()
	{
		Host.Reset();
		if (Directory.Exists(saveFolder)) Directory.Delete(saveFolder, true);
	}

	protected static T Scene<T>(string scene) where T : Component
	{
		T found = null;
		Host.RegisterScene(scene, () => found = new GameObject(typeof(T).Name).AddComponent<T>());
		Host.LoadScene(scene);
		return found;
	}

	protected static void Tap(string button)
	{
		Host.Press(button);
		Host.Step();
		Host.Release(button);
		Host.Step();
	}

	protected static bool Played(string clip)
	{
		foreach (AudioSource source in SystemSingleton.systemObject.GetComponents<AudioSource>())
			if (source.lastOneShotClip != null && source.lastOneShotClip.name == clip) return true;
		return false;
	}
}
