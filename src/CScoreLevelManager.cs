/*
 * Shows the results after a match: it reads the four scores left in CGameData, writes them to the
 * texts and gives each player a rank value. After four seconds it shows the any-key prompt, and
 * the next key press loads the Credits scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class CScoreLevelManager : MonoBehaviour {
	private const int STATE_START = 0;
	private const int STATE_GAME = 1;
	private const int STATE_END = 2;
	[ SerializeField ] private AnimationCurve _CardMove;
	
	public static CScoreLevelManager instance;

	private float _stateTimer;

	public Image p1Img;
	public Text p1Txt;
	public Image p2Img;
	public Text p2Txt;
	public Image p3Img;
	public Text p3Txt;
	public Image p4Img;
	public Text p4Txt;


	public GameObject _player1;
	private Transform _player1T;
	public GameObject _player2;
	private Transform _player2T;
	public GameObject _player3;
	private Transform _player3T;
	public GameObject _player4;
	private Transform _player4T;
	public int score1;
	public int score2;
	public int score3;
	public int score4;


	public int max;
	
	private int _state;

	private float player1Win;
	private float player2Win;
	private float player3Win;
	private float player4Win;

	//Pantalla para continuar

	public Text anyKeyText;
	
	// Use this for initialization
	private void Awake() {
		if( instance == null ) {
			instance = this;
		} else if( instance != this ) {
			Destroy( gameObject );
		}
		InitGame();
	}
	
	private void InitGame() {
		// Restores normal speed after the match slowed time to 0.3.
		Time.timeScale = 1;
		FxManager.instance.soundBgStopCountDown();
		FxManager.instance.soundBgIntroEnding();

		_player1T = _player1.transform;
		_player2T = _player2.transform;
		_player3T = _player3.transform;
		_player4T = _player4.transform;

		// Without CGameData the scores keep their Inspector values and the texts are not changed.
		if (CGameData.inst != null){
			score1 = CGameData.inst._scorePlayer1;
			score2 = CGameData.inst._scorePlayer2;
			score3 = CGameData.inst._scorePlayer3;
			score4 = CGameData.inst._scorePlayer4;
			p1Txt.text = score1.ToString();
			p2Txt.text = score2.ToString();
			p3Txt.text = score3.ToString();
			p4Txt.text = score4.ToString();
		}
		max = Mathf.Max(score1, score2, score3, score4);
		int min = Mathf.Min(score1, score2, score3, score4);
		// The max test runs first, so ties go to the top rank: scores 5, 3, 3, 1 give 1, -0.5,
		// -0.5, -1, and four equal scores all give 1.
		if(score1 == max)
		{
			player1Win = 1;
		}
		else if(score1 == min)
		{
			player1Win = -1;
		}
		else
		{
			player1Win = -0.5f;
		}

		if(score2 == max)
		{
			player2Win = 1;
		}
		else if(score2 == min)
		{
			player2Win = -1;
		}
		else
		{
		player2Win = -0.5f;
		}

		if(score3 == max)
		{
			player3Win = 1;
		}
		else if(score3 == min)
		{
			player3Win = -1;
		}
		else
		{
		player3Win = -0.5f;
		}

		if(score4 == max)
		{
			player4Win = 1;
		}
		else if(score4 == min)
		{
			player4Win = -1;
		}
		else
		{
		player4Win = -0.5f;
		}
		_state = STATE_START;
	}
	
	private void Update() {
	
		_stateTimer += Time.deltaTime;
		
		if( _state == STATE_START ) {
			// The prompt and key input wait four seconds in the start state.
			if( _stateTimer >= 4 ) {

				_stateTimer = 0;
				_state = STATE_GAME;
			}
		} else if( _state == STATE_GAME ) {
			anyKeyText.gameObject.SetActive(true);
			if( Input.anyKeyDown) {
				Application.LoadLevel("Credits");
			}
		} else if( _state == STATE_END ) {

			if( Input.anyKeyDown ) {
				Application.LoadLevel("Credits");
			}
		}
	}



	
	private void updateScores() {


	}
}
