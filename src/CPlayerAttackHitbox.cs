using UnityEngine;

public class CPlayerAttackHitbox : MonoBehaviour {
	private CCharacterController _currentPlayer;

	void Start () {
		_currentPlayer = GetComponentInParent<CCharacterController>(); 
	}

	void Update () {

	}

	/// <summary>
	/// This fires on every physics step while the colliders overlap, so a hit is applied
	/// repeatedly. The attacker's own player is excluded by number.
	/// </summary>
	void OnTriggerStay(Collider aObject)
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
