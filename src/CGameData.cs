using UnityEngine;

public class CGameData : MonoBehaviour 
{

	public int _scorePlayer1;
	public int _scorePlayer2;
	public int _scorePlayer3;
	public int _scorePlayer4;

	public static CGameData inst;

	// Use this for initialization
	void Awake () 
	{
		DontDestroyOnLoad (transform.gameObject);
	
	}

	void Start()
	{
		
		// Only the first instance becomes inst. Later ones remove their GameObject, which Awake
		// marked to persist.
		if (inst == null) {
						inst = this;
				} else {
						Destroy(gameObject);
				}
	}
	// Update is called once per frame
	void Update () 
	{
	
	}
}
