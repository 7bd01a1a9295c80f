/*
 * Plays rounds through the Game test helpers, steering fighters with typed buttons and axes. The
 * tests check walking, turning, jumping, falling off the floor's edge, attack knockback, dropped
 * pieces, stuns, trap deaths, respawns and the scores a death gives. Expected distances follow
 * from the 0.02 s frame at normal time scale, so each frame moves a speed times 0.02. Heights
 * follow from the scene: the floor's top is at y 0 and fighters are 2 high, so they stand at y 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FighterTests {
	// The round is on, the fighters stand, and 3 and 4 are out of the way on the left.
	static void Landed() {
		Game.Round();
		Game.Run(Game.Second);
		Game.Place(Game.Fighter(3), -6);
		Game.Place(Game.Fighter(4), -6.2f);
	}

	[Fact]
	public void StickWalksAndTurnsJumpLandsAndTheEdgeFalls() {
		Landed();
		CCharacterController fighter = Game.Fighter(1);
		Game.Place(fighter, 2);
		Game.Hold(1, "Horizontal1", -1);
		Game.Hold(10, "Horizontal1", -1);
		// The expected 0.8 is 2 minus 0.2 s of walking at 6 units a second.
		Assert.Equal(2 - 6 * 0.2f, fighter.transform.position.x, 3);
		// Facing left leaves the mesh at yaw 0 and puts the hitbox at local x -1. Facing right
		// turns the mesh to 180 and moves the hitbox to +1.
		Assert.Equal(0, fighter.transform.Find("witch_mesh").rotation.eulerAngles.y);
		Assert.Equal(-1, fighter.transform.Find("AttackHitbox").localPosition.x);
		Game.Hold(1, "Horizontal1", 1);
		Assert.Equal(180, fighter.transform.Find("witch_mesh").rotation.eulerAngles.y);
		Assert.Equal(1, fighter.transform.Find("AttackHitbox").localPosition.x);

		Game.Run(5);
		Game.Run(1, "Jump1");
		Game.Run(10);
		Assert.True(fighter.transform.position.y > 2);
		Game.Run(2 * Game.Second);
		// Back on the floor, y is the top at 0 plus half of the 2-unit height.
		Assert.Equal(1, fighter.transform.position.y, 3);
		Assert.True(fighter.GetComponent<CharacterController>().isGrounded);

		Game.Place(fighter, 9.5f);
		Game.Hold(30, "Horizontal1", 1);
		// From 9.5, thirty frames to the right carry the body past x 10.5, where it no longer
		// overlaps the floor, so it drops below 0.
		Assert.True(fighter.transform.position.y < 0);
	}

	[Fact]
	public void AttackKnocksTheOtherAwayDropsItsOldestPieceAndStunsIt() {
		Landed();
		CCharacterController hitter = Game.Fighter(1), victim = Game.Fighter(2);
		Game.Until(() => Game.Items().Length > 0);
		GameObject[] wave = Game.Items();
		Game.Take(victim, 1);
		GameObject oldest = wave.Single(i => !i.activeSelf);
		Game.Take(victim, 2);
		Game.Place(hitter, 1);
		Game.Place(victim, 2);
		GameObject hitbox = hitter.transform.Find("AttackHitbox").gameObject;

		Game.Run(1, "Fire1");
		Assert.True(hitbox.activeSelf);
		Game.Run(1);
		float x = victim.transform.position.x;
		Game.Hold(1, "Horizontal2", -1);
		// Knockback moves the victim right at 12 units a second (0.24 a frame) even with its own
		// stick held left, while the hitter stays put.
		Assert.Equal(x + 12 * 0.02f, victim.transform.position.x, 3);
		Assert.Equal(1, hitter.transform.position.x, 3);
		// The victim held two pieces and lost the older one, which reappears active at the
		// victim's x of 2 in state 0.
		Assert.Equal(1, victim.getCountItems());
		Assert.True(oldest.activeSelf);
		Assert.Equal(0, oldest.GetComponent<ItemPiece>().mState);
		Assert.Equal(2, oldest.transform.position.x);

		Game.Hold(20, "Horizontal2", -1);
		// While stunned, twenty frames of holding left still carry the victim more than 4 units
		// further right, and a second Fire1 shows no hitbox.
		Assert.True(victim.transform.position.x > x + 0.2f * 20);
		Assert.False(hitbox.activeSelf);
		Game.Run(1, "Fire1");
		Assert.False(hitbox.activeSelf);
		x = victim.transform.position.x;
		Game.Hold(20, "Horizontal2", -1);
		Assert.True(victim.transform.position.x < x);

		Game.Run(Game.Second);
		Game.Run(1, "Fire1");
		Assert.True(hitbox.activeSelf);
	}

	/// <summary>
	/// Expected knockback in units a second: 12 to the right when facing right, -12 after turning
	/// left, and 20 in demon form.
	/// </summary>
	[Theory]
	[InlineData(false, false, 12)]
	[InlineData(true, false, -12)]
	[InlineData(false, true, 20)]
	public void KnockbackFollowsTheHittersFacingAndForm(bool flipped, bool demon, float speed) {
		Landed();
		CCharacterController hitter = Game.Fighter(1), victim = Game.Fighter(2);
		if (demon) hitter.makeRitual();
		Game.Place(hitter, 4);
		if (flipped) Game.Hold(2, "Horizontal1", -1);
		Game.Run(1);
		Game.Place(hitter, 4);
		// The victim is 1.8 from the hitter, so the hitbox centre one unit ahead is 0.8 from it,
		// inside the half widths 0.5 + 0.5.
		Game.Place(victim, flipped ? 2.2f : 5.8f);
		Game.Run(1, "Fire1");
		Game.Run(1);
		float x = victim.transform.position.x;
		Game.Run(1);
		Assert.Equal(x + speed * 0.02f, victim.transform.position.x, 3);
	}

	[Fact]
	public void TrapKillsCostsThreeShakesTheCameraAndRespawnsAfterTwoSeconds() {
		Landed();
		CCharacterController fighter = Game.Fighter(2);
		Game.Take(fighter, 1);
		Game.Place(fighter, 9.8f);
		Game.Hold(10, "Horizontal2", 1);
		Game.Until(() => fighter.isDead);
		Game.Run(1);
		Assert.Equal("-3", CGameManager.instance.score2.text);
		Assert.Equal(0, fighter.getCountItems());
		Assert.True(Camera.main.GetComponent<FollowCharacters>().shakeFrames > 0);

		// At 98 frames (1.96 s) after the death the fighter is still dead. Five more frames pass 2
		// s, and it is back at a spawn point, above y 1 while falling from height 3.
		Game.Run(97);
		Assert.True(fighter.isDead);
		Game.Run(5);
		Assert.False(fighter.isDead);
		float[] spawns = { -6, -2, 2, 6 };
		Assert.Contains(fighter.transform.position.x, spawns);
		Assert.True(fighter.transform.position.y > 1);

		// A trap under a standing fighter kills it even with Jump pressed in that frame.
		GameObject.Find("Trap").transform.position = new Vector3(0, -1.9f, 0);
		Game.Run(1, "Jump1");
		Game.Run(2);
		Assert.Equal(1, Game.Fighter(1).transform.position.y, 3);
	}

	/// <summary>
	/// For the victim and the hitter: no hit, or a hit over 5 s old, gives -3 and 0; a plain fatal
	/// hit gives -1 and 2; a demon victim gives -2 and 5; a demon hitter gives -2 and 4.
	/// </summary>
	[Theory]
	[InlineData("no hit", -3, 0)]
	[InlineData("hit over 5 s ago", -3, 0)]
	[InlineData("plain", -1, 2)]
	[InlineData("demon victim", -2, 5)]
	[InlineData("demon hitter", -2, 4)]
	public void ADeathScoresByTheLastHit(string kind, int victimScore, int hitterScore) {
		Landed();
		CCharacterController hitter = Game.Fighter(1), victim = Game.Fighter(2);
		if (kind == "demon victim") victim.makeRitual();
		if (kind == "demon hitter") hitter.makeRitual();
		if (kind == "no hit" || kind == "hit over 5 s ago") {
			if (kind != "no hit") {
				Game.Place(hitter, 1);
				// The hitbox centre at 2 is 0.8 from the victim, so the hit lands, and then six
				// seconds pass.
				Game.Place(victim, 2.8f);
				Game.Run(1, "Fire1");
				Game.Run(6 * Game.Second);
			}
			Game.Place(victim, 9.8f);
			Game.Hold(10, "Horizontal2", 1);
		} else {
			// The hitbox centre at 8.4 is 0.8 from the victim at 9.2, and the knockback carries
			// the victim off the floor's right end.
			Game.Place(hitter, 7.4f);
			Game.Place(victim, 9.2f);
			Game.Run(1, "Fire1");
		}
		Game.Until(() => victim.isDead);
		Game.Run(1);
		Assert.Equal(victimScore, victim.getScore());
		Assert.Equal(hitterScore, hitter.getScore());
	}
}
