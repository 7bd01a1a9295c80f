/*
 * Checks the title screen. A player's Fire, or a stick pushed past 0.8, shrinks that player's card
 * to 0.8, and the card then springs back. The round starts only when a single player presses Jump
 * and Fire together.
 */
using UnityEngine;
using Xunit;

public class TitleTests {
	[Fact]
	public void FirePulsesTheCardAndJumpWithFireStartsTheRound() {
		Game.Title();
		Game.Run(1);
		Assert.Equal("bg_introEnding", FxManager.instance.bgSource.clip.name);
		Assert.True(FxManager.instance.bgSource.isPlaying);

		Transform card = GameObject.Find("Card2").transform;
		Game.Run(1, "Fire2");
		Game.Run(5);
		Assert.Equal(0.8f, card.localScale.x, 2);
		Game.Run(6);
		// Five frames after the press the card is at 0.8, and eleven frames after it the card is
		// back at 1.
		Assert.Equal(1f, card.localScale.x, 2);

		Game.Run(1, "Jump2", "Fire2");
		Assert.Equal("Scene1", Engine.scene);
	}

	[Theory]
	[InlineData(0.5f, 1f)]
	[InlineData(-0.9f, 0.8f)]
	public void OnlyAStickPastPointEightPulsesACard(float stick, float scale) {
		Game.Title();
		Game.Hold(6, "Horizontal3", stick);
		Assert.Equal(scale, GameObject.Find("Card3").transform.localScale.x, 2);
	}

	[Fact]
	public void JumpAloneOrAnotherPlayersFireDoesNotStartTheRound() {
		Game.Title();
		Game.Run(1, "Jump1");
		Game.Run(20);
		Game.Run(1, "Jump1", "Fire2");
		Assert.Equal("CharacterSelection", Engine.scene);
	}
}
