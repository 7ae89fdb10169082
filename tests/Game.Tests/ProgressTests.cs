/*
 * Drives the save and progress API and the resume, game-over and ending screens through the test
 * Host, which loads registered scenes, steps time and simulates input. Host.Reset starts a new run
 * from what was saved, so the tests can check which values survive. Stage runs go through
 * PlayStage: enter, take stars, add time, exit. Scenes built by SceneWithText get their text
 * before the screen's own component is added. Asserts read the singletons' state and the list of
 * loaded scenes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	/// <summary>
	/// Thirteen captions, "line0" to "line12"; the ending test checks line0, line4, line8 and
	/// line11 as the slideshow moves on.
	/// </summary>
	static readonly string[] endingText = Enumerable.Range(0, 13).Select(i => "line" + i).ToArray();

	// The object a scene holds: its text lines (Commenter) and the screen's logic.
	static T SceneWithText<T>(string scene, params string[] text) where T : Component
	{
		// This is set inside the scene callback, which runs during LoadScene, so it is only filled
		// once LoadScene has returned.
		T found = null;
		Host.RegisterScene(scene, () =>
		{
			var go = new GameObject(typeof(T).Name);
			// Commenter is added and given its lines before T is added, so the text is already
			// there when T's component starts.
			go.AddComponent<Commenter>().text = text;
			found = go.AddComponent<T>();
		});
		Host.LoadScene(scene);
		return found;
	}

	// One run of a stage: enter it, take the stars, spend the time, reach the goal.
	static ExitInfo PlayStage(int stage, float time, params int[] stars)
	{
		// The scene name comes from the stage number: stage 2 gives "Stage2Scene".
		ProgressSingleton.EnterStage(stage, "Stage" + stage + "Scene");
		// Each id goes through SetLevel, so ExitStage can tell which of the stars are new for this
		// stage.
		foreach (int id in stars) ProgressSingleton.StageData.SetLevel(id);
		// Time is added, not set, so a run's time sums with whatever the stage already held.
		ProgressSingleton.StageData.Time += time;
		ProgressSingleton.ExitStage();
		// ExitStage fills exitInfo; the test reads that result rather than the state, which
		// ExitStage resets.
		return ProgressSingleton.exitInfo;
	}

	static AudioSource Music()
	{
		// The source playing the current music clip; First throws if no source on the system
		// object has that clip.
		return SystemSingleton.systemObject.GetComponents<AudioSource>().First(s => s.clip == MusicSingleton.clip);
	}

	[Fact]
	public void WhatIsSavedIsReadBackByANewRunAndWhatIsNotIsLost()
	{
		ProgressSingleton.GameUserData.WriteString("Name", null);     // a cleared string is saved as no value
		ProgressSingleton.ExitScene("Stage1Scene", 2);
		ProgressSingleton.EnterStage(3, "Stage3Scene");
		ProgressSingleton.StageData.Time += 12.5f;
		Assert.Equal(12.5f, ProgressSingleton.StageData.Time);

		// A new run: the scene and stage entered are kept, the entry goes back to START_ENTRY and
		// the state is Restart, but the 12.5 s of stage time is gone.
		Host.Reset();
		Assert.Equal("Stage3Scene", ProgressSingleton.GameData.Scene);
		Assert.Equal(ProgressSingleton.START_ENTRY, ProgressSingleton.GameData.Entry);
		Assert.Equal(3, ProgressSingleton.StageData.Stage);
		Assert.Equal(PlayState.Restart, ProgressSingleton.GameData.PlayState);
		Assert.Equal(0f, ProgressSingleton.StageData.Time);
		// Nothing was stored under "Name", so ReadString returns the given default.
		Assert.Equal("none", ProgressSingleton.GameUserData.ReadString("Name", "none"));
	}

	[Fact]
	public void ClearingTakesOnlyTheSubtreeItsNameSays()
	{
		PlayStage(1, 30f, 1);
		ProgressSingleton.EnterStage(2, "Stage2Scene");
		ProgressSingleton.StageUserData.WriteInt("Switch", 1);
		// GameOverGame followed by CancelRestart leaves the stage: stage 0, the stage's own user
		// data is cleared, and the clear and star of stage 1 stay in game data.
		ProgressSingleton.GameOverGame();
		ProgressSingleton.CancelRestart();
		Assert.Equal(0, ProgressSingleton.StageData.Stage);
		Assert.Equal(0, ProgressSingleton.StageUserData.ReadInt("Switch", 0));
		Assert.True(ProgressSingleton.GameData.Cleared(1) && ProgressSingleton.GameData.HasLevel(1, 1));
		Assert.Equal(30f, ProgressSingleton.GameData.TimeRecord(1));

		// Delete drops clears, stars, penalties and the play state, but the 30 s time record of
		// stage 1 is still there after a reset.
		ProgressSingleton.Delete();
		Host.Reset();
		Assert.False(ProgressSingleton.GameData.Cleared(1) || ProgressSingleton.GameData.HasLevel(1, 1));
		Assert.Equal(0, ProgressSingleton.GameData.PenaltyCount);
		Assert.Equal(PlayState.Central, ProgressSingleton.GameData.PlayState);
		Assert.Equal(30f, ProgressSingleton.GameData.TimeRecord(1));

		// DeleteAll also removes the time records; TimeRecord reports a stage with no record as
		// NaN.
		ProgressSingleton.DeleteAll();
		Host.Reset();
		Assert.True(float.IsNaN(ProgressSingleton.GameData.TimeRecord(1)));
	}

	[Fact]
	public void ExitStageRecordsTheFirstClearTheBestTimeAndTheStars()
	{
		// The first clear of stage 2 at 40 s with star 1 sets every flag for that star and the
		// time.
		ExitInfo first = PlayStage(2, 40f, 1);
		Assert.True(first.Cleared && first.TimeRecorded && first.LevelRecorded1);
		Assert.Equal(ExitState.Cleared, first.State);
		Assert.Equal(2, first.Stage);
		Assert.Equal(30, ProgressSingleton.GameData.Level);

		// 50 s is slower than 40 s and star 1 is already held, so only stars 2 and 3 count as new;
		// PreTimeRecord keeps the old 40 and TimeResult the 50 of this run.
		ExitInfo slower = PlayStage(2, 50f, 2, 3);
		Assert.False(slower.Cleared || slower.TimeRecorded || slower.LevelRecorded1);
		Assert.True(slower.LevelRecorded2 && slower.LevelRecorded3);
		Assert.Equal(40f, slower.PreTimeRecord);
		Assert.Equal(50f, slower.TimeResult);
		Assert.Equal(40f, ProgressSingleton.GameData.TimeRecord(2));
		Assert.Equal(3, ProgressSingleton.GameData.LevelRecord(2));
		Assert.Equal(PlayState.Central, ProgressSingleton.GameData.PlayState);

		// A star already held is not taken again: no level bonus.
		ExitInfo faster = PlayStage(2, 35f, 1);
		// 35 s beats 40 s, so the record moves down; ExitStage then sets the stage back to 0.
		Assert.True(faster.TimeRecorded);
		Assert.Equal(35f, ProgressSingleton.GameData.TimeRecord(2));
		Assert.Equal(40, ProgressSingleton.GameData.Level);
		Assert.Equal(0, ProgressSingleton.StageData.Stage);
	}

	[Fact]
	public void RestartResumeAndGameOverSetThePlayStateLevelAndPenalty()
	{
		ProgressSingleton.EnterStage(4, "Stage4Scene");
		ProgressSingleton.StageData.Life = 0.25f;
		// Restart only marks the state; the level and life change when the game is resumed.
		ProgressSingleton.Restart();
		Assert.Equal(PlayState.Restart, ProgressSingleton.GameData.PlayState);

		// Resuming gives Playing, level 24 and a full life of 1 in place of the 0.25 set before.
		ProgressSingleton.ResumeGame();
		Assert.Equal(PlayState.Playing, ProgressSingleton.GameData.PlayState);
		Assert.Equal(24, ProgressSingleton.GameData.Level);
		Assert.Equal(1f, ProgressSingleton.StageData.Life);

		// At level 0 ResumeGame leaves the level at 0 instead of taking one more away.
		ProgressSingleton.GameData.Level = 0;
		ProgressSingleton.ResumeGame();
		Assert.Equal(0, ProgressSingleton.GameData.Level);

		ProgressSingleton.StageData.Life = 0.25f;
		// Each GameOverGame counts one penalty, so two calls give 2; the level is 25 and life is
		// full again, and play goes on.
		ProgressSingleton.GameOverGame();
		ProgressSingleton.GameOverGame();
		Assert.Equal(2, ProgressSingleton.GameData.PenaltyCount);
		Assert.Equal(25, ProgressSingleton.GameData.Level);
		Assert.Equal(1f, ProgressSingleton.StageData.Life);
		Assert.Equal(PlayState.Playing, ProgressSingleton.GameData.PlayState);

		// CancelRestart records a game-over exit for stage 4 and returns to the central area.
		ProgressSingleton.CancelRestart();
		Assert.Equal(ExitState.GameOver, ProgressSingleton.exitInfo.State);
		Assert.Equal(4, ProgressSingleton.exitInfo.Stage);
		Assert.Equal(PlayState.Central, ProgressSingleton.GameData.PlayState);
	}

	[Theory]
	[InlineData(5, "RestartScene")]
	[InlineData(0, "GameOverScene")]
	public void ResumeShowsItsCommentThenGoesOnByTheLevel(int level, string next)
	{
		ProgressSingleton.GameData.Level = level;
		// Level 0 leads to the game-over scene, so it must be registered for that case to load.
		Host.RegisterScene("GameOverScene", () => new GameObject("GameOverGUI").AddComponent<GameOverGUI>());
		ResumeLogic resume = SceneWithText<ResumeLogic>("ResumeScene", "CONTINUE");
		Host.Step();
		GUITextEx comment = resume.GetComponent<GUITextEx>();
		Assert.Equal("CONTINUE", comment.text);
		Assert.True(comment.centered);
		// The camera must face the point (0, 1, -3): its forward and the direction to that point
		// agree to a dot product above 0.999.
		Vector3 toTarget = (new Vector3(0, 1, -3) - Camera.main.transform.position).normalized;
		Assert.True(Vector3.Dot(Camera.main.transform.forward, toTarget) > 0.999f);

		// After 2.5 s the screen is not waiting yet; 5 s more are enough for the next scene to
		// load.
		Host.Run(2.5f);
		Assert.False(SystemSingleton.waiting);
		Host.Run(5f);
		Assert.Equal(new[] { "ResumeScene", next }, loaded);
		// At level 0 the way through the game-over screen counts one penalty and sets level 25, as
		// a direct GameOverGame does; level 5 goes to RestartScene and keeps its level.
		Assert.Equal(level == 0 ? 1 : 0, ProgressSingleton.GameData.PenaltyCount);
		Assert.Equal(level == 0 ? 25 : level, ProgressSingleton.GameData.Level);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void GameOverFadesInShowsThePenaltyAndRestartsOnRelease()
	{
		// Two penalties, so the counter shows "02" in two digits.
		ProgressSingleton.GameOverGame();
		ProgressSingleton.GameOverGame();
		GameOverGUI gameOver = Scene<GameOverGUI>("GameOverScene");
		Host.Step();
		GUIColor fade = gameOver.GetComponent<GUIColor>();
		Assert.True(fade.color.a > 0.9f);
		Assert.Equal("02", gameOver.GetComponent<GUINumber>().text);
		// The screen starts faded to above 0.9 alpha and clears to below 0.05 within 1.5 s.
		Host.Run(1.5f);
		Assert.True(fade.color.a < 0.05f);

		// Holding Action for 3 s plays nothing; the push sound and the move on come only when the
		// button is released.
		Host.Press("Action");
		Host.Run(3f);
		Assert.False(Played("PushSound"));
		Host.Release("Action");
		Host.Step();
		Assert.True(Played("PushSound"));
		Host.Run(5f);
		Assert.Equal(new[] { "GameOverScene", "RestartScene" }, loaded);
	}

	[Theory]
	[InlineData(true, false, false, ClearRank.Bronze)]
	[InlineData(false, false, false, ClearRank.Silver)]
	[InlineData(true, true, false, ClearRank.Silver)]
	[InlineData(false, true, false, ClearRank.Gold)]
	[InlineData(false, true, true, ClearRank.Crystal)]
	public void FinishGameRanksByPenaltyStarsAndTimes(bool penalty, bool allStars, bool fast, ClearRank rank)
	{
		for (int stage = 1; stage <= 6; stage++)
		{
			// With allStars all six stages are played, stages 1 to 5 with stars 1, 2, 3 and stage
			// 6 with 1, 2; without it only stage 1 is played, with stars 1, 2. Each case compared:
			// a penalty ranks one step lower (all stars: Silver instead of Gold), and all stars at
			// 200 s per stage instead of 400 s give Crystal.
			if (allStars || stage == 1) PlayStage(stage, fast ? 200f : 400f, allStars && stage < 6 ? new[] { 1, 2, 3 } : new[] { 1, 2 });
		}
		if (penalty) ProgressSingleton.GameOverGame();
		Assert.False(ProgressSingleton.GameData.Finished);

		ProgressSingleton.FinishGame();
		Assert.Equal(rank, ProgressSingleton.GameData.Rank);
		Assert.True(ProgressSingleton.GameData.Finished);

		// A later, lower result keeps the best rank.
		ProgressSingleton.Delete();
		// After Delete, a run with one penalty and no stages would rank lower, yet the rank stays
		// at the one set before.
		ProgressSingleton.GameOverGame();
		ProgressSingleton.FinishGame();
		Assert.Equal(rank, ProgressSingleton.GameData.Rank);
	}

	[Fact]
	public void EndingPlaysTheSlideshowShowsTheRankAndLeadsToCentral()
	{
		// Five stages with all three stars and no penalty give Gold once the ending starts.
		for (int stage = 1; stage <= 5; stage++) PlayStage(stage, 100f, 1, 2, 3);
		EndingGUI ending = SceneWithText<EndingGUI>("EndingScene", endingText);
		Host.Step();
		Assert.Equal(ClearRank.Gold, ProgressSingleton.GameData.Rank);
		// The ending runs with timeScale 3 and its own music, started and playing.
		Assert.Equal(3f, Time.timeScale);
		Assert.Equal("EndingMusic", MusicSingleton.clip.name);
		Assert.True(Music().isPlaying);
		GUITextEx caption = ending.GetComponent<GUITextEx>();
		GUITextureEx[] pictures = ending.GetComponents<GUITextureEx>();
		Assert.Equal("line0", caption.text);
		Assert.Equal("EndingTexture1", pictures[0].texture.name);
		Assert.False(pictures[1].enabled);

		// Captions and pictures advance with time: line4 and the third picture after 25 s, line8
		// and the fifth after 24 s more.
		Host.Run(25f);
		Assert.Equal("line4", caption.text);
		Assert.Equal("EndingTexture3", pictures[0].texture.name);
		Host.Press("Action");
		Host.Run(24f);
		Assert.Equal("line8", caption.text);
		Assert.Equal("EndingTexture5", pictures[0].texture.name);
		// Releasing Action during the slideshow plays no push sound.
		Host.Release("Action");
		Host.Step();
		Assert.False(Played("PushSound"));

		Host.Run(6f);
		Assert.Equal("line11", caption.text);
		Assert.True(pictures[1].enabled);
		// The second picture appears only at the end and shows one tile 1/16 wide and high,
		// starting at x 3/16 and y 13/16.
		Assert.Equal(new Rect(3 / 16f, 1 - 3 / 16f, 1 / 16f, 1 / 16f), pictures[1].texCoords);
		// Now a tap plays the push sound and leads to the central scene within 15 s.
		Tap("Action");
		Assert.True(Played("PushSound"));
		Host.Run(15f);
		Assert.Equal(new[] { "EndingScene", "CentralScene" }, loaded);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void MusicChangesOnlyForAnotherClipAndLoops()
	{
		var first = Resources.Load<AudioClip>("Music/First");
		var second = Resources.Load<AudioClip>("Music/Second");
		MusicSingleton.clip = first;
		AudioSource music = Music();
		Assert.True(music.isPlaying && music.loop);

		// Setting the clip that is already playing leaves the source alone: the time stays at 5 s.
		music.time = 5f;
		MusicSingleton.clip = first;
		Assert.Equal(5f, music.time);

		// A different clip goes to the same source, which starts from 0 and still loops.
		MusicSingleton.clip = second;
		Assert.Same(second, music.clip);
		Assert.True(music.isPlaying && music.loop);
		Assert.Equal(0f, music.time);
	}
}
