/*
 * Gives one player's input a short visual pulse: a strong horizontal tilt or a Jump or Fire press
 * shrinks the object along a curve for 0.2 s. Pressing Jump and Fire in the same frame loads
 * Scene1. Start binds the input names, then Update alternates between waiting and pulsing.
 */
using UnityEngine;
using UnityEngine.UI;

public class CCard : MonoBehaviour
{	
	public string  playerNumber = "1";

	float mCardEffectTimer;
	int mState;

	static int STATE_START = 0;
	static int STATE_DOING_SOMETHING = 1;

	string _buttonJump = "Jump1";
	string _buttonHorizontal = "Horizontal1";
	string _buttonFire = "Fire1";

	[SerializeField]
	AnimationCurve _CardCurve;

	void Start () 
	{
		// Values other than "1" to "4" keep the player-one input names.
		switch (playerNumber)
		{
			case "1":
			{
				_buttonJump = "Jump1";
				_buttonHorizontal = "Horizontal1";
				_buttonFire = "Fire1";

				break;
			}

			case "2":
			{
				_buttonJump = "Jump2";
				_buttonHorizontal = "Horizontal2";
				_buttonFire = "Fire2";

				break;
			}

			case "3":
			{
				_buttonJump = "Jump3";
				_buttonHorizontal = "Horizontal3";
				_buttonFire = "Fire3";

				break;
			}

			case "4":
			{
				_buttonJump = "Jump4";
				_buttonHorizontal = "Horizontal4";
				_buttonFire = "Fire4";

				break;
			}
			
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if (mState == STATE_START)
		{
			if (Mathf.Abs(Input.GetAxisRaw(_buttonHorizontal)) > 0.8f || 
				Input.GetButtonDown(_buttonJump) || 
				Input.GetButtonDown(_buttonFire) )
			{
				mCardEffectTimer = 0;
				mState = STATE_DOING_SOMETHING;
			}

			if (Input.GetButtonDown(_buttonJump) && Input.GetButtonDown(_buttonFire))
			{
				Application.LoadLevel("Scene1");
			}
		}
		else if (mState == STATE_DOING_SOMETHING)
		{
			mCardEffectTimer += Time.deltaTime;

			// Dividing by 0.2 maps the pulse to curve time 0 to 1, so at 0.1 s the curve is read
			// at 0.5. A curve value of 1 gives scale 0.8 through the clamped Lerp.
			float x = _CardCurve.Evaluate(mCardEffectTimer / 0.2f);
			float value = Mathf.Lerp(1f, 0.8f, x);

			transform.localScale = new Vector3(value, value, 1);

			if (mCardEffectTimer >= 0.2f)
			{
				mCardEffectTimer = 0;
				mState = STATE_START;
			}
		}
	}
}
