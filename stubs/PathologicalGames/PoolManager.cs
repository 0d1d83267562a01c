// Stand-in for the PathologicalGames pooling library: a SpawnPool registers itself under its object's
// name, holds the prefabs the level registers for it, and Spawn really creates the instance (it does
// not recycle instances).
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
	}

	public class SpawnPool : MonoBehaviour
	{
		public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

		void Awake()
		{
			PoolManager.Pools[gameObject.name] = this;
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(gameObject.name);
		}

		public Transform Spawn(Transform prefab, Vector3 position, Quaternion rotation)
		{
			return Instantiate(prefab, position, rotation);
		}

		public Transform Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
		{
			return Instantiate(prefab, position, rotation).transform;
		}
	}
}
