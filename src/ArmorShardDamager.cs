using UnityEngine;

public class ArmorShardDamager : MonoBehaviour, Damageable {

	public int hitPoints = 3;

	public void TakeDamage(Vector3 position, Vector3 velocity, int damageReceived, string whoDidTheDamage = "Nobody", int whatTypeOfBullet = 0)
	{
		hitPoints -= damageReceived;
		if (hitPoints <= 0) {
			Destroy(gameObject);
		}
	}
}
