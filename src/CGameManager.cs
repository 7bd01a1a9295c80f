/*
 * Runs one timed four-player match: Awake keeps a single instance, spawns the players at distinct
 * random spawn points and enters the game state. Update counts the match clock, spawns batches of
 * pickups, and at the end slows time, copies each player's score into CGameData and loads the
 * Score scene. Players report back through addItem, which decides when the next batch may spawn,
 * and playerWasKilled, which refreshes the score texts. Both read each player's
 * CCharacterController, so _playerList must stay in spawn order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CGameManager : MonoBehaviour {
	/// <summary>
	/// Match length in seconds of scaled time, compared against _gameTimer; at the start it shows
	/// as "3:00".
	/// </summary>
	private const int GAME_TIME = 180;
	private const int STATE_START = 0;
	private const int STATE_GAME = 1;
	private const int STATE_END = 2;

	public static CGameManager instance;
	private float _gameTimer;
	[SerializeField] public GameObject _playerPrefab;
	[SerializeField] public GameObject _itemPrefab;
	[SerializeField] public List<GameObject > _spawnList;
	[SerializeField] public List<GameObject > spawnItemList;
	public Text score1;
	public Text score2;
	public Text score3;
	public Text score4;
	private int _itemsAvailable;
	private List<GameObject> _itemsInScene = new List<GameObject>();
	/// <summary>
	/// While false, Update clears every pickup on each frame and keeps _timeSinceNoItems at zero,
	/// so no new batch can spawn until setNoOtherDaemon(true).
	/// </summary>
	private bool _noOtherDaemon = true;
	private List<GameObject> _playerList = new List<GameObject>();
	public int playersCount = 0;

	public Text timer;

	private int _state;
	private bool _itemsToGet;
	/// <summary>
	/// Seconds since the last batch was fully collected; a new batch spawns once it passes 1, so
	/// the first batch appears one second into the match.
	/// </summary>
	private float _timeSinceNoItems;

	public Image slot11;
	public Image slot12;
	public Image slot13;
	public Image slot21;
	public Image slot22;
	public Image slot23;
	public Image slot31;
	public Image slot32;
	public Image slot33;
	public Image slot41;
	public Image slot42;
	public Image slot43;
	// Use this for initialization
	private void Awake() {
		// The first instance is kept; any later one destroys its own GameObject and sets up nothing.
		if( instance == null ) {
			instance = this;
		} else if( instance != this ) {
			Destroy( gameObject );
			return;
		}
		// Needs FxManager.instance to exist before this Awake runs.
		FxManager.instance.soundBgNormalFight();
		_gameTimer = 0;
		InitGame();
	}

	private void InitGame()
	{
		playersCount = 4;
		//spawn player
		List<int> pastInRange = new List<int>();
		// The retry loop ends only on an unused index, so this relies on _spawnList holding at
		// least playersCount entries.
		for(int i = 0; i < playersCount; i++)
		{
			int r = Random.Range(0, _spawnList.Count);

			// if random not in List add it
			if(!pastInRange.Contains(r))
			{
				pastInRange.Add(r);
			}
			else
			{
				// if random in List find another
				while(pastInRange.Contains(r))
				{
					r = Random.Range(0, _spawnList.Count);
				}
				pastInRange.Add(r);
			}



			GameObject newPlayer = (GameObject)Instantiate(_playerPrefab);
			// The numbers "1" to "4" given here are the values updateItems matches to pick each
			// player's slot images.
			newPlayer.GetComponent<CCharacterController>().setPlayer( (i+1).ToString());
			newPlayer.transform.position = _spawnList[r].transform.position;
			_playerList.Add(newPlayer);
		}

		_state = STATE_GAME;
		updateItems();
	}
	
	private void Update() {
		// Advances in every state; entering the end state resets it, so it then measures the end
		// delay.
		_gameTimer += Time.deltaTime;


		if( _state == STATE_GAME ) {
			if( timer != null ) {
				timer.text = showTimeLeft();
			}
			_timeSinceNoItems += Time.deltaTime;

			if (!_noOtherDaemon){
				
				_timeSinceNoItems = 0;

				for (int i = 0; i < _itemsInScene.Count; i++) {
					
					_itemsInScene[i].gameObject.SetActive(false);
					
					Destroy(_itemsInScene[i]);
				}
				_itemsInScene.Clear();
				
				_itemsAvailable = 0;
				
				_itemsToGet = false;

			}
		
			if( _gameTimer >= GAME_TIME ) {
				_gameTimer = 0;
				_state = STATE_END;
			} else if( _timeSinceNoItems > 1 && !_itemsToGet ) {
				spawnItems();
			}

			// Runs on every frame of the last five seconds, not just once.
			if( GAME_TIME - _gameTimer <= 5)
			{
				FxManager.instance.soundBgPlayCountDown();
			}
		} else if( _state == STATE_END ) {
			timer.text = "0:00";
			// Time.deltaTime is scaled too, so the one second below lasts about 3.3 real seconds.
			Time.timeScale = 0.3f;
			if( _gameTimer >= 1 ) {
				FxManager.instance.stopBgMusic();
				if (CGameData.inst != null){
					// Indexes 0 to 3 follow spawn order, so this relies on four players.
					CGameData.inst._scorePlayer1 = _playerList[0].GetComponent<CCharacterController>().getScore();
					CGameData.inst._scorePlayer2 = _playerList[1].GetComponent<CCharacterController>().getScore();
					CGameData.inst._scorePlayer3 = _playerList[2].GetComponent<CCharacterController>().getScore();
					CGameData.inst._scorePlayer4 = _playerList[3].GetComponent<CCharacterController>().getScore();
				}

				Application.LoadLevel("Score");
			}
		}
	}

	public bool NoOtherDaemon(){return _noOtherDaemon;}
	public void setNoOtherDaemon(bool daemon){_noOtherDaemon = daemon;}
	private void spawnItems() {
		_itemsToGet = true;

		// The integer overload excludes the upper bound, giving 1 to 4 items, each on a distinct
		// entry of spawnItemList, which must hold at least that many.
		int cant = Random.Range(1,5);
		_itemsAvailable = cant;
		List<int> pastInRange = new List<int>();

		for(int i = 0; i < cant; i++)
		{
			int r = Random.Range(0, spawnItemList.Count);

			// if random not in List add it
			if(!pastInRange.Contains(r))
			{
				pastInRange.Add(r);
			}
			else
			{
				// if random in List find another
				while(pastInRange.Contains(r))
				{
					r = Random.Range(0, spawnItemList.Count);
				}
				pastInRange.Add(r);
			}

			Vector3 spawnPos = spawnItemList[r].transform.position;
			GameObject newItem = (GameObject)Instantiate(_itemPrefab);
			// Gives 0, 1 or 2, so exactly one of the three child models is shown.
			int randomObj = Random.Range(0,3);
			switch(randomObj)
			{
				case 0:
				{
					Transform craneo = newItem.transform.FindChild("ITEMCraneo");
					craneo.gameObject.SetActive(true);
					break;
				}
				case 1:
				{
					Transform craneo = newItem.transform.FindChild("ITEMOjo");
					craneo.gameObject.SetActive(true);
					break;
				}
				case 2:
				{
					Transform craneo = newItem.transform.FindChild("ITEMRata");
					craneo.gameObject.SetActive(true);
					break;
				}
			}
			newItem.transform.position = spawnPos;
			_itemsInScene.Add(newItem);
		}
	}

	public void addItem(ItemPiece item, CCharacterController cc) 
	{
		// When the count reaches zero the batch is finished and the one-second wait before the
		// next spawn starts again.
		_itemsAvailable --;
		if(_itemsAvailable <= 0)
		{
			_itemsToGet = false;
			_timeSinceNoItems = 0;
		}
		updateItems();
		
	}

	public void deleteItems(int cantItems) {
		
	}

	public void playerWasKilled()
	{
		updateScores ();
	}
	private void updateScores() {
		// List index i maps to score1..score4, so index 0 is the first spawned player.
		for (int i = 0; i < playersCount; i++) {

			Text currentScore = null;
			switch(i)
			{
				case 0:
				{
					currentScore = score1;
					break;
				}
				case 1:
				{
					currentScore = score2;
					break;
				}
				case 2:
				{
					currentScore = score3;
					break;
				}
				case 3:
				{
					currentScore = score4;
					break;
				}
			}
			if(currentScore != null)
			{
				currentScore.text = _playerList[i].GetComponent<CCharacterController>().getScore().ToString();
			}
		}
	}

	public void updateItems() {
		for(int i = 0; i < _playerList.Count;i++)
		{
			int cantItems = _playerList[i].GetComponent<CCharacterController>().getCountItems();
			
			Image a = null;
			Image b = null;
			Image c = null;

			if(_playerList[i].GetComponent<CCharacterController>().playerNumber == "1")
			{
				a = slot11;
				b = slot12;
				c = slot13;
			}
			else if( _playerList[i].GetComponent<CCharacterController>().playerNumber == "2")
			{
				a = slot21;
				b = slot22;
				c = slot23;
			}
			else if(_playerList[i].GetComponent<CCharacterController>().playerNumber == "3")
			{
				a = slot31;
				b = slot32;
				c = slot33;
			}
			else if( _playerList[i].GetComponent<CCharacterController>().playerNumber == "4")
			{
				a = slot41;
				b = slot42;
				c = slot43;
			}


			// Counts above 3 or below 0 fall to default and leave the three slots as they were;
			// for example 2 shows the first two slots and hides the third.
			switch(cantItems)
			{
				case 0:
				{
					if(a != null && b != null && c != null)
					{
						a.gameObject.SetActive(false);
						b.gameObject.SetActive(false);
						c.gameObject.SetActive(false);
					}
					break;
				}
				case 1:
				{
					if(a != null && b != null && c != null)
					{
						a.gameObject.SetActive(true);
						b.gameObject.SetActive(false);
						c.gameObject.SetActive(false);
					}
					break;
				}
				case 2:
				{
					if(a != null && b != null && c != null)
					{
						a.gameObject.SetActive(true);
						b.gameObject.SetActive(true);
						c.gameObject.SetActive(false);
					}
					break;
				}
				case 3:
				{
					if(a != null && b != null && c != null)
					{
						a.gameObject.SetActive(true);
						b.gameObject.SetActive(true);
						c.gameObject.SetActive(true);
					}
					break;
				}
				default:
					break;
			}
		}
	}
	public Vector3 getSpawnPos()
	{
		// Any spawn point may be picked, including one already in use.
		int r = Random.Range(0, _spawnList.Count);
		Debug.Log("Spawn " + _spawnList[r].transform.position);
		return _spawnList[r].transform.position;
	}

	private string showTimeLeft() {
		float timeLeft = GAME_TIME -_gameTimer;

		int minutes = Mathf.FloorToInt(timeLeft / 60F);
		// For example, with _gameTimer 65.4, timeLeft is 114.6, giving 1 minute and 54 seconds,
		// shown as "1:54".
		int seconds = Mathf.FloorToInt(timeLeft - minutes * 60);
		return string.Format("{0:0}:{1:00}", minutes, seconds);
	}
}
