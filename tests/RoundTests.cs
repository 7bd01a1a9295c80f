/*
 * Checks a round from its start: four fighters with their own colours and headgear, a three-minute
 * timer, and pickups arriving in waves. It also checks the close, which slows time and passes the
 * scores to CGameData. Times are counted in frames, Game.Second of them to a second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests {
	[Fact]
	public void FourFightersSpawnAndPickupsComeInWaves() {
		Game.Round();
		Assert.Equal("3:00", CGameManager.instance.timer.text);
		Assert.Equal("bg_fighting_normal", FxManager.instance.bgSource.clip.name);
		string[] materials = { "red", "green", "yellow", "cyan" };
		Color[] markers = { Color.red, Color.green, Color.yellow, Color.cyan };
		CCharacterController[] fighters = Enumerable.Range(1, 4).Select(Game.Fighter).ToArray();
		Assert.Equal(4, fighters.Select(f => f.transform.position.x).Distinct().Count());
		for (int i = 0; i < 4; i++) {
			Transform meshes = fighters[i].transform.Find("witch_mesh/meshes");
			Assert.Equal(materials[i], meshes.Find("Witch_body_1").GetComponent<SkinnedMeshRenderer>().material.name);
			for (int h = 0; h < 5; h++)
				Assert.Equal(h == i, meshes.Find("HeadGear_00" + (h + 1)).gameObject.activeSelf);
			Assert.Equal(markers[i], fighters[i].playerMarker.startColor);
		}

		Game.Run(1);
		Assert.Equal("2:59", CGameManager.instance.timer.text);
		Game.Run(Game.Second - 5);
		Assert.Empty(Game.Items());
		// The first wave appears between 46 and 56 frames after the start, around one second in.
		Game.Run(10);
		GameObject[] wave = Game.Items();
		Assert.InRange(wave.Length, 1, 4);

		Game.Run(15);
		// One fighter goes to each piece, which is why the wave must hold at most four.
		for (int i = 0; i < wave.Length; i++)
			fighters[i].transform.position = wave[i].transform.position;
		Game.Run(1);
		Assert.Empty(Game.Items());
		Game.Run(Game.Second - 5);
		Assert.Empty(Game.Items());
		Game.Run(10);
		Assert.NotEmpty(Game.Items());
	}

	[Fact]
	public void RoundCountsDownThenSlowsAndHandsTheScoresOver() {
		Game.Round();
		for (int n = 1; n <= 4; n++) Game.Fighter(n)._score = n * 10 - 25;
		// With the frame already run by Round, 2726 frames have passed, or 54.52 seconds, and the
		// timer reads 2:05.
		Game.Run(55 * Game.Second - 25);
		Assert.Equal("2:05", CGameManager.instance.timer.text);
		Game.Run(119 * Game.Second);
		Assert.False(FxManager.instance.bgSource_countdown.isPlaying);
		// The countdown clip starts with between 4.48 and 6.48 seconds left on the timer.
		Game.Run(2 * Game.Second);
		Assert.Equal("fx_countdown", FxManager.instance.bgSource_countdown.clip.name);
		Assert.True(FxManager.instance.bgSource_countdown.isPlaying);

		// Time slows to 0.3 at zero, while the round scene is still loaded.
		Game.Until(() => Time.timeScale == 0.3f, 5 * Game.Second);
		Assert.Equal("0:00", CGameManager.instance.timer.text);
		Assert.Equal("Scene1", Engine.scene);
		Game.ToScore();
		CGameData data = CGameData.inst;
		Assert.Equal(new[] { -15, -5, 5, 15 }, new[] { data._scorePlayer1, data._scorePlayer2, data._scorePlayer3, data._scorePlayer4 });
	}
}
