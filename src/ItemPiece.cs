/*
 * Spins a collectible piece about the y axis at 60 degrees per second. The spin starts only once
 * the piece has spent 0.3 seconds in the starting state.
 */
using UnityEngine;

public class ItemPiece : MonoBehaviour {

	public int type = 1;
	private float rotation;

	public int mState;
	private static int STATE_START = 0;
	private static int STATE_ACTIVE = 1;
	private static float ACTIVATE_TIME = .3f;
	private float timer;
	public bool isAvailable;
	
	void Start () {
		isAvailable = true;
	}
	
	void Update () {

		timer += Time.deltaTime;

		if (mState == STATE_START && timer >= ACTIVATE_TIME) {
			setState (STATE_ACTIVE);
		}

		if (mState == STATE_ACTIVE) {
			rotation += 60f*Time.deltaTime;
			transform.rotation = Quaternion.Euler(new Vector3(0,rotation,0));
		}



	}

	/// <summary>
	/// Every state change resets the timer, so setting the start state again delays the spin by
	/// another 0.3 seconds.
	/// </summary>
	public void setState(int aState){
		timer = 0;
		mState = aState;
	}

}
