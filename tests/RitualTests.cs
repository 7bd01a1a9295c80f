/*
 * Checks the demon ritual. A fighter carrying three pieces who stands at x = 0 becomes a demon,
 * with double scale, its own material and headgear, and a higher jump, and turns back after about
 * ten seconds. State is built with Game.Take and Game.Place, or with makeRitual directly, and
 * checked on the witch mesh, whose body renderer body finds by its hierarchy path.
 */
using UnityEngine;
using Xunit;

public class RitualTests {
	static SkinnedMeshRenderer body(CCharacterController fighter) {
		return fighter.transform.Find("witch_mesh/meshes/Witch_body_1").GetComponent<SkinnedMeshRenderer>();
	}

	[Fact]
	public void ThreePiecesOnTheStoneMakeADemonForTenSeconds() {
		Game.Round();
		CCharacterController fighter = Game.Fighter(1);
		Game.Take(fighter, 3);
		Game.Place(fighter, 0);
		Game.Place(Game.Fighter(2), -1);
		// The ritual starts on this very frame, with fighter 2 pressing Fire2 at x = -1 beside it.
		Game.Run(1, "Fire2");
		Assert.Equal("bg_fighting_daemon", FxManager.instance.bgSource.clip.name);
		Game.Run(12);
		Assert.InRange(fighter.transform.localScale.x, 1.4f, 1.6f);
		Game.Run(14);
		Assert.Equal(2, fighter.transform.localScale.x);
		Assert.Equal("demon", body(fighter).material.name);
		Assert.Equal(100, body(fighter).GetBlendShapeWeight(0));
		Assert.True(fighter.transform.Find("witch_mesh/meshes/HeadGear_005").gameObject.activeSelf);
		Assert.False(fighter.transform.Find("witch_mesh/meshes/HeadGear_001").gameObject.activeSelf);
		Assert.Empty(Game.Items());

		Game.Place(fighter, 3);
		Game.Hold(1, "Horizontal1", 1);
		Game.Hold(10, "Horizontal1", 1);
		Assert.Equal(3 + 3 * 0.2f, fighter.transform.position.x, 2);
		float ground = fighter.transform.position.y, top = ground;
		Game.Run(1, "Jump1");
		for (int i = 0; i < 2 * Game.Second; i++) {
			Game.Run(1);
			top = System.Math.Max(top, fighter.transform.position.y);
		}
		Assert.True(top - ground > 3);

		// Counting from the ritual frame, the demon is still there 489 frames in and gone 539
		// frames in, which brackets ten seconds of 50 frames.
		Game.Run(7 * Game.Second);
		Assert.Equal(2, fighter.transform.localScale.x);
		Assert.Empty(Game.Items());
		Game.Run(Game.Second);
		Assert.Equal(1, fighter.transform.localScale.x);
		Assert.Equal("red", body(fighter).material.name);
		Assert.Equal(0, body(fighter).GetBlendShapeWeight(0));
		// Pickups stay cleared through the change back and return only after a further 55 frames.
		Game.Run(Game.Second + 5);
		Assert.NotEmpty(Game.Items());
	}

	[Theory]
	[InlineData(2, false)]
	[InlineData(3, true)]
	public void TheRitualNeedsThreePiecesAndNoOtherDemon(int pieces, bool otherDemon) {
		Game.Round();
		CCharacterController fighter = Game.Fighter(1);
		Game.Take(fighter, pieces);
		// Two pieces alone, or three while fighter 2 is a demon, leave the fighter unchanged and
		// its pieces kept.
		if (otherDemon) Game.Fighter(2).makeRitual();
		Game.Place(fighter, 0);
		Game.Run(Game.Second);
		Assert.Equal(1, fighter.transform.localScale.x);
		Assert.Equal(pieces, fighter.getCountItems());
	}

	[Fact]
	public void AnotherFightersRespawnLeavesTheDemonAndThePickupsGone() {
		Game.Round();
		Game.Run(Game.Second);
		Game.Fighter(2).makeRitual();
		CCharacterController other = Game.Fighter(3);
		Game.Place(other, 9.8f);
		Game.Hold(10, "Horizontal3", 1);
		// Fighter 3 is pushed right from x = 9.8 until it dies, then left to respawn.
		Game.Until(() => other.isDead);
		Game.Until(() => !other.isDead);
		Game.Run(Game.Second + 5);
		Assert.False(CGameManager.instance.NoOtherDaemon());
		Assert.Empty(Game.Items());
	}
}
