/*
 * Checks that each sound effect goes to the first idle source, with its own volume and a pitch
 * between 0.95 and 1.05.
 */
using UnityEngine;
using Xunit;

public class SoundTests {
	[Fact]
	public void EffectsTakeTheFirstIdleSourceAndTheScreamsAreQuieter() {
		Game.Round();
		FxManager fx = FxManager.instance;
		fx.soundFxJump();
		fx.soundFxDie();
		fx.soundFxHitted();
		Assert.Equal("fx_jump", fx.fxSource.clip.name);
		Assert.Equal(1, fx.fxSource.volume);
		Assert.StartsWith("fx_die_scream_0", fx.fxSource01.clip.name);
		Assert.Equal(0.5f, fx.fxSource01.volume);
		Assert.Equal("fx_die_scream_04", fx.fxSource02.clip.name);
		Assert.Equal(0.2f, fx.fxSource02.volume);
		foreach (AudioSource source in new[] { fx.fxSource, fx.fxSource01, fx.fxSource02 })
			Assert.InRange(source.pitch, 0.95f, 1.05f);
		// Three effects fill three sources, so the fourth stays idle.
		Assert.False(fx.fxSource03.isPlaying);
	}
}
