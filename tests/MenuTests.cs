/*
 * Drives the menu scene that the harness starts, waiting about 1.1 s for the opening to finish
 * before pressing buttons at fixed heights on x 0. Each test checks curtain and button positions,
 * the loaded level, the quit flag or the console.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play {
	[Fact]
	public void OpeningClosesTheCurtainsAndShowsTheMenu() {
		Run("wait 0.5");
		// At 0.5 s the left curtain has not reached its resting x, and by 1.1 s it has.
		Assert.NotEqual(-9.702508f, Find("curtainLeft").transform.position.x, 2);
		Run("wait 0.6");
		Assert.Equal(-9.702508f, Find("curtainLeft").transform.position.x, 5);
		Assert.Equal(9.963216f, Find("curtainRight").transform.position.x, 5);
		Assert.Equal(9.795094f, Find("menubuttons").transform.position.y, 5);
	}

	[Fact]
	public void PlayOpensTheCurtainsAndLoadsTheGameAboutASecondLater() {
		// Pressing play at y 9.8 opens the curtains at once, but at 2 s the menu level is still
		// loaded. The game scene is loaded by 2.2 s.
		Run("wait 1.1", "down 0 9.8", "up", "wait 0.9");
		Assert.Equal(0, Application.loadedLevel);
		Assert.True(Find("curtainLeft").transform.position.x < -10);
		Assert.True(Find("menubuttons").transform.position.y < 9);
		Run("wait 0.2");
		Assert.Equal("scene1", Application.loadedLevelName);
	}

	[Fact]
	public void HelpLoadsBuildIndexTwo() {
		Run("wait 1.1", "down 0 6.8", "up");
		Assert.Equal(2, Application.loadedLevel);
	}

	[Fact]
	public void EscapeOrExitEndsTheGame() {
		Run("wait 1.1", "key Escape");
		Assert.True(Application.quitting);
		// Setup starts the menu again, so the exit button at y 0.8 is tested apart from Escape.
		Host.Setup();
		Run("wait 1.1", "down 0 0.8");
		Assert.True(Application.quitting);
	}

	[Fact]
	public void RateOpensTheStorePage() {
		Run("wait 1.1", "down 0 3.8");
		Assert.Contains("Opening market://details?id=", output.ToString());
	}
}
