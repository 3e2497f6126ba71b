/*
 * Plays the game scene through the shared harness: each test loads the scene with Game, places
 * parts with Part, drives time, pointer and keys through Run, and then checks positions, renderer
 * flags, statics and the captured console. Part puts a piece at x = -8 + 4 × side and y = -0.6 + 2
 * × k, so the five columns sit at x -8, -4, 0, 4 and 8. A piece that lands settles one unit lower,
 * at -1.6 + 2 × k. Many checks run after fixed waits and rely on the seed of 7.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Play {
	[Fact]
	public void OpeningBoardStacksTwentyPartsOverFiveColumns() {
		// The static flag is set before loading so the test can show that the scene clears it
		// within 0.6 s.
		AdmobVNTIS_Interstitial.visible = true;
		Game(20);
		Run("wait 0.6");
		Assert.False(AdmobVNTIS_Interstitial.visible);
		Assert.Equal(20, Parts().Length);
		// Grouping by x gives one group per column. Each group must hold exactly four parts,
		// landed 2 apart from -1.6 up to 4.4. Rounding to two places absorbs float drift.
		foreach (var column in Parts().GroupBy(p => p.transform.position.x))
			Assert.Equal(new[] { -1.6f, 0.4f, 2.4f, 4.4f }, column.Select(p => (float)System.Math.Round(p.transform.position.y, 2)).OrderBy(y => y));
		Assert.Equal(5, Parts().Select(p => p.transform.position.x).Distinct().Count());
	}

	[Fact]
	public void PartsDropFromAboveARandomColumnWithItsIndicator() {
		Game();
		// With no starting parts, nothing has dropped at 2.9 s but one part has by 3.1 s.
		Run("wait 2.9");
		Assert.Empty(Parts());
		Run("wait 0.2");
		GameObject drop = Parts().Single();
		Assert.InRange(drop.transform.position.y, 19, 19.4f);
		Assert.True(Shown("indicator-" + drop.GetComponent<MoveObj>().mySide));
		// The drop's x must match the "side" object at its mySide index, so mySide doubles as the
		// column index.
		Assert.Equal(GameObject.FindGameObjectsWithTag("side")[drop.GetComponent<MoveObj>().mySide].transform.position.x, drop.transform.position.x);
		Run("wait 0.4");
		Assert.Single(Parts());
		Run("wait 2.5");
		Assert.True(Parts().Length >= 2);
	}

	[Fact]
	public void DraggedPartCarriesThePartsAboveItAndLandsOnTheNearestStack() {
		Game();
		// pig sits in column 2, at x 0, with dog on top of it, and cow sits alone in column 0, at
		// x -8.
		GameObject cow = Part("cow-0", 0), pig = Part("pig-1", 2), dog = Part("dog-2", 2, 1);
		// Pressing at (0, -1.6) picks up the pig once it has landed. While dragged, it is held one
		// unit above the pointer at z -4, and the dog rides two units higher.
		Run("wait 1", "down 0 -1.6", "move -7 8");
		Assert.Equal(new Vector3(-7, 9, -4).ToString(), pig.transform.position.ToString());
		Assert.Equal(new Vector3(-7, 11, -4).ToString(), dog.transform.position.ToString());
		// Clearing the captured output here makes the later sound check refer only to the drop.
		output.GetStringBuilder().Clear();
		Run("up", "wait 1.5");
		// Released near x -7, the pair snaps to the nearest column, x -8, and stacks on the cow at
		// 0.4 and 2.4.
		Assert.Equal(new Vector3(-8, 0.4f, 0).ToString(), pig.transform.position.ToString());
		Assert.Equal(new Vector3(-8, 2.4f, 0).ToString(), dog.transform.position.ToString());
		Assert.Contains("Sound: pig-1(Clone)", output.ToString());
		// Grabbing the dog alone and letting go near x 3.5 sends it to column x 4, which is empty,
		// so it falls to the floor at -1.6.
		Run("down -8 2.4", "move 3.5 -8", "up");
		Assert.Equal(new Vector3(4, -1.6f, 0).ToString(), dog.transform.position.ToString());
	}

	[Fact]
	public void CompleteAnimalIsClearedAndScoredAndWhatStoodOnItFalls() {
		Game();
		// Three cow positions stacked in order in column 1 form a complete animal. The pig on top
		// is not part of it.
		GameObject[] cow = { Part("cow-0", 1), Part("cow-1", 1, 1), Part("cow-2", 1, 2) };
		GameObject pig = Part("pig-0", 1, 3);
		Run("wait 0.9");
		Assert.All(cow, part => Assert.True(Green(part)));
		Assert.False(Green(pig));
		Run("wait 0.7");
		Assert.Single(Parts());
		// One point is scored per cleared piece, and the best score is saved to PlayerPrefs at
		// once.
		Assert.Equal(3, ScoreKeeper.score);
		Assert.Equal(1f, ScoreKeeper.animalsSaved, 3);
		Assert.Equal(3, PlayerPrefs.GetInt(ScoreKeeper.key));
		Assert.Contains("Sound: cow-poof", output.ToString());
		Assert.Equal(3, GameObject.FindObjectsOfType<ScoreEffect>().Length);
		Assert.Equal(3, GameObject.FindObjectsOfType<Renderer>().Count(r => r.name == "poofEffect(Clone)"));
		Run("wait 1");
		// With the cow gone, the pig falls to the floor slot.
		Assert.Equal(-1.6f, pig.transform.position.y, 3);
	}

	[Fact]
	public void BombClearsItselfAndItsNeighboursAndShakesTheCamera() {
		Game();
		GameObject pig = Part("pig-0", 3);
		Part("cow-1", 3, 1);
		// The bomb sits between cow-1 and duck-1, above the pig.
		GameObject bomb = Part("bomb", 3, 2);
		Part("duck-1", 3, 3);
		Run("wait 0.9");
		Assert.True(Green(bomb));
		Run("wait 0.4");
		// Only the pig survives: the bomb removes itself and the parts directly below and above
		// it, and scores 1.
		Assert.Equal(new[] { pig }, Parts());
		Assert.Equal(1, ScoreKeeper.score);
		// The camera's resting position is compared as a string, so any shake offset makes the two
		// differ.
		Assert.NotEqual(new Vector3(0, 8.123261f, -24).ToString(), Camera.main.transform.position.ToString());
		Assert.Contains(GameObject.FindObjectsOfType<Renderer>(), r => r.name == "bombEffect(Clone)");
		// Two shakes that overlap still leave the camera at home.
		Part("cow-0", 1);
		Part("bomb", 1, 1);
		// The second bomb is placed 0.3 s after the first, so the two shakes run at the same time.
		Run("wait 0.3");
		Part("cow-0", 4);
		Part("bomb", 4, 1);
		Run("wait 3");
		Assert.Equal(new Vector3(0, 8.123261f, -24).ToString(), Camera.main.transform.position.ToString());
	}

	[Fact]
	public void OverloadedColumnShakesThenEndsTheGame() {
		Game();
		// Thirteen parts in one column overload it.
		GameObject[] stack = Enumerable.Range(0, 13).Select(k => Part("cow-1", 0, k)).ToArray();
		foreach (GameObject part in stack)
			part.GetComponent<MoveObj>().maxHitShake = 0.3f;
		Run("wait 1.2");
		AudioSource fire = Find("fire1").audio;
		Assert.True(fire.isPlaying);
		Assert.InRange(fire.pitch, 1.1f, 3f);
		// At 1.2 s the fire sound already plays faster than normal, but gameOverSide is still -1,
		// so the game has not ended yet.
		Assert.Equal(-1, MoveObj.gameOverSide);
		Run("wait 1.5");
		// gameOverSide holds the overloaded column's index.
		Assert.Equal(0, MoveObj.gameOverSide);
		Assert.All(stack, part => Assert.False(part.collider.enabled));
		Assert.False(Shown("continueGame"));
		Assert.False(Shown("continueTxt"));
		Assert.True(Shown("restart"));
		Assert.Equal("0 animals saved\nScore : 0\nBest score : 0", Find("gameOverText").GetComponent<TextMesh>().text);
		int count = Parts().Length;
		Run("wait 4");
		// After game over no more parts drop, and the stack falls below y -20.
		Assert.Equal(count, Parts().Length);
		Assert.All(stack, part => Assert.True(part.transform.position.y < -20));
		Assert.False(fire.isPlaying);
	}

	[Fact]
	public void ScoreTextShowsLevelScoreAndBest() {
		PlayerPrefs.SetInt(ScoreKeeper.key, 4);
		// With levelStep 2, the level goes up after the first three points are scored.
		Game().levelStep = 2;
		Run("wait 0.1");
		Assert.Equal("Level: 1\nScore : 0 | Best : 4", Find("ScoreKeeper").GetComponent<TextMesh>().text);
		Part("dog-0", 4);
		Part("dog-1", 4, 1);
		Part("dog-2", 4, 2);
		Run("wait 1.5");
		Assert.Equal("Level: 2\nScore : 3 | Best : 4", Find("ScoreKeeper").GetComponent<TextMesh>().text);
	}

	[Fact]
	public void ClearingAPendingBonusPartLightsItsMarker() {
		Game();
		Run("wait 1.6");
		GameObject[] pending = GameObject.FindGameObjectsWithTag("bonus").Where(b => b.renderer.enabled).ToArray();
		// By 1.6 s, between four and seven bonus markers are shown, and all of them are black
		// while pending.
		Assert.InRange(pending.Length, 4, 7);
		Assert.All(pending, b => Assert.Equal(Color.black, b.renderer.material.color));
		// The bomb marker is skipped because its animal name can't be rebuilt into three
		// positions.
		GameObject marker = pending.First(b => b.name != "bomb-bonus");
		string animal = marker.name.Replace("-bonus", "");
		Part(animal + "-0", 2);
		Part(animal + "-1", 2, 1);
		Part(animal + "-2", 2, 2);
		Run("wait 1.4");
		Assert.Equal(new Color(1, 1, 1), marker.renderer.material.color);
		Assert.Contains("Sound: achivementsound", output.ToString());
	}

	[Fact]
	public void EscapePausesAndResumes() {
		// A stored value of 0 starts the game in perspective. Pausing switches the camera to
		// orthographic and resuming switches it back.
		PlayerPrefs.SetInt("orthographic", 0);
		Game(20);
		Run("wait 0.1", "key Escape");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Shown("continueGame"));
		Assert.True(Find("continueGame").collider.enabled);
		Assert.True(Camera.main.orthographic);
		string board = string.Join(" ", Parts().Select(p => p.transform.position));
		Run("wait 0.5");
		// With timeScale at 0, no part moves during the half second.
		Assert.Equal(board, string.Join(" ", Parts().Select(p => p.transform.position)));
		Run("key Escape");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("continueGame"));
		Assert.False(Camera.main.orthographic);
		// Clicking at (0, 11) while paused resumes the game without showing restart.
		Run("key Escape", "down 0 11", "up");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(Shown("restart"));
	}

	[Fact]
	public void RestartAndPlayAgainReloadTheGameKeepingTheBest() {
		PlayerPrefs.SetInt(ScoreKeeper.key, 9);
		Game();
		Run("wait 0.1");
		ScoreKeeper.score = 5;
		GameObject before = Find("ScoreKeeper");
		// Clicking at (0, 8.5) while paused reloads scene1. The score returns to 0, and the best
		// score is read again from PlayerPrefs.
		Run("key Escape", "down 0 8.5", "wait 0.1");
		Assert.NotSame(before, Find("ScoreKeeper"));
		Assert.Equal("scene1", Application.loadedLevelName);
		Assert.Equal(0, ScoreKeeper.score);
		Assert.Equal(9, ScoreKeeper.maxScore);
		before = Find("ScoreKeeper");
		// Clicking at (0, 6) loads build index 1 with time running again.
		Run("key Escape", "down 0 6", "wait 0.1");
		Assert.NotSame(before, Find("ScoreKeeper"));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ViewSwitchFlipsTheCameraAndKeepsTheChoice() {
		Game();
		Run("wait 0.1");
		Assert.True(Camera.main.orthographic);
		// The switch starts at y 19.3 and moves to 18.74 once clicked, so the second click uses
		// the new height.
		Run("down 12 19.3", "up");
		Assert.False(Camera.main.orthographic);
		Assert.Equal(0, PlayerPrefs.GetInt("orthographic"));
		Assert.Equal(Color.green, Find("3D").renderer.material.GetColor("_RimColor"));
		Assert.Equal(Color.black, Find("2D").renderer.material.GetColor("_RimColor"));
		Assert.Equal(18.74071f, Find("3dSwitcher").transform.position.y, 4);
		Assert.Equal(19.59913f, Find("ScoreKeeper").transform.position.y, 4);
		Game();
		Run("wait 0.1", "down 12 18.74", "up");
		Assert.True(Camera.main.orthographic);
		Assert.Equal(20.69549f, Find("ScoreKeeper").transform.position.y, 4);
	}

	[Fact]
	public void ShareLogsInAndPostsTheScore() {
		Game();
		Run("wait 0.1", "key Escape");
		ScoreKeeper.score = 6;
		ScoreKeeper.animalsSaved = 2f;
		Run("down 0 3.5", "up");
		const string post = "Facebook post: I just saved 2 animals and scored 6 points. Can you save more?";
		Assert.True(FB.IsLoggedIn);
		Assert.Contains(post, output.ToString());
		Run("down 0 3.5", "up");
		// Splitting on the post text gives one more piece than there are posts, so each click
		// posts once.
		Assert.Equal(2, output.ToString().Split(post).Length - 1);
	}
}
