/*
 * Checks the screens before play and the input layers through the test Host: the opening's fade,
 * logo and single move to the title; the title's camera pull-back and push sound; the scene the
 * title picks from the saved play state; and that button and axis input count only on the current
 * input layer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenFlowTests : GameTest
{
	[Fact]
	public void OpeningFadesInShowsTheLogoAndLeadsToTheTitleOnce()
	{
		OpeningGUI opening = Scene<OpeningGUI>("OpeningScene");
		Host.Step();
		GUIColor fade = opening.GetComponent<GUIColor>();
		Assert.True(fade.color.a > 0.9f);
		Assert.Equal("CircleLogoTexture", opening.GetComponent<GUITextureEx>().texture.name);

		// The logo fades in within 1.5 s; a second later the screen is waiting, with the title
		// scene still not loaded.
		Host.Run(1.5f);
		Assert.True(fade.color.a < 0.05f);
		Assert.False(SystemSingleton.waiting);

		Host.Run(1f);
		Assert.True(SystemSingleton.waiting);
		Assert.DoesNotContain("TitleScene", loaded);

		Host.Run(10f);
		// Only one load of the title follows, however long the opening runs.
		Assert.Equal(new[] { "OpeningScene", "TitleScene" }, loaded);
	}

	[Fact]
	public void TitleMovesTheCameraBackUntilTheActionButton()
	{
		Scene<TitleGUI>("TitleScene");
		Host.Run(5f);
		float z = Camera.main.transform.position.z;
		Host.Run(11f);
		// The camera keeps moving back along z between 5 s and 16 s, ends between -14.1 and -13,
		// and still faces +z.
		Assert.True(z < 0 && Camera.main.transform.position.z < z);
		Assert.InRange(Camera.main.transform.position.z, -14.1f, -13f);
		Assert.Equal(new Vector3(0, 0, 1), Camera.main.transform.forward);
		Assert.False(Played("PushSound"));

		Tap("Action");
		Assert.True(Played("PushSound"));
	}

	[Theory]
	[InlineData("fresh save", "CentralScene")]
	[InlineData("playing", "ResumeScene")]
	[InlineData("restart", "RestartScene")]
	public void TitleLeadsToTheSceneTheSavedPlayStateNames(string save, string scene)
	{
		// GameOverGame leaves the save in play, so the title leads to the resume scene and the
		// level drops by one on the way; Restart leads to RestartScene; a fresh save goes to the
		// central scene.
		if (save == "playing") ProgressSingleton.GameOverGame();
		if (save == "restart") ProgressSingleton.Restart();
		int level = ProgressSingleton.GameData.Level;

		Scene<TitleGUI>("TitleScene");
		Host.Run(1f);
		Tap("Action");
		Host.Run(4f);

		Assert.Equal(scene, loaded.Last());
		Assert.Equal(save == "playing" ? level - 1 : level, ProgressSingleton.GameData.Level);
	}

	[Fact]
	public void TheActionButtonCountsOnlyOnTheCurrentLayer()
	{
		Scene<TitleGUI>("TitleScene");
		Host.Step();
		// The title reads the action button on its own layer, so with the player layer current the
		// tap plays nothing and no scene follows.
		InputSingleton.layer = InputSingleton.PLAYER_LAYER;
		Tap("Action");
		Host.Run(4f);
		Assert.False(Played("PushSound"));
		Assert.Equal(new[] { "TitleScene" }, loaded);

		Host.Press("Action");
		Host.Step();
		Assert.True(InputSingleton.getActionBegin(InputSingleton.PLAYER_LAYER));
		Assert.False(InputSingleton.getActionBegin(InputSingleton.MENU_LAYER));

		// The axis, like the button, reads as zero on any layer but the current one.
		Host.Press("Keyboard X");
		Host.SetAxis("Keyboard X", 1);
		Host.Step();
		Assert.Equal(new Vector3(1, 0, 0), InputSingleton.getDirection(InputSingleton.PLAYER_LAYER));
		Assert.Equal(Vector3.zero, InputSingleton.getDirection(InputSingleton.MENU_LAYER));
	}
}
