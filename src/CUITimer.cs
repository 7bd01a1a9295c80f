using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round countdown text is written by CGameManager, not here.
/// </summary>
public class CUITimer : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setTime(float time){
	}
}
