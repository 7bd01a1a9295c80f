using UnityEngine;
using UnityEngine.UI;

public class GameIntroManager :MonoBehaviour{
	

	// Use this for initialization
	void Start () {
		// Needs an FxManager already awake in the scene, or instance is null here.
		FxManager.instance.soundBgIntroEnding ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
