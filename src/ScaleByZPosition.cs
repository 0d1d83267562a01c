/*
 * Each frame sets a uniform scale of local z times myNumber, so z 2 with 1.1 gives 2.2, and z 0
 * gives scale 0.
 */
using UnityEngine;

public class ScaleByZPosition : MonoBehaviour {

	public float myNumber = 1.1f;

	void Start () {
	
	}

	void Update () {

		transform.localScale = new Vector3(transform.localPosition.z * myNumber, transform.localPosition.z * myNumber, transform.localPosition.z * myNumber);

	}
}
