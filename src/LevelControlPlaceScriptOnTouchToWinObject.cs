using UnityEngine;

public class LevelControlPlaceScriptOnTouchToWinObject : MonoBehaviour {

	public static LevelControlPlaceScriptOnTouchToWinObject instance;

	[SerializeField]
	protected GameObject gameOverScreen;

	void Awake () {
		instance = this;
	}

	public void CallGameOverFromSidekick() {
		gameOverScreen.SetActive(true);
	}
}
