using UnityEngine;
using Xunit;

public class CameraTests {
	static Vector3 cameraAfterPlacing(params float[] xs) {
		Game.Round();
		for (int n = 1; n <= 4; n++) Game.Place(Game.Fighter(n), xs[n - 1]);
		Game.Run(40);
		return Camera.main.transform.position;
	}

	[Fact]
	public void CameraEasesToTheFightersAndPullsBackAsTheySpread() {
		Vector3 close = cameraAfterPlacing(5, 5.5f, 6, 6.5f);
		Assert.InRange(close.x, 2.5f, 5.75f);
		Vector3 spread = cameraAfterPlacing(-9, -3, 3, 9);
		Assert.True(spread.z < close.z - 1);

		// Fighter 1 falls into the trap; while it is dead the camera frames the other three.
		cameraAfterPlacing(12, 5.5f, 6, 6.5f);
		Game.Until(() => Game.Fighter(1).isDead);
		Game.Run(80);
		Assert.True(Camera.main.transform.position.y > 0.5f);
	}
}
