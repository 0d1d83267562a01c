using UnityEngine;

public interface Damageable {

	void TakeDamage(Vector3 position, Vector3 velocity, int damageReceived, string whoDidTheDamage = "Nobody", int whatTypeOfBullet = 0);
}
