using UnityEngine;

public class CCredits : MonoBehaviour
{
    float _stateTimer;

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        _stateTimer += Time.deltaTime;

        // Input is ignored for four seconds so presses made when arriving do not skip the credits.
        if (_stateTimer >= 4f && Input.anyKeyDown)
        {
            Application.LoadLevel("CharacterSelection");
        }
	}
}
