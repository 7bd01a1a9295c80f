using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time, each from a fresh engine.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the example does, title screen first, and plays it through the frame loop.
static class Game {
	public const int Second = 50;

	public static void Title() {
		Engine.Reset();
		Scenes.Register();
		Engine.Load("CharacterSelection");
	}

	public static void Round() {
		Title();
		Run(1, "Jump1", "Fire1");
	}

	public static void Run(int frames, params string[] buttons) { Engine.Run(frames, buttons); }

	public static void Hold(int frames, string axis, float value) {
		Engine.Run(frames, null, new Dictionary<string, float> { [axis] = value });
	}

	// Runs frame by frame until the condition holds, or fails after the given number of frames.
	public static void Until(Func<bool> condition, int most = 20 * Second) {
		for (int i = 0; !condition(); i++) {
			Assert.True(i < most, "waited too long");
			Run(1);
		}
	}

	public static CCharacterController Fighter(int number) {
		return GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<CCharacterController>()).Single(c => c.playerNumber == number.ToString());
	}

	public static GameObject[] Items() { return GameObject.FindGameObjectsWithTag("Item"); }

	public static GameObject ActiveItem() {
		return Items().FirstOrDefault(i => i.GetComponent<ItemPiece>().mState == 1);
	}

	public static void Place(CCharacterController fighter, float x) { fighter.transform.position = new Vector3(x, 1, 0); }

	// The fighter steps onto active pieces, wave after wave, until it holds the count; between
	// them it waits off the item points.
	public static void Take(CCharacterController fighter, int count) {
		Until(() => {
			GameObject item = ActiveItem();
			fighter.transform.position = item != null ? item.transform.position : new Vector3(-1.8f, 1, 0);
			return fighter.getCountItems() >= count;
		});
	}

	public static void ToScore() { Until(() => Engine.scene == "Score", 190 * Second); }
}
