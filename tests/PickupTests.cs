/*
 * Checks how a fighter collects item pieces in a running round, by moving it onto a piece and
 * stepping frames through Game. A piece first shows with mState 0 and cannot be taken. It then
 * turns to mState 1 and spins, and is taken on contact: it is deactivated and the matching HUD
 * slot is shown.
 */
using UnityEngine;
using Xunit;

public class PickupTests {
	[Fact]
	public void AnActivePieceSpinsAndIsTakenIntoTheHud() {
		Game.Round();
		Game.Run(Game.Second + 1);
		GameObject item = Game.Items()[0];
		ItemPiece piece = item.GetComponent<ItemPiece>();
		CCharacterController fighter = Game.Fighter(1);
		Vector3 start = fighter.transform.position;
		// Touching a piece that is still at mState 0 takes nothing, so the fighter is moved off
		// again while it turns active.
		fighter.transform.position = item.transform.position;
		Game.Run(1);
		Assert.Equal(0, piece.mState);
		Assert.Equal(0, fighter.getCountItems());

		fighter.transform.position = start;
		Game.Run(15);
		Assert.Equal(1, piece.mState);
		float turn = item.transform.rotation.eulerAngles.y;
		Game.Run(1);
		Assert.True(item.transform.rotation.eulerAngles.y > turn);

		fighter.transform.position = item.transform.position;
		Game.Run(1);
		Assert.Equal(1, fighter.getCountItems());
		Assert.False(item.activeSelf);
		Assert.True(CGameManager.instance.slot11.gameObject.activeSelf);
		Assert.False(CGameManager.instance.slot12.gameObject.activeSelf);
	}

	[Fact]
	public void AFighterKeepsThreePiecesAtMost() {
		Game.Round();
		CCharacterController fighter = Game.Fighter(1);
		Game.Take(fighter, 3);
		// With the count already at three, the next active piece is still taken out of play, but
		// the count stays at three.
		Game.Until(() => Game.ActiveItem() != null);
		GameObject item = Game.ActiveItem();
		fighter.transform.position = item.transform.position;
		Game.Run(1);
		Assert.False(item.activeSelf);
		Assert.Equal(3, fighter.getCountItems());
		Assert.True(CGameManager.instance.slot13.gameObject.activeSelf);
	}

	[Fact]
	public void ADemonTakesNoPiece() {
		Game.Round();
		Game.Until(() => Game.ActiveItem() != null);
		CCharacterController demon = Game.Fighter(1);
		demon.makeRitual();
		demon.transform.position = Game.Items()[0].transform.position;
		Game.Run(1);
		Assert.Equal(0, demon.getCountItems());
	}
}
