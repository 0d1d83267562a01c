using UnityEngine;

public class XpNumber : MonoBehaviour {

	public void UpdateGetXP(int amount) {
		GetComponent<TextMesh>().text = "+" + amount + " XP";
	}

	/// <summary>
	/// Loss amounts come in negative, as configured, so they are shown as passed.
	/// </summary>
	public void UpdateLoseXP(int amount) {
		GetComponent<TextMesh>().text = amount + " XP";
	}
}
