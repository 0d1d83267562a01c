using UnityEngine;

/// <summary>
/// Shakes the camera: kicks push it and settle back, timed shakes add random offsets. The offset is
/// taken off in Update and put back on top of the camera's own position in LateUpdate, so whatever
/// moves the camera in between never sees it, and nothing shakes while this is disabled.
/// </summary>
public class CameraController : MonoBehaviour {

	[SerializeField]
	protected float kickSettleSpeed = 5f;

	static CameraController instance;
	Vector3 kickOffset;
	Vector3 appliedOffset;
	float shakeAmount;
	float shakeSecondsLeft;

	void Awake () {
		instance = this;
	}

	public static void AddScreenShake(Vector3 kick) {
		if (instance != null) {
			instance.kickOffset = instance.kickOffset + kick;
		}
	}

	public static void AddScreenShakeOverTime(float amount, float seconds) {
		if (instance != null) {
			instance.shakeAmount = amount;
			instance.shakeSecondsLeft = seconds;
		}
	}

	void Update () {
		transform.position = transform.position - appliedOffset;
		appliedOffset = Vector3.zero;
	}

	void LateUpdate () {
		appliedOffset = kickOffset;
		kickOffset = Vector3.MoveTowards(kickOffset, Vector3.zero, kickSettleSpeed * Time.deltaTime);
		if (shakeSecondsLeft > 0) {
			shakeSecondsLeft -= Time.deltaTime;
			appliedOffset = appliedOffset + Random.onUnitSphere * Random.Range(0f, shakeAmount);
		}
		transform.position = transform.position + appliedOffset;
	}
}
