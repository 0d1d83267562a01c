using UnityEngine;

/// <summary>
/// Marks a projectile prefab; the scripts here only spawn it by name.
/// </summary>
public class Bullet : MonoBehaviour {
}
