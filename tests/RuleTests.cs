/*
 * Checks the game's rules on the game scene, as seen on placed parts and statics: which runs of
 * positions match, which type drops, how the level and drop gap follow the score, how bonus
 * markers count, and how the game-over text names the score. Parts moved to x 100 stay tagged as
 * parts but lie off every column.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : Play {
	[Fact]
	public void RunBrokenByAnotherAnimalOrASkippedPositionIsNotMatched() {
		Game();
		// Each group stacks bottom-up: cow-0, pig-1, cow-2 in column 0, and cow-0, cow-2, cow-1 in
		// column 1. In column 2, dog-1 is below cow-0, cow-1 and cow-2.
		GameObject[] other = { Part("cow-0", 0), Part("pig-1", 0, 1), Part("cow-2", 0, 2) };
		GameObject[] skipped = { Part("cow-0", 1), Part("cow-2", 1, 1), Part("cow-1", 1, 2) };
		GameObject[] later = { Part("dog-1", 2), Part("cow-0", 2, 1), Part("cow-1", 2, 2), Part("cow-2", 2, 3) };
		Run("wait 1");
		Assert.DoesNotContain(other.Concat(skipped).Concat(new[] { later[0] }), Green);
		// A match needs positions 0, 1 and 2 of one animal stacked in order with nothing between.
		// The run may start above other parts.
		Assert.All(later.Skip(1), part => Assert.True(Green(part)));
	}

	[Fact]
	public void FifthDropFavoursAPartTypeNotOnTheBoard() {
		Game();
		// Every type but the bomb lies out of play, off the columns.
		foreach (string animal in Host.Animals)
			for (int position = 0; position < 3; position++)
				Part(animal + "-" + position, 0).transform.position = new Vector3(100, 0, 0);
		List<string> drops = new List<string>();
		while (drops.Count < 5) {
			GameObject[] before = Parts();
			Run("wait 0.02");
			// Parts that are new since the last 0.02 s poll are taken as drops, named with
			// "(Clone)".
			drops.AddRange(Parts().Except(before).Select(p => p.name));
			if (drops.Count == 4)
				Assert.DoesNotContain("bomb(Clone)", drops);
		}
		// With the seed of 7, the first four drops are animals and the fifth is the bomb, the one
		// type absent.
		Assert.Equal("bomb(Clone)", drops[4]);
	}

	[Theory]
	[InlineData(45, 3, 2.7f)]
	[InlineData(280, 15, 1.75f)]
	public void LevelRisesWithTheScoreAndTheGapBetweenDropsShrinks(int score, int level, float maximumGap) {
		Game();
		Run("wait 0.1");
		ScoreKeeper.score = score;
		List<float> drops = new List<float>();
		while (drops.Count < 12) {
			int count = Parts().Length;
			Run("wait 0.02");
			if (Parts().Length > count)
				drops.Add(Time.time);
		}
		Assert.Equal(level, LevelInitializer.level);
		// The extra 0.021 allows for the 0.02 s polling step. For example, at score 45 the level
		// is 3 and every gap lies between 0.5 and about 2.72 s.
		Assert.All(drops.Skip(1).Zip(drops, (next, last) => next - last), gap => Assert.InRange(gap, 0.5f, maximumGap + 0.021f));
		// At least one gap must come within 0.4 s of the maximum.
		Assert.Contains(drops.Skip(1).Zip(drops, (next, last) => next - last), gap => gap > maximumGap - 0.4f);
	}

	[Fact]
	public void OnlyPendingBonusesCountAndARoundClearsItsReward() {
		Game();
		GameObject[] parts = Enumerable.Range(0, 12).Select(k => Part("cow-1", 0, k)).ToArray();
		foreach (GameObject part in parts)
			part.transform.position = new Vector3(100, 0, 0);
		Run("wait 1.6");
		BonusScript bonuser = Find("bonuser").GetComponent<BonusScript>();
		GameObject[] pending = GameObject.FindGameObjectsWithTag("bonus").Where(b => b.renderer.enabled).ToArray();
		GameObject idle = GameObject.FindGameObjectsWithTag("bonus").FirstOrDefault(b => !b.renderer.enabled);
		bonuser.UnlockBonus("nothing-bonus");
		if (idle != null)
			bonuser.UnlockBonus(idle.name);
		bonuser.UnlockBonus(pending[0].name);
		bonuser.UnlockBonus(pending[0].name);
		// An unknown name, an idle marker and a repeat of the same pending marker add no further
		// achievement sound.
		Assert.Equal(1, output.ToString().Split("Sound: achivementsound").Length - 1);
		foreach (GameObject marker in pending.Skip(1))
			bonuser.UnlockBonus(marker.name);
		// The number of green cow parts depends on how many markers were pending: 4 gives 4, 5
		// gives 7, 6 gives 9 and 7 gives 11.
		Assert.Equal(new[] { 4, 7, 9, 11 }[pending.Length - 4], parts.Count(Green));
	}

	[Fact]
	public void GameOverTextNamesANewBestScore() {
		PlayerPrefs.SetInt(ScoreKeeper.key, 5);
		Game();
		Run("wait 0.1");
		ScoreKeeper.animalsSaved = 1.6667f;
		ScoreKeeper.score = 5;
		Run("wait 0.02");
		// An animalsSaved value of 1.6667 is shown rounded as 2. A score equal to the stored best
		// is shown as the best score.
		Assert.Equal("2 animals saved\nScore : 5\nBest score : 5", Find("gameOverText").GetComponent<TextMesh>().text);
		ScoreKeeper.score = 7;
		Run("wait 0.02");
		// A score above the stored best replaces the best-score line with a new-highscore line.
		Assert.Equal("2 animals saved\nNew Highscore : 7", Find("gameOverText").GetComponent<TextMesh>().text);
	}
}
