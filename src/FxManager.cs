/*
 * Keeps one lasting audio object that plays background music and the countdown on dedicated
 * sources and spreads short effects over a pool of five effect sources. The scene-facing methods
 * pick a clip or a small set of clips. randomizeSfx draws one clip from the set and a pitch, then
 * plays it on the first idle pool source. Other scripts reach the object through the static
 * instance set in Awake.
 */
using UnityEngine;

public class FxManager :MonoBehaviour{

	public AudioSource fxSource;
	public AudioSource bgSource;
	public AudioSource bgSource_countdown;
	public AudioSource fxSource01;
	public AudioSource fxSource02;
	public AudioSource fxSource03;
	public AudioSource fxSource04;

	public AudioClip bg_introEnding;
	public AudioClip bg_fighting_normal;
	public AudioClip bg_fighting_daemon;
	public AudioClip fx_attack_01;
	public AudioClip fx_attack_02;
	public AudioClip fx_attack_03;
	public AudioClip fx_attack_04;
	public AudioClip fx_fire_attack;
	public AudioClip fx_die_scream_01;
	public AudioClip fx_die_scream_02;
	public AudioClip fx_die_scream_03;
	public AudioClip fx_die_scream_04;
	public AudioClip fx_die_scream_05;
	public AudioClip fx_die_scream_06;
	public AudioClip fx_die_scream_07;
	public AudioClip fx_countdown;
	public AudioClip fx_fall;
	public AudioClip fx_jump;
	public AudioClip fx_potion;
	public AudioClip fx_speel;
	public AudioClip fx_powerup_01;
	public AudioClip fx_powerup_02;
	public AudioClip fx_powerup_03;
	public AudioClip fx_powerup_04;
	public AudioClip fx_witch_laugh_01;
	public AudioClip fx_witch_laugh_02;



	/// <summary>
	/// Filled in by the first FxManager to wake, and read by other scripts such as the intro
	/// manager.
	/// </summary>
	public static FxManager instance = null;
	public float lowPitchRange =.95f;
	public float hiPitchRange= 1.05f;
	

	// Use this for initialization
	void Awake () {
		Debug.Log ("awake fx manager!");
		// A second copy created by reloading a scene is destroyed, so the first one and its
		// playing music stay alive.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy(gameObject);
		}
		DontDestroyOnLoad (gameObject);
	}


	public void playBgMusic(AudioClip clip){
		bgSource.clip = clip;
		bgSource.Play ();
	}

	void playBgCountDown(){
		bgSource_countdown.clip = fx_countdown;
		bgSource_countdown.Play ();
	}

	void stopBgCountDown(){
		if(bgSource_countdown.isPlaying)
			bgSource_countdown.Stop ();
	}

	void stopMusic(){
		if(bgSource.isPlaying)
			bgSource.Stop ();
	}

	//Used to play single sound clips.
	public void playSingle(AudioClip clip){
		//Set the clip of our fxSource audio source to the clip passed in as a parameter.
		fxSource.clip = clip;
		
		//Play the clip.
		fxSource.Play ();
	}

	/// <summary>
	/// The integer Random.Range leaves out its upper bound, so with two clips the index is 0 or 1.
	/// The float pitch range includes both ends, 0.95 to 1.05 by default.
	/// </summary>
	public void randomizeSfx (params AudioClip [] clips){

		var randomIndex = Random.Range (0, clips.Length);
		var randomPitch = Random.Range (lowPitchRange, hiPitchRange);

		var newFxSource = getFxSource ();

		// Some scream clips are played quieter; every other clip sets the volume back to full,
		// because pool sources keep their last volume.
		if (clips [randomIndex] == fx_die_scream_04) {
			newFxSource.volume = .2f;
		} else if (clips [randomIndex] == fx_die_scream_06 || clips [randomIndex] == fx_die_scream_05) {
			newFxSource.volume = .5f;
		} else {
			newFxSource.volume = 1;
		}
		
		newFxSource.pitch = randomPitch;
		
		newFxSource.clip = clips [randomIndex];
		
		newFxSource.Play ();
		
	}

	/// <summary>
	/// Sources are checked in a fixed order and the first idle one is used. When all five are busy,
	/// fxSource is reused and its current clip is cut off.
	/// </summary>
	AudioSource getFxSource(){
		AudioSource newFxSource = null;
		if (!fxSource.isPlaying)
			newFxSource = fxSource;
		else if (!fxSource01.isPlaying)
			newFxSource = fxSource01;
		else if (!fxSource02.isPlaying)
			newFxSource = fxSource02;
		else if (!fxSource03.isPlaying)
			newFxSource = fxSource03;
		else if (!fxSource04.isPlaying)
			newFxSource = fxSource04;
		else
			newFxSource = fxSource;
		
		return newFxSource;
	}

	public void soundBgIntroEnding(){
		playBgMusic (bg_introEnding);
	}

	public void soundBgNormalFight(){
		playBgMusic (bg_fighting_normal);
	}

	public void soundBgFastFight(){
		playBgMusic (bg_fighting_daemon);
	}


	public void soundBgPlayCountDown(){
		playBgCountDown ();
	}

	public void soundBgStopCountDown(){
		stopBgCountDown ();
	}


	public void stopBgMusic(){
		stopMusic ();
	}

	public void soundFxAttack(){
		randomizeSfx (fx_fire_attack);
	}

	public void soundFxCollectItem(){
		// Picks the power-up or potion sound at random for each pickup.
		randomizeSfx (fx_powerup_04, fx_potion);
	}

	public void soundFxDie(){
		randomizeSfx (fx_die_scream_06, fx_die_scream_05);
	}

	public void soundFxHitted(){
		randomizeSfx (fx_die_scream_04);
	}

	public void soundFxJump(){
		randomizeSfx (fx_jump);
	}

	public void soundFxFall(){
		randomizeSfx (fx_fall);
	}

	public void soundFxMakeRitual(){
		randomizeSfx (fx_witch_laugh_01, fx_witch_laugh_02);
	}
}
