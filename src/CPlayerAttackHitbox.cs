using UnityEngine;

public class CPlayerAttackHitbox : MonoBehaviour {
	private CCharacterController _currentPlayer;

	void Start () {
		_currentPlayer = GetComponentInParent<CCharacterController>(); 
	}

	void Update () {

	}

	/// <summary>
	/// This fires once when a player comes inside the hitbox, which is shown anew for each attack,
	/// so an attack hits each player once. The attacker's own player is excluded by number.
	/// </summary>
	void OnTriggerEnter(Collider aObject)
	{
		if (aObject.transform != null)
		{
			if (aObject.tag == "Player"){
				FxManager.instance.soundFxAttack();
				CCharacterController otherPlayer = aObject.GetComponent<CCharacterController>();        
				if (otherPlayer != null) {
					
					if(otherPlayer.playerNumber != _currentPlayer.playerNumber)
					{
						FxManager.instance.soundFxHitted();
						otherPlayer.getHitByPlayer(_currentPlayer);
					}				
				}	
			}
		}
	}
}
