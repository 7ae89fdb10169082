// The start: does Unity's part for the game. It registers a builder for each scene whose objects the code names,
// loads OpeningScene, runs the player loop in real time, presses the Action button for each line read from standard
// input, and prints the name of each scene the game loads. Engine scenes (CentralScene, RestartScene, the stages)
// have no builder here: their name is printed and the loop goes on. It stops when the game quits, or a few seconds
// after standard input ends.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

static class Program
{
	static void Main()
	{
		Host.RegisterScene("OpeningScene", () => new GameObject("OpeningGUI").AddComponent<OpeningGUI>());
		Host.RegisterScene("TitleScene", () => new GameObject("TitleGUI").AddComponent<TitleGUI>());
		Host.RegisterScene("ResumeScene", () =>
		{
			var go = new GameObject("ResumeLogic");
			go.AddComponent<Commenter>().text = new[] { "CONTINUE" };
			go.AddComponent<ResumeLogic>();
		});
		Host.RegisterScene("GameOverScene", () => new GameObject("GameOverGUI").AddComponent<GameOverGUI>());
		Host.RegisterScene("EndingScene", () =>
		{
			var go = new GameObject("EndingGUI");
			go.AddComponent<Commenter>().text = new[] {
				"All the stages are cleared.", "The long way is over.",
				"The doors are closed,", "the bubbles are still.",
				"The island is quiet again.", "Io looks back on the way.",
				"Other doors wait", "for another day.",
				"Thank you for playing!",
				"Rank: BRONZE", "Rank: SILVER", "Rank: GOLD", "Rank: CRYSTAL",
			};
			go.AddComponent<EndingGUI>();
		});
		Host.SceneLoaded = name => Console.WriteLine(name);

		var lines = new ConcurrentQueue<string>();
		bool ended = false;
		new Thread(() => { string line; while ((line = Console.ReadLine()) != null) lines.Enqueue(line); ended = true; }) { IsBackground = true }.Start();

		Application.LoadLevel("OpeningScene");
		float endAt = float.MaxValue;
		while (!Host.quitRequested && Time.realtimeSinceStartup < endAt)
		{
			string line;
			if (lines.TryDequeue(out line)) Host.Press("Action");
			Host.Step();
			Host.Release("Action");
			if (ended && lines.IsEmpty && endAt == float.MaxValue) endAt = Time.realtimeSinceStartup + 8f;
			Thread.Sleep((int)(Host.frameTime * 1000));
		}
	}
}
