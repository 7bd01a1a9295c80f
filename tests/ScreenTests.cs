/*
 * Checks the score and credits screens after a round played to its end with preset scores. Each
 * screen ignores input for its first four seconds, or 200 frames, then takes a button from any
 * player. The credits lead back to the title, and from there a second round can be played.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests {
	static void scoreScreen() {
		Game.Round();
		int[] scores = { 4, -3, 7, 0 };
		for (int n = 1; n <= 4; n++) Game.Fighter(n)._score = scores[n - 1];
		Game.ToScore();
	}

	[Fact]
	public void ScoreScreenShowsTheScoresAndTakesAKeyAfterFourSeconds() {
		scoreScreen();
		CScoreLevelManager screen = CScoreLevelManager.instance;
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new[] { "4", "-3", "7", "0" }, new[] { screen.p1Txt.text, screen.p2Txt.text, screen.p3Txt.text, screen.p4Txt.text });
		Assert.Equal("bg_introEnding", FxManager.instance.bgSource.clip.name);
		Assert.False(FxManager.instance.bgSource_countdown.isPlaying);

		// This press comes too early and is ignored.
		Game.Run(1, "Fire1");
		Game.Run(3 * Game.Second);
		Assert.Equal("Score", Engine.scene);
		Assert.False(screen.anyKeyText.gameObject.activeSelf);
		Game.Run(Game.Second + 2);
		Assert.True(screen.anyKeyText.gameObject.activeSelf);
		Game.Run(1, "Jump3");
		Assert.Equal("Credits", Engine.scene);
	}

	[Fact]
	public void CreditsTakeAKeyAfterFourSecondsAndASecondRoundPlays() {
		scoreScreen();
		FxManager sound = FxManager.instance;
		// Two hundred and two frames after the score screen opens, the next Fire1 moves on to the
		// credits.
		Game.Run(4 * Game.Second + 2);
		Game.Run(1, "Fire1");
		Game.Run(1, "Fire1");
		Game.Run(4 * Game.Second - 5);
		// This press comes 197 frames after the credits opened and is ignored. The press five
		// frames later, at 203, is taken.
		Game.Run(1, "Fire1");
		Assert.Equal("Credits", Engine.scene);
		Game.Run(5);
		Game.Run(1, "Fire1");
		Assert.Equal("CharacterSelection", Engine.scene);
		Game.Run(1);
		Assert.Same(sound, FxManager.instance);
		// The sound manager carries over from the earlier scenes, and only one exists.
		Assert.Single(Engine.Picture().Split('\n'), line => line.StartsWith("FxManager "));

		Game.Run(1, "Jump4", "Fire4");
		Game.Run(Game.Second + 5);
		Assert.Equal("2:58", CGameManager.instance.timer.text);
		Assert.Equal(4, GameObject.FindGameObjectsWithTag("Player").Length);
		Assert.NotEmpty(Game.Items());
		Assert.Equal("bg_fighting_normal", FxManager.instance.bgSource.clip.name);
	}
}
