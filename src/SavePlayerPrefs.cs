/*
 * On start, loads the highest level into a static that other scripts can read, and reads the
 * difficulty, treating 0 as 2 only in this component. When no player is selected (a missing key or
 * 0), it sets player0Unlocked to 1 if unset and writes playerSelected 0 back through Save.
 */
using UnityEngine;

public class SavePlayerPrefs : MonoBehaviour {

	public static int currentHighestlevel;
	int currentDifficulty;
	int currentPlayerSelected;

	void Start () {
		
		currentHighestlevel = PlayerPrefs.GetInt("highestLevel");
		print ("currentHighestlevel=" + currentHighestlevel);
		
		currentDifficulty = PlayerPrefs.GetInt("difficulty");
		if (currentDifficulty == 0) {
			currentDifficulty = 2;
		}
		print ("currentDifficulty=" + currentDifficulty);
		
		currentPlayerSelected = PlayerPrefs.GetInt("playerSelected");
		
		if (currentPlayerSelected == 0) {
			
			Debug.Log("currentPlayerSelected=" + currentPlayerSelected);
			
			int currentPlayer0Unlocked = PlayerPrefs.GetInt("player0Unlocked");
			if(currentPlayer0Unlocked == 0){
				PlayerPrefs.SetInt("player0Unlocked", 1);
				PlayerPrefs.Save();
			}
			Save ();
		}
	}

	void Save(){
		PlayerPrefs.SetInt ("playerSelected", currentPlayerSelected);
		PlayerPrefs.Save ();
	}
}
