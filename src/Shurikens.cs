/*
 * Follows the object tagged Player every frame, and on start spawns shuriken prefabs around
 * centerPoint one at a time. Any collision with an object that has a Sandbag component deals
 * damageInflicted to it; other hits only log.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Shurikens : MonoBehaviour {
	[SerializeField] protected LayerMask layerMask;
	[SerializeField] protected TrailRenderer tracer;
	[SerializeField] protected bool bulletSurvivesEnemyHit = false;
	[SerializeField] protected Transform centerPoint;
	[SerializeField] protected Transform shurikenPrefab;
	[SerializeField] protected float speed = 20f;
	[SerializeField] protected int damageInflicted = 1;
	GameObject player;


	public float Speed {
		get { return speed; }
		set { speed = value; }
	}

	void Start () {

		player = GameObject.FindWithTag("Player");

		StartCoroutine(SpawnMultiples ());
	}














	void OnCollisionEnter(Collision collisionInfo) 
	{
		
		print("Detected collision between " + gameObject.name + " and " + collisionInfo.collider.name);

		// Only a Sandbag takes damage; a hit on a wall or anything else does nothing here.
		Sandbag sandbag = collisionInfo.gameObject.GetComponent<Sandbag>();
		if (sandbag != null) {
			sandbag.TakeDamage(transform.position, collisionInfo.relativeVelocity, damageInflicted);
		}
	}

	IEnumerator SpawnMultiples () {

		int shurikens = 5;
		int i = 0;
		while (i < shurikens) {
		
			// Each step adds 360/5 = 72 degrees to centerPoint, so the five spawns face 72, 144,
			// 216, 288 and 360 degrees and come 0.05 seconds apart; integer division means a count
			// that does not divide 360, such as 7, steps 51 degrees.
			centerPoint.Rotate(new Vector3(0, 0, (360/shurikens)));
			Instantiate(shurikenPrefab, transform.position, centerPoint.rotation);
			yield return new WaitForSeconds (0.05f);

			i++;
		}
	}

	void Update (){

		transform.position = player.transform.position;
	}
}
