using UnityEngine;

/// <summary>
/// Marks a shadow sprite, which stays with its body when the body's parts scatter on death.
/// </summary>
public class Shadow : MonoBehaviour {
}
