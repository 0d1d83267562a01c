using UnityEngine;

/// <summary>
/// Keeps the camera over the player: past followDistance in the play plane it pans toward the player
/// at panSpeed, keeping its own z.
/// </summary>
public class CameraMovement : MonoBehaviour {

	[SerializeField]
	protected float followDistance = 2f;
	[SerializeField]
	protected float panSpeed = 5f;
	bool isMoving;

	public bool IsMoving {
		get { return isMoving; }
	}

	void Update () {
		isMoving = false;
		if (Player.Current == null) {
			return;
		}

		Vector3 target = Player.Current.transform.position;
		target.z = transform.position.z;
		if (Vector3.Distance(transform.position, target) > followDistance) {
			transform.position = Vector3.MoveTowards(transform.position, target, panSpeed * Time.deltaTime);
			isMoving = true;
		}
	}
}
