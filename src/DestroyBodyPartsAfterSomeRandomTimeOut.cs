using UnityEngine;

public class DestroyBodyPartsAfterSomeRandomTimeOut : MonoBehaviour {

	[SerializeField]
	protected float minimumSeconds = 2f;
	[SerializeField]
	protected float maximumSeconds = 5f;

	void Start () {
		Destroy(gameObject, Random.Range(minimumSeconds, maximumSeconds));
	}
}
