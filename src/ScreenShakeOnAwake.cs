/*
 * On each enable, finds the object tagged MainCamera and, only while its CameraController is
 * enabled, adds a timed screen shake of the configured strength.
 */
using UnityEngine;

public class ScreenShakeOnAwake : MonoBehaviour {

	public float amountOfCameraShake = 0.5f;
	public float lengthOfCameraShakeInSeconds = 0.5f;

	void OnEnable () {
	
		GameObject MainCamera = GameObject.FindWithTag("MainCamera");
		if (MainCamera.GetComponent<CameraController>().enabled == true) {
			CameraController.AddScreenShakeOverTime(amountOfCameraShake, lengthOfCameraShakeInSeconds);
		}
	}
}
